// Namespaces of the central-server client that the callers name (types live in the files beside this one).
namespace Dradario.Isupos.CentralAPI.Model { }
namespace Dradario.Isupos.CentralAPI.Client { }
namespace Dradario.Isupos.CentralAPI.Entity { }
namespace Dradario.Isupos.CentralAPI.Service { }
namespace Dradario.Isupos.CentralAPI.ReceiptApi { }
namespace Dradario.Isupos.CentralAPI.Responses.Customer { }
namespace Dradario.Isupos.CentralAPI.Connectors { }
namespace Dradario.Isupos.CentralAPI.WebAPI { }
namespace Dradario.Isupos.CentralAPI.WebAPI.Smpnn { }
namespace Dradario.Isupos.CentralAPI.WebAPI.ServeIT { }
namespace Dradario.Isupos.CentralAPI.WebAPI.ServeIT.Entities { }
namespace Dradario.Isupos.CentralAPI.WebAPI.Leasing { }
namespace Dradario.Isupos.CentralAPIClient.Interface { }
namespace Dradario.Isupos.ISUVisma.ServiceLibrary { }
namespace Dradario.Isupos.CentralAPI.Connectors.CustomerConnector { }
namespace Dradario.Isupos.Data { }
namespace Dradario.Isupos.Base.Data.Customer { }
