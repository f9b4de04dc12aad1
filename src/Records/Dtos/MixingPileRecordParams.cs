/*
 * A finished pile sent by a device, along with its own detail rows.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class MixingPileRecordParams : GenerateRecordDto
{
    public DateTime EndTime { get; set; }
    public List<MixingPileDetailDto> Details { get; set; }
}
