/*
 * Project header with client, record and built-length totals for the dashboard.
 */
using Volo.Abp.Application.Services;
using Zalvotia.Ics.MixingPile.Records.Dtos;

namespace Zalvotia.Ics.MixingPile.Records;

public interface IDashboardAppService : IApplicationService
{
    Task<ProjectInfo> GetProjectInfoAsync();
}
