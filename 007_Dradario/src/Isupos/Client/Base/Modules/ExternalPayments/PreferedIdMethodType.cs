/*
 * Three choices: QrCode, PhoneNumber or Ask. QrCode is 0 and is the default.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments
{
    public enum PreferedIdMethodType
    {
        QrCode,
        PhoneNumber,
        Ask
    }
}
