/*
 * A stored live reading as paged on the dashboard, with its Id.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class DashboardListDto : CreatePileRealTimeDataDto
{
    public Guid Id { get; set; }
}
