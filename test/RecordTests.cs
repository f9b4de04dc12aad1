/*
 * Checks the record API end to end: real-time data for the dashboard, uploaded records whose ash
 * totals and warnings come from their details, filters and totals, Excel day reports, the single
 * project-info row, the production-order import from a workbook and records generated from speeds.
 * UploadAsync builds each record from one fixed design, varying only the device, start time, built
 * length and total ash.
 */
using System.Text.Json.Nodes;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Zalvotia.Ics.MixingPile.Tests;

public class RecordTests : HostTestBase
{
    private const string Url = "/api/ics/mixing-pile/records/record/";

    // A pile designed 2 m long at 50 kg/m, with two details.
    private Task<string> UploadAsync(string device, object start, float length = 2, float ash = 100) => PostAsync(Url + "add-mixingPile-record", new
    {
        deviceCode = device, startTime = start, designStakeLong = 2, constructionStakeLong = length, designMAsh = 50,
        details = new[] { new { ash = 50f }, new { ash = ash - 50 } }
    });

    /// <summary>
    /// Joins one field of every listed item, deviceCode by default, with spaces.
    /// </summary>
    private async Task<string> ListAsync(string query, string field = "deviceCode") => string.Join(" ", (await GetJsonAsync(Url + query))["items"].AsArray().Select(r => r[field]));

    [Fact]
    public async Task Uploads_total_their_details_warn_when_short_or_lean_and_show_on_the_dashboard()
    {
        foreach (var (device, minute) in new[] { ("A", 1), ("A", 2), ("B", 3) })
            await Anonymous.PostAsync(Url + "add-pileRealTimeData", new StringContent($"{{\"DeviceCode\":\"{device}\",\"Time\":\"2020-01-01T08:0{minute}\",\"depth\":{minute}}}"));
        // Only device A's two points come back, newest first: depth 2 from minute 2, then depth 1.
        Assert.Equal("2 1", await ListAsync("dashboard-list?DeviceCode=A", "depth"));

        await UploadAsync("ok", DateTime.Today);
        await UploadAsync("short", DateTime.Today, length: 1.5f);
        // An ash of 99 splits into details of 50 and 49.
        await UploadAsync("lean", DateTime.Today, ash: 99);
        await UploadAsync("old", "2020-01-01", length: 1);
        // Sorted by device the first two are lean and ok, with totals 99 and 100, the sums of
        // their details.
        Assert.Equal("99 100", await ListAsync("?Sorting=DeviceCode&MaxResultCount=2", "totalAsh"));
        // ok is the only record not warned: short and old are built shorter than the 2 m design,
        // and lean's 99 is below 2 × 50 = 100.
        Assert.Equal("lean old short", await ListAsync("warning-list?Sorting=DeviceCode"));
        // Today's three are ok, short and lean, 2 + 1.5 + 2 = 5.5 m; the warning count of 3 also
        // includes the 2020 record.
        Assert.Equal("{\"todayCount\":3,\"todayStakeLong\":5.5,\"warningCount\":3}", (await GetJsonAsync(Url + "dashboard-datas")).ToJsonString());
    }

    [Fact]
    public async Task Records_filter_by_device_and_start_time_and_sort_newest_first()
    {
        await UploadAsync("D1", "2020-01-01");
        await UploadAsync("D1", "2020-01-03");
        await UploadAsync("D2", "2020-01-02", length: 1);
        // With no sorting the newest start comes first: 01-03, then 01-02, then 01-01.
        Assert.Equal("D1 D2 D1", await ListAsync(""));
        // Equal StartTime and EndTime still find the record starting at midnight of that day, so
        // both bounds include it.
        Assert.Equal("D2", await ListAsync("?StartTime=2020-01-02&EndTime=2020-01-02"));
        Assert.Equal("2020-01-01T00:00:00", await ListAsync("?DeviceCode=D1&SkipCount=1", "startTime"));
        // An end time of 2020-01-02 leaves only the D1 record from 2020-01-01: 1 pile, 2 m and 100
        // ash.
        Assert.Equal("{\"count\":1,\"totalStakeLong\":2,\"totalAsh\":100}", await PostAsync(Url + "query-total-info", new { deviceCode = "D1", endTime = "2020-01-02" }));
    }

    [Fact]
    public async Task Exports_hold_a_row_per_record_per_day_and_per_day_and_device()
    {
        await UploadAsync("D1", "2020-01-01T08:00");
        await UploadAsync("D2", "2020-01-01T09:00", length: 1);
        await UploadAsync("D1", "2020-01-02T08:00");
        // With no end time uploaded, the export shows the default 0001-01-01; the empty cells are
        // the construction stake number and the remark, and the 1 m pile is warned.
        Assert.Equal(["设备号|施工桩号|开始时间|结束时间|设计桩长|施工桩长|总灰量|预警|备注", "D2||2020-01-01 09:00:00|0001-01-01 00:00:00|2|1|100|是|"],
            await ReadExcelAsync(Url + "mixing-pile-records-to-excel?DeviceCode=D2"));
        // 2020-01-01 adds up D1 and D2: 2 piles, 2 + 1 = 3 m and 200 ash.
        Assert.Equal(["日期|桩数|施工桩长|总灰量", "2020-01-01|2|3|200", "2020-01-02|1|2|100"], await ReadExcelAsync(Url + "mixing-pile-records-day-report-to-excel"));
        Assert.Equal(["日期|设备号|桩数|施工桩长|总灰量", "2020-01-01|D1|1|2|100", "2020-01-01|D2|1|1|100", "2020-01-02|D1|1|2|100"],
            await ReadExcelAsync(Url + "mixing-pile-records-day-device-report-to-excel"));
    }

    [Fact]
    public async Task Project_settings_are_kept_in_one_row_and_shown_with_totals()
    {
        await Client.GetAsync(Url + "updateProjectInfo?ProjectName=Old");
        // The second call replaces the first; the unset field between the name and the supervision
        // unit shows as empty, which gives the double space.
        await Client.GetAsync(Url + "updateProjectInfo?ProjectName=P&SupervisionUnit=S");
        Assert.Equal("P  S", string.Join(" ", (await GetJsonAsync(Url + "projectInfo")).AsObject().Select(p => p.Value)));
        await PostAsync("/api/ics/mixing-pile/clients/client", new { code = "R1" });
        await UploadAsync("D1", DateTime.Today, length: 1.5f);
        // After one client and one 1.5 m pile started today, the three values ahead of the project
        // fields are expected to be 1, 1 and 1.5.
        Assert.Equal("1 1 1.5 P  S", string.Join(" ", (await GetJsonAsync("/api/ics/mixing-pile/records/dashboard/project-info")).AsObject().Select(p => p.Value)));
    }

    [Fact]
    public async Task Production_order_gives_an_item_per_pile_and_one_for_its_leftover()
    {
        var workbook = new XSSFWorkbook();
        var sheet = workbook.CreateSheet();
        // A header row, then two data rows whose cells are split at |, with every cell written as
        // text.
        foreach (var line in new[] { "桩号", "A|1|3|12|1|55kg/m|2|11.5|2020-01-01", "A|2|0|12|1||2|12|" })
        {
            // PhysicalNumberOfRows and Cells.Count give the next free row and column, so rows and
            // cells are appended in order.
            var row = sheet.CreateRow(sheet.PhysicalNumberOfRows);
            foreach (var value in line.Split('|'))
                row.CreateCell(row.Cells.Count).SetCellValue(value);
        }
        var stream = new MemoryStream();
        workbook.Write(stream);
        var form = new MultipartFormDataContent { { new ByteArrayContent(stream.ToArray()), "file", "a.xlsx" } };
        // The same form is first sent anonymously, which must answer 401.
        Assert.Equal(401, (int)(await Anonymous.PostAsync(Url + "pl-import", form)).StatusCode);
        var response = await Client.PostAsync(Url + "pl-import", form);
        var items = JsonNode.Parse(await response.Content.ReadAsStringAsync()).AsArray();
        // The first row yields A-1 and A-3, with 55 read from 55kg/m and a length of 11.5 m; the
        // second row, with 0 in its third cell and no ash, yields only A-2 with ash 0 and 12 m.
        Assert.Equal("A-1/55/11.5 A-3/55/11.5 A-2/0/12", string.Join(" ", items.Select(i => $"{i["constructionStakeNum"]}/{i["designMAsh"]}/{i["constructionStakeLong"]}")));
        var empty = await Client.PostAsync(Url + "pl-import", new MultipartFormDataContent { { new StringContent(""), "x" } });
        // A form without a file part is expected to answer with the file==null error message.
        Assert.Equal("{\"error\":{\"message\":\"file==null\"}}", await empty.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Generated_record_runs_down_and_up_at_the_given_speeds_and_takes_a_remark()
    {
        var item = new { deviceCode = "G", startTime = "2020-01-01T08:00", designStakeLong = 2.5, constructionStakeLong = 2.5, designMAsh = 55, downSpeed = 100, upSpeed = 125 };
        // import-item returns the new record's id as a JSON string, which PostAsync unquotes.
        var id = await PostAsync(Url + "import-item", item);
        await Client.GetAsync($"{Url}setRecordRemark?Id={id}&Remark=ok");
        var record = await GetJsonAsync(Url + id);
        // The end time is 270 s after the start, which equals 250/100 + 250/125 = 4.5 minutes when
        // the 2.5 m is taken as 250 and divided by each speed. The ash is 2.5 × 55 = 137.5, and
        // since the built length equals the design there is no warning.
        Assert.Equal("2020-01-01T08:04:30 137.5 false ok", $"{record["endTime"]} {record["totalAsh"]} {record["isWarning"]} {record["remark"]}");
        await PostAsync(Url + "generateRecords", new { items = new[] { item, item } });
        // The two generated copies join the imported record, three in all for G.
        Assert.Equal("G G G", await ListAsync("?DeviceCode=G"));
    }
}
