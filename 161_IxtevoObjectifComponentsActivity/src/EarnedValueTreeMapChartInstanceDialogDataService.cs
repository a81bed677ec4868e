/*
 * Maps earned-value tree map chart instances to and from the dialog's view data. CopyFromEntity
 * fills the two value kinds, the name and the owner id. CopyToEntity writes the same three edited
 * fields back and saves. GetOrCreateEntity builds a fresh entity through CreateEntity rather than
 * looking one up, and the owner is either a package or an element, with wrapped parents unwrapped
 * first.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class EarnedValueTreeMapChartInstanceDialogDataService : EntityViewDataServiceBase<ActivityViewDatas.EarnedValueTreeMapChartInstanceDialogData, EarnedValueTreeMapChartInstance>
    {
		protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.EarnedValueTreeMapChartInstanceDialogData resultViewData, object parentEntity, EarnedValueTreeMapChartInstance sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// With no entity yet, only the owner id is filled, and it is taken from the parent
			// entity instead of a package.
			if (sourceEntity != null)
			{
				resultViewData.EarnedValueKind = sourceEntity.EarnedValueKind;
				resultViewData.ColorIndicatorValueKind = sourceEntity.ColorIndicatorValueKind;
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, EarnedValueTreeMapChartInstance targetEntity, ActivityViewDatas.EarnedValueTreeMapChartInstanceDialogData sourceViewData)
		{
			targetEntity.EarnedValueKind = sourceViewData.EarnedValueKind;
			targetEntity.ColorIndicatorValueKind = sourceViewData.ColorIndicatorValueKind;
			targetEntity.Instance.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		protected override EarnedValueTreeMapChartInstance CreateEntity(RiaSession session, object parentEntity)
		{
			EarnedValueTreeMapChartInstance earnedValueTreeMapChartInstance = null;

			// IPackage is tested before IElement, so a parent implementing both becomes the
			// chart's Package rather than its parent element.
			if (parentEntity is IPackage)
			{
				IPackage package = (IPackage)parentEntity;
				earnedValueTreeMapChartInstance = new EarnedValueTreeMapChartInstance(session)
				{
					Package = package
				};
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;
				earnedValueTreeMapChartInstance = new EarnedValueTreeMapChartInstance(session)
				{
					Instance = { Parent = element }
				};
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				earnedValueTreeMapChartInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return earnedValueTreeMapChartInstance;
		}

		protected override EarnedValueTreeMapChartInstance GetOrCreateEntity(RiaSession session, object parentEntity, ActivityViewDatas.EarnedValueTreeMapChartInstanceDialogData sourceViewData)
		{
			// Every call creates a new entity and none is reused; it gets the global stereotype
			// registered for this entity type and an empty name.
			EarnedValueTreeMapChartInstance entity = CreateEntity(session, parentEntity);

			entity.StereoType = session.GetGlobalStereoTypeByType(typeof(EarnedValueTreeMapChartInstance));
			entity.Name = String.Empty;

			return entity;
		}


    }
    
}
