/*
 * Describes a document attached to a candidate cover: its type, custom name, extension, priority,
 * request chapter and a file body loaded through LoadFile.
 */
namespace Velvotra.Messages.Covers2022
{
    public interface ICandidateCoverDocument
    {
        int? CandidateDocType { get; set; }
        string CustomName { get; set; }
        string FileExtension { get; set; }
        int Priority { get; set; }
        int RequestChapter { get; set; }
        bool HasBody { get; }
        bool IsNew { get; }
        byte[] Body { get; }
        int Id { get; set; }

        bool LoadFile(string filePath);
    }
}
