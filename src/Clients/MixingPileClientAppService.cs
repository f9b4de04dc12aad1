/*
 * Registered clients live in the database, while live device statuses live in a dictionary keyed
 * by code. SetEquipmentStatusAsync overwrites that code's entry. GetRealTimeClientsAsync drops the
 * codes already stored, so it lists only devices that report but are not registered. The
 * dictionary is static, so every instance of the service shares it. Nothing here removes entries,
 * and the contents are lost when the process restarts.
 */
using System.Collections.Concurrent;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Application.Dtos;
using Zalvotia.Ics.MixingPile.Clients.Dtos;
using Zalvotia.Ics.MixingPile.EntityFrameworkCore;

namespace Zalvotia.Ics.MixingPile.Clients;

public class MixingPileClientAppService : MixingPileAppService, IMixingPileClientAppService
{
    // The latest status that each rig reported, by its code.
    private static readonly ConcurrentDictionary<string, MixingPileClientRealDto> RealTimeClients = new();

    public MixingPileClientAppService(MixingPileDbContext dbContext) : base(dbContext)
    {
    }

    public Task SetEquipmentStatusAsync(EquipmentStatusParams input)
    {
        // The last report wins. The time is taken from the server clock, not from the device. A
        // null Code makes the indexer throw.
        RealTimeClients[input.Code] = new MixingPileClientRealDto { Code = input.Code, Status = input.Status, LastTime = DateTime.Now };
        return Task.CompletedTask;
    }

    public async Task<List<MixingPileClientRealDto>> GetRealTimeClientsAsync()
    {
        // Loads every stored code into memory. The filter below then matches each reported status
        // against this list in memory.
        var codes = await DbContext.MixingPileClients.Select(c => c.Code).ToListAsync();
        // Values returns a snapshot, so reports that arrive while this runs do not disturb the
        // enumeration.
        return RealTimeClients.Values.Where(c => !codes.Contains(c.Code)).OrderBy(c => c.Code).ToList();
    }

    public async Task<MixingPileClientDto> CreateAsync(CreateUpdateMixingPileClientDto input)
    {
        // The mapping leaves Id empty. EF Core generates a Guid key on Add, so the returned DTO
        // already carries the new Id.
        var client = DbContext.MixingPileClients.Add(input.Adapt<MixingPileClient>()).Entity;
        await DbContext.SaveChangesAsync();
        return client.Adapt<MixingPileClientDto>();
    }

    public async Task<MixingPileClientDto> UpdateAsync(Guid id, CreateUpdateMixingPileClientDto input)
    {
        // Adapt with a destination copies Code and Name onto the tracked entity and returns it. An
        // unknown id throws inside GetEntityAsync before anything is changed.
        var client = input.Adapt(await GetEntityAsync<MixingPileClient>(id));
        await DbContext.SaveChangesAsync();
        return client.Adapt<MixingPileClientDto>();
    }

    public async Task DeleteAsync(Guid id)
    {
        DbContext.MixingPileClients.Remove(await GetEntityAsync<MixingPileClient>(id));
        await DbContext.SaveChangesAsync();
    }

    public async Task<MixingPileClientDto> GetAsync(Guid id)
    {
        return (await GetEntityAsync<MixingPileClient>(id)).Adapt<MixingPileClientDto>();
    }

    public async Task<ListResultDto<MixingPileClientDto>> GetAllListAsync()
    {
        return new ListResultDto<MixingPileClientDto> { Items = await DbContext.MixingPileClients.OrderBy(c => c.Code).ProjectToType<MixingPileClientDto>().ToListAsync() };
    }

    public Task<PagedResultDto<MixingPileClientDto>> GetListAsync(PagedAndSortedResultRequestDto input)
    {
        // Sorted by Code unless the caller's Sorting names something else.
        return GetPagedListAsync<MixingPileClient, MixingPileClientDto>(DbContext.MixingPileClients, input, "Code");
    }
}
