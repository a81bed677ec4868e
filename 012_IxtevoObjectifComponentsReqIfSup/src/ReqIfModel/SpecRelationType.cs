/*
 * A SpecType used to type spec relations. It adds no members.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class SpecRelationType : SpecType
    {}
}
