/*
 * Prefills a new aggregation before creation as a composition: the container role takes the
 * owner's name with cardinality "1", and the part role takes the part's name with cardinality "*".
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.LifecycleExtensions
{

	public class AggregationLifecycleExtension : LifecycleExtensionBase<IAggregation>
    {

		public override void ExecutePreCreateOperation(RiaSession session, IAggregation contextEntity, ViewData inputViewData)
		{
			contextEntity.ContainerRoleName = contextEntity.Owner.Name;
			contextEntity.ContainerCardinality = "1";
			contextEntity.PartRoleName = contextEntity.Part.Name;
			contextEntity.PartCardinality = "*";
			contextEntity.Composition = true;
		}
	}
}
