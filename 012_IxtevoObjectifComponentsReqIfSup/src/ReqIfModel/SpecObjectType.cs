/*
 * A SpecType used to type spec objects. It adds no members.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class SpecObjectType : SpecType
    {}
}
