/*
 * Builds one record through import-item, then checks the details it generates (by record, paged
 * and by id) and the two Excel exports made from them.
 */
using Xunit;

namespace Zalvotia.Ics.MixingPile.Tests;

public class DetailTests : HostTestBase
{
    private const string Url = "/api/ics/mixing-pile/records/detail/";

    // A record 2.5 m long at 55 kg/m: details at 1, 2 and 2.5 m.
    private Task<string> GenerateAsync() => PostAsync("/api/ics/mixing-pile/records/record/import-item",
        new { deviceCode = "G", designStakeLong = 3, constructionStakeLong = 2.5, designMAsh = 55, downSpeed = 100, upSpeed = 120 });

    [Fact]
    public async Task Details_come_per_started_metre_alone_or_paged_by_record_and_depth()
    {
        // list/{id} returns the record next to its details.
        var all = await GetJsonAsync(Url + "list/" + await GenerateAsync());
        // The last part holds only 0.5 m, so its ash is 0.5 × 55 = 27.5; every speed is the
        // upSpeed of 120.
        Assert.Equal("G 1/55/120 2/55/120 2.5/27.5/120", all["record"]["deviceCode"] + string.Concat(all["items"].AsArray().Select(d => $" {d["depth"]}/{d["ash"]}/{d["speed"]}")));
        var page = await GetJsonAsync(Url + "?SkipCount=1&MaxResultCount=1");
        // Only this test's three details exist, and the second page of size one holds the 2 m
        // detail.
        Assert.Equal("3 2", $"{page["totalCount"]} {page["items"][0]["depth"]}");
        Assert.Equal("2", (await GetJsonAsync(Url + page["items"][0]["id"]))["depth"].ToString());
    }

    [Fact]
    public async Task Exports_list_the_details_and_analyse_the_work()
    {
        var id = await GenerateAsync();
        Assert.Equal(["深度|灰量|速度", "1|55|120", "2|55|120", "2.5|27.5|120"], await ReadExcelAsync(Url + "mixing-pile-details-to-excel/" + id));
        // Design ash 137.5 is 2.5 × 55 and the actual 55 + 55 + 27.5; the warning is expected as 是
        // with 2.5 m built against 3 m designed.
        Assert.Equal(["项目|数值", "施工桩号|", "设计桩长|3", "施工桩长|2.5", "设计灰量|137.5", "实际灰量|137.5", "平均速度|120", "最大速度|120", "预警|是"],
            await ReadExcelAsync(Url + "mixing-pile-detail-reports-to-excel/" + id));
    }
}
