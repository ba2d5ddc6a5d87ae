/*
 * Points a created order back to its origin by number, name, GUID and V3OrderOriginTypeEnum type.
 */
using FenviFen.Order;

namespace Dradario.Isupos.Client.Base.Modules.Orders
{
    public class CreatedOrderRefBack
    {
        public string OriginNumber { get; set; }
        public V3OrderOriginTypeEnum OriginType { get; set; }
        public string OriginName { get; set; }
        public string OriginGuid { get; set; }
    }
}
