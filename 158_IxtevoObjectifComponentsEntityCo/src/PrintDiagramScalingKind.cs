/*
 * How a printed diagram is scaled: not at all, to fit, or user-defined.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum PrintDiagramScalingKind
    {
        None,
        Fit,
        UserDefined
    }
}
