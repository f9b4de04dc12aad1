/*
 * A depth sample row. RecordId links it to a MixingPileRecord, with no navigation property.
 */
namespace Zalvotia.Ics.MixingPile.Records;

public class MixingPileDetail
{
    public Guid Id { get; set; }
    public Guid RecordId { get; set; }
    public float Depth { get; set; }
    public float Ash { get; set; }
    public float Speed { get; set; }
}
