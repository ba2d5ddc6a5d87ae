/*
 * Holds small customer types and picks a customer connector from the cashier's configured
 * datasource. Each call to the factory builds a new connector instance, so callers share no
 * connector.
 */
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Dradario.Isupos.Client.Base.Data.Customer;
using Dradario.Isupos.CentralAPI.Responses.Customer;
using Dradario.Isupos.CentralAPIClient.Interface;
using CustomerConnector = Dradario.Isupos.CentralAPI.Connectors.CustomerConnector;
using Dradario.Isupos.CentralAPI.Responses.Customer;

namespace Dradario.Isupos.Client.Base.Modules
{
  public class NewCustomerNumberEntry
  {
    public string customerNumber { get; set; }
  }


  public class CustomerConnectorFactory
  {
    // Factory method to create a customer connector based on the selected customer datasource
    public static ICentralCustomerConnector GetConnector()
    {
      // Only OfflineWithCentral yields CentralCustomerConnector; Online, Local and any other
      // value, including casts outside the enum, get CentralOnlineCustomerConnector.
      switch (Cashier.CustomerDatasource)
      {
        case CustomerDatasourceEnum.Online:
          return new CentralOnlineCustomerConnector();

        case CustomerDatasourceEnum.OfflineWithCentral:
          return new CentralCustomerConnector();

        case CustomerDatasourceEnum.Local:
          return new CentralOnlineCustomerConnector();

        default:
          return new CentralOnlineCustomerConnector();
      }
    }
  }

  /// <summary>
  /// No defaults are set here, so an unset PageSize is zero, ExactMatch is false and SearchPhrase
  /// is null.
  /// </summary>
  public class CustomerSearchQuery
  {
    public string SearchPhrase { get; set; }
    public CustomerSearchType SearchType { get; set; }
    public int PageSize { get; set; }
    public bool ExactMatch { get; set; }
  }
}
