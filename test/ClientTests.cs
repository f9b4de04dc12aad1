/*
 * Drives the client API over HTTP: anonymous equipment-status reports that list rigs still lacking
 * a client, then create, update, read, list, delete and paging through the signed-in client. xUnit
 * builds the class anew for each test, so each test starts on the empty database of its own
 * HostTestBase.
 */
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace Zalvotia.Ics.MixingPile.Tests;

public class ClientTests : HostTestBase
{
    private const string Url = "/api/ics/mixing-pile/clients/client/";

    /// <summary>
    /// Joins the code of every entry in the reply's items array with spaces, so assertions read
    /// like "R3 R1 R2".
    /// </summary>
    private async Task<string> CodesAsync(string query) => string.Join(" ", (await GetJsonAsync(Url + query))["items"].AsArray().Select(c => c["code"]));

    [Fact]
    public async Task Rigs_that_report_a_status_are_listed_until_a_client_has_their_code()
    {
        // The random prefix picks this test's two rigs out of the no-line-clients reply.
        var code = Guid.NewGuid().ToString();
        await Anonymous.PostAsJsonAsync(Url + "set-equipment-status", new { code = code + "b", status = 1 });
        await Anonymous.PostAsJsonAsync(Url + "set-equipment-status", new { code = code + "a", status = 2 });
        // Creating a client with rig b's code is expected to drop b from no-line-clients, leaving
        // only a with its status 2.
        await PostAsync(Url, new { code = code + "b" });
        var rigs = (await GetJsonAsync(Url + "no-line-clients")).AsArray().Where(r => r["code"].ToString().StartsWith(code));
        Assert.Equal(code + "a 2", string.Join(",", rigs.Select(r => $"{r["code"]} {r["status"]}")));
    }

    [Fact]
    public async Task Client_is_created_updated_read_listed_and_deleted()
    {
        var id = JsonNode.Parse(await PostAsync(Url, new { code = "R1" }))["id"];
        await Client.PutAsJsonAsync(Url + id, new { code = "R2", name = "two" });
        Assert.Equal("two", (await GetJsonAsync(Url + id))["name"].ToString());
        Assert.Equal("R2", await CodesAsync("list"));
        await Client.DeleteAsync(Url + id);
        // A deleted client is expected to answer 403 rather than 404.
        Assert.Equal(403, (int)(await Client.GetAsync(Url + id)).StatusCode);
    }

    [Fact]
    public async Task Client_page_sorts_by_Sorting_or_else_by_code()
    {
        foreach (var (code, name) in new[] { ("R2", "a"), ("R3", "c"), ("R1", "b") })
            await PostAsync(Url, new { code, name });
        // In code order the clients are R1, R2, R3, so skipping one and taking one gives R2.
        Assert.Equal("R2", await CodesAsync("?SkipCount=1&MaxResultCount=1"));
        // Names a, c, b sorted descending give c, b, a, that is R3, R1, R2.
        Assert.Equal("R3 R1 R2", await CodesAsync("?Sorting=Name desc"));
    }
}
