/*
 * Compares a parsed ReqIF model with the entities already stored in the target and produces a flat
 * list of ConflictInformation records for the import. Each CalculateConflicts overload handles one
 * ReqIF element kind. It looks up the element's SpecTypeMapping, creates a record for the element
 * (a relation may reuse one), then appends child records for properties, hierarchy children or
 * relation references, linked only through ParentConflictId. A record's ConflictKind starts at
 * None and becomes ChildChanged, Attribute, DeletedInTarget or DeletedInSource depending on what
 * differs. Hierarchies and relations find their SpecObjects, and relation groups their
 * Specifications, among conflicts already calculated, so those must be computed first. Every
 * property type lookup is scoped to the context element read from the session at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;
using Project = Ixtevo.Objectif.Components.EntityComponent.Entities.Project;
using Specification = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.Specification;
using SpecHierarchy = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.SpecHierarchy;
using RelationGroup = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.RelationGroup;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict
{
    /// <summary>
    /// Provides functions for calculating import conflicts.
    /// </summary>
    internal class ConflictService
    {
        #region Fields
        /// <summary>
        /// Logger for logging.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ConflictService));

        /// <summary>
        /// The RiaSession.
        /// </summary>
        private RiaSession _session;

        /// <summary>
        /// Reference to the export import object.
        /// </summary>
        private ReqIfExportImport _exportImport;

        /// <summary>
        /// THe context project or organization.
        /// </summary>
        private IElement _contextProjectOrOrganization;
        #endregion

        #region Ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictService"/> class.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="exportImport">The export import instance</param>
        public ConflictService(RiaSession session, ReqIfExportImport exportImport)
        {
            // Both arguments are checked before anything is stored, so an instance never holds a
            // null session or export import reference.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (exportImport == null)
            {
                throw new ArgumentNullException("exportImport");
            }
            
            // The session's context is read once here and reused by CalculatePropertyConflicts to
            // resolve property types, so an instance reflects the context that was active when it
            // was constructed.
            _session = session;
            _exportImport = exportImport;
            _contextProjectOrOrganization = session.GetContext();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Determines whether changes to apply are specified.
        /// </summary>
        /// <param name="conflicts">The conflicts to check for changes</param>
        /// <returns>Returns true if changes to apply exist, otherwise false.</returns>
        internal static bool ContainsChanges(IEnumerable<ConflictInformation> conflicts)
        {
            // A null sequence counts as having no changes, so callers can pass a result that was
            // never set.
            if (conflicts == null)
            {
                return false;
            }

            // Any record whose kind is not None counts, whether ChildChanged, Attribute or either
            // deletion kind; Any stops at the first such record.
            return conflicts.Any(cur => cur.ConflictKind != ConflictKind.None);
        }

        /// <summary>
        /// Calculates the conflicts for the specified specification
        /// and its child hierarchy.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="specification">The specification to calculate the conflicts for.</param>
        /// <param name="entity">The entity for which to accumulate the specification.</param>
        /// <param name="specTypeMappings">The spec type mappings to create with.</param>
        /// <param name="parentConflict">The parent conflict information.</param>
        /// <param name="existingConflicts">All existing conflicts.</param>
        /// <returns>Returns A ConflictInformation list.</returns>
        internal IEnumerable<ConflictInformation> CalculateConflicts(
            RiaSession session,
            Specification specification,
            Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification entity,
            IEnumerable<SpecTypeMappingViewData> specTypeMappings,
            ConflictInformation parentConflict,
            IEnumerable<ConflictInformation> existingConflicts)
        {
            // An element whose spec type has no mapping, or only a disabled one, is left out
            // entirely: no record is produced for it or for any of its children.
            SpecTypeMappingViewData mapping = GetSpecTypeMapping(specification.Type.Identifier, specTypeMappings);
            if (mapping == null || !mapping.IsMappingEnabled)
            {
                return Enumerable.Empty<ConflictInformation>();
            }

            List<ConflictInformation> result = new List<ConflictInformation>();
            // The record starts as None and is upgraded below; its ConflictInformationUuid becomes
            // the parent id of every property and hierarchy record created in this method.
            ConflictInformation conflict = new ConflictInformation
            {
                ReqIfIdentifier = specification.Identifier,
                Name = specification.LongName,
                EntityKind = ReqIfEntityKind.Specification,
                ConflictKind = ConflictKind.None,
                ParentConflictId = parentConflict.ConflictInformationUuid
            };
            result.Add(conflict);

            // A new mapping has no stored stereotype, so the displayed name comes from NewName,
            // and the null stereotype makes CalculatePropertyConflicts treat every mapped property
            // as new.
            bool isNew = mapping.IsNew;
            IStereoType stereotype = isNew ? null : ReqIfExportImport.GetStereotypeByUuid(session, mapping.StereotypeUuid);
            string stereotypeName = isNew ? mapping.NewName : stereotype.Name;
            // Without a matching entity an empty property list is used, and passing entity == null
            // as isNew makes every mapped property that carries a value come back as
            // DeletedInTarget.
            IEnumerable<IProperty> properties = entity == null ? Enumerable.Empty<IProperty>() : entity.AllProperties;
            IEnumerable<ConflictInformation> propertyConflicts = CalculatePropertyConflicts(session, specification.Values, specification.Type, properties, specification.Desc, mapping.AttributeDefinitionMappings.Items, stereotype, conflict.ConflictInformationUuid, entity == null);
            if (propertyConflicts.Any())
            {
                conflict.ConflictKind = ConflictKind.ChildChanged;
                result.AddRange(propertyConflicts);
            }

            // A missing entity means the specification exists only in the source; DeletedInTarget
            // replaces any ChildChanged set above, and the children are compared against an empty
            // entity list, so every child hierarchy becomes DeletedInTarget as well.
            if (entity == null)
            {
                conflict.ConflictKind = ConflictKind.DeletedInTarget;
                result.AddRange(CalculateSpecHierarchyConflicts(session, specification.Children, Enumerable.Empty<ReqIfSupportEntityWrappers.SpecHierarchy>(), specTypeMappings, conflict, existingConflicts));
                return result;
            }

            // Only a record matched to a stored specification gets an entity id; the
            // DeletedInTarget path above returns without one.
            conflict.EntityId = EntityService.GetEntityId(session, entity);
            IEnumerable<ConflictInformation> hierarchyConflicts = CalculateSpecHierarchyConflicts(session, specification.Children, entity.SpecHierarchies, specTypeMappings, conflict, existingConflicts);
            // Hierarchy records are added even when all of them are None, so unchanged children
            // stay in the tree; the specification is only marked ChildChanged when at least one of
            // them reports a change.
            if (hierarchyConflicts.Any())
            {
                result.AddRange(hierarchyConflicts);
                if (ContainsChanges(hierarchyConflicts))
                {
                    conflict.ConflictKind = ConflictKind.ChildChanged;
                }
            }

            // Collects attribute name to new value pairs; if any are found the kind becomes
            // Attribute, which takes precedence over a ChildChanged set earlier.
            Dictionary<string, object> references = new Dictionary<string, object>();

            // AreEqual returns false when the mapping's StereotypeUuid is missing or does not
            // parse as a Guid, so such a mapping always adds a StereoType entry.
            if (!AreEqual(entity.StereoType.Uuid, mapping.StereotypeUuid))
            {
                references.Add("StereoType", stereotypeName);
            }

            // Compares the name, the current state and every enabled domain element property
            // mapping; entity.Instance is the element whose current state is read.
            foreach (KeyValuePair<string, string> attribute in CalculateConflictedAttributes(entity, entity.Instance, entity.Name, specification, mapping))
            {
                references.Add(attribute.Key, attribute.Value);
            }

            if (references.Any())
            {
                conflict.ConflictKind = ConflictKind.Attribute;
                conflict.Attributes = references;
            }

            return result;
        }

        /// <summary>
        /// Calculates the spec hierarchy conflicts.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="specHierarchies">The spec hierarchies to compare</param>
        /// <param name="specHierarchyEntities">The corresponding spec hierarchy entities.</param>
        /// <param name="mappings">The mappings to use.</param>
        /// <param name="parentConflict">The parent conflict information.</param>
        /// <param name="existingConflicts">All existing conflicts.</param>
        /// <returns>Returns a list of conflicts.</returns>
        private IEnumerable<ConflictInformation> CalculateSpecHierarchyConflicts(
            RiaSession session,
            IEnumerable<SpecHierarchy> specHierarchies,
            IEnumerable<ReqIfSupportEntityWrappers.SpecHierarchy> specHierarchyEntities,
            IEnumerable<SpecTypeMappingViewData> mappings,
            ConflictInformation parentConflict,
            IEnumerable<ConflictInformation> existingConflicts)
        {
            // Runs in two passes: source hierarchies are matched to stored ones, then stored
            // hierarchies missing from the source are reported. Mutual recursion with the
            // hierarchy overload of CalculateConflicts walks the whole subtree depth first.
            List<ConflictInformation> result = new List<ConflictInformation>();

            // existing hierarchies of this object
            for (int i = 0; i < specHierarchies.Count(); i++)
            {
                // The loop index is the hierarchy's position among its source siblings; the
                // hierarchy overload compares it with the stored ElementPosition to detect
                // reordering.
                SpecHierarchy curHierarchy = specHierarchies.ElementAt(i);
                // The returned list starts with the hierarchy's own record, followed by its
                // subtree, so each parent record precedes its children in the result.
                result.AddRange(CalculateConflicts(session, curHierarchy, i, specHierarchyEntities, mappings, parentConflict, existingConflicts));
            }

            // no longer existing hierarchies (delted)
            foreach (ReqIfSupportEntityWrappers.SpecHierarchy curSpecHierarchy in specHierarchyEntities)
            {
                // Stored hierarchies whose ReqIF identifier is absent among these source siblings
                // are reported as DeletedInSource. Only direct siblings are compared, so a
                // hierarchy moved to another parent shows as DeletedInSource here and as
                // DeletedInTarget under its new parent.
                string mappedReqIfIdentifier = curSpecHierarchy.ReqIfIdentifier;
                if (!specHierarchies.Any(cur => cur.Identifier == mappedReqIfIdentifier))
                {
                    result.Add(new ConflictInformation { Name = curSpecHierarchy.Name, EntityId = EntityService.GetEntityId(session, curSpecHierarchy), EntityKind = ReqIfEntityKind.SpecHierarchy, ConflictKind = ConflictKind.DeletedInSource, ReqIfIdentifier = mappedReqIfIdentifier, ParentConflictId = parentConflict.ConflictInformationUuid });
                }
            }

            return result;
        }

        /// <summary>
        /// Calculates the conflicts for the specified spec hierarchy.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="specHierarchy">The specHierarchy to calculate the conflicts for.</param>
        /// <param name="index">The index in the hierarchy items.</param>
        /// <param name="specHierarchyEntities">The spec hierarchy entities.</param>
        /// <param name="mappings">All mappings</param>
        /// <param name="parentConflict">The parent conflict information.</param>
        /// <param name="existingConflicts">All existing conflicts.</param>
        /// <returns>Returns A ConflictInformation list.</returns>
        private IEnumerable<ConflictInformation> CalculateConflicts(
            RiaSession session,
            SpecHierarchy specHierarchy,
            int index,
            IEnumerable<ReqIfSupportEntityWrappers.SpecHierarchy> specHierarchyEntities,
            IEnumerable<SpecTypeMappingViewData> mappings,
            ConflictInformation parentConflict,
            IEnumerable<ConflictInformation> existingConflicts)
        {
            // A hierarchy must refer to a SpecObject; without one the whole calculation is aborted
            // with an exception whose text is a '_MESSAGE_|' prefixed key.
            if (specHierarchy.Object == null)
            {
                LogError(string.Format("SpecHierarchy '{0}' does not define a referenced SpecObject.", specHierarchy.Identifier));
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidSpecHierarchy");
            }

            // The referenced SpecObject is looked up among conflicts already calculated. A miss
            // aborts the calculation, and that includes a SpecObject that produced no record
            // because its spec type mapping was missing or disabled.
            ConflictInformation referencedObject = existingConflicts.FirstOrDefault(cur => cur.ReqIfIdentifier == specHierarchy.Object.Identifier);
            if (referencedObject == null)
            {
                LogError(string.Format("The SpecHierarchy '{0}' requires the SpecObject '{1}', which was not imported.", specHierarchy.Identifier, specHierarchy.Object.Identifier));
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            List<ConflictInformation> result = new List<ConflictInformation>();
            // DependentReqIfObjects names the SpecObject this hierarchy needs, linking the two
            // records by ReqIF identifier.
            ConflictInformation conflict = new ConflictInformation
            {
                ReqIfIdentifier = specHierarchy.Identifier,
                Name = specHierarchy.LongName,
                EntityKind = ReqIfEntityKind.SpecHierarchy,
                ConflictKind = ConflictKind.None,
                ParentConflictId = parentConflict.ConflictInformationUuid,
                DependentReqIfObjects = new List<string> { specHierarchy.Object.Identifier }
            };
            result.Add(conflict);

            // Matching is by ReqIF identifier and only within the sibling entities passed in for
            // this level.
            ReqIfSupportEntityWrappers.SpecHierarchy matchingSpecHierarchy = specHierarchyEntities.FirstOrDefault(curHierarchy => curHierarchy.ReqIfIdentifier == specHierarchy.Identifier);
            // No stored hierarchy means the hierarchy exists only in the source; its children are
            // compared with an empty list, so the entire subtree is reported as DeletedInTarget
            // and no attribute comparison follows.
            if (matchingSpecHierarchy == null)
            {
                conflict.ConflictKind = ConflictKind.DeletedInTarget;
                result.AddRange(CalculateSpecHierarchyConflicts(session, specHierarchy.Children, Enumerable.Empty<ReqIfSupportEntityWrappers.SpecHierarchy>(), mappings, conflict, existingConflicts));
                return result;
            }

            // Only a matched hierarchy gets an entity id; the DeletedInTarget path above leaves it
            // unset.
            conflict.EntityId = EntityService.GetEntityId(session, matchingSpecHierarchy);

            // child specifications
            IEnumerable<ConflictInformation> specificationConflicts = CalculateSpecHierarchyConflicts(session, specHierarchy.Children, matchingSpecHierarchy.SpecHierarchies, mappings, conflict, existingConflicts);
            if (specificationConflicts.Any())
            {
                result.AddRange(specificationConflicts);
                if (ContainsChanges(specificationConflicts))
                {
                    conflict.ConflictKind = ConflictKind.ChildChanged;
                }
            }

            // The attribute checks below each add a name and new value pair; the keys are fixed
            // and distinct, so Add cannot collide.
            Dictionary<string, object> references = new Dictionary<string, object>();

            // A missing ElementPosition counts as a change. Example: a hierarchy at source index 2
            // whose stored Position is 1 adds Position = "2".
            if (matchingSpecHierarchy.Instance.ElementPosition == null ||
                matchingSpecHierarchy.Instance.ElementPosition.Position != index)
            {
                references.Add("Position", index.ToString());
            }

            // && binds tighter than ||, so Object is reported when the stored hierarchy does not
            // refer to a Requirement at all, or when the referenced object's record has an entity
            // id differing from the stored requirement's id. A referenced object with no entity id
            // can only trigger the first case.
            if (!(matchingSpecHierarchy.Requirement is global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement) ||
                referencedObject.EntityId != null && ((global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement)matchingSpecHierarchy.Requirement).Id.ToString() != referencedObject.EntityId.Id)
            {
                references.Add("Object", referencedObject.Name);
            }

            // Names are compared ignoring case, with null treated as empty, so a rename that only
            // changes letter case is not reported.
            if (!AreEqualIgnoreCase(matchingSpecHierarchy.Name, specHierarchy.LongName))
            {
                references.Add("Name", specHierarchy.LongName);
            }

            // The stored editable attributes are a ';' separated string of mapped property ids;
            // the source list is mapped through the same ids before comparison.
            if (!AreEditableAttsEqual(specHierarchy.EditableAtts, matchingSpecHierarchy.EditableAtts, mappings))
            {
                // The Aggregate lambda places each next id in front of the running result, so
                // mapped ids a, b, c become "c;b;a". Order is irrelevant to AreEditableAttsEqual,
                // which only checks membership, and an empty source list gives an empty string.
                string editableAttsString = specHierarchy.EditableAtts != null && specHierarchy.EditableAtts.Any() ? specHierarchy.EditableAtts.Select(cur => ReqIfExportImport.GetMappedPropertyId(cur.Identifier, mappings)).Aggregate((cur, aggrResult) => aggrResult + ";" + cur) : string.Empty;
                references.Add("EditableAtts", editableAttsString);
            }

            // Booleans are stored through bool.ToString(), so the value is "True" or "False".
            if (specHierarchy.IsEditable != matchingSpecHierarchy.IsEditable)
            {
                references.Add("IsEditable", specHierarchy.IsEditable.ToString());
            }

            if (specHierarchy.IsTableInternal != matchingSpecHierarchy.IsTableInternal)
            {
                references.Add("IsTableInternal", specHierarchy.IsTableInternal.ToString());
            }

            // Attribute takes precedence over ChildChanged, so a hierarchy with both changed
            // attributes and changed children is reported as Attribute.
            if (references.Any())
            {
                conflict.ConflictKind = ConflictKind.Attribute;
                conflict.Attributes = references;
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified guid equals the specified guid string.
        /// </summary>
        /// <param name="guid">The guid to verify</param>
        /// <param name="guidString">The guid string to verify.</param>
        /// <returns>Return's true if equal, otherwise false.</returns>
        private static bool AreEqual(Guid guid, string guidString)
        {
            Guid testedGuid;
            // TryParse fails for null, empty or malformed strings, so any of those compares
            // unequal to every Guid, Guid.Empty included.
            return Guid.TryParse(guidString, out testedGuid) && guid == testedGuid;
        }

        /// <summary>
        /// Determines whether the editable atts of the specified specification are equal to the referenced spec hierarchy.
        /// </summary>
        /// <param name="editableSourceAtts">The editable attributes from the source.</param>
        /// <param name="editableAttsString">The editable atts of the target.</param>
        /// <param name="mappings">The mappings to use</param>
        /// <returns>Returns true if equal, otherwise false.</returns>
        private static bool AreEditableAttsEqual(IEnumerable<AttributeDefinition> editableSourceAtts, string editableAttsString, IEnumerable<SpecTypeMappingViewData> mappings)
        {
            // Null and empty are treated alike on both sides: two empty sides are equal, and
            // exactly one empty side is unequal.
            bool containsSourceAtts = editableSourceAtts != null && editableSourceAtts.Any();
            bool containsTargetAtts = !string.IsNullOrEmpty(editableAttsString);

            if (!containsSourceAtts && !containsTargetAtts)
            {
                return true;
            }

            if (!containsSourceAtts || !containsTargetAtts)
            {
                return false;
            }

            // Example: target "p1;p2" with two source attributes mapping to p2 and p1 is equal;
            // three source attributes against the same string fail the count check.
            string[] parsedTargetEditableAtts = editableAttsString.Split(';');

            if (parsedTargetEditableAtts.Length != editableSourceAtts.Count())
            {
                return false;
            }

            // Each source attribute is translated to its mapped property id before the membership
            // test, so identifiers without a mapping fail unless the helper's result happens to be
            // in the target list.
            return editableSourceAtts.All(cur => parsedTargetEditableAtts.Contains(ReqIfExportImport.GetMappedPropertyId(cur.Identifier, mappings)));
        }

        /// <summary>
        /// Calculates the conflicts for the specified spec relation.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="specRelation">The specRelation to calculate the conflicts for.</param>
        /// <param name="entity">The entity for which to accumulate the specRelation.</param>
        /// <param name="specTypeMappings">All mappings</param>
        /// <param name="existingConflicts">All existing conflicts.</param>
        /// <returns>Returns A ConflictInformation list.</returns>
        internal IEnumerable<ConflictInformation> CalculateConflicts(
            RiaSession session,
            SpecRelation specRelation,
            IDomainDependency entity,
            IEnumerable<SpecTypeMappingViewData> specTypeMappings,
            IEnumerable<ConflictInformation> existingConflicts)
        {
            // An element whose spec type has no mapping, or only a disabled one, yields no
            // records.
            SpecTypeMappingViewData mapping = GetSpecTypeMapping(specRelation.Type.Identifier, specTypeMappings);
            if (mapping == null || !mapping.IsMappingEnabled)
            {
                return Enumerable.Empty<ConflictInformation>();
            }

            // Unlike hierarchies and relation groups, a relation with a missing endpoint only logs
            // an error and is dropped, so the rest of the calculation continues.
            if (specRelation.Source == null || specRelation.Target == null)
            {
                LogError(string.Format("SpecRelation '{0}' does not define a source and target SpecObject.", specRelation.Identifier));
                return Enumerable.Empty<ConflictInformation>();
            }

            // Both endpoints must already have SpecObject conflict records; a missing record logs
            // and drops the relation instead of throwing.
            ConflictInformation sourceObject = existingConflicts.FirstOrDefault(cur => cur.ReqIfIdentifier == specRelation.Source.Identifier);
            if (sourceObject == null)
            {
                LogError(string.Format("The SpecRelation '{0}' requires the SpecObject '{1}', which was not imported.", specRelation.Identifier, specRelation.Source.Identifier));
                return Enumerable.Empty<ConflictInformation>();
            }

            ConflictInformation targetObject = existingConflicts.FirstOrDefault(cur => cur.ReqIfIdentifier == specRelation.Target.Identifier);
            if (targetObject == null)
            {
                LogError(string.Format("The SpecRelation '{0}' requires the SpecObject '{1}', which was not imported.", specRelation.Identifier, specRelation.Target.Identifier));
                return Enumerable.Empty<ConflictInformation>();
            }

            List<ConflictInformation> result = new List<ConflictInformation>();
            ConflictInformation conflict = null;

            // The SpecObject pass already adds a DeletedInSource record for each relation it
            // collects from a requirement. When one of those is found by its entity id, it is
            // reused and rewritten below instead of adding a second record for the same relation.
            if (entity != null)
            {
                EntityId entityId = EntityService.GetEntityId(session, entity);
                conflict = existingConflicts.FirstOrDefault(cur => cur.EntityId == entityId);
            }

            // Only a new record is added to the result; a reused one is already in
            // existingConflicts and keeps its parent, the requirement's record. A new record is
            // parented to the source SpecObject's record.
            if (conflict == null)
            {
                conflict = new ConflictInformation
                {
                    Name = specRelation.LongName,
                    EntityKind = ReqIfEntityKind.Relationship,
                    ParentConflictId = sourceObject.ConflictInformationUuid
                };
                result.Add(conflict);
            }

            // Resetting to None clears the DeletedInSource set by the SpecObject pass, so a
            // relation present on both sides is only flagged by the checks that follow.
            conflict.ConflictKind = ConflictKind.None;
            conflict.ReqIfIdentifier = specRelation.Identifier;
            // The relation depends on both endpoint SpecObjects, source first and target second.
            conflict.DependentReqIfObjects = new List<string> { specRelation.Source.Identifier, specRelation.Target.Identifier };

            // As for the other element kinds, a new mapping contributes its NewName and a null
            // stereotype instead of a stored stereotype.
            bool isNew = mapping.IsNew;
            IStereoType stereotype = isNew ? null : ReqIfExportImport.GetStereotypeByUuid(session, mapping.StereotypeUuid);
            string stereotypeName = isNew ? mapping.NewName : stereotype.Name;
            IEnumerable<IProperty> properties = entity == null ? Enumerable.Empty<IProperty>() : entity.AllProperties;
            // Property records of a relation hang under this conflict's uuid, whether the record
            // is new or reused.
            IEnumerable<ConflictInformation> propertyConflicts = CalculatePropertyConflicts(session, specRelation.Values, specRelation.Type, properties, specRelation.Desc, mapping.AttributeDefinitionMappings.Items, stereotype, conflict.ConflictInformationUuid, entity == null);
            if (propertyConflicts.Any())
            {
                conflict.ConflictKind = ConflictKind.ChildChanged;
                result.AddRange(propertyConflicts);
            }

            // Without an entity there is nothing to compare attributes against, so DeletedInTarget
            // is final and replaces any ChildChanged.
            if (entity == null)
            {
                conflict.ConflictKind = ConflictKind.DeletedInTarget;
                return result;
            }

            // Set on both new and reused records so the relation record always points to the
            // stored dependency.
            conflict.EntityId = EntityService.GetEntityId(session, entity);
            Dictionary<string, object> references = new Dictionary<string, object>();

            if (!AreEqual(entity.StereoType.Uuid, mapping.StereotypeUuid))
            {
                references.Add("StereoType", stereotypeName);
            }

            // The dependency wrapper serves both as the object read by reflection and as the
            // element whose current state is read.
            foreach (KeyValuePair<string, string> attribute in CalculateConflictedAttributes(entity, entity, entity.Name, specRelation, mapping))
            {
                references.Add(attribute.Key, attribute.Value);
            }

            // Attribute takes precedence over ChildChanged set by the property check.
            if (references.Any())
            {
                conflict.ConflictKind = ConflictKind.Attribute;
                conflict.Attributes = references;
            }

            return result;
        }

        /// <summary>
        /// Calculates the conflicts for the specified specObject.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="specObject">The specObject to calculate the conflicts for.</param>
        /// <param name="entity">The entity for which to accumulate the specObject.</param>
        /// <param name="specTypeMappings">The spec type mappings to create with.</param>
        /// <param name="parentConflict">The parent conflict information.</param>
        /// <returns>Returns A ConflictInformation list.</returns>
        internal IEnumerable<ConflictInformation> CalculateConflicts(
            RiaSession session,
            SpecObject specObject,
            global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement entity,
            IEnumerable<SpecTypeMappingViewData> specTypeMappings,
            ConflictInformation parentConflict)
        {
            // An element whose spec type has no mapping, or only a disabled one, yields no
            // records, and so it is also missing from existingConflicts when hierarchies and
            // relations look for it.
            SpecTypeMappingViewData mapping = GetSpecTypeMapping(specObject.Type.Identifier, specTypeMappings);
            if (mapping == null || !mapping.IsMappingEnabled)
            {
                return Enumerable.Empty<ConflictInformation>();
            }

            List<ConflictInformation> result = new List<ConflictInformation>();
            // This record is what later hierarchy and relation passes find by ReqIF identifier in
            // existingConflicts.
            ConflictInformation conflict = new ConflictInformation
            {
                ReqIfIdentifier = specObject.Identifier,
                Name = specObject.LongName,
                EntityKind = ReqIfEntityKind.Requirement,
                ConflictKind = ConflictKind.None,
                ParentConflictId = parentConflict.ConflictInformationUuid
            };
            result.Add(conflict);

            bool isNew = mapping.IsNew;
            IStereoType stereotype = isNew ? null : ReqIfExportImport.GetStereotypeByUuid(session, mapping.StereotypeUuid);
            string stereotypeName = isNew ? mapping.NewName : stereotype.Name;
            // Without a matching requirement an empty property list is used, and entity == null as
            // isNew makes every mapped property that carries a value report DeletedInTarget.
            IEnumerable<IProperty> properties = entity == null ? Enumerable.Empty<IProperty>() : entity.AllProperties;
            IEnumerable<ConflictInformation> propertyConflicts = CalculatePropertyConflicts(session, specObject.Values, specObject.Type, properties, specObject.Desc, mapping.AttributeDefinitionMappings.Items, stereotype, conflict.ConflictInformationUuid, entity == null);
            if (propertyConflicts.Any())
            {
                conflict.ConflictKind = ConflictKind.ChildChanged;
                result.AddRange(propertyConflicts);
            }

            // A requirement present only in the source has no stored relations to report, so the
            // method returns after the property check.
            if (entity == null)
            {
                conflict.ConflictKind = ConflictKind.DeletedInTarget;
                return result;
            }

            conflict.EntityId = EntityService.GetEntityId(session, entity);

            // Collects the requirement's stored relations from the three relation collections;
            // each gets a provisional DeletedInSource record.
            List<IDomainEntityWrapper> depedenciesWhereRequirementIsTarget = new List<IDomainEntityWrapper>();
            depedenciesWhereRequirementIsTarget.AddRange(entity.ChildDerivedReqRships);
            depedenciesWhereRequirementIsTarget.AddRange(entity.DependsReqRships);
            depedenciesWhereRequirementIsTarget.AddRange(entity.ChildContainsReqRships);
            
            // These records have an empty ReqIF identifier. When the SpecRelation pass later finds
            // one of these relations in the source, it reuses the record through its entity id and
            // resets it; records it does not match stay DeletedInSource.
            foreach (IDomainEntityWrapper entityRelation in depedenciesWhereRequirementIsTarget)
            {
                result.Add(new ConflictInformation()
                {
                    EntityKind = ReqIfEntityKind.Relationship,
                    ConflictKind = ConflictKind.DeletedInSource,
                    Name = ((IElement)entityRelation.GetInstance()).Name,
                    EntityId = EntityService.GetEntityId(session, entityRelation),
                    ReqIfIdentifier = string.Empty,
                    ParentConflictId = conflict.ConflictInformationUuid
                });
            }

            Dictionary<string, object> references = new Dictionary<string, object>();

            // AreEqual returns false for a missing or unparseable StereotypeUuid, which adds a
            // StereoType entry with the mapped name.
            if (!AreEqual(entity.StereoType.Uuid, mapping.StereotypeUuid))
            {
                references.Add("StereoType", stereotypeName);
            }

            // entity.Instance is the element whose current state is compared; the wrapper itself
            // is read by reflection for mapped domain properties.
            foreach (KeyValuePair<string, string> attribute in CalculateConflictedAttributes(entity, entity.Instance, entity.Name, specObject, mapping))
            {
                references.Add(attribute.Key, attribute.Value);
            }

            // Attribute takes precedence over ChildChanged set by the property check.
            if (references.Any())
            {
                conflict.ConflictKind = ConflictKind.Attribute;
                conflict.Attributes = references;
            }

            return result;
        }

        /// <summary>
        /// Calculates the conflicts for the specified relationGroup.
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="relationGroup">The relationGroup to calculate the conflicts for.</param>
        /// <param name="entity">The entity for which to accumulate the relationGroup.</param>
        /// <param name="specTypeMappings">The spec type mappings to create with.</param>
        /// <param name="parentConflict">The parent conflict information.</param>
        /// <param name="existingConflicts">All existing conflicts.</param>
        /// <returns>Returns A ConflictInformation list.</returns>
        internal IEnumerable<ConflictInformation> CalculateConflicts(
            RiaSession session,
            RelationGroup relationGroup,
            ReqIfSupportEntityWrappers.RelationGroup entity,
            IEnumerable<SpecTypeMappingViewData> specTypeMappings,
            ConflictInformation parentConflict,
            IEnumerable<ConflictInformation> existingConflicts)
        {
            // An element whose spec type has no mapping, or only a disabled one, yields no
            // records.
            SpecTypeMappingViewData mapping = GetSpecTypeMapping(relationGroup.Type.Identifier, specTypeMappings);
            if (mapping == null || !mapping.IsMappingEnabled)
            {
                return Enumerable.Empty<ConflictInformation>();
            }

            // Relation groups are stricter than single relations: a missing source or target
            // specification throws and aborts the whole calculation.
            if (relationGroup.SourceSpecification == null || relationGroup.TargetSpecification == null)
            {
                LogError(string.Format("RelationGroup '{0}' does not define a source and target Specification.", relationGroup.Identifier));
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidRelationGroup");
            }

            // Both specifications must already have conflict records, so Specification conflicts
            // have to be calculated before relation groups.
            ConflictInformation sourceObject = existingConflicts.FirstOrDefault(cur => cur.ReqIfIdentifier == relationGroup.SourceSpecification.Identifier);
            if (sourceObject == null)
            {
                LogError(string.Format("The RelationGroup '{0}' requires the Specification '{1}', which was not imported.", relationGroup.Identifier, relationGroup.SourceSpecification.Identifier));
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            ConflictInformation targetObject = existingConflicts.FirstOrDefault(cur => cur.ReqIfIdentifier == relationGroup.TargetSpecification.Identifier);
            if (targetObject == null)
            {
                LogError(string.Format("The RelationGroup '{0}' requires the Specification '{1}', which was not imported.", relationGroup.Identifier, relationGroup.TargetSpecification.Identifier));
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            List<ConflictInformation> result = new List<ConflictInformation>();
            // The group depends on both specifications, listed target first and source second.
            ConflictInformation conflict = new ConflictInformation
            {
                ReqIfIdentifier = relationGroup.Identifier,
                Name = relationGroup.LongName,
                EntityKind = ReqIfEntityKind.RelationGroup,
                ConflictKind = ConflictKind.None,
                ParentConflictId = parentConflict.ConflictInformationUuid,
                DependentReqIfObjects = new List<string> { relationGroup.TargetSpecification.Identifier, relationGroup.SourceSpecification.Identifier }
            };
            result.Add(conflict);

            // A missing entity means no stored references, so every SpecRelation in the group
            // comes back as a DeletedInTarget reference.
            IEnumerable<ReqIfSupportEntityWrappers.SpecRelationReference> references = entity == null ? Enumerable.Empty<ReqIfSupportEntityWrappers.SpecRelationReference>() : entity.SpecRelationReferences;
            // Reference records hang under this group's record and have no property records of
            // their own.
            IEnumerable<ConflictInformation> referenceConflicts = CalculateRelationGroupChildConflicts(session, relationGroup, references, conflict.ConflictInformationUuid);
            if (referenceConflicts.Any())
            {
                conflict.ConflictKind = ConflictKind.ChildChanged;
                result.AddRange(referenceConflicts);
            }

            // A group present only in the source has nothing to compare attributes against, so
            // DeletedInTarget is final and replaces any ChildChanged.
            if (entity == null)
            {
                conflict.ConflictKind = ConflictKind.DeletedInTarget;
                return result;
            }

            conflict.EntityId = EntityService.GetEntityId(session, entity);
            Dictionary<string, object> attributes = new Dictionary<string, object>();

            // Only the first stored source reference is considered.
            SourceSpecificationReference sourceReference = entity.SourceSpecificationReference.FirstOrDefault();
            // && binds tighter than ||: a missing reference always reports the source
            // specification, a differing id reports it only when the source specification's record
            // has an entity id.
            if (sourceReference == null || sourceObject.EntityId != null && sourceReference.Specification.Id.ToString() != sourceObject.EntityId.Id)
            {
                attributes.Add("Source Specification", sourceObject.Name);
            }

            // The target specification follows the same rule as the source: only the first stored
            // reference is used, and an id mismatch counts only if the target's record has an
            // entity id.
            TargetSpecificationReference targetReference = entity.TargetSpecificationReference.FirstOrDefault();
            if (targetReference == null || targetObject.EntityId != null && targetReference.Specification.Id.ToString() != targetObject.EntityId.Id)
            {
                attributes.Add("Target Specification", targetObject.Name);
            }

            // The group description is compared ignoring case, with null treated as empty.
            if (!AreEqualIgnoreCase(relationGroup.Desc, entity.Description))
            {
                attributes.Add("Description", relationGroup.Desc);
            }

            // As for the other element kinds, the stereotype is looked up by uuid only for an
            // existing mapping. A new mapping uses the mapping's new name.
            if (!AreEqual(entity.StereoType.Uuid, mapping.StereotypeUuid))
            {
                // The stereotype is only resolved when the uuids differ, so an unchanged group
                // needs no lookup.
                IStereoType stereotype = mapping.IsNew ? null : ReqIfExportImport.GetStereotypeByUuid(session, mapping.StereotypeUuid);
                attributes.Add("StereoType", mapping.IsNew ? mapping.NewName : stereotype.Name);
            }

            // The group wrapper is read by reflection for mapped domain properties, and its
            // Instance supplies the current state.
            foreach (KeyValuePair<string, string> attribute in CalculateConflictedAttributes(entity, entity.Instance, entity.Name, relationGroup, mapping))
            {
                attributes.Add(attribute.Key, attribute.Value);
            }

            if (attributes.Any())
            {
                conflict.ConflictKind = ConflictKind.Attribute;
                conflict.Attributes = attributes;
            }

            return result;
        }

        /// <summary>
        /// Calculates the conflicts for the child hierarchy of a relation group.
        /// </summary>
        /// <param name="session">The RiaSession.</param>
        /// <param name="relationGroup">The reqif relation group.</param>
        /// <param name="specRelationEntities">The referenced dependencies.</param>
        /// <param name="parentConflictId">The parent conflict id.</param>
        /// <returns>Returns a list of conflicts.</returns>
        private IEnumerable<ConflictInformation> CalculateRelationGroupChildConflicts(RiaSession session, RelationGroup relationGroup, IEnumerable<ReqIfSupportEntityWrappers.SpecRelationReference> specRelationEntities, Guid parentConflictId)
        {
            // Compares the group's source SpecRelations with its stored references by ReqIF
            // identifier, in both directions. Example: source R1 and R2 against stored R2 and R3
            // gives R1 as DeletedInTarget, R3 as DeletedInSource, and nothing for R2.
            List<ConflictInformation> relationGroupHierarchyConflicts = new List<ConflictInformation>();

            foreach (var curReference in relationGroup.SpecRelations)
            {
                // A reference is considered stored when its target dependency carries the
                // relation's ReqIF identifier; the new record lists that identifier as its
                // dependency.
                if (!specRelationEntities.Any(cur => Helper.PropertyHelper.GetReqIfIdentifier(cur.TargetDomainDependency) == curReference.Identifier))
                {
                    relationGroupHierarchyConflicts.Add(new ConflictInformation { EntityKind = ReqIfEntityKind.Reference, ConflictKind = ConflictKind.DeletedInTarget, ReqIfIdentifier = curReference.Identifier, ParentConflictId = parentConflictId, DependentReqIfObjects = new List<string> { curReference.Identifier } });
                }
            }

            foreach (ReqIfSupportEntityWrappers.SpecRelationReference curSpecRelationReference in specRelationEntities)
            {
                // The identifier is read from the stored dependency the reference points to; a
                // reference whose identifier is not among the source relations is reported with
                // its own entity id.
                string mappedReqIfIdentifier = Helper.PropertyHelper.GetReqIfIdentifier(curSpecRelationReference.TargetDomainDependency);
                if (!relationGroup.SpecRelations.Any(cur => cur.Identifier == mappedReqIfIdentifier))
                {
                    relationGroupHierarchyConflicts.Add(new ConflictInformation { EntityId = EntityService.GetEntityId(session, curSpecRelationReference), EntityKind = ReqIfEntityKind.Reference, ConflictKind = ConflictKind.DeletedInSource, ReqIfIdentifier = mappedReqIfIdentifier, ParentConflictId = parentConflictId});
                }
            }

            return relationGroupHierarchyConflicts;
        }
        
        /// <summary>
        /// Calculates the conflicts for the specified properties.
        /// </summary>
        /// <param name="session">The RiaSession.</param>
        /// <param name="values">The reqif attribute values.</param>
        /// <param name="specType">The spec type.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="desc">The description of the element.</param>
        /// <param name="attributeMappings">The attribute mappings to use.</param>
        /// <param name="parentStereotype">The parent's stereotype.</param>
        /// <param name="parentConflictId">The conflict id of the parent.</param>
        /// <param name="isNew">A bool determining whether parent is new.</param>
        /// <returns>Returns a list of conflicts.</returns>
        private IEnumerable<ConflictInformation> CalculatePropertyConflicts(
            RiaSession session,
            IEnumerable<AttributeValue> values,
            SpecType specType,
            IEnumerable<IProperty> properties,
            string desc,
            IEnumerable<AttributeDefinitionMappingViewData> attributeMappings,
            IStereoType parentStereotype,
            Guid parentConflictId,
            bool isNew)
        {
            // One record per mapping that shows a difference; mappings with no difference add
            // nothing, so an empty result means all mapped properties match.
            List<ConflictInformation> conflicts = new List<ConflictInformation>();
            // Only mappings to property types are handled here. Domain element property mappings
            // are handled by CalculateConflictedAttributes, and the current state mapping is
            // skipped because CalculateCurrentStateConflict covers it.
            foreach (AttributeDefinitionMappingViewData curMapping in attributeMappings.Where(cur => ReqIfAttributeHelper.IsMappedToPropertyType(cur)))
            {
                if (!curMapping.IsMappingEnabled || curMapping.IsCurrentState)
                {
                    continue;
                }

                ConflictInformation conflict = new ConflictInformation
                {
                    EntityKind = ReqIfEntityKind.Property,
                    ParentConflictId = parentConflictId,
                    ReqIfIdentifier = curMapping.AttributeDefinitionIdentifier
                };

                // The fixed identifier selects the attribute definition whose source value is the
                // element's Desc rather than an attribute value.
                bool isDescription = curMapping.AttributeDefinitionIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E";

                // A missing attribute value falls back to the spec type's default, so an attribute
                // left out in the source is compared as its default rather than as absent.
                AttributeValue reqIfAttributeValue = ReqIfAttributeHelper.FindAttributeValue(values, curMapping.AttributeDefinitionIdentifier) ?? ReqIfAttributeHelper.GetDefaultValue(specType, curMapping.AttributeDefinitionIdentifier);
                // For the description definition a non-empty Desc counts as a value even if there
                // is no matching attribute value.
                bool hasValueToConvert = reqIfAttributeValue != null || (isDescription && !string.IsNullOrEmpty(desc));

                // A new property mapping, or a parent whose stereotype is new, has no stored
                // property type to compare; only attributes that carry a value are reported, named
                // by the mapping's NewName.
                if (curMapping.IsNew || parentStereotype == null)
                {
                    if (hasValueToConvert)
                    {
                        conflict.Name = curMapping.NewName;
                        conflict.ConflictKind = ConflictKind.DeletedInTarget;
                        conflicts.Add(conflict);
                    }
                }
                else
                {
                    // The property type is searched recursively from the stereotype within the
                    // service's context; an unresolved uuid means a broken mapping and aborts the
                    // calculation.
                    IPropertyType propertyType = PropertyHelper.FindStereotypePropertyTypeRecursive(_contextProjectOrOrganization, parentStereotype, curMapping.PropertyTypeUuid);
                    if (propertyType == null)
                    {
                        LogError(string.Format("Invalid mapping. The PropertyType '{0}' was not found on Stereotype '{1}'. Mapped reqif identifier: {2}.", curMapping.PropertyTypeUuid, parentStereotype.Name, curMapping.AttributeDefinitionIdentifier));
                        throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidMappings");
                    }

                    // The entity's property is matched by its property type; EntityId stays null
                    // when the entity has no property of that type.
                    IProperty property = properties.FirstOrDefault(cur => cur.PropertyType == propertyType);

                    conflict.Name = propertyType.Name;
                    conflict.EntityId = property != null ? EntityService.GetEntityId(session, property) : null;

                    conflict.PropertyTypeEntityId = EntityService.GetEntityId(session, propertyType);

                    // isNew means the parent element has no entity at all, so any value in the
                    // source is reported as DeletedInTarget without a comparison.
                    if (isNew)
                    {
                        if (hasValueToConvert)
                        {
                            conflict.ConflictKind = ConflictKind.DeletedInTarget;
                            conflicts.Add(conflict);
                        }
                    }
                    else
                    {
                        // A missing property is compared as the property type's default value.
                        IProperty objectifProperty = property ?? propertyType.DefaultValue;

                        if (isDescription)
                        {
                            // The stored description comes from ValueAsString, empty when neither
                            // property nor default exists.
                            string objectifDescription = objectifProperty != null ? objectifProperty.ValueAsString : string.Empty;
                            if (string.IsNullOrEmpty(objectifDescription) && string.IsNullOrEmpty(desc))
                            {
                                continue;
                            }

                            // Example: Desc "" with stored "B" gives DeletedInSource, Desc "A"
                            // with stored "" gives DeletedInTarget, Desc "A" with stored "a" gives
                            // Attribute since != is case-sensitive, and equal texts are skipped.
                            if (string.IsNullOrEmpty(desc))
                            {
                                conflict.ConflictKind = ConflictKind.DeletedInSource;
                            }
                            else if (string.IsNullOrEmpty(objectifDescription))
                            {
                                conflict.ConflictKind = ConflictKind.DeletedInTarget;
                            }
                            else if (desc != objectifDescription)
                            {
                                conflict.ConflictKind = ConflictKind.Attribute;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            object transformedValueAsObject;
                            // Besides comparing, the helper outputs the source value converted for
                            // the target, which becomes the new value when the kind ends up
                            // Attribute.
                            if (ReqIfAttributeHelper.ArePropertyValuesEqual(reqIfAttributeValue, objectifProperty, curMapping, _exportImport, out transformedValueAsObject))
                            {
                                continue;
                            }

                            // The deletion kinds are chosen before Attribute: an empty default
                            // with no stored property means the target lacks the value, a null
                            // source value means the source lacks it.
                            if (PropertyHelper.IsEmpty(objectifProperty) && property == null)
                            {
                                conflict.ConflictKind = ConflictKind.DeletedInTarget;
                            }
                            else if (reqIfAttributeValue == null)
                            {
                                conflict.ConflictKind = ConflictKind.DeletedInSource;
                            }
                            else
                            {
                                conflict.ConflictKind = ConflictKind.Attribute;
                                // The converted value is stored under the property type's name.
                                conflict.Attributes.Add(propertyType.Name, transformedValueAsObject);
                            }
                        }

                        // Reached only when the values differ; each equal case continues before
                        // getting here.
                        conflicts.Add(conflict);
                    }
                }
            }

            return conflicts;
        }

        /// <summary>
        /// Gets the property mapping via the specified property uuid.
        /// </summary>
        /// <param name="mappings">The mappings to use.</param>
        /// <param name="propertyGuid">The property uuid</param>
        /// <returns>Returns a property mapping.</returns>
        private static AttributeDefinitionMappingViewData GetPropertyMapping(IEnumerable<AttributeDefinitionMappingViewData> mappings, Guid propertyGuid)
        {
            // Returns the first mapping whose PropertyTypeUuid parses to the given Guid; mappings
            // with missing or malformed uuids are skipped, and no match yields null.
            return mappings.FirstOrDefault(cur =>
            {
                Guid curPropertyGuid;
                return Guid.TryParse(cur.PropertyTypeUuid, out curPropertyGuid) && curPropertyGuid == propertyGuid;
            });
        }

        /// <summary>
        /// Calculates the conflicted attributes of the specified object.
        /// </summary>
        /// <param name="entity">The entity to compare with.</param>
        /// <param name="entityElement">The element to compare with.</param>
        /// <param name="entityName">The name of the entity.</param>
        /// <param name="reqIfObject">The reqif indentifiable object.</param>
        /// <param name="specTypeMapping">The SpecTypeMapping to use.</param>
        /// <returns>Returns a dictionary of conflicts.</returns>
        private Dictionary<string, string> CalculateConflictedAttributes(object entity, IElement entityElement, string entityName, Identifiable reqIfObject, SpecTypeMappingViewData specTypeMapping)
        {
            // Keys are attribute names (Name, CurrentState or a mapped PropertyName), values the
            // source value as a string; callers copy them into the record's Attributes.
            Dictionary<string, string> conflictedAttributes = new Dictionary<string, string>();
            // Only elements that carry attribute values can supply non-description values; for any
            // other element those mappings are skipped below.
            SpecElementWithAttributes reqifObjectAsElementWithAttributes = reqIfObject as SpecElementWithAttributes;

            // Names are compared ignoring case, with null treated as empty.
            if (!AreEqualIgnoreCase(entityName, reqIfObject.LongName))
            {
                conflictedAttributes.Add("Name", reqIfObject.LongName);
            }

            // Adds a CurrentState entry when the enabled current state mapping shows a difference.
            CalculateCurrentStateConflict(entityElement, specTypeMapping, reqifObjectAsElementWithAttributes, conflictedAttributes);

            // Mapped domain element properties are read by reflection on the wrapper's runtime
            // type, so PropertyName must name a public property of that type.
            Type entityType = entity.GetType();

            // property
            foreach (AttributeDefinitionMappingViewData curMapping in specTypeMapping.AttributeDefinitionMappings.Items.Where(cur => ReqIfAttributeHelper.IsMappedToDomainElementProperty(cur)))
            {
                if (!curMapping.IsMappingEnabled)
                {
                    continue;
                }

                // An unknown property name means a broken mapping and aborts the calculation.
                PropertyInfo pi = entityType.GetProperty(curMapping.PropertyName);
                if (pi == null)
                {
                    LogError(string.Format("Invalid mapping. The DomainElementProperty '{0}' was not found on type '{1}'. Mapped reqif identifier: {2}.", curMapping.PropertyName, entityType.FullName, curMapping.AttributeDefinitionIdentifier));
                    throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidMappings");
                }

                object propertyValue = pi.GetValue(entity, null);
                // Description mappings compare against Desc. Null stored values and null or empty
                // Desc are treated as empty, so stored null with Desc "" adds nothing, while
                // stored "a" with Desc "A" adds the entry because this comparison is
                // case-sensitive.
                if (curMapping.AttributeDefinitionIdentifier == "id_E37F1ED2-19BC-4325-970A-7D3682D0672E")
                {
                    string descriptionAsString = propertyValue != null ? propertyValue.ToString() : string.Empty;
                    if ((!string.IsNullOrEmpty(descriptionAsString) || !string.IsNullOrEmpty(reqIfObject.Desc)) && reqIfObject.Desc != descriptionAsString)
                    {
                        conflictedAttributes.Add(curMapping.PropertyName, reqIfObject.Desc);
                    }
                }
                else
                {
                    if (reqifObjectAsElementWithAttributes == null)
                    {
                        continue;
                    }

                    AttributeValue attributeValue = ReqIfAttributeHelper.FindAttributeValue(reqifObjectAsElementWithAttributes.Values, curMapping.AttributeDefinitionIdentifier);
                    ReqIfAttributeHelper.VerifyIsSimpleValueType(attributeValue, curMapping.AttributeDefinitionIdentifier, curMapping.PropertyName);
                    // The comparison is told whether the property holds RTF and whether the owner
                    // is a Requirement.
                    if (!ReqIfAttributeHelper.AreSimpleValuesEqual(attributeValue, propertyValue, PropertyHelper.IsRtfProperty(pi), entity is global::Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement, _exportImport))
                    {
                        object valueObj = ReqIfAttributeHelper.GetValue(attributeValue);
                        // The source value is recorded as a string, with a null value as the empty
                        // string.
                        conflictedAttributes.Add(curMapping.PropertyName, valueObj != null ? valueObj.ToString() : string.Empty);
                    }
                }
            }

            return conflictedAttributes;
        }

        /// <summary>
        /// Calculates the current state conflict for the specified object.
        /// </summary>
        /// <param name="entity">The entity to compare with.</param>
        /// <param name="specTypeMapping">The SpecTypeMapping to use.</param>
        /// <param name="reqifObjectAsElementWithAttributes">The reqif indentifiable object as element with attributes.</param>
        /// <param name="conflictedAttributes">A dictionary containing the conflicted attributes.</param>
        private static void CalculateCurrentStateConflict(IElement entity, SpecTypeMappingViewData specTypeMapping, SpecElementWithAttributes reqifObjectAsElementWithAttributes, Dictionary<string, string> conflictedAttributes)
        {
            // Only the first mapping flagged IsCurrentState is considered; if it is missing or
            // disabled, nothing is added.
            AttributeDefinitionMappingViewData currentStateMapping = specTypeMapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.IsCurrentState);

            if (currentStateMapping == null || !currentStateMapping.IsMappingEnabled)
            {
                return;
            }

            IState state = entity.CurrentState;
            AttributeValueEnumeration stateAttributeValue = null;
            if (reqifObjectAsElementWithAttributes != null)
            {
                // The as cast leaves the value null when the attribute is not an enumeration,
                // which is then treated like a missing value.
                stateAttributeValue = ReqIfAttributeHelper.FindAttributeValue(reqifObjectAsElementWithAttributes.Values, currentStateMapping.AttributeDefinitionIdentifier) as AttributeValueEnumeration;
            }

            // An enumeration with no selected values counts as no source state.
            bool hasStateAttributeValueEnumeration = stateAttributeValue != null && stateAttributeValue.Values.Any();

            // Cases: neither side has a state adds nothing; only the target has one adds
            // CurrentState as an empty string; only the source has one adds the LongName of its
            // first enumeration value.
            if (state == null && !hasStateAttributeValueEnumeration)
            {
                return;
            }

            if (!hasStateAttributeValueEnumeration)
            {
                conflictedAttributes.Add("CurrentState", string.Empty);
                return;
            }

            if (state == null)
            {
                conflictedAttributes.Add("CurrentState", stateAttributeValue.Values.First().LongName);
                return;
            }

            // Both sides have a state: the source value is translated through the enum value
            // mapping before comparing uuids.
            if (currentStateMapping.EnumValueMappings != null)
            {
                // Only the first selected enumeration value is matched, by identifier ignoring
                // case; a source value without an enum value mapping adds nothing.
                EnumValueMappingViewData enumValueMapping = currentStateMapping.EnumValueMappings.Items.FirstOrDefault(cur => AreEqualIgnoreCase(cur.EnumValueIdentifier, stateAttributeValue.Values.First().Identifier));
                if (enumValueMapping != null)
                {
                    // Equal uuids mean the state already matches. Otherwise the new state's name
                    // comes from NewName for a new enum value, else from the states of the current
                    // state machine.
                    if (!AreEqual(state.Uuid, enumValueMapping.EnumPropertyTypeValueUuid))
                    {
                        string stateName = string.Empty;
                        if (enumValueMapping.IsNew)
                        {
                            stateName = enumValueMapping.NewName;
                        }
                        else
                        {
                            // If no state of that machine carries the mapped uuid, the entry is
                            // still added, with an empty name.
                            IStateElement curState = state.StateMachine.States.FirstOrDefault(cur => AreEqual(cur.Uuid, enumValueMapping.EnumPropertyTypeValueUuid));

                            if (curState != null)
                            {
                                stateName = curState.Name;
                            }
                        }

                        conflictedAttributes.Add("CurrentState", stateName);
                    }
                }
            }
        }

        /// <summary>
        /// Logs an error message.
        /// </summary>
        /// <param name="message">The error message.</param>
        private static void LogError(string message)
        {
            // All validation failures in this class go through here before any exception is thrown
            // or the element is dropped.
            _logger.Error(message);
        }

        /// <summary>
        /// Determines whether both strings are equal (ignoring case).
        /// </summary>
        /// <param name="valueA">First string to compare.</param>
        /// <param name="valueB">Second string to compare.</param>
        /// <returns>Returns true if equal, otherwise false.</returns>
        private static bool AreEqualIgnoreCase(string valueA, string valueB)
        {
            // Null is treated as empty on both sides, so null and "" compare equal.
            if (valueA == null)
            {
                valueA = string.Empty;
            }

            if (valueB == null)
            {
                valueB = string.Empty;
            }

            // The comparison ignores case under the invariant culture, so it does not depend on
            // the server's culture.
            return string.Equals(valueA, valueB, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gets the SpecTypeMapping via the specified specification type.
        /// </summary>
        /// <param name="specTypeIdentifier">The SpecType reqif identifier</param>
        /// <param name="mappings">All mappings</param>
        /// <returns>Returns the SpecTypeMapping.</returns>
        private static SpecTypeMappingViewData GetSpecTypeMapping(string specTypeIdentifier, IEnumerable<SpecTypeMappingViewData> mappings)
        {
            // Identifiers are matched with ordinal ==; if several mappings share one, the first
            // wins, and no match yields null.
            return mappings.FirstOrDefault(cur => cur.SpecTypeIdentifier == specTypeIdentifier);
        }

        /// <summary>
        /// Simulates the hierarchy for the specified conflict list.
        /// The simulated hierarchy will be set to "can not be imported".
        /// </summary>
        /// <param name="session">The RiaSession.</param>
        /// <param name="project">The context project.</param>
        /// <param name="packages">The packages</param>
        /// <returns>Returns a collection of conflicts.</returns>
        internal static IEnumerable<ConflictInformation> SimulatePackageConflictHierarchy(RiaSession session, Project project, IEnumerable<IPackage> packages)
        {
            // No packages means no simulated records at all, not even the project's root record.
            if (packages == null || !packages.Any())
            {
                return Enumerable.Empty<ConflictInformation>();
            }

            List<ConflictInformation> simulatedConflicts = new List<ConflictInformation>();

            // The project gets the root record; it is appended last and has no parent.
            ConflictInformation rootConflict = new ConflictInformation { EntityKind = ReqIfEntityKind.Unknown, ConflictKind = ConflictKind.None, EntityId = EntityService.GetEntityId(session, project), Name = project.Name };
            ConflictInformation parentconflict = null;
            ConflictInformation simulatedConflict = null;
            IElement curElement = null;

            // Each package climbs its owner chain up to the project, creating one record per level
            // that has none yet. Example: packages A (owned by the project) and B (owned by A)
            // give A under the root and B under A.
            foreach (IPackage curPackage in packages)
            {
                simulatedConflict = new ConflictInformation { EntityKind = ReqIfEntityKind.Unknown, ConflictKind = ConflictKind.None };
                curElement = curPackage;

                // A package that is itself a Project skips the loop and its prepared record is
                // discarded.
                while (!(curElement is global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project))
                {
                    // An element that already has a record, from an earlier package or level, ends
                    // the climb, since the chain above it exists.
                    if (simulatedConflicts.Any(cur => cur.EntityId.Id == curElement.Id.ToString()))
                    {
                        break;
                    }

                    EntityId curOwnerEntityId = EntityService.GetEntityId(session, curElement.Owner);
                    // An element owned directly by the project is parented to the root record.
                    if (curElement.Owner is global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project)
                    {
                        simulatedConflict.ParentConflictId = rootConflict.ConflictInformationUuid;
                    }
                    else
                    {
                        // An owner with an existing record becomes the parent, and the next step
                        // finds that owner at the check above and stops. Otherwise a placeholder
                        // is created and filled with the owner's id and name in the next step.
                        parentconflict = simulatedConflicts.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(curOwnerEntityId));
                        if (parentconflict == null)
                        {
                            parentconflict = new ConflictInformation { EntityKind = ReqIfEntityKind.Unknown, ConflictKind = ConflictKind.None };                            
                        }

                        simulatedConflict.ParentConflictId = parentconflict.ConflictInformationUuid;
                    }
                    
                    simulatedConflict.EntityId = EntityService.GetEntityId(session, curElement);
                    simulatedConflict.Name = curElement.Name;
                    simulatedConflicts.Add(simulatedConflict);

                    // The parent record becomes the one to fill at the next level up; together
                    // with curElement moving to its owner, this builds the chain bottom up.
                    simulatedConflict = parentconflict;
                    curElement = curElement.Owner;
                }

                parentconflict = null;
            }

            // The root is added last so the walk above never matches the project's record.
            simulatedConflicts.Add(rootConflict);
            return simulatedConflicts;
        }
        #endregion
    }
}
