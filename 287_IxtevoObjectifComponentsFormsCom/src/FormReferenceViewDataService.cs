/*
 * Converts FormReference entities and revisions into FormReferenceViewData, and writes edited view
 * data back into a FormReference. It also creates new references under a form, an element or a
 * wrapped element. Reading a live entity resolves a query context: the context type's full name
 * and a stereotype hierarchy string, taken first from the hierarchical query and then from the
 * query instance's query type. Both read paths turn related entities into ids and copy the query
 * instance's properties through the view-data factory, fetching grandchild counts only for the
 * top-level call. CopyToEntity fills defaults and the stereotype before linking the queries and
 * the form, then saves through the session.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormReferenceViewDataService 
        : EntityAndRevisionViewDataServiceBase<FormReferenceViewData, FormReference, FormReferenceRevision>
    {
        /// <summary>
        /// Resolves a stereotype hierarchy string and never returns null. If no stereotype is
        /// given, a global one is looked up by full type name, but only when that name is
        /// non-empty. For example, a null stereotype with an empty name gives "", and a failed
        /// lookup also ends in "".
        /// </summary>
        private string GetStereoTypeHierarchy(
            RiaSession session, 
            IStereoType contextStereoType, 
            string queryContextEntityTypeFullName)
        {
            if (contextStereoType == null && !string.IsNullOrEmpty(queryContextEntityTypeFullName))
            {
                contextStereoType = session.TryGetGlobalStereoTypeByFullTypeName(queryContextEntityTypeFullName);
            }

            var result = contextStereoType?.GetStereoTypeHierarchy(session);
            if (result == null)
            {
                result = string.Empty;
            }
            return result;
        }

        protected override void CopyFromEntity(
            RiaSession session,
            FormReferenceViewData resultViewData,
            object parentEntity,
            FormReference sourceEntity,
            Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list so the factory below gets an empty sequence, not null, when
            // there is no query instance.
            IEnumerable<QueryProperty> qps = new List<QueryProperty>();

            if (sourceEntity != null && sourceEntity.QueryInstance != null)
            {
                // An identity projection; it is deferred and only enumerated when the factory
                // walks it.
                qps = from itemIn_QueryProperties in sourceEntity.QueryInstance.QueryProperties
                      select itemIn_QueryProperties;
            }

            // Reset first so both context fields are never null, even when the reference has
            // neither kind of query.
            resultViewData.QueryContextEntityTypeFullName = string.Empty;
            resultViewData.QueryContextEntityStereoTypeHierarchy = string.Empty;

            if (sourceEntity != null)
            {
                if (sourceEntity.HierarchicalQuery != null)
                {
                    var hq = sourceEntity.HierarchicalQuery;

                    resultViewData.QueryContextEntityTypeFullName = hq.EntityOrWrapperTypeFullName ?? string.Empty;

                    resultViewData.QueryContextEntityStereoTypeHierarchy =
                        GetStereoTypeHierarchy(session, hq.ContextStereoType, resultViewData.QueryContextEntityTypeFullName);
                }

                // Runs after the hierarchical-query block, so when a reference has both, the query
                // type's context name and hierarchy overwrite those from the hierarchical query.
                if (sourceEntity.QueryInstance?.QueryType != null)
                {
                    var queryType = sourceEntity.QueryInstance.QueryType;

                    resultViewData.QueryContextEntityTypeFullName = queryType.ContextElementFullName ?? string.Empty;

                    // The lookup receives the name just stored, already coalesced to empty, so a
                    // missing context name skips the global lookup.
                    resultViewData.QueryContextEntityStereoTypeHierarchy =
                        GetStereoTypeHierarchy(session, queryType?.ContextStereoType, resultViewData.QueryContextEntityTypeFullName);
                }
            }

            if (sourceEntity != null)
            {
                // dit kost ietwat tijd
                GrandChildCounts children = null;
                // Grandchild counts are gathered only for the top-level call at depth 1; deeper
                // calls pass null to the factory.
                if (depth == 1)
                {
                    EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
                    children = GetGrandChildCounts(session, sourceId);
                }

                resultViewData.ControlName = sourceEntity.ControlName;
                resultViewData.ReferenceKind = sourceEntity.ReferenceKind;

                if (sourceEntity.Form != null)
                {
                    resultViewData.FormId = EntityService.GetEntityId(session, sourceEntity.Form);
                }

                if (sourceEntity.HierarchicalQuery != null)
                {
                    resultViewData.HierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
                    resultViewData.HierarchicalQueryName = sourceEntity.HierarchicalQuery.Name;
                }

                if (sourceEntity.QueryInstance != null)
                {
                    resultViewData.QueryInstanceId = EntityService.GetEntityId(session, sourceEntity.QueryInstance);
                    resultViewData.QueryInstanceName = sourceEntity.QueryInstance.Name;
                }

                // Built even when qps is empty, so QueryProperties is always assigned for a
                // non-null source.
                resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryInstanceQueryPropertyViewData>(
                    session,
                    qps,
                    depth,
                    filter,
                    children);

                // The entity's own Owner is preferred; parentEntity supplies the owner only when
                // there is no source entity.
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
            }
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision but leaves the query-context fields and
        /// OwnerEntityId unset. A null revision gets nothing beyond building qps.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            FormReferenceViewData resultViewData,
            object parentEntity,
            FormReferenceRevision sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<QueryPropertyRevision> qps = new List<QueryPropertyRevision>();

            if (sourceEntity != null && sourceEntity.QueryInstance != null)
            {
                qps = from itemIn_QueryProperties in sourceEntity.QueryInstance.QueryProperties
                      select itemIn_QueryProperties;
            }

            if (sourceEntity != null)
            {
                // dit kost ietwat tijd
                GrandChildCounts children = null;
                // Same depth-1 rule as the entity path, keyed by the revision's id.
                if (depth == 1)
                {
                    EntityId sourceId = EntityService.GetEntityId(session, sourceEntity);
                    children = GetGrandChildCounts(session, sourceId);
                }

                resultViewData.ControlName = sourceEntity.ControlName;
                resultViewData.ReferenceKind = sourceEntity.ReferenceKind;

                if (sourceEntity.Form != null)
                {
                    resultViewData.FormId = EntityService.GetEntityId(session, sourceEntity.Form);
                }

                if (sourceEntity.HierarchicalQuery != null)
                {
                    resultViewData.HierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
                    resultViewData.HierarchicalQueryName = sourceEntity.HierarchicalQuery.Name;
                }

                if (sourceEntity.QueryInstance != null)
                {
                    resultViewData.QueryInstanceId = EntityService.GetEntityId(session, sourceEntity.QueryInstance);
                    resultViewData.QueryInstanceName = sourceEntity.QueryInstance.Name;
                }

                resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryInstanceQueryPropertyViewData>(
                    session,
                    qps,
                    depth,
                    filter,
                    children);
            }

        }

        /// <summary>
        /// Writes edited view data back in a fixed order: name default, stereotype, query link,
        /// then the plain fields. SaveOrUpdate comes last, so the entity is stored only after all
        /// assignments.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, FormReference targetEntity, FormReferenceViewData sourceViewData)
        {
            // Name is never taken from the view data; only a null name is replaced with an empty
            // string.
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }

            //For StereoTypes 
            var contextElement = targetEntity.GetElementContext(session);

            // A stereotype is assigned only when the reference has none and an element context
            // exists. A project context is preferred, otherwise the context is treated as an
            // organization, and the lookup uses the entity's runtime type.
            if (targetEntity.StereoType == null
                && contextElement != null)
            {
                var project = contextElement as Project;
                var organization = project == null ? contextElement as Organization : null;

                targetEntity.StereoType = project != null
                    ? project.GetStereoTypeByType(session, targetEntity.GetType())
                    : organization.GetStereoTypeByType(session, targetEntity.GetType());
            }

            // The query instance takes precedence: when both ids are present, only QueryInstance
            // is set and HierarchicalQuery keeps its current value. When neither id is present,
            // both links stay as they were.
            if (sourceViewData.QueryInstanceId != null)
            {
                targetEntity.QueryInstance = session.QueryEntity<QueryInstance>(sourceViewData.QueryInstanceId);
            }
            else if (sourceViewData.HierarchicalQueryId != null)
            {
                targetEntity.HierarchicalQuery = session.QueryEntity<HierarchicalQuery>(sourceViewData.HierarchicalQueryId);
            }

            targetEntity.ControlName = sourceViewData.ControlName;
            // Unlike the query links, Form is always reassigned from FormId.
            targetEntity.Form = session.QueryEntity<Form>(sourceViewData.FormId);
            targetEntity.ReferenceKind = sourceViewData.ReferenceKind;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null for a parent of any other kind. A wrapper is unwrapped and passed back to
        /// this method.
        /// </summary>
        protected override FormReference CreateEntity(RiaSession session, object parentEntity)
        {
            FormReference result = null;

            // Form is tested before IElement, so a Form parent is set as ParentForm rather than
            // Parent.
            if (parentEntity is Form)
            {
                var parentForm = (Form)parentEntity;

                result = new FormReference();
                result.ParentForm = parentForm;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;

                result = new FormReference();
                result.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The unwrapped instance goes through the same checks, so nested wrappers are
                // unwrapped repeatedly until a Form or IElement is found or null is returned.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
