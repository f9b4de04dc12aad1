/*
 * Contract for pile records. It covers filtered paging and totals, Excel exports of records and of
 * sums per day or per day and device, the warning list, dashboard figures and paged live readings,
 * and the single project header. AddMixingPileRecord stores the details a device sends, while
 * ImportItemAsync and GenerateRecordsAsync build details from design parameters.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.MixingPile.Dto;
using Zalvotia.Ics.MixingPile.FileManage;
using Zalvotia.Ics.MixingPile.Records.Dtos;

namespace Zalvotia.Ics.MixingPile.Records;

public interface IMixingPileRecordAppService : IApplicationService
{
    Task<MixingPileRecordDto> GetAsync(Guid id);
    Task<PagedResultDto<MixingPileRecordDto>> GetListAsync(MixingPileRecordGetListInput input);
    Task<FileInfoModel> GetMixingPileRecordsToExcel(MixingPileRecordGetListInput input);
    Task<DayTotalInfo> QueryTotalInfo(MixingPileRecordGetListInput input);
    Task<FileInfoModel> GetMixingPileRecordsDayReportToExcel(MixingPileRecordGetListInput input);
    Task<FileInfoModel> GetMixingPileRecordsDayDeviceReportToExcel(MixingPileRecordGetListInput input);
    Task<PagedResultDto<MixingPileRecordDto>> GetWarningListAsync(MixingPileRecordGetWarningListInput input);
    Task<DashboardDataDto> GetDashboardDatas();
    Task<PagedResultDto<DashboardListDto>> GetDashboardListAsync(MixingPileRecordGetListInput input);
    Task AddMixingPileRecord(MixingPileRecordParams input);
    Task<ProjectInfoDto> GetPorjectInfoAsync();
    Task UpdateAsync(ProjectInfoDto input);
    Task SetRecordRemarkAsync(UpdateRecordReMarkDto updateRecordReMarkDto);
    Task GenerateRecordsAsync(GenerateRecordsDto generateRecordsDto);
    Task<string> ImportItemAsync(GenerateRecordDto input);
}
