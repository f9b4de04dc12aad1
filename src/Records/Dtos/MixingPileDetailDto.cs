/*
 * One depth sample of a record, with the ash and speed at that depth.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class MixingPileDetailDto
{
    public Guid Id { get; set; }
    public Guid RecordId { get; set; }
    public float Depth { get; set; }
    public float Ash { get; set; }
    public float Speed { get; set; }
}
