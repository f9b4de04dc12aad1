/*
 * Test base that gives each instance its own web host, with a temporary folder holding both the
 * database file and the blob store, plus the token the AuthServer stub accepts. Its helpers parse
 * JSON replies, post bodies, build the query string for a returned file and read back exported
 * workbooks.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using NPOI.XSSF.UserModel;

namespace Zalvotia.Ics.MixingPile.Tests;

// Starts the host on its own database file and blob folder; Client is signed in, Anonymous is not.
public abstract class HostTestBase : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    protected readonly WebApplicationFactory<Program> Factory;
    protected readonly HttpClient Client;
    protected readonly HttpClient Anonymous;

    protected HostTestBase()
    {
        // "test" here matches the Bearer test header set on Client, which the AuthServer stub
        // compares with AuthServer:Token.
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder => builder
            .UseSetting("ConnectionStrings:Default", $"Data Source={_folder}/test.db")
            .UseSetting("BlobStoring:BasePath", _folder)
            .UseSetting("AuthServer:Token", "test"));
        Client = Factory.CreateClient();
        Client.DefaultRequestHeaders.Add("Authorization", "Bearer test");
        Anonymous = Factory.CreateClient();
    }

    protected async Task<JsonNode> GetJsonAsync(string url) => JsonNode.Parse(await Client.GetStringAsync(url));

    protected async Task<string> PostAsync(string url, object body)
    {
        var response = await Client.PostAsJsonAsync(url, body);
        // EnsureSuccessStatusCode throws on a failed status, so the test fails at this call;
        // trimming quotes turns a JSON string reply such as "abc" with its quotes into plain abc.
        return (await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync()).Trim('"');
    }

    protected static string Query(JsonNode file) => $"?FileName={file["fileName"]}&FileType={file["fileType"]}&FileToken={file["fileToken"]}";

    // Exports a file and downloads it: a line of cells per row.
    protected async Task<string[]> ReadExcelAsync(string url)
    {
        // The export call returns a file descriptor, which is then downloaded from
        // download-temp-file, so each export can be read only once.
        var file = await Client.GetStreamAsync("/api/ics/mixing-pile/file-manage/download-temp-file" + Query(await GetJsonAsync(url)));
        // Only the first sheet is read, and the cells of each row are joined with |.
        return new XSSFWorkbook(file).GetSheetAt(0).Cast<NPOI.SS.UserModel.IRow>().Select(row => string.Join("|", row.Cells)).ToArray();
    }

    public void Dispose()
    {
        // The host is disposed first so that it stops before its database file and blobs are
        // removed.
        Factory.Dispose();
        Directory.Delete(_folder, true);
    }
}
