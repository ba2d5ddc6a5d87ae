/*
 * Abstract base that gives each order entry a numeric Id, a Guid string and an origin type.
 */
using FenviFen.Order;
using System;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public abstract class V3OrderEntry
    {
        public long Id { get; set; }

        public string Guid { get; set; }

        public V3OrderOriginTypeEnum OrderOriginType { get; set; }
    }
}
