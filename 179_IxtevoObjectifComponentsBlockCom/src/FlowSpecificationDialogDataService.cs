/*
 * Builds and saves the dialog data for a flow specification and creates new flow specifications
 * under a parent. Reading loads per-user dialog settings, then copies name, description, nested
 * element-state view data and the owner id (package first, else pattern). Without a source entity,
 * it initialises element state from the parent instead. A BlockDiagram parent is replaced by its
 * package beforehand. Writing forces the global FlowSpecification stereotype, stores dialog
 * settings, applies name, description and element state, and saves. CreateEntity picks the owning
 * link from the parent's type, unwrapping domain wrappers recursively.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
	public class FlowSpecificationDialogDataService : EntityViewDataServiceBase<FlowSpecificationDialogData,FlowSpecification> {
		protected override void CopyFromEntity(RiaSession session, FlowSpecificationDialogData resultViewData, object parentEntity, FlowSpecification sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			// parentDepth is depth minus one, clamped at zero: depth 3 gives 2, depth 0 gives 0.
			int parentDepth = System.Math.Max(0, depth - 1);
			object navigationParent = null; 
			// A diagram parent is swapped for its Package, so a new specification's owner id and
			// initial element state refer to the package, not the diagram.
			if (parentEntity is BlockDiagram) {
				parentEntity = ((BlockDiagram)parentEntity).Package;
			}
			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Dialog settings are keyed by the current database user and the concrete view data
			// type, so each user keeps their own dialog layout.
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null) {

				GrandChildCounts grandChildCounts = null; 
				if (depth == 1) {
					EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, parentId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				// Element state is queried for the wrapped instance with the same depth and
				// filter, so nesting does not reduce the depth here.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// Package wins over ParentAsPattern. If neither is set, OwnerEntityId stays unset.
				if (sourceEntity.Package != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}

			}
			else {


				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// For a new specification, element state is initialised against the possibly
				// replaced parent rather than queried from an entity.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}

			if (navigationParent != null) {
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, navigationParent, parentDepth, filter);
			}
		}
		/// <summary>
		/// A null Name is replaced with "" in the view data. The stereotype is always reset to the
		/// global one for FlowSpecification, whatever the client sent. Element state is written
		/// only when present.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, FlowSpecification targetEntity, FlowSpecificationDialogData sourceViewData) {
			if (sourceViewData.Name == null) {
				sourceViewData.Name = "";
			}
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(FlowSpecification));
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			if (sourceViewData.Element != null) {
				ViewDataServiceFactory.UpdateViewData(session,targetEntity.Instance, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}

		protected override FlowSpecification CreateEntity(RiaSession session, object parentEntity) {
			FlowSpecification result = null;
			// Checks run IPackage, Pattern, IElement, then wrapper, so the first matching type
			// decides which owner link is set. If nothing matches, the result is null.
			if (parentEntity is IPackage) {
				IPackage parentPackage = (IPackage)parentEntity;
				result = new FlowSpecification(session);
				result.Package = parentPackage;
			}
			else if (parentEntity is Pattern) {
				Pattern parentPattern = (Pattern)parentEntity;
				result = new FlowSpecification(session);
				result.ParentAsPattern = parentPattern;
			}
			else if (parentEntity is IElement) {
				IElement parentElement = (IElement)parentEntity;
				result = new FlowSpecification(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
