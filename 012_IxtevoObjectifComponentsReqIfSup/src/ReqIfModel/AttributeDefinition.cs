/*
 * Abstract base for the typed attribute definitions. It adds no members beyond its base.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public abstract class AttributeDefinition : AccessControlledElement
    {
    }
}
