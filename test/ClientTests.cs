using System;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;

namespace Zalvotia.Ics.MixingPile.Tests;

public class ClientTests : HostTestBase
{
    private const string Url = "/api/ics/mixing-pile/clients/client";

    [Fact]
    public async Task Rigs_that_report_a_status_are_listed_until_a_client_has_their_code()
    {
        var prefix = Guid.NewGuid().ToString("N");
        await Anonymous.PostAsJsonAsync(Url + "/set-equipment-status", new { code = prefix + "b", status = 1 });
        await Anonymous.PostAsJsonAsync(Url + "/set-equipment-status", new { code = prefix + "a", status = 2 });
        await PostJsonAsync(Url, new { code = prefix + "b", name = "bound" });

        var rigs = (await GetJsonAsync(Url + "/no-line-clients")).AsArray().Where(r => r["code"].ToString().StartsWith(prefix)).ToList();
        Assert.Equal(prefix + "a", Assert.Single(rigs)["code"].ToString());
        Assert.Equal(2, (int)rigs[0]["status"]);
    }

    [Fact]
    public async Task Client_is_created_updated_read_listed_and_deleted()
    {
        var id = (await PostJsonAsync(Url, new { code = "R1", name = "one" }))["id"].ToString();
        (await Client.PutAsJsonAsync($"{Url}/{id}", new { code = "R1", name = "first" })).EnsureSuccessStatusCode();
        Assert.Equal("first", (await GetJsonAsync($"{Url}/{id}"))["name"].ToString());
        Assert.Equal(id, (await GetJsonAsync(Url + "/list"))["items"][0]["id"].ToString());

        (await Client.DeleteAsync($"{Url}/{id}")).EnsureSuccessStatusCode();
        Assert.Equal(HttpStatusCode.Forbidden, (await Client.GetAsync($"{Url}/{id}")).StatusCode);
    }

    [Fact]
    public async Task Client_page_sorts_by_Sorting_or_else_by_code()
    {
        foreach (var (code, name) in new[] { ("R2", "a"), ("R3", "c"), ("R1", "b") })
            await PostJsonAsync(Url, new { code, name });

        var page = await GetJsonAsync(Url + "?SkipCount=1&MaxResultCount=1");
        Assert.Equal(3, (int)page["totalCount"]);
        Assert.Equal("R2", Assert.Single(page["items"].AsArray())["code"].ToString());
        Assert.Equal("R3", (await GetJsonAsync(Url + "?Sorting=Name desc"))["items"][0]["code"].ToString());
    }
}
