/*
 * Maps a goal diagram to and from the dialog data used to edit it. CopyFromEntity reads an
 * existing diagram into the view data, or for a new one fills only the owner id and a default
 * element state. CopyToEntity writes the edited name, description, diagram context and element
 * state back and saves the diagram. CreateEntity builds a new diagram under a package, pattern or
 * element parent. Dialog settings are read in CopyFromEntity and written back in CopyToEntity,
 * keyed by the view data type.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices {
	using System;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaServices;

	public class GoalDiagramDialogDataService : EntityViewDataServiceBase<GoalDiagramDialogData, GoalDiagram> {
		/// <summary>
		/// A null sourceEntity means a new diagram is being prepared under parentEntity, so only
		/// the owner and a default element state are filled.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, GoalDiagramDialogData resultViewData, Object parentEntity, GoalDiagram sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {
			// Set up dialog settings
			var databaseUser = session.GetDatabaseUser();
			// Settings are loaded before the null check, so new and existing diagrams both get
			// them.
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

			if (sourceEntity != null) {
				// Grandchild counts are fetched only at depth 1, for the diagram's own id.
				if (depth == 1) {
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
				if (sourceEntity.DiagramContext != null) {
					resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
					resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
				}

				// The element state is read from the wrapped Instance with the same depth and
				// filter passed in, without lowering the depth.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// Package is checked before ParentAsPattern, so a diagram with both reports the
				// package; with neither, OwnerEntityId keeps its prior value.
				if (sourceEntity.Package != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				} else if (sourceEntity.ParentAsPattern != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			} else {
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// InitViewData builds default element state from the parent, since there is no
				// stored element to read.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalDiagram targetEntity, GoalDiagramDialogData sourceViewData) {
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
			// The current context id is captured before DiagramContext may be reassigned below, so
			// the comparisons use the stored value.
			var oldIdForDiagramContext = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
			// A null id clears the context; an id naming another entity, version ignored, loads
			// that entity; an id equal to the stored one keeps the context, renames it and saves
			// it; an id equal only when the version is ignored is rejected as a version conflict.
			if (sourceViewData.DiagramContextId == null) {
				targetEntity.DiagramContext = null;
			} else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(oldIdForDiagramContext)) {
				targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
			} else if (oldIdForDiagramContext == sourceViewData.DiagramContextId) {
				targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
				session.SaveOrUpdate(targetEntity.DiagramContext);
			} else {
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// A null Element leaves the diagram's element state unchanged.
			if (sourceViewData.Element != null) {
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Returns null when parentEntity matches no branch; IPackage is tested first, so a parent
		/// that is both a package and an IElement becomes the Package.
		/// </summary>
		protected override GoalDiagram CreateEntity(RiaSession session, Object parentEntity) {
			GoalDiagram sourceEntity = null;
			if (parentEntity is IPackage) {
				var parentPackage = (IPackage)parentEntity;
				sourceEntity = new GoalDiagram(session);
				sourceEntity.Package = parentPackage;
			} else if (parentEntity is Pattern) {
				var parentPattern = (Pattern)parentEntity;
				sourceEntity = new GoalDiagram(session);
				sourceEntity.ParentAsPattern = parentPattern;
			} else if (parentEntity is IElement) {
				var parentElement = (IElement)parentEntity;
				sourceEntity = new GoalDiagram(session);
				sourceEntity.Instance.Parent = parentElement;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				sourceEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return sourceEntity;
		}
	}
}
