/*
 * Whether a journal item belongs to the common entity or a legal entity.
 */
namespace Dradario.Isupos.Client.Base.Data.Journal
{
    public enum JournalContext
    {
        CommonEntity,
        LegalEntity
    }
}
