/*
 * A batch of pile parameters, imported one at a time in list order.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class GenerateRecordsDto
{
    public List<GenerateRecordDto> Items { get; set; }
}
