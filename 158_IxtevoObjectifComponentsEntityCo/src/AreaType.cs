/*
 * Kinds of area: lane, region or filter, numbered 0 to 2.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum AreaType
    {
		AreaType_Lane = 0,
		AreaType_Region,
		AreaType_Filter
    }
}
