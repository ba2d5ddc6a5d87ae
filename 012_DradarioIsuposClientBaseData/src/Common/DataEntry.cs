namespace Dradario.Isupos.Client.Base.Data.Common
{
    /// <summary>
    /// Basclass som innehåller buffertering och kontroll av ändringar för dataposter som skrivs till disk.
    /// </summary>
    public abstract class DataEntry
    {
        /// <summary>
        /// Unik nyckel för denna instans i datalagringen.
        /// </summary>
        protected int _datastoreId;

        /// <summary>
        /// Används för att se om datan innehåller ändringar som ska skrivas till datalagringen.
        /// </summary>
        private bool _changeFlag;

        /// <summary>
        /// Används för att se om datan ska tas bort från datalagringen.
        /// </summary>
        private bool _deleteFlag;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public DataEntry()
        {
            // New entries start as changed so that they get written at the first save.
            this._datastoreId = 0;
            this._changeFlag = true;
            this._deleteFlag = false;
        }

        /// <summary>
        /// Egenskap för att se om datan innehåller ändringar som ska skrivas till datalagringen.
        /// </summary>
        protected bool ChangeFlag
        {
            get { return _changeFlag; }
            set { _changeFlag = value; }
        }

        /// <summary>
        /// Egenskap för att se om datan ska tas bort från datalagringen.
        /// </summary>
        protected bool DeleteFlag
        {
            get { return _deleteFlag; }
            set { _deleteFlag = value; }
        }

        /// <summary>
        /// Unik nyckel för denna instans i datalagring.
        /// </summary>
        public int DatastoreId { get; set; }
    }
}
