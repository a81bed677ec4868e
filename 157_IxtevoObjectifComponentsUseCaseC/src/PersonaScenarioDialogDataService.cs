/*
 * Converts a PersonaScenario, or a stored revision of one, into the dialog view data used to edit
 * it, writes edited dialog data back, and creates new scenarios under a parent. CopyFromEntity
 * loads the user's dialog settings, the description, name and stereotype, the owned relationship
 * rows, the element state and history sub-views, and an owner id taken from the parent package or
 * pattern. When there is no entity yet, it builds defaults from parentEntity instead. CopyToEntity
 * writes the fields back and falls back to the global PersonaScenario stereotype when none is
 * given. It saves the scenario first and then saves the owned relationship list. CreateEntity
 * picks the parent link from the parent's type, and CopyFromEntityRevision does the read side for
 * revisions without settings or owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;

using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

//$RIAServiceNamespaceInserter$
//$RIASmoSourceInserter$

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class PersonaScenarioDialogDataService : Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.PersonaScenarioDialogData, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision>
    {
        /// <summary>
        /// Fills resultViewData for an existing scenario, or for a new one when sourceEntity is
        /// null. depth limits how far nested view data is loaded.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PersonaScenarioDialogData resultViewData, object parentEntity, PersonaScenario sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //$RIAExtensionMethodCopyFromEntityBegin$
            int nextDepth = Math.Max(0, depth - 1);
            object basedOnFilter = null;

            DatabaseUser user = session.GetDatabaseUser();

            // Settings are looked up by the session's database user and by the runtime type of the
            // view data. They are loaded for both existing and new scenarios.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only at depth 1. At any other depth, null is
                // passed on to the relationship collection query.
                if (depth == 1)
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;
                // Without a stereotype, StereoTypeId and StereoTypeName stay at whatever
                // resultViewData already held.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Relationships pass through GetItems with the filter and the property name. They
                // are then turned into OwnedPersonaViewData rows at the same depth, not nextDepth.
                IEnumerable<PersonaScenarioRshp> itemsForOwnsRelationships = GetItems(session, sourceEntity.PersonaScenarioRshps, "PersonaScenarioRshps", filter);
                resultViewData.OwnsRelationships = ViewDataServiceFactory.QueryViewDataCollection<OwnedPersonaViewData>(session, itemsForOwnsRelationships, depth, filter, grandChildCounts);
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // A parent package wins over a parent pattern. If neither is set, OwnerEntityId is
                // left unassigned.
                if (sourceEntity.ParentPackage != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }

            }
            else
            {
                // For a new scenario, the owner id comes straight from parentEntity, and both
                // element sub-views are initialised from it rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
            }

            if (basedOnFilter != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, basedOnFilter, nextDepth, filter);
            }

            //$RIAExtensionMethodCopyFromEntityEnd$
        }

        /// <summary>
        /// Writes dialog edits into targetEntity, then persists the entity and its owned
        /// relationship list.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, PersonaScenario targetEntity, PersonaScenarioDialogData sourceViewData)
        {
            //$RIAStandardInsertMethodBody$
            //$RIAExtensionMethodCopyToEntityBegin$
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByType(session, typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario)));
            }
            // Dialog settings are stored under the view data's runtime type, matching how
            // CopyFromEntity loads them.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // A null Element sub-view leaves the instance's element state unchanged.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            session.SaveOrUpdate(targetEntity);
            // Runs after SaveOrUpdate, so the owned PersonaScenarioRshp list is saved against a
            // scenario the session already holds.
            ViewDataServiceFactory.SaveOwnedEntityList<PersonaScenarioRshp, OwnedPersonaViewData>(session, targetEntity, targetEntity.PersonaScenarioRshps, sourceViewData.OwnsRelationships);

            //$RIAExtensionMethodCopyToEntityEnd$
        }

        /// <summary>
        /// Checks the parent type in order: package, pattern, element, then any domain entity
        /// wrapper. A parent matching none of these returns null. A null parent reaches GetType and
        /// throws NullReferenceException.
        /// </summary>
        protected override PersonaScenario CreateEntity(RiaSession session, object parentEntity)
        {
            PersonaScenario entity = null;
            if (parentEntity is IPackage)
            {
                IPackage package = parentEntity as IPackage;
                entity = new PersonaScenario(session);
                entity.ParentPackage = package;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = parentEntity as Pattern;
                entity = new PersonaScenario(session);
                entity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = parentEntity as IElement;
                entity = new PersonaScenario(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the method is called again. For
                // example, a wrapped package ends in the package branch.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            //$RIAExtensionMethodInitNewObjectEnd$

            return entity;
        }

        /// <summary>
        /// Read-only counterpart of CopyFromEntity for a PersonaScenarioRevision. It loads no
        /// dialog settings and sets no owner id, and it leaves resultViewData untouched when
        /// sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PersonaScenarioDialogData resultViewData, object parentEntity, PersonaScenarioRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            //$RIAExtensionMethodCopyFromEntityRevisionBegin$
            int nextDepth = Math.Max(0, depth - 1);
            object basedOnFilter = null;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // The same depth-1 rule applies: grand-child counts are fetched only when depth is
                // exactly 1.
                if (depth == 1)
                {
                    Ixtevo.RiaFramework.RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                IEnumerable<PersonaScenarioRshpRevision> itemsForOwnsRelationships = GetItems(session, sourceEntity.PersonaScenarioRshps, "PersonaScenarioRshps", filter);
                resultViewData.OwnsRelationships = ViewDataServiceFactory.QueryViewDataCollection<OwnedPersonaViewData>(session, itemsForOwnsRelationships, depth, filter, grandChildCounts);
                // Unlike the entity path, these sub-views are queried without an entityType
                // argument.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);

            }

            if (basedOnFilter != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, basedOnFilter, nextDepth, filter);
            }

            //$RIAExtensionMethodCopyFromEntityRevisionEnd$
        }
        //$RIAExtensionMethodBodyInserter$
    }
}
