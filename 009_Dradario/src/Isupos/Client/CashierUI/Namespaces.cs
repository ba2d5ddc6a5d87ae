// Namespaces the cashier screens import but take no type from; declared so their using lines resolve.
// (Dradario.Isupos.Client.CashierUI.Base and .Manager are not declared: a namespace of that name
// would hide Client.Base.Cashier and Translation.Manager for every file under CashierUI, so the two
// files importing them had those using lines dropped instead.)
namespace Dradario.Illicium.Base { }
namespace Dradario.Lagerkoll.WCF { }
namespace UIManagerBase.Display { }
namespace UIManagerBase.Dialogs { }
