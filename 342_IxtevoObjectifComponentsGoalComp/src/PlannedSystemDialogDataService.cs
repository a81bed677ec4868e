/*
 * Maps a PlannedSystem entity, or one of its revisions, to and from the PlannedSystemDialogData
 * behind its dialog, and creates new PlannedSystem entities under a parent. Reading fills in the
 * description, name and owner id, plus the dialog settings of the current database user. It also
 * fetches the nested element-state and dialog-history view data through ViewDataServiceFactory at
 * the same depth and filter. When there is no source entity, those nested parts are initialized
 * from the parent instead. Writing stores the dialog settings, copies the description and name
 * back, updates the nested element view data and saves the entity in the session.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices {

    /// <summary> Implements the service for viewing data objects. </summary>
    public class PlannedSystemDialogDataService : EntityAndRevisionViewDataServiceBase<PlannedSystemDialogData, PlannedSystem, PlannedSystemRevision> {
        #region EntityAndRevisionViewDataServiceBase<PlannedSystem,...

        protected override void CopyFromEntity(RiaSession session, PlannedSystemDialogData resultViewData, object parentEntity, PlannedSystem sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            // Depth drops by one and is floored at zero: depth 3 gives 2, and depth 0 gives 0
            // rather than -1.
            int descendantDepth = Math.Max(0, depth - 1);
            object descendantParent = null;

            var databaseUser = session.GetDatabaseUser();
            // Settings are keyed by the database user and the view data's runtime type, and they
            // are loaded whether or not sourceEntity is null.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null) {
                // Grand-child counts are requested only for the top-level query, at depth 1.
                if (depth == 1) {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Description = sourceEntity.Description;
                // The name is kept on the wrapped Instance, while the description is kept on the
                // wrapper itself.
                resultViewData.Name = sourceEntity.Instance.Name;

                // The nested view data is queried from sourceEntity.Instance at the same depth and
                // filter, not at descendantDepth.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // A package parent takes precedence over a pattern parent; if neither is set,
                // OwnerEntityId keeps the value it already had.
                if (sourceEntity.Parent != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                } else if (sourceEntity.ParentAsPattern != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else {
                // With no entity to read, the owner id comes from the parent passed in, and the
                // nested views are initialized from that parent instead of being queried.
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
            }

            if (descendantParent != null) {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, descendantParent, descendantDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, PlannedSystem targetEntity, PlannedSystemDialogData sourceViewData) {
            // Settings are stored under the view data's runtime type, which is the same key
            // CopyFromEntity reads them with.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Name = sourceViewData.Name;

            // A null Element leaves the instance's element state untouched, although the
            // description and name above are still overwritten.
            if (sourceViewData.Element != null) {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            // The save runs after every field has been copied, so all of the copied values are
            // included in it.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The checks run in order, so a parent that is both an IPackage and an IElement is linked
        /// as Parent; any other non-wrapper parent type yields null.
        /// </summary>
        protected override PlannedSystem CreateEntity(RiaSession session, object parentEntity) {
            PlannedSystem ret = null;

            if (parentEntity is Entities.IPackage) {
                var parentEntity2 = (Entities.IPackage)parentEntity;
                ret = new PlannedSystem(session);
                ret.Parent = parentEntity2;
            }
            else if (parentEntity is Entities.Pattern) {
                var parentEntity2 = (Entities.Pattern)parentEntity;
                ret = new PlannedSystem(session);
                ret.ParentAsPattern = parentEntity2;
            }
            else if (parentEntity is Entities.IElement) {
                var parentEntity2 = (Entities.IElement)parentEntity;
                ret = new PlannedSystem(session);
                ret.Instance.Parent = parentEntity2;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper is unwrapped and the method recurses on the inner instance; for
                // example, a wrapper around a Pattern ends with ParentAsPattern set.
                ret = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return ret;
        }

        /// <summary>
        /// Reads from a stored revision: it copies the description, name and nested views, but
        /// unlike CopyFromEntity it sets no owner id or dialog settings, and it passes no entity
        /// type to the factory queries.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PlannedSystemDialogData resultViewData, object parentEntity, PlannedSystemRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            int descendantDepth = Math.Max(0, depth - 1);
            object descendantParent = null;

            if (sourceEntity != null) {
                // As in CopyFromEntity, grand-child counts are fetched only at depth 1.
                if (depth == 1) {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);
            }

            if (descendantParent != null) {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, descendantParent, descendantDepth, filter);
            }
        }
        #endregion
    }
}
