/*
 * An attachment holding a file name, MIME type and text content, optionally sent as one numbered
 * chunk of several.
 */
namespace FenviFen.WebAPI
{
    public interface IBase64Attachment
    {
        string Filename { get; set; }
        string Mimetype { get; set; }
        string Content { get; set; }
        bool IsChunked { get; set; }
        int CurrentChunk { get; set; }
        int ChunksTotal { get; set; }
    }
}
