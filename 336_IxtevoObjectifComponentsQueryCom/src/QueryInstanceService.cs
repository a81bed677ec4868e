/*
 * Serves the query-instance operations that a client requests by string id: ExecuteCommand maps
 * each id to one public method and returns that method's ViewData, or throws for an id it does not
 * know. The context entity arrives as an untyped object, and each method casts it to the type it
 * needs. QueryElementContext reports the element a query instance belongs to. The other two
 * working operations take a QueryType. They resolve the type's ContextElementFullName to a CLR
 * entity or wrapper type through EntityService. They then either list the types and stereotypes a
 * new entity may be created under, or report whether the query targets domain dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
    public class QueryInstanceService : IModelService
    {
        /// <summary>
        /// ExecuteCommand still routes this id here, and the result is null for every input, so the
        /// caller receives no view data.
        /// </summary>
        public ViewData QueryPropertySelectionDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // dialog does not exist anymore
            return null;
        }

        /// <summary>
        /// This works the same way as QueryPropertySelectionDialog: it ignores its arguments and
        /// yields null.
        /// </summary>
        public ViewData QueryDetailPropertySelectionDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // dialog does not exist anymore
            return null;
        }

        /// <summary>
        /// Matches operationId by exact, case-sensitive string comparison. Every argument passes
        /// unchanged to the chosen method, so any validation happens in that method.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            if (operationId == "QueryPropertySelectionDialog")
            {
                viewData = this.QueryPropertySelectionDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryDetailPropertySelectionDialog")
            {
                viewData = this.QueryDetailPropertySelectionDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryElementContext")
            {
                viewData = this.QueryElementContext(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryToCreateEntityTargetTypes")
            {
                viewData = this.QueryToCreateEntityTargetTypes(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryIsQueryTypeDomainDependency")
            {
                viewData = this.QueryIsQueryTypeDomainDependency(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // A null or misspelled id also ends here and throws instead of returning null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return viewData;

        }

        #region QueryElementContext
        /// <summary>
        /// Returns null, not an exception, when the context is not an IElement or has no element
        /// context, so callers must expect an empty result.
        /// </summary>
        public ViewData QueryElementContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement queryInstance = contextEntity as IElement;
            if (queryInstance == null)
            {
                return null;
            }

            IElement elementContext = queryInstance.GetElementContext();
            if (elementContext == null)
            {
                return null;
            }

            // EntityId identifies the query instance itself, while Name comes from its context
            // element, so the view data mixes the two objects.
            return new SimpleElementViewData()
            {
                EntityId = session.GetEntityId(queryInstance),
                Name = elementContext.Name
            };
        }
        #endregion QueryElementContext

        #region QueryToCreateEntityTargetTypes
        /// <summary>
        /// Has two paths. With a ContextStereoType, targets come from the parent stereotypes of the
        /// stereotype chosen in the dialog. Without one, targets come from the properties of the
        /// resolved entity type that subset "Owner".
        /// </summary>
        public ViewData QueryToCreateEntityTargetTypes(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var queryType = contextEntity as QueryType;
            if (queryType == null)
            {
                throw new Exception("contextEntity is not QueryType");
            }
            // Only the first input view data is examined. An empty sequence gives null here and
            // leads to the exception below.
            var queryInstanceForm = inputViewDatas.FirstOrDefault() as QueryInstanceDialogData;
            if (queryInstanceForm == null)
            {
                throw new Exception("inputViewModel must be QueryInstanceDialogView");
            }

            // In the stereotype path the dialog must name a stereotype to create, because the
            // lookup below depends on that name. The thrown message is a key string.
            if (queryType.ContextStereoType != null && string.IsNullOrEmpty(queryInstanceForm.ToCreateEntityStereotype))
            {
                throw new Exception("QueryInstanceDialog_InlineEditing_Exception_SelectStereoType");
            }

            var result = new ToCreateEntityTargetTypesViewData();
            result.EntityTargetTypes = new List<string>();
            result.EntityTargetStereoTypes = new List<string>();
            result.EntityTargetSubStereoTypes = new List<string>();

            // In this path the entity-type lookup below never runs, so an unresolvable
            // ContextElementFullName does not matter.
            if (queryType.ContextStereoType != null)
            {
                // The chosen stereotype is resolved against the query type's context. Its
                // ParentElementStereoTypeAggregations give the stereotypes an instance of it may
                // be placed under.
                var validTargetStereoTypes = IStereoTypeExtension
                    .GetContextOrGlobalStereoType(session, queryInstanceForm.ToCreateEntityStereotype, session.GetContext(queryType))
                    .ParentElementStereoTypeAggregations
                    .Select(a => a.ParentElementStereoType)
                    .ToList();

                // EntityTargetStereoTypes and EntityTargetTypes are filled from the same ordered
                // list, so entry i of each refers to the same parent stereotype.
                result.EntityTargetStereoTypes.AddRange(validTargetStereoTypes.Select(s => s.Name));
                foreach (var validTargetStereoType in validTargetStereoTypes)
                {
                    // Sub-stereotypes of all parents go into one flat list, so their positions do
                    // not line up with the other two lists.
                    result.EntityTargetSubStereoTypes.AddRange(validTargetStereoType.GetAllSubStereoTypesForContext(session, session.GetContext(queryType)).Select(s => s.Name));
                }

                result.EntityTargetTypes.AddRange(validTargetStereoTypes.Select(s => s.ObjectiFType));

                return result;
            }

            Type entityType;
            // This resolution throws rather than returning an empty result, so a query type with
            // no stereotype must name a known type.
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryType.ContextElementFullName, out entityType))
            {
                throw new Exception("could not resolve entityType or entityWrapperType by fullname");
            }
            // A wrapper around IDomainDependency yields null instead of a target list.
            // QueryIsQueryTypeDomainDependency reports true for the same case.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityType) && DomainEntityWrapperAttribute.GetFromType(entityType).EntityType == typeof(IDomainDependency))
            {
                return null;
            }

            // Each public instance property marked with a SubsetsAttribute for "Owner" contributes
            // its property type as one possible owner type.
            foreach (var prop in entityType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                // Passing false ignores attributes declared on inherited members, and only the
                // first SubsetsAttribute on a property is checked.
                var subsetsAttribute = prop.GetCustomAttributes(typeof(SubsetsAttribute), false).FirstOrDefault() as SubsetsAttribute;
                if (subsetsAttribute != null && subsetsAttribute.PropertyName == "Owner")
                {
                    var fullTypeName = prop.PropertyType.FullName;
                    result.EntityTargetTypes.Add(fullTypeName);
                    // A stereotype is added only when a global one exists for that type name. In
                    // this path EntityTargetTypes can therefore hold more entries than
                    // EntityTargetStereoTypes, and the two lists are not index-aligned.
                    var globalStereoType = session.TryGetGlobalStereoTypeByFullTypeName(fullTypeName);
                    if (globalStereoType != null)
                    {
                        result.EntityTargetStereoTypes.Add(globalStereoType.Name);
                        result.EntityTargetSubStereoTypes.AddRange(globalStereoType.GetAllSubStereoTypesForContext(session, session.GetContext(queryType)).Select(s => s.Name));
                    }
                }
            }
            return result;
        } 
        #endregion QueryToCreateEntityTargetTypes

        #region QueryIsQueryTypeDomainDependency
        /// <summary>
        /// Always returns a ResultViewData unless it throws. BooleanResult starts false and is set
        /// true by either of the two checks below.
        /// </summary>
        public ViewData QueryIsQueryTypeDomainDependency(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var queryType = contextEntity as QueryType;
            if (queryType == null)
            {
                throw new Exception("contextEntity is not QueryType");
            }

            // The type is resolved before the stereotype check, so an unknown
            // ContextElementFullName throws even when the stereotype alone would give true.
            Type entityType;
            if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(queryType.ContextElementFullName, out entityType))
            {
                throw new Exception("could not resolve entityType or entityWrapperType by fullname");
            }

            var resultViewData = new ResultViewData() { BooleanResult = false };

            // A stereotype whose direct super stereotype is named "ArtifactRelationship" counts as
            // a dependency. The null-conditional operator makes a missing super stereotype simply
            // not match.
            if (queryType.ContextStereoType != null && queryType.ContextStereoType.SuperStereotype?.Name == "ArtifactRelationship")
            {
                resultViewData.BooleanResult = true;
                return resultViewData;
            }

            // Otherwise the answer is true only for a wrapper type whose
            // DomainEntityWrapperAttribute names IDomainDependency as its entity type. Plain
            // entity types stay false.
            if(typeof(IDomainEntityWrapper).IsAssignableFrom(entityType))
            {
                DomainEntityWrapperAttribute attribute = DomainEntityWrapperAttribute.GetFromType(entityType);
                resultViewData.BooleanResult = attribute.EntityType == typeof(IDomainDependency);
            }

            return resultViewData;
        }
        #endregion QueryIsQueryTypeDomainDependency
    }
}
