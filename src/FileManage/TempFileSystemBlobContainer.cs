/*
 * Empty marker type that selects the IBlobContainer holding temporary Excel exports.
 */
namespace Zalvotia.Ics.MixingPile.FileManage;

public class TempFileSystemBlobContainer
{
}
