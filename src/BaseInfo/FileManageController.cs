/*
 * Serves file uploads and downloads over HTTP from three stores: read-only resource files in the
 * virtual file system, kept blobs in the local container and one-shot blobs in the temp container.
 * Each upload reads the first form file, caps it at 100 MiB, saves its bytes under the token of a
 * new FileInfoModel and returns that model. To download, the caller sends the model back, and its
 * token, type and name drive both the lookup and the response. A temp download deletes the blob
 * after reading it, so each temp upload can be fetched once.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvotia.Ics.MixingPile.FileManage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.FileProviders;
using Volo.Abp;
using Volo.Abp.Auditing;
using Volo.Abp.BlobStoring;
using Volo.Abp.VirtualFileSystem;

namespace Zalvotia.Ics.MixingPile.BaseInfo
{
    /// <summary>
    /// 文件管理控制器
    /// </summary>
    [Route("/api/ics/mixing-pile/file-manage")]
    public class FileManageController : MixingPileController
    {
        /// <summary>
        /// Blob store for uploaded files that stay after download, keyed by
        /// FileInfoModel.FileToken.
        /// </summary>
        private readonly IBlobContainer<LocalFileSystemBlobContainer> _localBlobContainer;
        /// <summary>
        /// Blob store for one-shot files; DownloadTempFile removes each entry it serves.
        /// </summary>
        private readonly IBlobContainer<TempFileSystemBlobContainer> _tempBlobContainer;
        /// <summary>
        /// Supplies the bundled files read from the /ResourceFiles/ folder.
        /// </summary>
        private readonly IVirtualFileProvider _virtualFileProvider;

        public FileManageController(IBlobContainer<LocalFileSystemBlobContainer> localBlobContainer, IBlobContainer<TempFileSystemBlobContainer> tempBlobContainer, IVirtualFileProvider virtualFileProvider)
        {
            _localBlobContainer = localBlobContainer;
            _tempBlobContainer = tempBlobContainer;
            _virtualFileProvider = virtualFileProvider;
        }

        /// <summary>
        /// 下载资源文件
        /// </summary>
        /// <param name="fileName">文件名,沙库集成脚手架.rar</param>
        /// <returns></returns>
        [DisableAuditing]
        [HttpGet]
        [Authorize]
        [Route("download-resource-file")]
        public async Task<ActionResult> DownloadResourceFile(string fileName)
        {
            const string path = "/ResourceFiles/";
            // Rejects any name that could point outside /ResourceFiles/, such as "sub/a.rar",
            // "..\\x.rar" or "..", with the same 404 as a missing file.
            if (string.IsNullOrWhiteSpace(fileName)
                || fileName.IndexOfAny(new[] { '/', '\\' }) >= 0
                || fileName == "."
                || fileName == "..")
                return NotFound("未找到要下载的文件！");

            var fileInfo = _virtualFileProvider.GetFileInfo(path + fileName);
            if (!fileInfo.Exists)
                return NotFound("未找到要下载的文件！");

            var provider = new FileExtensionContentTypeProvider();

            // The content type is looked up from the file extension; an unknown extension falls
            // back to the generic binary type below.
            if (!provider.TryGetContentType(fileInfo.PhysicalPath, out var contentType))
            {
                contentType = "application/octet-stream";
            }

            // The stream is disposed when the method returns, after its bytes have been copied
            // into memory.
            await using var fileReadStream = fileInfo.CreateReadStream();

            var bytes = await fileReadStream.GetAllBytesAsync();
            if (bytes == null)
                return NotFound("未找到要下载的文件！");

            return File(bytes, contentType, fileInfo.Name);
        }

        /// <summary>
        /// 上传本地文件
        /// </summary>
        /// <returns></returns>
        /// <exception cref="UserFriendlyException"></exception>
        [DisableAuditing]
        [HttpPost]
        [Authorize]
        [Route("upload-local-file")]
        public async Task<FileInfoModel> UploadLocalFile()
        {
            try
            {
                // Only the first file of the multipart form is stored; any further files are
                // ignored.
                var file = Request.Form.Files.FirstOrDefault();
                if (file == null)
                {
                    throw new UserFriendlyException("上传文件为空！", null, null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                }
                // 104857600 is 100 × 1024 × 1024, so a file of exactly 104857600 bytes is accepted
                // and one of 104857601 bytes is rejected.
                if (file.Length > 104857600) //100M
                {
                    throw new UserFriendlyException("上传最大文件为100M", null, null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                }

                var fileDto = new FileInfoModel(file.FileName, file.ContentType, file.Length);
                byte[] fRead;
                await using (var stream = file.OpenReadStream())
                    fRead = stream.GetAllBytes();
                // The token on the returned model is the blob key, and the client must send it
                // back to DownloadLocalFile.
                await _localBlobContainer.SaveAsync(fileDto.FileToken, fRead);

                return fileDto;
            }
            catch (UserFriendlyException e)
            {
                // Rethrows with only the message and the Warning log level; exceptions of other
                // types are not caught and pass through unchanged.
                throw new UserFriendlyException(e.Message, null, null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
            }
        }

        /// <summary>
        /// 下载本地文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [DisableAuditing]
        [HttpGet]
        [Authorize]
        [Route("download-local-file")]
        public async Task<ActionResult> DownloadLocalFile(FileInfoModel file)
        {
            // Token, type and name all come from the request, so the response carries whatever
            // content type and file name the caller supplies.
            var bytes = await _localBlobContainer.GetAllBytesOrNullAsync(file.FileToken);
            if (bytes == null)
                return NotFound("未找到要下载的文件！");

            return File(bytes, file.FileType, file.FileName);
        }

        /// <summary>
        /// 上传临时文件【上传下载完毕即销毁】
        /// </summary>
        /// <returns></returns>
        /// <exception cref="UserFriendlyException"></exception>
        [DisableAuditing]
        [HttpPost]
        [Authorize]
        [Route("upload-temp-file")]
        public async Task<FileInfoModel> UploadTempFile()
        {
            try
            {
                var file = Request.Form.Files.FirstOrDefault();
                if (file == null)
                {
                    throw new UserFriendlyException("上传文件为空！", null, null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                }
                if (file.Length > 104857600) //100M
                {
                    throw new UserFriendlyException("上传最大文件为100M", null, null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
                }

                // Unlike UploadLocalFile, the size is not passed to the model.
                var fileDto = new FileInfoModel(file.FileName, file.ContentType);
                byte[] fRead;
                await using (var stream = file.OpenReadStream())
                    fRead = stream.GetAllBytes();
                await _tempBlobContainer.SaveAsync(fileDto.FileToken, fRead);

                return fileDto;
            }
            catch (UserFriendlyException e)
            {
                throw new UserFriendlyException(e.Message, null, null, null, Microsoft.Extensions.Logging.LogLevel.Warning);
            }
        }

        /// <summary>
        /// 下载临时文件【下载完毕即销毁】
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [DisableAuditing]
        [HttpGet]
        [Authorize]
        [Route("download-temp-file")]
        public async Task<ActionResult> DownloadTempFile(FileInfoModel file)
        {
            // A token that was never saved, or was already served once, yields null here and a
            // 404.
            var fileBytes = await _tempBlobContainer.GetAllBytesOrNullAsync(file.FileToken);
            if (fileBytes == null)
                return NotFound("未找到要下载的文件！");

            // The blob is deleted only after its bytes are in memory, so this response still has
            // the content, while a second request for the same token gets 404.
            await _tempBlobContainer.DeleteAsync(file.FileToken);
            return File(fileBytes, file.FileType, file.FileName);
        }
    }
}
