namespace Dradario.Isupos.Client.CashierUI.Controls
{
}
