/*
 * Serves the depth samples of a record: a single lookup, paging sorted by record then depth, one
 * record with all its samples, and two Excel exports. Each per-record method reads its samples
 * through GetDetails. The exports look up the record first, so an unknown id raises a user-facing
 * error instead of producing an empty file.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Application.Dtos;
using Volo.Abp.BlobStoring;
using Zalvotia.Ics.MixingPile.EntityFrameworkCore;
using Zalvotia.Ics.MixingPile.FileManage;
using Zalvotia.Ics.MixingPile.Records.Dtos;

namespace Zalvotia.Ics.MixingPile.Records;

public class MixingPileDetailAppService : MixingPileAppService, IMixingPileDetailAppService
{
    public MixingPileDetailAppService(MixingPileDbContext dbContext, IBlobContainer<TempFileSystemBlobContainer> tempBlobContainer)
        : base(dbContext, tempBlobContainer)
    {
    }

    private IQueryable<MixingPileDetail> GetDetails(Guid recordId)
    {
        // Shallowest first, so every list and export runs downward.
        return DbContext.MixingPileDetails.Where(d => d.RecordId == recordId).OrderBy(d => d.Depth);
    }

    public async Task<MixingPileDetailDto> GetAsync(Guid id)
    {
        return (await GetEntityAsync<MixingPileDetail>(id)).Adapt<MixingPileDetailDto>();
    }

    public Task<PagedResultDto<MixingPileDetailDto>> GetListAsync(PagedAndSortedResultRequestDto input)
    {
        // The default sort keeps each record's samples together and in depth order.
        return GetPagedListAsync<MixingPileDetail, MixingPileDetailDto>(DbContext.MixingPileDetails, input, "RecordId, Depth");
    }

    public async Task<MixingPileDetailAllDto> GetAllListAsync(Guid recordId)
    {
        return new MixingPileDetailAllDto
        {
            Record = (await GetEntityAsync<MixingPileRecord>(recordId)).Adapt<MixingPileRecordDto>(),
            Items = await GetDetails(recordId).ProjectToType<MixingPileDetailDto>().ToListAsync()
        };
    }

    public async Task<FileInfoModel> GetMixingPileDetailsToExcel(Guid recordId)
    {
        // Checks that the record exists; an unknown id throws here instead of exporting an empty
        // sheet.
        await GetEntityAsync<MixingPileRecord>(recordId);
        var details = await GetDetails(recordId).ToListAsync();
        return await ExportToExcelAsync("桩数据明细.xlsx", new[] { "深度", "灰量", "速度" }, details.Select(d => new object[] { d.Depth, d.Ash, d.Speed }));
    }

    public async Task<FileInfoModel> GetMixingPileDetailReportsToExcel(Guid recordId)
    {
        var record = await GetEntityAsync<MixingPileRecord>(recordId);
        var speeds = await GetDetails(recordId).Select(d => d.Speed).ToListAsync();
        // Design ash is DesignMAsh times the built length, not the design length, so 5 over 12 m
        // gives 60. With no samples, DefaultIfEmpty makes the average and the maximum 0 instead of
        // throwing. The numbers stay floats and so become numeric cells, while the stake number
        // and the yes/no warning are written as text.
        return await ExportToExcelAsync("作业分析.xlsx", new[] { "项目", "数值" }, new[]
        {
            new object[] { "施工桩号", record.ConstructionStakeNum },
            new object[] { "设计桩长", record.DesignStakeLong },
            new object[] { "施工桩长", record.ConstructionStakeLong },
            new object[] { "设计灰量", record.DesignMAsh * record.ConstructionStakeLong },
            new object[] { "实际灰量", record.TotalAsh },
            new object[] { "平均速度", speeds.DefaultIfEmpty().Average() },
            new object[] { "最大速度", speeds.DefaultIfEmpty().Max() },
            new object[] { "预警", record.IsWarning ? "是" : "否" }
        });
    }
}
