/*
 * Pairs a control unit id with a control code, both strings.
 */
using FenviFen;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ControlUnit
    {
        public string UnitId { get; set; }
        public string ControlCode { get; set; }
    }
}
