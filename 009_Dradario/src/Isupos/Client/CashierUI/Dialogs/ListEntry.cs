namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>A company choice in a drop-down list: the name shown and its organisation number.</summary>
    public class ListEntry
    {
        public string Name { get; set; }
        public string OrgNr { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
