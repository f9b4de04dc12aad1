/*
 * Sets the remark of the record that has this Id.
 */
namespace Zalvotia.Ics.MixingPile.Records.Dtos;

public class UpdateRecordReMarkDto
{
    public Guid Id { get; set; }
    public string Remark { get; set; }
}
