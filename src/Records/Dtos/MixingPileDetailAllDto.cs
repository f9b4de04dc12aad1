/*
 * One record together with all its details, sorted by depth.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class MixingPileDetailAllDto
{
    public MixingPileRecordDto Record { get; set; }
    public List<MixingPileDetailDto> Items { get; set; }
}
