/*
 * EF Core context with one table per set. The services all share it through
 * MixingPileAppService.DbContext, and EnsureCreated builds its schema from these sets.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.MixingPile.Clients;
using Zalvotia.Ics.MixingPile.Records;

namespace Zalvotia.Ics.MixingPile.EntityFrameworkCore;

public class MixingPileDbContext : DbContext
{
    public DbSet<MixingPileRecord> MixingPileRecords { get; set; }
    public DbSet<MixingPileDetail> MixingPileDetails { get; set; }
    public DbSet<PileRealTimeData> PileRealTimeDatas { get; set; }
    public DbSet<MixingPileProject> MixingPileProjects { get; set; }
    public DbSet<MixingPileClient> MixingPileClients { get; set; }

    public MixingPileDbContext(DbContextOptions<MixingPileDbContext> options) : base(options)
    {
    }
}
