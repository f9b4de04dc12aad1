/*
 * A code's last reported status, stamped with the server's local receipt time.
 */
namespace Zalvotia.Ics.MixingPile.Clients.Dtos;

public class MixingPileClientRealDto
{
    public string Code { get; set; }
    public int Status { get; set; }
    public DateTime LastTime { get; set; }
}
