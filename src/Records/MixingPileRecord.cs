/*
 * One constructed pile: device, stake number, times, design and built lengths, and design and
 * actual ash. Built length times DesignMAsh gives the design ash. TotalAsh and IsWarning are
 * filled in by the service when the record is saved.
 */
namespace Zalvotia.Ics.MixingPile.Records;

public class MixingPileRecord
{
    public Guid Id { get; set; }
    public string DeviceCode { get; set; }
    public string ConstructionStakeNum { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public float DesignStakeLong { get; set; }
    public float ConstructionStakeLong { get; set; }
    public float DesignStakeDiam { get; set; }
    public float AirMixDepth { get; set; }
    public float DesignMAsh { get; set; }
    public float WaterAshRatio { get; set; }
    public int RepeatNumber { get; set; }
    public float DownSpeed { get; set; }
    public float UpSpeed { get; set; }
    public float TotalAsh { get; set; }
    /// <summary>
    /// True when the built length is shorter than the design length, or TotalAsh is below
    /// DesignMAsh times the built length. It is set once in SaveRecordAsync.
    /// </summary>
    public bool IsWarning { get; set; }
    public string Remark { get; set; }
}
