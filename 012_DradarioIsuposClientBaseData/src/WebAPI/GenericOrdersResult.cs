/*
 * Paged result whose constructor starts list and ExtraInformation empty, so callers can add items
 * without null checks.
 */
using System.Collections.Generic;
using ralveRex.Lib.Std.Data.ApiModels;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class GenericOrdersResult<T> : PagedResult<T>
    {
        public GenericOrdersResult()
        {
            list = new List<T>();
            ExtraInformation = new List<string>();
        }
    }
}
