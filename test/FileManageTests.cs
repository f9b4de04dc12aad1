using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Zalvotia.Ics.MixingPile.Tests;

public class FileManageTests : HostTestBase
{
    private const string Url = "/api/ics/mixing-pile/file-manage/";

    private async Task<JsonNode> UploadAsync(string action, string content)
    {
        var form = new MultipartFormDataContent { { new StringContent(content), "file", "a.txt" } };
        var response = await Client.PostAsync(Url + action, form);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<JsonNode>();
    }

    private static string Query(JsonNode file) => $"?FileName={file["fileName"]}&FileType={file["fileType"]}&FileToken={file["fileToken"]}";

    [Fact]
    public async Task Resource_file_is_served_from_ResourceFiles_and_other_names_are_not_found()
    {
        var folder = Path.Combine(Factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath, "ResourceFiles");
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, Folder.GetHashCode() + ".txt");
        await File.WriteAllTextAsync(path, "manual");
        try
        {
            var response = await Client.GetAsync(Url + "download-resource-file?fileName=" + Path.GetFileName(path));
            Assert.Equal("manual", await response.Content.ReadAsStringAsync());
            Assert.Equal("text/plain", response.Content.Headers.ContentType.MediaType);
            foreach (var name in new[] { "..%2Fappsettings.json", "..", "missing.txt" })
                Assert.Equal(HttpStatusCode.NotFound, (await Client.GetAsync(Url + "download-resource-file?fileName=" + name)).StatusCode);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task Local_file_downloads_as_uploaded_and_empty_upload_is_refused()
    {
        var file = await UploadAsync("upload-local-file", "local");
        var response = await Client.GetAsync(Url + "download-local-file" + Query(file));
        Assert.Equal("local", await response.Content.ReadAsStringAsync());
        Assert.Equal("a.txt", response.Content.Headers.ContentDisposition.FileName);

        var empty = await Client.PostAsync(Url + "upload-local-file", new MultipartFormDataContent { { new StringContent("x"), "other" } });
        Assert.Equal(HttpStatusCode.Forbidden, empty.StatusCode);
        Assert.Equal("上传文件为空！", (await empty.Content.ReadFromJsonAsync<JsonNode>())["error"]["message"].ToString());
    }

    [Fact]
    public async Task Temp_file_downloads_once()
    {
        var file = await UploadAsync("upload-temp-file", "temp");
        Assert.Equal("temp", await Client.GetStringAsync(Url + "download-temp-file" + Query(file)));
        Assert.Equal(HttpStatusCode.NotFound, (await Client.GetAsync(Url + "download-temp-file" + Query(file))).StatusCode);
    }

    [Fact]
    public async Task File_jobs_need_the_token()
    {
        foreach (var action in new[] { "download-resource-file?fileName=a.txt", "download-local-file", "download-temp-file" })
            Assert.Equal(HttpStatusCode.Unauthorized, (await Anonymous.GetAsync(Url + action)).StatusCode);
        foreach (var action in new[] { "upload-local-file", "upload-temp-file" })
            Assert.Equal(HttpStatusCode.Unauthorized, (await Anonymous.PostAsync(Url + action, new StringContent("", Encoding.UTF8))).StatusCode);
    }
}
