/*
 * Fills query property view data for relationships: it flags owner properties and their read-only
 * state, stamps context ids, type name and a multiple-connections flag on relationship properties,
 * and builds target-type data for an accepted stereotype.
 * InitQueryRelationshipAvailableTargetTypeData creates the target data first, then
 * InitRelationshipOwnerTypes adds the accepted entity type name and the parent types a target can
 * be created under. Parent-type lookups are cached in AvailableParentTypesForEntityType, so each
 * type key hits the database only once while that dictionary lives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.DataObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    internal partial class QueryPropertiesContextBase
    {
        protected static readonly ILog _logger = LogManager.GetLogger(typeof(QueryPropertiesContextBase));

        protected void SetIsOwnerPropertyReadOnly<TPropertyType>(TPropertyType item,
            IDictionary<string, ElementObjectBase> owners, bool isReadOnly, bool setReadOnlyConditionally)
            where TPropertyType : ViewData, IQueryProperty
        {
            // An item is an owner property when its key equals an owner key, is a dotted sub-path
            // of one (owner "Owner" matches "Owner.Name" but not "OwnerName"), or starts with
            // "ArtifactParent". That last test sits inside the lambda, so with an empty owners
            // dictionary every item returns here, including "ArtifactParent" keys.
            if (!owners.Any(owner => item.Key == owner.Key || item.Key.StartsWith(owner.Key + ".") || item.Key.StartsWith("ArtifactParent")))
            {
                return;
            }

            InternalSetIsOwnerPropertyReadOnly(item, isReadOnly, setReadOnlyConditionally);
        }

        private void InternalSetIsOwnerPropertyReadOnly<TPropertyType>(TPropertyType item, bool isReadOnly,
            bool setReadOnlyConditionally)
            where TPropertyType : ViewData, IQueryProperty
        {
            item.IsOwnerProperty = true;

            // Conditional mode can only tighten: an item already read-only stays so even when
            // isReadOnly is false.
            if (setReadOnlyConditionally)
            {
                item.IsReadOnly = item.IsReadOnly || isReadOnly;
            }
            else
            {
                // Unconditional mode overwrites, so it can also clear an earlier read-only flag.
                item.IsReadOnly = isReadOnly;
            }
        }

        protected void SetQueryRelationshipPropertyViewDataSpecificProperties(QueryRelationshipPropertyViewData queryRelationshipProperty,
            ElementObject contextAsElement, StereoTypeObject contextStereoType, string subsetsSubTypeName, Type collectionEntriesType)
        {
            // A non-empty subsets subtype name takes precedence over the collection entry type,
            // whose FullName is used only as a fallback.
            string relationshipFullTypeName = !string.IsNullOrEmpty(subsetsSubTypeName) ?
                subsetsSubTypeName : collectionEntriesType.FullName;

            SetQueryRelationshipPropertyViewDataSpecificProperties(queryRelationshipProperty, contextAsElement,
                contextStereoType, relationshipFullTypeName);
        }

        protected void SetQueryRelationshipPropertyViewDataSpecificProperties(QueryRelationshipPropertyViewData queryRelationshipProperty,
            ElementObject contextAsElement, StereoTypeObject contextStereoType, string relationshipFullTypeName)
        {
            // A null context element or stereotype leaves the matching ids null instead of
            // throwing.
            queryRelationshipProperty.ContextEntityId = contextAsElement?.GetEntityId();

            queryRelationshipProperty.ContextStereoTypeId = contextStereoType?.EntityId;
            queryRelationshipProperty.ContextStereoTypeHierarchy = contextStereoType?.HierarchicalSuperStereotypeId;

            queryRelationshipProperty.TypeName = relationshipFullTypeName;

            // The flag is true only when the final type name is in the constant list, so a subsets
            // subtype name is matched, not the collection entry type.
            queryRelationshipProperty.AllowsMultipleRelationshipsToTarget =
                Constants.FormStereoTypeFilters.RelationshipsSupportingMultipleConnectionsToTarget.Contains(relationshipFullTypeName);
        }

        protected QueryRelationshipAvailableTargetTypeData InitQueryRelationshipAvailableTargetTypeData(
            StereoTypeObject acceptedStereoType)
        {
            bool isAcceptedStereoTypeRootStereoType = false;
            EntityId acceptedStereoTypeEntityId = null;
            if (acceptedStereoType?.Instance != null)
            {
                // A stereotype counts as root when it has a non-empty ObjectifType or is named
                // "TestSetExecution". Without an Instance the flag stays false and the entity id
                // stays null.
                isAcceptedStereoTypeRootStereoType = !string.IsNullOrEmpty(acceptedStereoType.ObjectifType) ||
                   acceptedStereoType.Name == "TestSetExecution";
                acceptedStereoTypeEntityId = EntityService.GetEntityId(_service.Session, acceptedStereoType.Instance);
            }
            var queryRelationshipTargetProperty = new QueryRelationshipAvailableTargetTypeData
            {
                AcceptedStereoTypeHierarchy = acceptedStereoType?.GetStereoTypeHierarchy(_service),
                AcceptedStereoTypeHierarchicalId = acceptedStereoType?.HierarchicalSuperStereotypeId,
                IsAcceptedStereoTypeRootStereoType = isAcceptedStereoTypeRootStereoType,
                AcceptedStereoTypeEntityId = acceptedStereoTypeEntityId
            };
            // Runs after the object is built and may return early, leaving AcceptedEntityTypeName
            // and AvailableParentTypes unset.
            InitRelationshipOwnerTypes(queryRelationshipTargetProperty, acceptedStereoType);
            return queryRelationshipTargetProperty;
        }

        private void InitRelationshipOwnerTypes(QueryRelationshipAvailableTargetTypeData queryRelationshipTargetProperty,
            StereoTypeObject stereoTypeObject)
        {
            if (_service.IsRevisionQuery)
            {
                // No need to set parent types for revision queries, as parent is not used anyway
                return;
            }

            var stereoType = stereoTypeObject?.Instance as IStereoType;
            var fullTypeName = stereoType?.GetObjectifType();

            // Null here means the stereotype object, its instance or its Objectif type is missing,
            // so no type data is recorded.
            if (fullTypeName == null)
            {
                return;
            }
            // Set before the validity check, so a type rejected for add-with-create still reports
            // its name but gets no parent types.
            queryRelationshipTargetProperty.AcceptedEntityTypeName = fullTypeName;

            if (!TryGetValidTypeForAddWithCreate(fullTypeName, out var type))
            {
                return;
            }

            var isArtifact = typeof(Artifact).IsAssignableFrom(type);
            // Artifact parent types depend on the stereotype, so artifacts get one cache entry per
            // hierarchical stereotype id, e.g. "Ns.Requirement|12" and "Ns.Requirement|15", while
            // other types share one entry under the plain name.
            var typeKey = isArtifact ?
                $"{fullTypeName}|{stereoType.HierarchicalSuperStereotypeId}" :
                fullTypeName;


            // Check if types have already been fetched to avoid unneccessary queries to the database.
            if (AvailableParentTypesForEntityType.TryGetValue(typeKey, out var availableParentTypes))
            {
                InitRelationshipAvailableParentTypes(queryRelationshipTargetProperty, fullTypeName, availableParentTypes);
                return;
            }

            // Artifacts also pass the stereotype and the context project or organization to the
            // lookup. Other types are resolved from the type and session alone.
            availableParentTypes = isArtifact
                ? TypeHelper.GetAvailableArtifactParentTypes(type, _service.Session,
                    stereoType, _service.ContextProjectOrOrganization)
                : TypeHelper.GetAvailableParentTypes(type, _service.Session);

            // Reached only after the lookup above missed, so in a single pass Add does not meet an
            // existing key.
            AvailableParentTypesForEntityType.Add(typeKey, availableParentTypes);

            InitRelationshipAvailableParentTypes(queryRelationshipTargetProperty, fullTypeName, availableParentTypes);
        }

        private void InitRelationshipAvailableParentTypes(QueryRelationshipAvailableTargetTypeData queryRelationshipTargetProperty,
            string fullTypeName, IList<AvailableParentInfo> availableParentTypes)
        {
            // A fresh collection replaces any previous one. An empty parent list yields an empty
            // collection, not null.
            queryRelationshipTargetProperty.AvailableParentTypes =
                new ViewDataCollection<QueryRelationshipPropertyAvailableParentTypeViewData>();

            foreach (var availableParentType in availableParentTypes)
            {
                // One view data entry is added per parent info, in the list's order, carrying its
                // type name and stereotype context fields.
                var queryRelationshipPropertyAvailableParentType = new QueryRelationshipPropertyAvailableParentTypeViewData
                {
                    FullTypeName = availableParentType.FullTypeName,
                    ContextStereoTypeHierarchies = availableParentType.ContextStereoTypeHierarchies,
                    ContextHierarchicalSuperStereotypeIds = availableParentType.ContextHierarchicalSuperStereotypeIds
                };

                queryRelationshipTargetProperty.AvailableParentTypes.Items.Add(queryRelationshipPropertyAvailableParentType);
            }
        }
    }
}
