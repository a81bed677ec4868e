/*
 * A SpecType used to type specifications. It adds no members.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class SpecificationType : SpecType
    {}
}
