/*
 * A SpecType used to type relation groups. It adds no members.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class RelationGroupType : SpecType
    {}
}
