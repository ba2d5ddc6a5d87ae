/*
 * Reads and writes the help URL through the cashier settings, and narrows an array of key/value
 * message entries down to one language and one store type. FilterKeys makes two passes over the
 * same entries. The first pass collects entries whose key carries the current store type prefix
 * and strips that prefix. The second adds generic entries whose key was not already taken, so
 * store-specific text wins over generic text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dradario.Isupos.Client.Base.Modules.MessageCenter
{
    public class HelpInformation
    {
        public static string URL
        {
            // The second argument is passed to GetSetting along with the key "Help.Url", and the
            // setter writes any value back under that same key.
            get { return Cashier.GetSetting<string>("Help.Url", "https://www.helpdesk.example/se/foretag/hjalp/windows/"); }
            set { Cashier.SetSetting("Help.Url", value); }
        }
    }

    public class MessageEntry
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    // metod för filtrering av språk + store
    public static class MessageEntyArrayExtension
    {
        public static List<MessageEntry> FilterKeys(this MessageEntry[] me, string language, FenviFen.Cashier.StoreTypeEnum storeType)
        {
            List<MessageEntry> ret = new List<MessageEntry>();

            // Keys and the language are lowercased before matching, so prefixes compare without
            // regard to case; a null language or key throws.
            language = language.ToLower();

            var storeTypeString = storeType.ToString().ToLower();

            List<string> otherInstances = new List<string>();
            List<string> groupInstances = new List<string>();

            // otherInstances holds every store type name except the current one; groupInstances
            // holds all of them and is used in the second pass to skip any store-prefixed key.
            foreach (FenviFen.Cashier.StoreTypeEnum n in Enum.GetValues(typeof(FenviFen.Cashier.StoreTypeEnum)))
            {
                if (n != storeType)
                {
                    otherInstances.Add(n.ToString().ToLower());                 
                }
                groupInstances.Add(n.ToString().ToLower());
            }


            // first find all instances we are looking for
            foreach (var mitem in me)
            {
                // Removes the leading language plus the one character after it, and keys without
                // that prefix pass through unchanged. With language sv and a store type named
                // shop, sv.shop.title becomes shop.title here, then title below.
                var key = System.Text.RegularExpressions.Regex.Replace(mitem.Key.ToLower(), "^" + language + ".", "").ToLower();

                // ignore entries from other stores
                if (otherInstances.Any(s => key.StartsWith(s + ".")))
                    continue;

                // but use store specific mitem
                if (key.StartsWith(storeTypeString + "."))
                {
                    key = System.Text.RegularExpressions.Regex.Replace(key, "^" + storeTypeString + ".", "");
                    ret.Add(new MessageEntry()
                    {
                        Key = key,
                        Value = mitem.Value
                    });
                }
            }

            // then add all non-found
            foreach (var mitem in me)
            {
                var key = System.Text.RegularExpressions.Regex.Replace(mitem.Key.ToLower(), "^" + language + ".", "").ToLower();

                // ignore store specific entries
                if (groupInstances.Any(s => key.StartsWith(s + ".")))
                    continue;

                // Continuing the example, sv.title also reduces to title, which the first pass
                // already added, so the store-specific value is kept and this one is dropped;
                // repeated generic keys likewise keep only their first value.
                if (ret.Count(x => x.Key == key) == 0)
                {
                    ret.Add(new MessageEntry()
                    {
                        Key = key,
                        Value = mitem.Value
                    });
                }
            }

            return ret;
        }
    }


}
