/*
 * Base contract shared by every datastore here: connect, disconnect, and store or delete one entry
 * type derived from DataEntry.
 */
namespace Dradario.Isupos.Client.Base.Data.Common
{
    public interface IDatastore<T> where T:DataEntry
    {
        void Store(T entry);
        void Connect();
        void Disconnect();
        void Delete(T entry);
    }
}
