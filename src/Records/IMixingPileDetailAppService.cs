/*
 * Reads the depth samples of records: by id, paged, or all of one record with its header. It also
 * offers two Excel exports, the raw samples and a summary sheet, each returned as a temp-file
 * token.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.MixingPile.FileManage;
using Zalvotia.Ics.MixingPile.Records.Dtos;

namespace Zalvotia.Ics.MixingPile.Records;

public interface IMixingPileDetailAppService : IApplicationService
{
    Task<MixingPileDetailDto> GetAsync(Guid id);
    Task<PagedResultDto<MixingPileDetailDto>> GetListAsync(PagedAndSortedResultRequestDto input);
    Task<MixingPileDetailAllDto> GetAllListAsync(Guid recordId);
    Task<FileInfoModel> GetMixingPileDetailsToExcel(Guid recordId);
    Task<FileInfoModel> GetMixingPileDetailReportsToExcel(Guid recordId);
}
