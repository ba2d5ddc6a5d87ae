/*
 * Adds one typed Entry and a Guid string to Result's fields.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class GenericOrderResult<T> : Result
    {
        public T Entry { get; set; }

        public string Guid { get; set; }
    }
}
