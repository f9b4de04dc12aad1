/*
 * Count and summed length and ash of the records matching a filter.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class DayTotalInfo
{
    public int Count { get; set; }
    public float TotalStakeLong { get; set; }
    public float TotalAsh { get; set; }
}
