/*
 * Abstract base for the typed attribute values. It declares no members.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public abstract class AttributeValue
    {
    }
}
