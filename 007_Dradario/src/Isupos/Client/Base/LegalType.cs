namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// LegalTypeEnum (Related to a customer): Swedish interpretation of the person (f.eks. Natural & legal).
    /// </summary>
    public enum LegalType
    {
        /// <summary>
        /// Natural, person
        /// </summary>
        Natural,//0
        /// <summary>
        /// Legal, organization
        /// </summary>
        Legal,//1
    };
}
