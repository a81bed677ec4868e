/*
 * Maps QuantityKind entities to and from the dialog's view data. CopyFromEntity fills the dialog
 * from an existing entity, or, when none is given, with starting values for a new one under the
 * given parent. CopyToEntity writes the edited values back and saves them. CreateEntity builds a
 * new entity and attaches it to its container. Dialog settings are read per user and view-data
 * type on the way out and written back on the way in, so both directions use the same settings for
 * this view-data type.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{

    public class QuantityKindDialogDataService : EntityViewDataServiceBase<QuantityKindDialogData, QuantityKind>
	{
		protected override void CopyFromEntity(RiaSession session, QuantityKindDialogData resultViewData, object parentEntity, QuantityKind sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childrenFetchDepth = Math.Max(0, depth - 1);
			// A quantity kind is not owned by a diagram, so the diagram's package is used as the
			// parent for the owner id and the element defaults below.
			if (parentEntity is BlockDiagram)
			{
				parentEntity = ((BlockDiagram)parentEntity).Package;
			}

			DatabaseUser currentUser = SessionExtension.GetDatabaseUser(session);
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, currentUser, resultViewData.GetType());
			if (sourceEntity != null)
			{

				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

					GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
				}


				resultViewData.Symbol = sourceEntity.Symbol;
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// The owner id comes from the package when one is set, else from the pattern; when
				// neither is set the owner id is left as it was.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// With no source entity, the nested element view data gets starting values from
				// the parent instead of being queried from storage.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, QuantityKind targetEntity, QuantityKindDialogData sourceViewData)
		{
			// A missing name is stored as an empty string, so the instance name is never set to
			// null.
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = "";
			}
			

			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(QuantityKind));



			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

			targetEntity.Symbol = sourceViewData.Symbol;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			
				
			// Nested element state is written only when the client sent it; otherwise the instance
			// keeps its existing state.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			

			session.SaveOrUpdate(targetEntity);
		}


		protected override QuantityKind CreateEntity(RiaSession session, object parentEntity)
		{
			QuantityKind result = null;

			// The tests run in order, so a parent matching an earlier type takes that branch. A
			// wrapper is unwrapped and the call retried on the wrapped instance. Any other parent
			// yields null.
			if (parentEntity is IPackage)
			{
				var pkg = (IPackage)parentEntity;
				result = new QuantityKind(session);
				result.Package = pkg;
				
			}
			else if (parentEntity is Pattern)
			{
				var pattern = (Pattern)parentEntity;
				result = new QuantityKind(session);
				result.ParentAsPattern = pattern;
				
			}
			else if (parentEntity is IElement)
			{
				var elt = (IElement)parentEntity;
				result = new QuantityKind(session);
				result.Instance.Parent = elt;
			}
			
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
