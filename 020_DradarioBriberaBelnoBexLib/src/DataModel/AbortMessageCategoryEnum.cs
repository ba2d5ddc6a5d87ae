namespace Dradario.Bribera.BelnoBexLib.DataModel
{
	[System.Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
	public enum AbortMessageCategoryEnum 
	{
        BalanceInquiry,
        CardAcquisition,
        Input,
        Loyalty,
        Payment,
        CardReaderInit,
        CardReaderPowerOff,
        Reconciliation,
        Reversal,
        StoredValue,
        PresentCard
    }
}
