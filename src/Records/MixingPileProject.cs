/*
 * The project header row; the services read and update only the first one.
 */
namespace Zalvotia.Ics.MixingPile.Records;

public class MixingPileProject
{
    public Guid Id { get; set; }
    public string ProjectName { get; set; }
    public string ConstructionUnit { get; set; }
    public string SupervisionUnit { get; set; }
}
