/*
 * Matrix button store that also reads, lists, writes and deletes SettingsEntry values by key,
 * overlapping ISettingsDatastore's GetSetting.
 */
using System.Collections.Generic;
using Dradario.Isupos.Client.Base.Data.Common;


namespace Dradario.Isupos.Client.Base.Data.Settings
{
    public interface IMatrixButtonDatastore : IDatastore<MatrixButtonEntry>
    {
        MatrixButtonEntry GetMatrixButtonEntry(int datastoreId);
        List<MatrixButtonEntry> GetMatrixButtonEntryList();
        MatrixButtonEntry NewMatrixButtonEntry();
        SettingsEntry GetSetting(string key);
        /// <summary>
        /// includeAll defaults to false, so a call with no argument lists a different set than a
        /// call with true.
        /// </summary>
        List<string> GetSettingsList(bool includeAll = false);
        void SetSetting(SettingsEntry setting);
        void DeleteSetting(SettingsEntry setting);
    }
}
