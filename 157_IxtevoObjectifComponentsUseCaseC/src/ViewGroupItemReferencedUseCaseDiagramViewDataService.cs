using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class ViewGroupItemReferencedUseCaseDiagramViewDataService :
        EntityViewDataServiceBase<ViewGroupItemReferencedUseCaseDiagramViewData, UseCaseDiagram>
    {
protected override void CopyFromEntity(
			RiaSession session,
			ViewGroupItemReferencedUseCaseDiagramViewData resultViewData,
			object parentEntity,
			UseCaseDiagram sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			var eagerLoadingDepth = Math.Max(0, depth - 1);
			var sourceEntityStereoType = sourceEntity?.Instance?.StereoType;
			if (sourceEntityStereoType != null)
			{
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntityStereoType, session);
			}
if(sourceEntity != null)
{
																if(depth == 1)
				{
					var identifier = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, identifier);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter
#if !SILVERLIGHT
						, resultViewData.QueryAllRevisions, resultViewData.IsBaseLine, resultViewData.RevisionFilter, resultViewData.RevisionIdentifier, resultViewData.Identifier
#endif
				);
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
				else if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData >(session, parentEntity, entityType, depth, filter
#if !SILVERLIGHT
						, resultViewData.QueryAllRevisions, resultViewData.IsBaseLine, resultViewData.RevisionFilter, resultViewData.RevisionIdentifier, resultViewData.Identifier
#endif
			);
		}
		}

		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
			RiaSession session,
			Type parentViewDataType,
			string extensionPointName,
			object parentEntity,
			IEnumerable<Filter> filter)
		{
if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
{
	var parentItem = (AbstractDomainEntityWrapper) parentEntity;
	foreach (var item in GetItems<UseCaseDiagram>(session, parentItem.GetDomainDependencyServer<UseCaseDiagram>(session), "DomainDependencyServer", filter))
	{
			yield return new KeyValuePair<object, Type>(item, typeof (ViewGroupItemReferencedUseCaseDiagramViewData));
	}
}
		}
	}
}
