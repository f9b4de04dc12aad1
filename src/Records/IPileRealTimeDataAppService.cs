/*
 * Accepts one live device reading and stores it.
 */
using Volo.Abp.Application.Services;
using Zalvotia.Ics.MixingPile.Records.Dtos;

namespace Zalvotia.Ics.MixingPile.Records;

public interface IPileRealTimeDataAppService : IApplicationService
{
    Task CreateAsync(CreatePileRealTimeDataDto input);
}
