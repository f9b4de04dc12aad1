/*
 * Owns pile records and live readings. Records arrive three ways: AddMixingPileRecord with the
 * details a device sends, ImportItemAsync building details from design parameters, and
 * GenerateRecordsAsync calling ImportItemAsync for each item. All three pass through
 * SaveRecordAsync, which fixes the warning flag and links the details to the record. The list,
 * warning list, totals and exports all share Filter. The dashboard reads live readings and today's
 * records, and the first MixingPileProject row serves as the single project header. ExposeServices
 * makes the class resolvable through every one of its interfaces.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Application.Dtos;
using Volo.Abp.BlobStoring;
using Volo.Abp.DependencyInjection;
using Zalvotia.Ics.MixingPile.Dto;
using Zalvotia.Ics.MixingPile.EntityFrameworkCore;
using Zalvotia.Ics.MixingPile.FileManage;
using Zalvotia.Ics.MixingPile.Records.Dtos;

namespace Zalvotia.Ics.MixingPile.Records;

[ExposeServices(typeof(IPileRealTimeDataAppService), typeof(IDashboardAppService), IncludeDefaults = true)]
public class MixingPileRecordAppService : MixingPileAppService, IMixingPileRecordAppService, IPileRealTimeDataAppService, IDashboardAppService
{
    public MixingPileRecordAppService(MixingPileDbContext dbContext, IBlobContainer<TempFileSystemBlobContainer> tempBlobContainer)
        : base(dbContext, tempBlobContainer)
    {
    }

    private IQueryable<MixingPileRecord> Filter(MixingPileRecordGetListInput input)
    {
        // Each filter applies only when it is supplied. Both bounds test StartTime, so a pile that
        // starts before EndTime but finishes after it is still included. An EndTime given as a
        // bare date means midnight, which leaves out that day's later records.
        return DbContext.MixingPileRecords
            .WhereIf(!string.IsNullOrEmpty(input.DeviceCode), r => r.DeviceCode == input.DeviceCode)
            .WhereIf(input.StartTime.HasValue, r => r.StartTime >= input.StartTime)
            .WhereIf(input.EndTime.HasValue, r => r.StartTime <= input.EndTime);
    }

    public async Task<MixingPileRecordDto> GetAsync(Guid id)
    {
        return (await GetEntityAsync<MixingPileRecord>(id)).Adapt<MixingPileRecordDto>();
    }

    public Task<PagedResultDto<MixingPileRecordDto>> GetListAsync(MixingPileRecordGetListInput input)
    {
        // Newest first unless the caller sorts otherwise.
        return GetPagedListAsync<MixingPileRecord, MixingPileRecordDto>(Filter(input), input, "StartTime desc");
    }

    public Task<PagedResultDto<MixingPileRecordDto>> GetWarningListAsync(MixingPileRecordGetWarningListInput input)
    {
        // The warning condition is added before paging, so TotalCount counts only flagged records.
        return GetPagedListAsync<MixingPileRecord, MixingPileRecordDto>(Filter(input).Where(r => r.IsWarning), input, "StartTime desc");
    }

    public async Task<FileInfoModel> GetMixingPileRecordsToExcel(MixingPileRecordGetListInput input)
    {
        // Exports every matching row without paging, newest first. Times are formatted as strings,
        // so they land in text cells.
        var records = await Filter(input).OrderByDescending(r => r.StartTime).ToListAsync();
        return await ExportToExcelAsync("桩数据.xlsx", new[] { "设备号", "施工桩号", "开始时间", "结束时间", "设计桩长", "施工桩长", "总灰量", "预警", "备注" },
            records.Select(r => new object[] { r.DeviceCode, r.ConstructionStakeNum, r.StartTime.ToString("yyyy-MM-dd HH:mm:ss"), r.EndTime.ToString("yyyy-MM-dd HH:mm:ss"), r.DesignStakeLong, r.ConstructionStakeLong, r.TotalAsh, r.IsWarning ? "是" : "否", r.Remark }));
    }

    public async Task<DayTotalInfo> QueryTotalInfo(MixingPileRecordGetListInput input)
    {
        // Three separate queries over the same filter. EF Core returns 0 for a sum over no rows.
        var records = Filter(input);
        return new DayTotalInfo
        {
            Count = await records.CountAsync(),
            TotalStakeLong = await records.SumAsync(r => r.ConstructionStakeLong),
            TotalAsh = await records.SumAsync(r => r.TotalAsh)
        };
    }

    public Task<FileInfoModel> GetMixingPileRecordsDayReportToExcel(MixingPileRecordGetListInput input)
    {
        return ExportDayReportAsync(input, "日统计报表.xlsx", new[] { "日期" }, r => new[] { r.StartTime.ToString("yyyy-MM-dd") });
    }

    public Task<FileInfoModel> GetMixingPileRecordsDayDeviceReportToExcel(MixingPileRecordGetListInput input)
    {
        return ExportDayReportAsync(input, "设备日统计报表.xlsx", new[] { "日期", "设备号" }, r => new[] { r.StartTime.ToString("yyyy-MM-dd"), r.DeviceCode });
    }

    private async Task<FileInfoModel> ExportDayReportAsync(MixingPileRecordGetListInput input, string fileName, string[] keyHeader, Func<MixingPileRecord, string[]> key)
    {
        // Loads every matching row, then groups them in memory by the key parts joined with a tab,
        // and orders the groups by that string. Because yyyy-MM-dd sorts as text in date order,
        // rows come out by date and then by device. A pile that crosses midnight counts on its
        // start day.
        var groups = (await Filter(input).ToListAsync()).GroupBy(r => string.Join("\t", key(r))).OrderBy(g => g.Key);
        // Each row holds the key parts, then the count and the summed built length and ash. For
        // three piles of 10, 12 and 8 m on one day, the day report gets one row with 3 and 30.
        return await ExportToExcelAsync(fileName, keyHeader.Concat(new[] { "桩数", "施工桩长", "总灰量" }).ToArray(),
            groups.Select(g => key(g.First()).Concat<object>(new object[] { g.Count(), g.Sum(r => r.ConstructionStakeLong), g.Sum(r => r.TotalAsh) }).ToArray()));
    }

    public async Task<DashboardDataDto> GetDashboardDatas()
    {
        // DateTime.Today is the server's local date. WarningCount below spans all records, not
        // just today's.
        var todayRecords = DbContext.MixingPileRecords.Where(r => r.StartTime.Date == DateTime.Today);
        return new DashboardDataDto
        {
            TodayCount = await todayRecords.CountAsync(),
            TodayStakeLong = await todayRecords.SumAsync(r => r.ConstructionStakeLong),
            WarningCount = await DbContext.MixingPileRecords.CountAsync(r => r.IsWarning)
        };
    }

    public Task<PagedResultDto<DashboardListDto>> GetDashboardListAsync(MixingPileRecordGetListInput input)
    {
        // Both time bounds are inclusive and apply to the reading's Time.
        var readings = DbContext.PileRealTimeDatas
            .WhereIf(!string.IsNullOrEmpty(input.DeviceCode), d => d.DeviceCode == input.DeviceCode)
            .WhereIf(input.StartTime.HasValue, d => d.Time >= input.StartTime)
            .WhereIf(input.EndTime.HasValue, d => d.Time <= input.EndTime);
        // Mapster projects the matching property names, Id included, into the dashboard DTO.
        return GetPagedListAsync<PileRealTimeData, DashboardListDto>(readings, input, "Time desc");
    }

    public async Task CreateAsync(CreatePileRealTimeDataDto input)
    {
        // Stored as sent; EF Core assigns the Guid Id when the entity is added.
        DbContext.PileRealTimeDatas.Add(input.Adapt<PileRealTimeData>());
        await DbContext.SaveChangesAsync();
    }

    public async Task AddMixingPileRecord(MixingPileRecordParams input)
    {
        var record = input.Adapt<MixingPileRecord>();
        // TotalAsh is the sum of the detail ash, so 0.5, 0.6 and 0.4 give 1.5. A null Details list
        // throws here, before anything is saved.
        record.TotalAsh = input.Details.Sum(d => d.Ash);
        // Detail Ids come from the input, and SaveRecordAsync overwrites their RecordId.
        await SaveRecordAsync(record, input.Details.Adapt<List<MixingPileDetail>>());
    }

    public async Task<string> ImportItemAsync(GenerateRecordDto input)
    {
        var length = input.ConstructionStakeLong;
        var record = input.Adapt<MixingPileRecord>();
        // The code multiplies length by 100 before dividing by each speed. For 12 m with down 50
        // and up 60, that gives 1200/50 + 1200/60 = 44 minutes after StartTime.
        record.EndTime = input.StartTime.AddMinutes(length * 100 / input.DownSpeed + length * 100 / input.UpSpeed);
        // This equals design ash times built length, so the ash part of the warning rule never
        // fires. Only a built length shorter than the design length flags these records.
        record.TotalAsh = input.DesignMAsh * length;
        var details = new List<MixingPileDetail>();
        // One detail per started metre; the last one ends at the pile's length.
        for (var metre = 1; metre - 1 < length; metre++)
        {
            // For a 3.5 m pile, metres 1 to 4 give depths 1, 2, 3 and 3.5. Each full metre gets
            // DesignMAsh of ash and the last gets half of it, so the details sum to TotalAsh. A
            // length of 0 or less gives no details.
            var depth = Math.Min(metre, length);
            details.Add(new MixingPileDetail { Depth = depth, Ash = input.DesignMAsh * (depth - metre + 1), Speed = input.UpSpeed });
        }

        await SaveRecordAsync(record, details);
        // The Id was generated when the record was added in SaveRecordAsync.
        return record.Id.ToString();
    }

    public async Task GenerateRecordsAsync(GenerateRecordsDto generateRecordsDto)
    {
        // Each item is saved by its own SaveChanges, so a failure partway leaves the earlier items
        // stored.
        foreach (var item in generateRecordsDto.Items)
            await ImportItemAsync(item);
    }

    // The warning rule, decided once when a record is saved.
    private async Task SaveRecordAsync(MixingPileRecord record, List<MixingPileDetail> details)
    {
        // With design 12 m and built 11.5 m, the record is flagged. With 5 per metre over 12 m, a
        // total ash of 58 against 60 is also flagged.
        record.IsWarning = record.ConstructionStakeLong < record.DesignStakeLong || record.TotalAsh < record.DesignMAsh * record.ConstructionStakeLong;
        DbContext.MixingPileRecords.Add(record);
        // Add has already generated the record's Guid, so the details can be linked before one
        // SaveChanges writes the record and its details together.
        details.ForEach(d => d.RecordId = record.Id);
        DbContext.MixingPileDetails.AddRange(details);
        await DbContext.SaveChangesAsync();
    }

    public async Task<ProjectInfoDto> GetPorjectInfoAsync()
    {
        // Returns an empty header when no project row exists yet.
        return await DbContext.MixingPileProjects.ProjectToType<ProjectInfoDto>().FirstOrDefaultAsync() ?? new ProjectInfoDto();
    }

    public async Task<ProjectInfo> GetProjectInfoAsync()
    {
        // The three counts come from further queries. TotalStakeLong sums the built length over
        // all records, with no filter.
        var info = await DbContext.MixingPileProjects.ProjectToType<ProjectInfo>().FirstOrDefaultAsync() ?? new ProjectInfo();
        info.ClientCount = await DbContext.MixingPileClients.CountAsync();
        info.RecordCount = await DbContext.MixingPileRecords.CountAsync();
        info.TotalStakeLong = await DbContext.MixingPileRecords.SumAsync(r => r.ConstructionStakeLong);
        return info;
    }

    public async Task UpdateAsync(ProjectInfoDto input)
    {
        // Updates the first project row. It adds a new one only when the table is empty, and Adapt
        // copies the three fields onto the tracked entity.
        input.Adapt(await DbContext.MixingPileProjects.FirstOrDefaultAsync() ?? DbContext.MixingPileProjects.Add(new MixingPileProject()).Entity);
        await DbContext.SaveChangesAsync();
    }

    /// <summary>
    /// Only Remark changes, and an unknown id throws. The warning flag set at save stays as it was.
    /// </summary>
    public async Task SetRecordRemarkAsync(UpdateRecordReMarkDto updateRecordReMarkDto)
    {
        (await GetEntityAsync<MixingPileRecord>(updateRecordReMarkDto.Id)).Remark = updateRecordReMarkDto.Remark;
        await DbContext.SaveChangesAsync();
    }
}
