/*
 * Wraps a WCF net.tcp client for the local Visma integration service. Connect builds the channel
 * from host and port settings. Every call first goes through ValidateConnection, which pings the
 * service and reconnects once on failure. Each public call starts from an Error result that says
 * the connection failed and returns it unchanged if the connection cannot be validated. Otherwise
 * it returns the service's reply. Several calls also show non-OK replies to the user in a message
 * box.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.ISUVisma.ServiceLibrary;
using System.ServiceModel;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules
{
	public class VismaServiceIntegration
	{
    private string host = "127.0.0.1";
    private int port = 2202;
    private int readTimeout = 120;
    /// <summary>
    /// Send and receive timeouts, both in seconds.
    /// </summary>
    private int SendTimeout = 120;
    IVismaIntegrationService service;
		ChannelFactory<IVismaIntegrationService> serviceFactory;

		public VismaServiceIntegration()
		{
        }

		public void Connect()
		{
			try
			{
				// If the setting cannot be converted, the exception is swallowed and the previous
				// port stays, which is 2202 on the first call.
				port = Convert.ToInt32(Cashier.GetSetting("VismaServicePort"));
			}
			catch
			{ }

			host = (string)Cashier.GetSetting("VismaSericeHost");
			var endpointAddress = new EndpointAddress(new Uri(string.Format("net.tcp://{0}:{1}/VismaIntegrationService", host, port)));
			var binding = new NetTcpBinding();
			// Raises both message and buffer limits to the Int32 maximum so large customer or
			// order lists are not rejected by the default size limits.
			binding.MaxReceivedMessageSize = 2147483647;
			binding.MaxBufferSize = int.MaxValue;
			binding.SendTimeout = TimeSpan.FromSeconds(SendTimeout);
			binding.ReceiveTimeout = TimeSpan.FromSeconds(readTimeout);
			binding.Security.Mode = SecurityMode.None;
			serviceFactory = new ChannelFactory<IVismaIntegrationService>(binding, endpointAddress);
			// Under Mono the first net.tcp channel leaves an open ambient transaction on its thread, which
			// the till's SQLite connections would join (and lock on): the thread keeps the one it had.
			var ambient = System.Transactions.Transaction.Current;
			service = serviceFactory.CreateChannel();
			System.Transactions.Transaction.Current = ambient;
		}

		/// <summary>
		/// Returns false only after a reconnect attempt also fails, and shows the error to the user
		/// in that case. If Connect was never called, service is null, so the first Ping throws and
		/// a connection is made here. Callers therefore need no separate Connect call.
		/// </summary>
		bool ValidateConnection()
		{
			bool reconnect = false;
			try
			{
				service.Ping();
			}
			catch
			{ reconnect = true; }

			if (reconnect)
			{
				try
				{
					Connect();
					service.Ping();
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(Translation.Manager.Tr("Kan inte ansluta till Visma.") + " Error: " + ex.Message);
					return false;
				}
			}

			return true;
		}

		public void Ping()
		{
			if (!ValidateConnection())
				return;

			// Pings a second time after validation so the status and message can be shown to the
			// user.
			var result = service.Ping();
			System.Windows.Forms.MessageBox.Show(string.Format("Status: {0}, Message from service: {1}", result.Status.ToString(), result.Message));
		}

		public QueryResult CustomerList(string filter)
		{
			var result = new QueryResult();
			result.Message = Translation.Manager.Tr("Kan inte ansluta till Visma");
			result.Status = ResultStatusEnum.Error;

			if (!ValidateConnection())
				return result;

			result = service.CustomerQuery(filter);
			if (result.Status != ResultStatusEnum.OK)
				System.Windows.Forms.MessageBox.Show(string.Format("Status: {0}, Message: {1}", result.Status.ToString(), result.Message));

			return result;
		}

		public CustomerGetResult CustomerGet(string customerNumber)
		{
			var result = new CustomerGetResult();
			result.Message = Translation.Manager.Tr("Kan inte ansluta till Visma");
			result.Status = ResultStatusEnum.Error;

			if (!ValidateConnection())
				return result;

			result = service.CustomerGet(customerNumber);
			if (result.Status != ResultStatusEnum.OK)
				System.Windows.Forms.MessageBox.Show(string.Format("Status: {0}, Message: {1}", result.Status.ToString(), result.Message));

			return result;
		}

		public OrderGetResult OrderGet(double orderNum)
		{
			var result = new OrderGetResult();
			result.Message = Translation.Manager.Tr("Kan inte ansluta till Visma");
			result.Status = ResultStatusEnum.Error;

			if (!ValidateConnection())
				return result;

			result = service.OrderGet(orderNum);
			if (result.Status != ResultStatusEnum.OK)
				System.Windows.Forms.MessageBox.Show(string.Format("Status: {0}, Message: {1}", result.Status.ToString(), result.Message));

			return result;
		}

		public OrderQueryResult OrderList(string filter)
		{
			var result = new OrderQueryResult();
			result.Message = Translation.Manager.Tr("Kan inte ansluta till Visma");
			result.Status = ResultStatusEnum.Error;

			if (!ValidateConnection())
				return result;

			result = service.OrderQuery(filter);
			if (result.Status != ResultStatusEnum.OK)
				System.Windows.Forms.MessageBox.Show(string.Format("Status: {0}, Message: {1}", result.Status.ToString(), result.Message));

			return result;
		}

		public ArticleGetResult ArticleGet(string artNum)
		{
			var result = new ArticleGetResult();
			result.Message = Translation.Manager.Tr("Kan inte ansluta till Visma");
			result.Status = ResultStatusEnum.Error;

			if (!ValidateConnection())
				return result;

			// Unlike the query methods, a non-OK result here is returned without a message box,
			// and exceptions from the call are not caught.
			result = service.ArticleGet(artNum);

			return result;
		}


    public OrderCreateNoteResult CreateNote(double orderNumber, Dictionary<int, OrderUpdateEntry> articles)
    {
      var result = new OrderCreateNoteResult();
      result.Message = Translation.Manager.Tr("Kan inte ansluta till Visma");
      result.Status = ResultStatusEnum.Error;

			if (!ValidateConnection())
				return result;

			// Like ArticleGet, this returns the service result as is, without showing failures.
			result = service.OrderCreateNote(orderNumber, articles);

			return result;
		}

		public OrderAddResult OrderAdd(Order order)
		{
			var result = new OrderAddResult();
			result.Message = Translation.Manager.Tr("Kan inte ansluta till Visma");
			result.Status = ResultStatusEnum.Error;

			if (!ValidateConnection())
				return result;

			// Exceptions from the call leave the preset Error status in place and replace the
			// message with the exception text, so the caller still gets a result instead of an
			// exception.
			try
			{
				result = service.OrderAdd(order);
			}
			catch (Exception ex)
			{
        result.Message = "Det gick inte att skapa en order." + Environment.NewLine + "Felmeddelande: " + ex.Message;
			}

			return result;
		}

	}
}
