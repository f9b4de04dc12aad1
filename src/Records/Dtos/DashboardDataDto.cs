/*
 * Today's pile count and built length, plus the all-time warning count.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class DashboardDataDto
{
    public int TodayCount { get; set; }
    public float TodayStakeLong { get; set; }
    public int WarningCount { get; set; }
}
