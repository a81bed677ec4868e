/*
 * Usability levels of a designer control, from disabled to enabled.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer
{
    public enum UsabilityKind
    {
        Disabled = 0,
        NoToolBoxEntry = 1,
        Enabled = 2
    }
}
