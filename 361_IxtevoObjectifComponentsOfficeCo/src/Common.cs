/*
 * Helpers for describing an element context: one maps a property type enum to a type string, the
 * others gather the document templates that apply to an entity type and stereotype.
 * FindDocumentTemplates loads the DocumentTemplate rows through the NHibernate session and keeps
 * those of the current project that have a context stereotype. It then filters them by stereotype
 * hierarchy (HasTemplateValidStereoType) and by type name against the list built by
 * GetTypesForTemplates, which recurses through wrapped and base types. Matches go into a
 * dictionary the caller supplies, keyed by the template Uuid string and added in name order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using NHibernate;
using NHibernate.Classic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class Common
    {
        /// <summary>
        /// PTT_NUMERICPROPERTY and PTT_DOUBLEPROPERTY fall through to the same numeric string, so
        /// callers cannot tell them apart.
        /// </summary>
        internal static string GetPropertyTypeAsString(PropertyTypeType propertyTypeType)
        {
            switch (propertyTypeType)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                    return OfficeCoreConstants.OFFICEDOCUMENT.PROPERTY_TYPE_TYPE_STRING;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return OfficeCoreConstants.OFFICEDOCUMENT.PROPERTY_TYPE_TYPE_NUMERIC;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    return OfficeCoreConstants.OFFICEDOCUMENT.PROPERTY_TYPE_TYPE_ENUM;
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return OfficeCoreConstants.OFFICEDOCUMENT.PROPERTY_TYPE_TYPE_BOOLEAN;
                // Any other enum value gives an empty string rather than an exception, so unmapped
                // kinds still get an entry with no type.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Appends to documentTemplatesForElementType and does not clear it first; Dictionary.Add
        /// throws ArgumentException if the dictionary already holds the Uuid string of a template
        /// that matches again.
        /// </summary>
        internal static void FindDocumentTemplates(RiaSession session, Type contextType, IStereoType contextStereoType, Dictionary<string, string> documentTemplatesForElementType)
        {
            // Loads templates of every project in one query; the project filter is applied in
            // memory further down.
            var allDocumentTemplates = session.GetNHibernateSession().CreateCriteria(typeof(DocumentTemplate)).List<DocumentTemplate>();

            var currentProject = session.GetProject();

            // handle a specific case : support the definition of DocumentTemplate
            // that are bound to Artifact AS WELL AS other ArtifactRelationship
            // now if and only if :
            // 1. the context is an Artifact
            // 2. That the DocumentTemplate ContextStereotype is the same context as the Current Artifact

            var isSourceArtifact = typeof(Artifact).IsAssignableFrom(contextType);
            var isRelation = typeof(ArtifactRelationship).IsAssignableFrom(contextType);

            IStereoType sourceArtifactStereotype = null;
            IStereoType targetArtifactStereotype = null;
            string targetArtifactMappedStereotypeName = null;

            // Only artifacts and relations get a source stereotype filter; for other context types
            // it stays null, and the stereotype checks below are not applied, so those types are
            // matched by type name alone.
            if (isSourceArtifact || isRelation)
            {
                sourceArtifactStereotype = contextStereoType;
            }

            // A relation also takes the stereotype of its target.
            if (isRelation)
            {
                // If a relation has no context stereotype, both source and target filters stay
                // null, HasTemplateValidStereoType is false for each, and every template is
                // skipped.
                if (contextStereoType?.RshipTargetStereotype != null)
                {
                    targetArtifactStereotype = contextStereoType.RshipTargetStereotype;
                    // The target's mapped type name lets templates written for the target type
                    // also match the relation.
                    targetArtifactMappedStereotypeName = targetArtifactStereotype.GetObjectifType();
                }
            }

            // Materialised to a list so the target type name can be appended.
            var typeCandidates = GetTypesForTemplates(contextType).ToList();

            // For a relation, templates bound to the target type are candidates too.
            if (!string.IsNullOrWhiteSpace(targetArtifactMappedStereotypeName) && !typeCandidates.Contains(targetArtifactMappedStereotypeName))
            {
                // The Contains check above keeps the name from being listed twice.
                typeCandidates.Add(targetArtifactMappedStereotypeName);
            }

            // Templates without a ContextStereoType are dropped here, because their type name and
            // hierarchy id are read below; sorting by Name sets the order in which entries are
            // added to the dictionary.
            foreach (var documentTemplate in allDocumentTemplates
                .Where(dt => dt.ContextStereoType != null && dt.GetProject() == currentProject)
                .OrderBy(dt => dt.Name))
            {
                string typeName = documentTemplate.ContextStereoType.GetObjectifType();
                // A template whose stereotype maps to no type name is never added.
                if (!String.IsNullOrEmpty(typeName))
                {
                    if (isRelation)
                    {
                        // if RELATION: Documenttemplate.Contextstereotype support either directly Relation OR the TargetStereotypeType
                        if (!HasTemplateValidStereoType(documentTemplate, sourceArtifactStereotype) && !HasTemplateValidStereoType(documentTemplate, targetArtifactStereotype))
                        {
                            // A relation accepts a template whose stereotype lies under either the
                            // relation's own stereotype or its target's stereotype.
                            continue;
                        }
                    }
                    else if (isSourceArtifact && !HasTemplateValidStereoType(documentTemplate, sourceArtifactStereotype))
                    {
                        continue;
                    }

                    // The type-name test runs for every context kind after the stereotype test;
                    // for example, a relation whose target maps to type name T accepts a template
                    // whose stereotype also maps to T.
                    if (typeCandidates.All(t => t != typeName))
                    {
                        // if typeName is not in typeCandidates, skip
                        continue;
                    }

                    // Convert.ToString turns the Uuid into the dictionary key; the value is the
                    // display name.
                    documentTemplatesForElementType.Add(Convert.ToString(documentTemplate.Uuid), documentTemplate.Name);
                }
            }
        }

        /// <summary>
        ///     This method verifies that the Documenttemplate Contextstereotype is the <c>contexttype</c>
        ///     or one of its sub stereotypes.
        /// </summary>
        /// <param name="documentTemplate"> Document template that need to get validity check on </param>
        /// <param name="contextStereoTypeFilter"> The context type the document template will be intended to </param>
        static bool HasTemplateValidStereoType(DocumentTemplate documentTemplate, IStereoType contextStereoTypeFilter)
        {
            // A null filter never matches; this is how a relation without a target stereotype
            // falls back to its source stereotype alone.
            if (contextStereoTypeFilter == null)
            {
                return false;
            }

            // A plain prefix test on the hierarchy ids: a template id equal to the filter id, or
            // any id that begins with it, passes. StartsWith throws if the filter id is null.
            return documentTemplate.ContextStereoType.HierarchicalSuperStereotypeId.StartsWith(contextStereoTypeFilter.HierarchicalSuperStereotypeId);
        }

        /// <summary>
        /// Collects the type names a template may be bound to; a null type gives an empty list,
        /// which also ends the recursion below.
        /// </summary>
        static IEnumerable<string> GetTypesForTemplates(Type contextType)
        {
            if (contextType == null)
            {
                return new List<string>();
            }

            // The context type's own full name always comes first.
            var result = new List<string> { contextType.FullName };
            foreach (var property in contextType.GetProperties())
            {
                var subsetsAttribute = SubsetsAttribute.GetFromType(property);
                if (subsetsAttribute != null)
                {
                    var propertyType = property.PropertyType;
                    var typeFullName = propertyType.FullName;

                    // For a property typed exactly as IDomainEntityWrapper, the attribute's
                    // SubTypeName replaces the interface name, and the property is skipped if that
                    // name is empty.
                    if (typeof(IDomainEntityWrapper) == propertyType)
                    {
                        typeFullName = subsetsAttribute.SubTypeName;
                        if (string.IsNullOrEmpty(typeFullName))
                        {
                            continue;
                        }
                    }

                    // Only a Subsets attribute that points at IDependsRelationship.ServerElement
                    // adds a name; the wrapper substitution above happens before this test and so
                    // only matters for that case.
                    if (subsetsAttribute.ElementType != typeof(IDependsRelationship)
                        || subsetsAttribute.PropertyName != nameof(IDependsRelationship.ServerElement))
                    {
                        continue; //Avoids another relationships excep DependsRelationship.ServerElement
                    }

                    result.Add(typeFullName);
                }
            }

            // A wrapper type also takes the names for the entity type given by its
            // DomainEntityWrapperAttribute; otherwise a base type implementing ILifecycle is
            // walked, so templates bound to the base apply. IsAssignableFrom returns false for a
            // null BaseType.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                var attribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (attribute != null)
                {
                    result.AddRange(GetTypesForTemplates(attribute.EntityType));
                }
            }
            else if (typeof(ILifecycle).IsAssignableFrom(contextType.BaseType))
            {
                result.AddRange(GetTypesForTemplates(contextType.BaseType));
            }

            // The list can hold duplicates; the caller only tests membership.
            return result;
        }
    }
}
