/*
 * Maps a process state machine, or a revision of one, into a SystemProcessStateMachineViewData and
 * writes edited view data back to the entity. Both copy-from methods follow the same sequence:
 * they gather the filtered diagrams, gather the "AdditionalChildren" extension entries, then fill
 * name, stereotype, nested diagram views, element state and a lazy child list. CopyToEntity writes
 * name and stereotype, saves, then reconciles the owned diagrams. Creation attaches a new machine
 * to its parent according to the parent's type and gives it one default diagram. The static
 * LoadExtendingEntities yields state machines as extension children of package and pattern views.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
    /// <summary>
    /// The base class is closed over the view data, the live entity interface and the revision
    /// interface, so it can dispatch to the entity or revision overrides below.
    /// </summary>
    public class SystemProcessStateMachineViewDataService : EntityAndRevisionViewDataServiceBase<SystemProcessStateMachineViewData, IStateMachine, IStateMachineRevision>
    {
        /// <summary>
        /// A null sourceEntity means a blank view for a machine that does not exist yet: only the
        /// owner id and an initialized element-state view are filled, from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemProcessStateMachineViewData resultViewData, object parentEntity, IStateMachine sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<ProcessStateMachineDiagram> stateMachineDiagramsCollection = new List<ProcessStateMachineDiagram>();
            if (sourceEntity != null)
            {
                // Diagrams are fetched through the extension method and passed with the filter
                // under the name "StateMachineDiagrams"; with a null source the empty list stays
                // in place.
                stateMachineDiagramsCollection = GetItems(session, ProcessStateMachineEntityWrappersStateMachineExt.GetStateMachineDiagrams(sourceEntity, session), "StateMachineDiagrams", filter);
            }
            IEnumerable<KeyValuePair<object, Type>> loadExtendingEntities = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> childCountAdditionalChildren = null;
            // At positive depth the extension children are loaded without counts; at depth zero or
            // below, the child counts are passed instead and childCounts must not be null, since
            // GetExtensionChildrenCounts is called on it.
            if (sourceEntity != null && depth > 0)
            {
                loadExtendingEntities = ViewDataServiceFactory.LoadExtendingEntities<SystemProcessStateMachineViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // This per-extension count dictionary stays null in the positive-depth branch and
                // is handed to the lazy collection below.
                childCountAdditionalChildren = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                loadExtendingEntities = ViewDataServiceFactory.LoadExtendingEntities<SystemProcessStateMachineViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up by entity id only at depth 1; at every other
                // depth null is passed to the child collection queries.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                // Without a stereotype, StereoTypeId and StereoTypeName are left as they were on
                // the view data.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                    
                }
                // The diagram view data receive the same depth, filter and grandchild counts as
                // this machine.
                resultViewData.StateMachineDiagrams = ViewDataServiceFactory.QueryViewDataCollection<SystemProcessStateMachineDiagramViewData>(session, stateMachineDiagramsCollection, depth, filter, grandChildCounts);
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                // The lazy collection gets both count sources; at positive depth the extension
                // count dictionary is null.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, loadExtendingEntities, depth, filter, grandChildCounts , childCountAdditionalChildren);

                // The owner id comes from the entity's own Owner here, not from parentEntity; with
                // no owner it stays unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // InitViewData is used instead of QueryViewData because there is no source entity
                // to read the element state from.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Name and stereotype are written first, and the entity is saved before its owned diagram
        /// list is reconciled against the view's StateMachineDiagrams.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IStateMachine targetEntity, SystemProcessStateMachineViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is looked up by StereoTypeId, so the view's StereoTypeName is not
            // written back.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, ProcessStateMachineEntityWrappersStateMachineExt.GetStateMachineDiagrams(targetEntity, session), sourceViewData.StateMachineDiagrams);
        }

        /// <summary>
        /// Builds the machine through the parent-based overload, then attaches one diagram named
        /// "StateMachineDiagram" with the global stereotype registered for
        /// ProcessStateMachineDiagram.
        /// </summary>
        protected override IStateMachine CreateEntity(RiaSession session, object parentEntity, SystemProcessStateMachineViewData sourceViewData)
        {
            IStateMachine stateMachine = CreateEntity(session, parentEntity);
            ProcessStateMachineDiagram stateMachineDiagram = new ProcessStateMachineDiagram(session);
            stateMachineDiagram.StateMachine = stateMachine;
            stateMachineDiagram.Name = "StateMachineDiagram";
            stateMachineDiagram.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(ProcessStateMachineDiagram));

            return stateMachine;
        }

        /// <summary>
        /// The parent's type is tested in order IPackage, Pattern, IElement, then wrapper, so a
        /// parent matching several interfaces takes the first branch. Any other type returns null,
        /// and a null parent falls through the is tests and reaches GetType, which throws
        /// NullReferenceException.
        /// </summary>
        protected override IStateMachine CreateEntity(RiaSession session, object parentEntity)
        {
            IStateMachine result = null;
            if (parentEntity is IPackage)
            {
                IPackage parent = (IPackage)parentEntity;
                result = new IStateMachine();
                result.Package = parent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parent = (Pattern)parentEntity;
                result = new IStateMachine();
                result.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new IStateMachine();
                // Element parents own the machine through their owned-elements list rather than a
                // direct back-reference property.
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped with GetInstance and the dispatch runs again on the inner
                // object.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// An iterator method: nothing runs until the result is enumerated. Each block checks the
        /// parent view type's full name, the extension point and the parent's runtime type. For
        /// example, SystemPackageViewData, "AdditionalChildren" and an IPackage yield one pair per
        /// filtered entry in StateMachines, each tagged with SystemProcessStateMachineViewData.
        /// Combinations matching no block yield an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                foreach (object item in GetItems(session, ((IPackage)parentEntity).StateMachines, "StateMachines", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(SystemProcessStateMachineViewData));
                }
            }

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackageRevision)
            {
                foreach (object item in GetItems(session, ((IPackageRevision)parentEntity).StateMachines, "StateMachines", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(SystemProcessStateMachineViewData));
                }
            }

            // OrgPackageViewData is matched only for a live IPackage; unlike
            // SystemPackageViewData, it has no block for IPackageRevision.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                foreach (object item in GetItems(session, ((IPackage)parentEntity).StateMachines, "StateMachines", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(SystemProcessStateMachineViewData));
                }
            }

            // Pattern parents supply their PatternStateMachines, filtered under that name rather
            // than "StateMachines".
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                foreach (object item in GetItems(session, ((Pattern)parentEntity).PatternStateMachines, "PatternStateMachines", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(SystemProcessStateMachineViewData));
                }
            }

        }

        /// <summary>
        /// Mirrors CopyFromEntity for revisions, except that a null source leaves the view data
        /// untouched and no owner id is set.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemProcessStateMachineViewData resultViewData, object parentEntity, IStateMachineRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<ProcessStateMachineDiagramRevision> stateMachineDiagramsCollection = new List<ProcessStateMachineDiagramRevision>();
            if (sourceEntity != null)
            {
                stateMachineDiagramsCollection = GetItems(session, ProcessStateMachineEntityWrappersRevisionsStateMachineExt.GetStateMachineDiagrams(sourceEntity, session), "StateMachineDiagrams", filter);
            }
            IEnumerable<KeyValuePair<object, Type>> loadExtendingEntities = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> childCountAdditionalChildren = null;
            if (sourceEntity != null && depth > 0)
            {
                loadExtendingEntities = ViewDataServiceFactory.LoadExtendingEntities<SystemProcessStateMachineViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {                
                childCountAdditionalChildren = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                loadExtendingEntities = ViewDataServiceFactory.LoadExtendingEntities<SystemProcessStateMachineViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;

                }
                resultViewData.StateMachineDiagrams = ViewDataServiceFactory.QueryViewDataCollection<SystemProcessStateMachineDiagramViewData>(session, stateMachineDiagramsCollection, depth, filter, grandChildCounts);
                // The revision overload of QueryViewData is called without an entity type
                // argument.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, depth, filter);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, loadExtendingEntities, depth, filter, grandChildCounts, childCountAdditionalChildren);
            }
        }
    }
}
