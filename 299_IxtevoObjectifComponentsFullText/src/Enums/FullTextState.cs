/*
 * Full-text availability as one of three states; the default value is NotApplicable.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums
{
    public enum FullTextState
    {
        NotApplicable,
        NotInstalled,
        Installed
    }
}
