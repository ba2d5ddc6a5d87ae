namespace Dradario.Bribera.BelnoBexLib.DataModel
{
	[System.Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
	public enum ReversalReasonEnum 
	{
        CustCancel,
        MerchantCancel,
        Malfunction,
        Unable2Compl
    }
}
