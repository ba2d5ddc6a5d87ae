/*
 * Settings store whose only addition is reading one SettingsEntry by key.
 */
using Dradario.Isupos.Client.Base.Data.Common;


namespace Dradario.Isupos.Client.Base.Data.Settings
{
    public interface ISettingsDatastore : IDatastore<SettingsEntry>
    {
        SettingsEntry GetSetting(string key);
    }
}
