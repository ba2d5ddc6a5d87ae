namespace FenviFen.Cashier
{
    /// <summary>
    /// What a control unit reports about itself, with the company it is registered for.
    /// </summary>
    public class ControlUnitInformation
    {
        public string Brand { get; set; }
        public bool CloudBasedUnit { get; set; }
        public string SerialNumber { get; set; }
        public string Type { get; set; }
        public string Version { get; set; }
        public CompanyInformation Company { get; set; }
    }

    public class CompanyInformation
    {
        public string Name { get; set; }
        public string OrganisationNumber { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string PostCode { get; set; }
        public string City { get; set; }
        public string Telephone { get; set; }
        public string Fax { get; set; }
        public string Homepage { get; set; }
    }
}
