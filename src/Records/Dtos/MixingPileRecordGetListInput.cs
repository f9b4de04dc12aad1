/*
 * Paging plus optional filters. Both time bounds are inclusive and are compared against the
 * record's StartTime.
 */
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class MixingPileRecordGetListInput : PagedAndSortedResultRequestDto
{
    public string DeviceCode { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
}
