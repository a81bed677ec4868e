/*
 * Prefills a new association before creation: the first role takes the owner's name with
 * cardinality "1", and the second role takes the second class's name with cardinality "*".
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices.LifecycleExtensions
{
	
	public class AssociationLifecycleExtension : LifecycleExtensionBase<IAssociation>
	{

		public override void ExecutePreCreateOperation(RiaSession session, IAssociation contextEntity, ViewData inputViewData)
		{
			contextEntity.FirstRoleName = contextEntity.Owner.Name;
			contextEntity.FirstCardinality = "1";
			contextEntity.SecondRoleName = contextEntity.SecondClass.Name;
			contextEntity.SecondCardinality = "*";
		}
	}
}
