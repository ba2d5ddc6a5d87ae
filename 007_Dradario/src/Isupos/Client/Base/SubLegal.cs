using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data;
using System.Linq;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// Process-wide store of sub-company entities keyed by company org number, persisted as one
    /// setting.
    /// </summary>
    public class SubLegal
    {
        private const string SUB_LEGAL_SETTINGS_KEY = "SubLegalEntities";

        private static SubLegal manager = new SubLegal();

        /// <summary>
        /// Static and loaded lazily once; later changes to the stored setting made elsewhere are
        /// not re-read.
        /// </summary>
        private static Dictionary<string, SubLegalEntity> subEntities;

        /// <summary>
        /// Global Instance for the SubLegal app.
        /// </summary>
        public static SubLegal Manager { get { return manager; } }

        /// <summary>
        /// An indexer that gets or sets a sub entity by its company Org Nr
        /// </summary>
        public SubLegalEntity this[string index]
        {
            get
            {
                if (string.IsNullOrWhiteSpace(index))
                    return null;

                // Loads before the first lookup so the dictionary is never null past this point.
                Load();

                if (subEntities.ContainsKey(index))
                    return subEntities[index];

                return null;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(index))
                    return;

                Load();

                // A new entity is keyed by its own CompanyOrgNr, not by the index, so the two must
                // match or the entry lands under a different key.
                if (subEntities.ContainsKey(index))
                    subEntities[index] = value;
                else
                    subEntities.Add(value.CompanyOrgNr, value);

                // Every set writes the whole dictionary back to settings.
                Store();
            }
        }

        /// <summary>
        /// A function that returns a subEntity list by C# Linq
        /// </summary>
        public List<SubLegalEntity> GetList(bool includeInactive = false)
        {
            Load();

            // The bitwise or makes includeInactive=true return every entry with a non-blank key;
            // blank keys are always excluded. Sorted by CompanyName.
            return subEntities.Where(e => !(string.IsNullOrWhiteSpace(e.Key)) && e.Value.Active | includeInactive).OrderBy(x => x.Value.CompanyName).Select(e => e.Value).ToList();
        }

        /// <summary>
        ///  Loads and Instantiate the subLegal Entity Dictionary
        /// </summary>
        private void Load()
        {
            if (subEntities != null)
                return;

            // The stored value is cast directly, so a setting of another type throws
            // InvalidCastException here.
            var dictionary = Cashier.GetSetting(SUB_LEGAL_SETTINGS_KEY);

            if (dictionary == null)
                subEntities = new Dictionary<string, SubLegalEntity>();
            else
                subEntities = (Dictionary<string, SubLegalEntity>)dictionary;

        }

        /// <summary>
        /// Store the subLegalEnty Dictionary
        /// </summary>
        private void Store()
        {
            // Nothing to write until Load has run.
            if (subEntities == null)
                return;

            Cashier.SetSetting(SUB_LEGAL_SETTINGS_KEY, subEntities);
        }
    }
}
