/*
 * A stored client returned to callers, carrying its database Id.
 */
namespace Zalvotia.Ics.MixingPile.Clients.Dtos;

public class MixingPileClientDto
{
    public Guid Id { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
}
