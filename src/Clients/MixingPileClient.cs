/*
 * A client row in the database; EF Core uses Id as its key by convention.
 */
namespace Zalvotia.Ics.MixingPile.Clients;

public class MixingPileClient
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
}
