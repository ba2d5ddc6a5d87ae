// Stand-in for the accounting service's client library (FortnoxAPILibrary), which no registry serves:
// only the members part 014 calls, written from those calls. Each connector talks JSON over HTTP to
// the service at ConnectionCredentials.ServerUrl with the access token and client secret as headers.
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace FortnoxAPILibrary
{
    public static class ConnectionCredentials
    {
        public static string AccessToken { get; set; }
        public static string ClientSecret { get; set; }
        /// <summary>Address of the accounting service; a setting points it at another host.</summary>
        public static string ServerUrl { get; set; } = "https://api.fortnox.se/3/";
    }

    public class ErrorInformation
    {
        public string Code { get; set; }
        public string Error { get; set; }
        public string Message { get; set; }
    }

    public abstract class BaseConnector
    {
        public int Limit { get; set; }
        public int Page { get; set; }
        public bool HasError => Error != null;
        public ErrorInformation Error { get; private set; }

        protected abstract string Resource { get; }

        /// <summary>Sends one request; a transport failure throws, an error answer sets Error and gives default.</summary>
        protected T Send<T>(HttpMethod method, string path, object body = null)
        {
            Error = null;
            using (var client = new HttpClient { BaseAddress = new Uri(ConnectionCredentials.ServerUrl) })
            {
                var request = new HttpRequestMessage(method, path);
                request.Headers.Add("Access-Token", ConnectionCredentials.AccessToken ?? "");
                request.Headers.Add("Client-Secret", ConnectionCredentials.ClientSecret ?? "");
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                var response = client.SendAsync(request).Result;
                var text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    Error = JsonConvert.DeserializeObject<ErrorInformation>(text) ?? new ErrorInformation { Code = ((int)response.StatusCode).ToString() };
                    return default(T);
                }
                return JsonConvert.DeserializeObject<T>(text);
            }
        }

        protected T FindPage<T>() => Send<T>(HttpMethod.Get, $"{Resource}?limit={Limit}&page={Page}");
        protected T GetOne<T>(string id) => Send<T>(HttpMethod.Get, Resource + "/" + Uri.EscapeDataString(id ?? ""));
    }
}

namespace FortnoxAPILibrary.Connectors
{
    /// <summary>
    /// This connector can only create vouchers, while the library's VoucherConnector can also get
    /// and find them.
    /// </summary>
    public class VoucherConnector : BaseConnector
    {
        protected override string Resource => "vouchers";
        public Voucher Create(Voucher voucher) => Send<Voucher>(HttpMethod.Post, Resource, voucher);
    }

    /// <summary>
    /// Here accounts can only be found or fetched, while the library's AccountConnector can also
    /// create and update them.
    /// </summary>
    public class AccountConnector : BaseConnector
    {
        protected override string Resource => "accounts";
        public Accounts Find() => FindPage<Accounts>();
        public Account Get(string number) => GetOne<Account>(number);
    }

    public class CostCenterConnector : BaseConnector
    {
        protected override string Resource => "costcenters";
        public CostCenters Find() => FindPage<CostCenters>();
        public CostCenter Get(string code) => GetOne<CostCenter>(code);
    }

    public class VoucherSeriesConnector : BaseConnector
    {
        protected override string Resource => "voucherseries";
        public VoucherSeriesCollection Find() => FindPage<VoucherSeriesCollection>();
        public VoucherSeries Get(string code) => GetOne<VoucherSeries>(code);
    }

    public class ProjectConnector : BaseConnector
    {
        public enum Status { NOTSTARTED, ONGOING, COMPLETED }
        protected override string Resource => "projects";
        public Projects Find() => FindPage<Projects>();
        public Project Get(string number) => GetOne<Project>(number);
    }

    public class CompanySettingsConnector : BaseConnector
    {
        protected override string Resource => "settings/company";
        public CompanySettings Get() => Send<CompanySettings>(HttpMethod.Get, Resource);
    }

    public class AuthorizationConnector : BaseConnector
    {
        protected override string Resource => "authorization";
        public string GetAccessToken(string authorizationCode, string clientSecret)
        {
            ConnectionCredentials.ClientSecret = clientSecret;
            return Send<Authorization>(HttpMethod.Post, Resource, new Authorization { AuthorizationCode = authorizationCode })?.AccessToken;
        }
    }
}
