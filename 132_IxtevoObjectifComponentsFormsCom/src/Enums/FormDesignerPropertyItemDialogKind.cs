/*
 * Single dialog kind; ShowOrEditRtf is 0, so any default value selects it.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum FormDesignerPropertyItemDialogKind
    {
        ShowOrEditRtf,
    }
}
