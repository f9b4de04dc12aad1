/*
 * A stored record as returned, adding end time, total ash, warning flag and remark.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class MixingPileRecordDto : GenerateRecordDto
{
    public Guid Id { get; set; }
    public DateTime EndTime { get; set; }
    public float TotalAsh { get; set; }
    public bool IsWarning { get; set; }
    public string Remark { get; set; }
}
