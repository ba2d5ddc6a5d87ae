/*
 * Keeps the currency list in the "CurrencyList" cashier setting and serves it either as a list or
 * as a dictionary keyed by name. The dictionary is built on first use, cached in a static field,
 * and discarded on every Store so the next read rebuilds it.
 */
using Dradario.Isupos.Client.Base.Data.Currency;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Modules
{
    public class CurrencyDatastore
    {
        protected static Dictionary<string, CurrencyEntry> dData;

        public static Dictionary<string, CurrencyEntry> GetDict()
        {
            if (dData != null) return dData;

            List<CurrencyEntry> data = GetList();

            dData = new Dictionary<string, CurrencyEntry>();

            // If two entries share a Name, the first one in the list wins and later ones are left
            // out of the dictionary.
            foreach (CurrencyEntry de in data)
                if (!dData.ContainsKey(de.Name))
                    dData.Add(de.Name, de);

            return dData;
        }

        public static List<CurrencyEntry> GetList()
        {
            object res = Cashier.GetSetting("CurrencyList");
            // An unset setting gives a new empty list on each call. Any other stored value is cast
            // straight to the list type.
            if (res == null) return new List<CurrencyEntry>();
            return (List<CurrencyEntry>)res;
        }

        public static void Store(List<CurrencyEntry> data)
        {
            Cashier.SetSetting("CurrencyList", data);
            // This is an apparently hackish thing to force retrieval from the serializer
            dData = null;
        }

        public static void Store(Dictionary<string, CurrencyEntry> data) => Store(data.Values.ToList());
    }
}
