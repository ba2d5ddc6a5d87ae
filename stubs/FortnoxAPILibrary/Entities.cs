// Stand-in for the accounting service's client library (FortnoxAPILibrary): the entities part 014 reads and writes.
using System.Collections.Generic;
using FortnoxAPILibrary.Connectors;

namespace FortnoxAPILibrary
{
    /// <summary>
    /// This Voucher has only these fields, while the library's Voucher has more, such as its
    /// voucher number and year.
    /// </summary>
    public class Voucher
    {
        public string Description { get; set; }
        public string TransactionDate { get; set; }
        public string VoucherSeries { get; set; }
        public List<VoucherRow> VoucherRows { get; set; }
        public string Comments { get; set; }
        public string CostCenter { get; set; }
        public string Project { get; set; }
    }

    public class VoucherRow
    {
        public string Account { get; set; }
        public string Description { get; set; }
        public string Debit { get; set; }
        public string Credit { get; set; }
        public string CostCenter { get; set; }
        public string Project { get; set; }
    }

    public class Account { public string Number { get; set; } public string Description { get; set; } }
    public class AccountSubset { public string Number { get; set; } public string Description { get; set; } public string Active { get; set; } }
    public class Accounts { public string TotalPages { get; set; } public List<AccountSubset> AccountSubset { get; set; } }

    public class CostCenter { public string Code { get; set; } public string Active { get; set; } }
    public class CostCenterSubset { public string Code { get; set; } public string Description { get; set; } public string Active { get; set; } }
    public class CostCenters { public string TotalPages { get; set; } public List<CostCenterSubset> CostCenterSubset { get; set; } }

    public class VoucherSeries { public string Code { get; set; } public string Manual { get; set; } }
    public class VoucherSeriesSubset { public string Code { get; set; } public string Description { get; set; } public string Manual { get; set; } }
    public class VoucherSeriesCollection { public string TotalPages { get; set; } public List<VoucherSeriesSubset> VoucherSeriesSubset { get; set; } }

    public class Project
    {
        public string ProjectNumber { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public ProjectConnector.Status Status { get; set; }
    }
    public class ProjectSubset
    {
        public string ProjectNumber { get; set; }
        public string Description { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Status { get; set; }
    }
    public class Projects { public string TotalPages { get; set; } public List<ProjectSubset> ProjectSubset { get; set; } }

    public class CompanySettings { public string Name { get; set; } public string OrganizationNumber { get; set; } }

    public class Authorization { public string AuthorizationCode { get; set; } public string AccessToken { get; set; } }
}
