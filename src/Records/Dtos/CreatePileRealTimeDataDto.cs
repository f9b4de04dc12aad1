/*
 * One live device reading, stored exactly as sent by the real-time service.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class CreatePileRealTimeDataDto
{
    public string DeviceCode { get; set; }
    public string ConstructionStakeNum { get; set; }
    public DateTime Time { get; set; }
    public float Depth { get; set; }
    public float Speed { get; set; }
    public float Ash { get; set; }
}
