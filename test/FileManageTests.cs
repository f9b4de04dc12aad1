/*
 * Covers the file-manage endpoints: resource files read from the content root's ResourceFiles
 * folder, local and temporary files uploaded and then downloaded with the query their upload
 * returns, and the bearer token each endpoint needs. CallAsync turns every response into one
 * string of status code, media type and body, which the assertions compare whole.
 */
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Zalvotia.Ics.MixingPile.Tests;

public class FileManageTests : HostTestBase
{
    private const string Url = "/api/ics/mixing-pile/file-manage/";

    /// <summary>
    /// Actions starting with upload are posted with the form; all others are fetched with GET and
    /// the form is not sent.
    /// </summary>
    private async Task<string> CallAsync(HttpClient client, string action, params string[] files)
    {
        // The empty x field leaves a form to send when no file names are given, as in the
        // empty-upload check.
        var form = new MultipartFormDataContent { { new StringContent(""), "x" } };
        foreach (var file in files)
            form.Add(new StringContent("bytes"), "file", file);
        var response = action.StartsWith("upload") ? await client.PostAsync(Url + action, form) : await client.GetAsync(Url + action);
        return $"{(int)response.StatusCode} {response.Content.Headers.ContentType?.MediaType} {await response.Content.ReadAsStringAsync()}";
    }

    /// <summary>
    /// Splits off the status and media type at the first two spaces, parses the JSON body of the
    /// upload reply and turns it into the download query.
    /// </summary>
    private async Task<string> UploadAsync(string action) => Query(JsonNode.Parse((await CallAsync(Client, action, "a.txt")).Split(' ', 3)[2]));

    [Fact]
    public async Task Resource_file_is_served_and_other_names_are_not_found()
    {
        var path = Path.Combine(Factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath, "ResourceFiles", Path.GetRandomFileName() + ".txt");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        await File.WriteAllTextAsync(path, "manual");
        Assert.Equal("200 text/plain manual", await CallAsync(Client, "download-resource-file?fileName=" + Path.GetFileName(path)));
        File.Delete(path);
        // An escaped ../ path, a bare .. and the file just deleted are each expected to answer
        // 404.
        foreach (var name in new[] { "..%2Fappsettings.json", "..", Path.GetFileName(path) })
            Assert.StartsWith("404", await CallAsync(Client, "download-resource-file?fileName=" + name));
    }

    [Fact]
    public async Task Local_files_download_as_uploaded_temp_files_once_and_empty_uploads_fail()
    {
        Assert.Equal("200 text/plain bytes", await CallAsync(Client, "download-local-file" + await UploadAsync("upload-local-file")));
        // A form with no file part is expected to answer 403 with the error message 上传文件为空！.
        Assert.Equal("403 application/json {\"error\":{\"message\":\"上传文件为空！\"}}", await CallAsync(Client, "upload-local-file"));
        var query = await UploadAsync("upload-temp-file");
        Assert.Equal("200 text/plain bytes", await CallAsync(Client, "download-temp-file" + query));
        // A temp file is served once: a second download with the same token is not found.
        Assert.StartsWith("404", await CallAsync(Client, "download-temp-file" + query));
    }

    [Fact]
    public async Task File_jobs_need_the_token()
    {
        // Every action answers 401 to the anonymous client, uploads included even though a file is
        // attached.
        foreach (var action in new[] { "download-resource-file", "download-local-file", "download-temp-file", "upload-local-file", "upload-temp-file" })
            Assert.StartsWith("401", await CallAsync(Anonymous, action, "a.txt"));
    }
}
