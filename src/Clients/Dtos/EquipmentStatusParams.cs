/*
 * A device's status report, keyed by Code in the in-memory status table.
 */
namespace Zalvotia.Ics.MixingPile.Clients.Dtos;

public class EquipmentStatusParams
{
    public string Code { get; set; }
    public int Status { get; set; }
}
