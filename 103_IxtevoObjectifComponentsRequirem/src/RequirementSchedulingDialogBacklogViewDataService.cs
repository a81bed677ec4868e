/*
 * Maps ActivityRealizePackageRship relationships to view data with the package id, package name
 * and owner id. CopyFromEntity reads the package and Owner, or falls back to the parent when no
 * relationship exists. CopyToEntity clears, switches or renames the package depending on how the
 * incoming package id compares with the current one, and CreateEntity builds new relationships
 * under an Activity or element parent.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Linq;
using System;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic; 
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class RequirementSchedulingDialogBacklogViewDataService : EntityViewDataServiceBase<RequirementSchedulingDialogBacklogViewData, Entities.ActivityRealizePackageRship>
	{
		protected override void CopyFromEntity(RiaSession session, RequirementSchedulingDialogBacklogViewData resultViewData, object parentEntity, Entities.ActivityRealizePackageRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
                if (sourceEntity.Package != null)
                {
                    resultViewData.PackageId = EntityService.GetEntityId(session, sourceEntity.Package);
                    resultViewData.PackageName = sourceEntity.Package.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
		
		protected override void CopyToEntity(RiaSession session, Entities.ActivityRealizePackageRship targetEntity, RequirementSchedulingDialogBacklogViewData sourceViewData)
		{
			// Current package id, or null when no package is linked, used below to classify the
			// incoming id.
			EntityId PackageId = targetEntity.Package == null ? null : EntityService.GetEntityId(session, targetEntity.Package);
			if (sourceViewData.PackageId == null)
            {
				targetEntity.Package = null;
			}
			else if (!sourceViewData.PackageId.EqualsIgnoreVersion(PackageId))
			{
				// A different package, ignoring version, is loaded by id and linked, and
				// PackageName from the view data is not applied; for example, an entity on package
				// A that receives B's id moves to B and keeps B's stored name.
				targetEntity.Package = EntityService.QueryEntity<Entities.IPackage>(session, sourceViewData.PackageId);
			}
			else if (PackageId == sourceViewData.PackageId)
			{
				// Same package: only in this case is the name copied, and the package itself is
				// saved in addition to the relationship.
				targetEntity.Package.Name = sourceViewData.PackageName;
				session.SaveOrUpdate(targetEntity.Package);
			}
			else
			{
				// Reached when the ids match apart from version but == does not hold; the
				// exception kind reports this as a version conflict.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			
			session.SaveOrUpdate(targetEntity);
		}
		protected override Entities.ActivityRealizePackageRship CreateEntity(RiaSession session, object parentEntity)
		{
			ActivityRealizePackageRship requirementFromInvolvedActor = null;
			if (parentEntity is Activity)
			{				
				var objActivity = (Activity)parentEntity;		
				requirementFromInvolvedActor = new ActivityRealizePackageRship();
				requirementFromInvolvedActor.ParentActivity = objActivity;
			}
			else if (parentEntity is IElement)
			{				
				var objElement = (IElement)parentEntity;		
				requirementFromInvolvedActor = new ActivityRealizePackageRship();
				requirementFromInvolvedActor.Parent = objElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				requirementFromInvolvedActor = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			
			return requirementFromInvolvedActor;
		}	
	}
}
