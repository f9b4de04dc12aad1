/*
 * Parameters for one pile. ImportItemAsync derives the end time, total ash and per-metre details
 * from them. It divides by DownSpeed and UpSpeed, so both must be nonzero for the end time to be
 * finite.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class GenerateRecordDto
{
    public string DeviceCode { get; set; }
    public string ConstructionStakeNum { get; set; }
    public DateTime StartTime { get; set; }
    public float DesignStakeLong { get; set; }
    public float ConstructionStakeLong { get; set; }
    public float DesignStakeDiam { get; set; }
    public float AirMixDepth { get; set; }
    public float DesignMAsh { get; set; }
    public float WaterAshRatio { get; set; }
    public int RepeatNumber { get; set; }
    public float DownSpeed { get; set; }
    public float UpSpeed { get; set; }
}
