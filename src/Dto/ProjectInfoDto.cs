/*
 * Project header fields that can be edited: its name and two units.
 */
namespace Zalvotia.Ics.MixingPile.Dto;

public class ProjectInfoDto
{
    public string ProjectName { get; set; }
    public string ConstructionUnit { get; set; }
    public string SupervisionUnit { get; set; }
}
