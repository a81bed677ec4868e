/*
 * Three container kinds numbered 0 to 2; ModalDialog is the default.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    public enum FormLayoutContainerKind
    {
        ModalDialog,
        DocumentPane,
        TaskArea
    }
}
