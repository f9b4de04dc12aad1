/*
 * Contract for client devices. It offers create, read, update, delete and paging over stored
 * clients, plus an in-memory feed where devices report status by code. GetRealTimeClientsAsync
 * lists the reporting devices that are not yet stored.
 */
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Zalvotia.Ics.MixingPile.Clients.Dtos;

namespace Zalvotia.Ics.MixingPile.Clients;

public interface IMixingPileClientAppService : IApplicationService
{
    Task SetEquipmentStatusAsync(EquipmentStatusParams input);
    Task<MixingPileClientDto> CreateAsync(CreateUpdateMixingPileClientDto input);
    Task<MixingPileClientDto> UpdateAsync(Guid id, CreateUpdateMixingPileClientDto input);
    Task DeleteAsync(Guid id);
    Task<MixingPileClientDto> GetAsync(Guid id);
    Task<ListResultDto<MixingPileClientDto>> GetAllListAsync();
    Task<PagedResultDto<MixingPileClientDto>> GetListAsync(PagedAndSortedResultRequestDto input);
    Task<List<MixingPileClientRealDto>> GetRealTimeClientsAsync();
}
