/*
 * Describes an exported file. The constructors that take a name give it a fresh token, which names
 * its blob.
 */
namespace Zalvotia.Ics.MixingPile.FileManage;

public class FileInfoModel
{
    public string FileName { get; set; }
    public string FileType { get; set; }
    public long FileSize { get; set; }
    public string FileToken { get; set; }

    public FileInfoModel()
    {
    }

    public FileInfoModel(string fileName, string fileType)
    {
        FileName = fileName;
        FileType = fileType;
        // The "N" format gives 32 hex digits without hyphens. ExportToExcelAsync uses the
        // two-argument form, so FileSize stays 0 there.
        FileToken = Guid.NewGuid().ToString("N");
    }

    public FileInfoModel(string fileName, string fileType, long fileSize) : this(fileName, fileType)
    {
        FileSize = fileSize;
    }
}
