/*
 * Pairs a child requirement's id with its parent requirement's id for one relationship.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Utils
{
	public class RelationshipIdPair
	{
		public long ChildRequirementId { get; set; }

		public long ParentRequirementId { get; set; }
	}
}
