/*
 * What a form reference is for: display, selection, or unspecified.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FormReferenceKind
    {
        Display,
        Selection,
        Unspecified
    }


}
