namespace Dradario.Bribera.BelnoBexLib.DataModel
{
	[System.Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
	public enum ServiceIdentificationEnum 
    {
        ResetMerchantPassword,
        PrintLastEMVTransaction,
        PrintTerminalConfig,
        ExtractLogFiles,
        LogLevel_0,
        LogLevel_1,
        LogLevel_2,
        LogLevel_3,
        LogLevel_4,
        UpdateParameters,
        HostLogin
    }
}
