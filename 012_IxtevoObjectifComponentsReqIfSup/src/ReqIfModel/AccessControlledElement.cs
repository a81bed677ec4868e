/*
 * Adds an editable flag to every identifiable model element derived from it.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public abstract class AccessControlledElement: Identifiable
    {
        public bool IsEditable { get; set; }
    }
}
