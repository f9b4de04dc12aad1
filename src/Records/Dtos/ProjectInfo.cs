/*
 * The project header plus counts of clients and records and the total built length.
 */
using Zalvotia.Ics.MixingPile.Dto;

namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class ProjectInfo : ProjectInfoDto
{
    public int ClientCount { get; set; }
    public int RecordCount { get; set; }
    public float TotalStakeLong { get; set; }
}
