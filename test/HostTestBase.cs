using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Zalvotia.Ics.MixingPile.Tests;

// Starts the host on its own database file and blob folder; Client is signed in, Anonymous is not.
public abstract class HostTestBase : IDisposable
{
    protected const string Token = "test-token";
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "mixing-pile-tests", Guid.NewGuid().ToString("N"));
    protected readonly WebApplicationFactory<Program> Factory;
    protected readonly HttpClient Client;
    protected readonly HttpClient Anonymous;

    protected HostTestBase()
    {
        Directory.CreateDirectory(Folder);
        Factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder => builder
            .UseSetting("ConnectionStrings:Default", "Data Source=" + Path.Combine(Folder, "test.db"))
            .UseSetting("BlobStoring:BasePath", Path.Combine(Folder, "blobs"))
            .UseSetting("AuthServer:Token", Token));
        Client = Factory.CreateClient();
        Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
        Anonymous = Factory.CreateClient();
    }

    protected Task<JsonNode> GetJsonAsync(string url) => Client.GetFromJsonAsync<JsonNode>(url);

    protected async Task<JsonNode> PostJsonAsync(string url, object body)
    {
        var response = await Client.PostAsJsonAsync(url, body);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<JsonNode>();
    }

    public void Dispose()
    {
        Factory.Dispose();
        Directory.Delete(Folder, true);
    }
}
