/*
 * Code and name sent to create or update a client; it carries no Id.
 */
namespace Zalvotia.Ics.MixingPile.Clients.Dtos;

public class CreateUpdateMixingPileClientDto
{
    public string Code { get; set; }
    public string Name { get; set; }
}
