/*
 * Service part of a group item: it marks the item as a reference view model and derives its state
 * context and change-state access from the target entity id.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* Service CurrentStateContextEntityId */

	public partial class ElementGroupItemViewModel
	{
		/// <summary>
		/// Always true for this type.
		/// </summary>
		public override bool IsReferenceViewModel => true;

		/// <summary>
		/// The state context is the target id itself, so it is null whenever no target is set.
		/// </summary>
		public EntityId CurrentStateContextEntityId => GroupItemTargetId;
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* Service HasChangeStateAccessKind */

	public partial class ElementGroupItemViewModel
	{
		/// <summary>
		/// False when there is no target id; otherwise the id's own HasChangeStateAccessKind
		/// decides.
		/// </summary>
		public override bool HasChangeStateAccessKind => GroupItemTargetId != null && GroupItemTargetId.HasChangeStateAccessKind();
	}
}
