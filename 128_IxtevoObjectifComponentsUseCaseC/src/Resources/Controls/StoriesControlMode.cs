/*
 * Declares three mode values, Slicing, Editing and Revision, numbered 0, 1 and 2 by default.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Controls
{
    public enum StoriesControlMode
    {
        Slicing,
        Editing,
        Revision,
    }
}
