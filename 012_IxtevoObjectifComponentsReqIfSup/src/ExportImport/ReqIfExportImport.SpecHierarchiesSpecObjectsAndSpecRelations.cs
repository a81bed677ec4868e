/*
 * Turns parsed ReqIF specifications, spec hierarchies, spec objects and spec relations into
 * repository entities, driven by the conflict records that GetConflictInfo returns for each ReqIF
 * identifier. A conflict's kind picks the action: create for DeletedInTarget, delete for
 * DeletedInSource, merge for Attribute or ChildChanged. Its import flag, checked by IsSetToImport,
 * decides whether the entity's own values are written. Spec hierarchies refer to spec objects only
 * through those conflicts' EntityId, so ImportSpecObject must run first and write the new entity
 * id back into the conflict. Hierarchy creation and merging walk the ReqIF tree depth-first, and
 * sibling positions are fixed up after each level is merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    internal partial class ReqIfExportImport
    {
        #region ImportReqIfSpecification

        /// <summary>
        /// Corrects the position values of SpecHierarchies.
        /// For SpecHierarchies with the same position, the position will be incremented.
        /// </summary>
        /// <param name="specHierarchies">the SpecHierarchies to correct</param>
        private void CorrectPositions(IList<ReqIfSupportEntityWrappers.SpecHierarchy> specHierarchies)
        {
            // Sorting a copy only fixes the visiting order; the entities themselves are changed in
            // place, and OrderBy is stable, so equal positions keep their input order.
            var sortedList = specHierarchies.OrderBy<ReqIfSupportEntityWrappers.SpecHierarchy, long>(cur => cur.Instance.ElementPosition.Position).ToList();

            // -1 is a sentinel meaning no earlier element, so the first element is never bumped.
            long? lastPosition = -1;

            foreach (var cur in sortedList)
            {
                // Only a clash with the value just written is handled. For positions 0,1,1,2 the
                // second 1 becomes 2, which then clashes with the old 2, which becomes 3, giving
                // 0,1,2,3.
                if (lastPosition != -1 && cur.Instance.ElementPosition.Position == lastPosition)
                {
                    // A single increment per element; the new value becomes the comparison value
                    // for the next element.
                    cur.Instance.ElementPosition.Position++;
                }

                lastPosition = cur.Instance.ElementPosition.Position;
            }
        }

        /// <summary>
        /// Returns true when the given conflict is set to to be imported
        /// </summary>
        /// <param name="conflict">the conflict to check</param>
        private bool IsSetToImport(ConflictInformation conflict)
        {
            // An explicit override always imports. Otherwise any kind except Reference imports
            // when the import context lists its identifier as a dependent object.
            return conflict.OverrideTarget || (conflict.EntityKind != ReqIfEntityKind.Reference && ImportContext.IsDependentReqIfObject(conflict.ReqIfIdentifier));
        }

        /// <summary>
        /// Resolves a conflict of a spec hierarchy.
        /// A new element can be created or an existing element can be updated or removed.
        /// </summary>
        /// <param name="session">the session to use</param>
        /// <param name="conflictInfo">the conflict of the spec hierarchy</param>
        /// <param name="specHierarchies">the spec hierarchies of the reqif spec object</param>
        /// <param name="specHierarchyEntities">the spec hierarchy entities at the current level</param>
        /// <param name="parentEntity">the entity of the object which cpntains the spec hierarchies (ReqSpecification or SpecHierarchy)</param>
        private void ResolveSpecHierarchyConflict(RiaSession session,
                                                                    ConflictInformation conflictInfo,
                                                                    IEnumerable<ReqIfModel.SpecHierarchy> specHierarchies,
                                                                    IEnumerable<ReqIfSupportEntityWrappers.SpecHierarchy> specHierarchyEntities,
                                                                    object parentEntity)
        {
            // Conflicts of other entity kinds can appear among the children and are ignored here.
            if (conflictInfo.EntityKind != ReqIfEntityKind.SpecHierarchy)
            {
                return;
            }

            // A ChildChanged conflict is still followed when it is not imported, so that its
            // changed descendants are reached. Any other conflict that is not imported ends here.
            if (!IsSetToImport(conflictInfo) && conflictInfo.ConflictKind != ConflictKind.ChildChanged)
            {
                return;
            }

            // Stays -1 and the model stays null when no ReqIF hierarchy at this level has the
            // conflict's identifier. With duplicate identifiers the last match wins.
            int existingHierarchyCount = -1;

            ReqIfModel.SpecHierarchy specHierarchy = null;
            // The loop index of the match becomes the entity's position during the merge, so ReqIF
            // order sets the stored order.
            for (int i = 0; i < specHierarchies.Count(); i++)
            {
                ReqIfModel.SpecHierarchy cur = specHierarchies.ElementAt(i);
                if (cur.Identifier == conflictInfo.ReqIfIdentifier)
                {
                    specHierarchy = cur;
                    existingHierarchyCount = i;
                }
            }

            // DeletedInSource has higher priority, because the unused spec hierarchy was handled here too
            if (conflictInfo.ConflictKind == ConflictKind.DeletedInSource)
            {
                // Removes the existing target entity named by the conflict; the model lookup above
                // is not needed for this case.
                DeleteElement(session, conflictInfo.EntityId);
            }
            else if (conflictInfo.ConflictKind == ConflictKind.DeletedInTarget)
            {
                var specHierarchyStereotype = session.GetGlobalStereoTypeByType(typeof(ReqIfSupportEntityWrappers.SpecHierarchy));
                // CreateSpecHierarchy checks again whether the conflict is set to import, and it
                // builds the whole ReqIF subtree below this node.
                CreateSpecHierarchy(session, specHierarchy, parentEntity, specHierarchyStereotype);
            }
            else
            {
                // Changed or child-changed hierarchies are updated in place, and their children
                // are resolved recursively.
                MergeSpecHierarchy(session, conflictInfo, specHierarchy, existingHierarchyCount);
            }
        }

        /// <summary>
        /// Updates an existing hierarchy entity from its ReqIF counterpart when its conflict is set
        /// to import, then resolves the child conflicts against the ReqIF children. The ReqIF index
        /// becomes the stored position.
        /// </summary>
        private void MergeSpecHierarchy(
            RiaSession session,
            ConflictInformation conflictInfo,
            ReqIfModel.SpecHierarchy specHierarchy,
            int specHierarchyIndex)
        {
            // A missing entity means it was removed after the conflicts were computed; the message
            // key reports a multi-user deletion.
            var specHierarchyEntity = EntityService.QueryEntity<ReqIfSupportEntityWrappers.SpecHierarchy>(session, conflictInfo.EntityId);
            if (specHierarchyEntity == null)
            {
                throw new Exception("_MESSAGE_|MultiUserException_EntityDeleted");
            }

            // When only a child changed, this block is skipped and the entity's own values and
            // position stay as they were.
            if (IsSetToImport(conflictInfo))
            {
                specHierarchyEntity.Name = GetEntityName(specHierarchy);
                specHierarchyEntity.Description = specHierarchy.Desc;

                specHierarchyEntity.IsEditable = specHierarchy.IsEditable;
                specHierarchyEntity.IsTableInternal = specHierarchy.IsTableInternal;

                // Older entities may have no position record yet; one is attached before the
                // position is written.
                if (specHierarchyEntity.Instance.ElementPosition == null)
                {
                    specHierarchyEntity.Instance.ElementPosition = new ElementPosition { Element = specHierarchyEntity.Instance };
                }

                // For example, a hierarchy third in the ReqIF list gets position 2.
                // CorrectPositions in the parent's call later separates any clashes with siblings
                // that were not merged.
                specHierarchyEntity.Instance.ElementPosition.Position = specHierarchyIndex;

                if (specHierarchy.EditableAtts.Any())
                {
                    // Each editable attribute identifier is mapped to a property id and joined
                    // with ';'. Aggregate passes the running string first, so with this lambda a,
                    // b, c come out as "c;b;a". A single attribute gives just its id.
                    specHierarchyEntity.EditableAtts = specHierarchy.EditableAtts.Select(cur => GetMappedPropertyId(cur.Identifier, ImportContext.Mappings))
                                                                                .Aggregate((cur, aggrResult) => aggrResult + ";" + cur);
                }
                else
                {
                    // An empty ReqIF list clears any earlier value, so the entity matches the
                    // source.
                    specHierarchyEntity.EditableAtts = null;
                }

                // search the conflict of the associated RequirementSpecObject
                var associatedSpecObjectConflict = GetConflictInfo(specHierarchy.Object.Identifier);
                // The current link is compared by id string with the spec object's conflict so
                // that the requirement is re-queried only when it differs.
                var req = specHierarchyEntity.Requirement as Requirement;
                if (associatedSpecObjectConflict == null)
                {
                    LogError($"SpecHierarchy '{specHierarchy.Identifier}' could not be imported. The required requirement '{specHierarchy.Object.Identifier}' was not properly imported.");
                    throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
                }
                else if (req == null ||
                         req.Id.ToString() != associatedSpecObjectConflict.EntityId.Id)
                {
                    // The requirement is re-linked through the conflict's EntityId. That id may
                    // have been written by ImportSpecObject for a newly created requirement.
                    specHierarchyEntity.Requirement =
                        EntityService.QueryEntity(session, associatedSpecObjectConflict.EntityId) as Requirement;
                }

                // The revision is deferred to the transaction commit, so it captures the final
                // state of this merge.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, specHierarchyEntity.Instance, false, true);
            }

            // continue with children
            foreach (var childConflictInfo in GetChildConflicts(conflictInfo.ConflictInformationUuid))
            {
                // The ReqIF children of this node and the entity itself become the next level's
                // model list and parent.
                ResolveSpecHierarchyConflict(session, childConflictInfo, specHierarchy.Children, specHierarchyEntity.SpecHierarchies, specHierarchyEntity);
            }

            // Runs after all children are handled, because merges assign positions from ReqIF
            // indexes that may collide with untouched siblings.
            CorrectPositions(specHierarchyEntity.SpecHierarchies);
        }

        /// <summary>
        /// Creates a new reqif specification specified in a XML file of type SPECIFICATION.
        /// </summary>
        /// <param name="session">the session to use</param>
        /// <param name="conflictInfo">the conflict infomation of the spec object</param>
        /// <param name="targetPackage">the target package to create the specification in</param>
        /// <param name="specification">the spec type of kind SPECIFICATION</param>
        /// <param name="specTypeMapping">the corresponding mapping (configured for the reqif import)</param>
        private ReqIfSupportEntityWrappers.Specification CreateSpecification(RiaSession session,
                                ConflictInformation conflictInfo,
                                IPackage targetPackage,
                                ReqIfModel.Specification specification,
                                SpecTypeMappingViewData specTypeMapping)
        {
            // The stereotype is set in the initializer because the description and property steps
            // below read specEntity.StereoType.
            var specEntity = new ReqIfSupportEntityWrappers.Specification(session)
            {
                Package = targetPackage,
                Name = GetEntityName(specification),
                StereoType = GetStereotypeByUuid(session, specTypeMapping.StereotypeUuid), // evaluated in the 'SetDescValueToDomainElementProperty'-function and used in the 'MergeStereotypeProperties'-function
                ReqIfIdentifier = specification.Identifier,
                ReqIfAlternativeID = specification.AlternativeID != null ? specification.AlternativeID.Identifier : null
            };

            // Links the new specification to the current exchange record before any values are
            // set.
            CreateReqIfExchangeReference(session, ImportContext.ReqIfExchange, specEntity);

            // import properties values and create stereotype and properties if neccessary
            SetDescValueToDomainElementProperty(specEntity, specification.Desc, specTypeMapping);
            SetDescValueToStereotypeProperty(session, specEntity, specEntity.StereoType, specification.Desc, specTypeMapping, conflictInfo);

            SetCurrentState(session, specEntity.Instance, specification.Values, specTypeMapping);

            MergeStereotypeProperties(session, specification.Values, specification.Type, conflictInfo, specEntity, specTypeMapping);
            SetDomainElementPropertyValues(specEntity, specification.Values, specTypeMapping);

            // Saved before the hierarchies are created, because each of them references this
            // specification as its parent.
            session.Save(specEntity);


            // create the spec hierarchy for the children at the top level (recursively)
            var specHierarchyStereotype = session.GetGlobalStereoTypeByType(typeof(ReqIfSupportEntityWrappers.SpecHierarchy));

            // Each top-level ReqIF hierarchy is created recursively. Hierarchies whose conflicts
            // are not set to import are left out together with their subtrees.
            foreach (var specHierarchy in specification.Children)
            {
                CreateSpecHierarchy(session, specHierarchy, specEntity, specHierarchyStereotype);
            }

            return specEntity;
        }
        /// <summary>
        /// Creates a new SpecHierarchy.
        /// A new SpecHierarchy is created only if the given conflict is set to be imported.
        /// </summary>
        /// <param name="session">the session to use</param>
        /// <param name="hierarchy">the reqif hierarchy of the spec type of kind SPECIFICATION</param>
        /// <param name="parent">the parent object, either a spec hierarchy or a reqif specification</param>
        /// <param name="specHierarchyStereotype">the SpecHierarchy stereotype</param>
        private void CreateSpecHierarchy(RiaSession session, ReqIfModel.SpecHierarchy hierarchy, object parent, IStereoType specHierarchyStereotype)
        {
            // Only a specification or another spec hierarchy can own a hierarchy; any other parent
            // type is rejected before anything is created.
            if (!(parent is ReqIfSupportEntityWrappers.Specification) && !(parent is ReqIfSupportEntityWrappers.SpecHierarchy))
            {
                throw new ArgumentException("parent");
            }

            var conflict = GetConflictInfo(hierarchy.Identifier);

            // Returning here also skips every descendant, because the recursion happens only after
            // this node is saved.
            if (conflict == null || !IsSetToImport(conflict))
            {
                return;
            }

            var specHierarchy = new ReqIfSupportEntityWrappers.SpecHierarchy(session)
            {
                Name = GetEntityName(hierarchy),
                Description = hierarchy.Desc,
                StereoType = specHierarchyStereotype,
                ReqIfIdentifier = hierarchy.Identifier,
                ReqIfAlternativeID = hierarchy.AlternativeID != null ? hierarchy.AlternativeID.Identifier : null
            };

            // A new entity gets its own position record, which must exist before the position is
            // assigned.
            specHierarchy.Instance.ElementPosition = new ElementPosition { Element = specHierarchy.Instance };

            if (parent is ReqIfSupportEntityWrappers.Specification)
            {
                // The position is the parent's child count before the link is set, which appends
                // the node. For a parent with 3 children it gets position 3.
                specHierarchy.Instance.ElementPosition.Position = ((ReqIfSupportEntityWrappers.Specification)parent).SpecHierarchies.Count;
                specHierarchy.Specification = (ReqIfSupportEntityWrappers.Specification)parent;
            }
            else
            {
                specHierarchy.Instance.ElementPosition.Position = ((ReqIfSupportEntityWrappers.SpecHierarchy)parent).SpecHierarchies.Count;
                specHierarchy.ParentSpecHierarchy = (ReqIfSupportEntityWrappers.SpecHierarchy)parent;
            }

            // associate it with a RequirementSpecObject
            var associatedSpecObjectConflict = GetConflictInfo(hierarchy.Object.Identifier);
            var entityId = associatedSpecObjectConflict?.EntityId;

            // The requirement comes from the spec object's conflict EntityId, which is null when
            // that conflict is absent. The result is checked right after.
            specHierarchy.Requirement = EntityService.QueryEntity(session, entityId) as IDomainEntityWrapper;

            // Without its requirement the hierarchy is not saved. The error is logged with both
            // identifiers and the exception aborts the import.
            if (specHierarchy.Requirement == null)
            {
                // associated spec object is not existing
                LogError($"SpecHierarchy '{hierarchy.Identifier}' could not be imported. The required specObject '{hierarchy.Object.Identifier}' was not properly imported.");
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            specHierarchy.IsEditable = hierarchy.IsEditable;
            specHierarchy.IsTableInternal = hierarchy.IsTableInternal;

            // No else branch is needed, because a new entity has no earlier value to clear.
            if (hierarchy.EditableAtts.Any())
            {
                specHierarchy.EditableAtts = hierarchy.EditableAtts.Select(cur => GetMappedPropertyId(cur.Identifier, ImportContext.Mappings))
                    .Aggregate((cur, aggrResult) => aggrResult + ";" + cur);
            }

            // Saved before recursing so that the children can reference this entity as their
            // parent.
            session.Save(specHierarchy);

            // go through the children of this level
            foreach (var child in hierarchy.Children)
            {
                // Depth-first, so each child's position comes from how many siblings were created
                // before it.
                CreateSpecHierarchy(session, child, specHierarchy, specHierarchyStereotype);
            }
        }

        #endregion

        /// <summary>
        /// Maps a ReqIF attribute definition to the property id stored in EditableAtts, or returns
        /// null when no mapping knows the identifier.
        /// </summary>
        public static string GetMappedPropertyId(string attributeDefinitionIdentifier, IEnumerable<SpecTypeMappingViewData> mappings)
        {
            foreach (var mapping in mappings)
            {
                // Mappings are searched in order, and the first attribute definition mapping with
                // a matching identifier wins even if later mappings also match.
                var attDefMapping = mapping.AttributeDefinitionMappings.Items.FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == attributeDefinitionIdentifier);
                if (attDefMapping != null)
                {
                    // A domain element property is named as "stereotypeUuid|PropertyName". Any
                    // other mapping returns the property type's uuid.
                    return ReqIfAttributeHelper.IsMappedToDomainElementProperty(attDefMapping) ?
                            $"{mapping.StereotypeUuid}|{attDefMapping.PropertyName}" :
                            attDefMapping.PropertyTypeUuid;
                }
            }
            // A null result joined by the callers' Aggregate adds an empty segment between the ';'
            // separators.
            return null;
        }

        #region ImportReqIfSpecObject

        /// <summary>
        /// Applies a spec object's conflict to its requirement entity and records the outcome in
        /// the import log.
        /// </summary>
        private void ImportSpecObject(RiaSession session, SpecObject specObject)
        {
            var entry = new ArtefactImportLogEntry
            {
                ArtifactType = "Requirement",
                ArtefactImportResult = ArtefactImportResult.Updated,
                ArtefactName = specObject.LongName,
                ArtefactIdentifier = specObject.Identifier,
            };
            // The entry is added before any check, so early returns still leave an entry with the
            // default Updated result.
            ImportLog.LogEntries.Add(entry);

            var conflict = GetConflictInfo(specObject.Identifier);
            if (conflict == null)
            {
                return;
            }

            // A missing mapping throws and stops the import, while a disabled mapping below is
            // skipped silently.
            var specTypeMapping = GetSpecTypeMapping(specObject.Type);
            if (specTypeMapping == null)
            {
                throw new Exception($"No SpecType mapping found for type '{specObject.Type.Identifier}'");
            }

            // Objects whose type mapping is switched off are left unchanged.
            if (!specTypeMapping.IsMappingEnabled)
            {
                return;
            }

            if (conflict.ConflictKind == ConflictKind.DeletedInTarget && IsSetToImport(conflict))
            {
                var newReq = CreateRequirement(session, ImportContext.QueryRequirementsPackage(), specObject, specTypeMapping, conflict);

                // Storing the new id in the conflict lets later hierarchy creation and merging
                // find this requirement, so spec objects must be imported before hierarchies.
                conflict.EntityId = EntityService.GetEntityId(session, newReq);
                entry.ArtefactImportResult = ArtefactImportResult.Inserted;
                return;
            }

            if (conflict.ConflictKind == ConflictKind.DeletedInSource && IsSetToImport(conflict))
            {
                // Deletion happens only when the conflict is set to import; otherwise the target
                // requirement is kept.
                DeleteElement(session, conflict.EntityId);
                entry.ArtefactImportResult = ArtefactImportResult.Deleted;
                return;
            }

            if (conflict.ConflictKind == ConflictKind.Attribute || conflict.ConflictKind == ConflictKind.ChildChanged)
            {
                // Called for Attribute and ChildChanged conflicts whatever their import flag;
                // MergeRequirement receives the conflict and decides what to write. Other conflict
                // kinds fall through with the entry left as Updated.
                MergeRequirement(session, conflict, specObject, specTypeMapping);
                entry.ArtefactImportResult = ArtefactImportResult.Updated;
            }
        }

        #endregion

        #region ImportReqIfSpecRelation
        /// <summary>
        /// Applies a spec relation's conflict to its relationship entity in the same way spec
        /// objects are handled, using the same log entry, mapping checks and conflict-kind
        /// dispatch.
        /// </summary>
        private void ImportSpecRelation(RiaSession session, SpecRelation specRelation)
        {
            var entry = new ArtefactImportLogEntry
            {
                ArtifactType = "Relationship",
                ArtefactImportResult = ArtefactImportResult.Updated,
                ArtefactName = specRelation.LongName,
                ArtefactIdentifier = specRelation.Identifier,
            };

            ImportLog.LogEntries.Add(entry);

            var conflict = GetConflictInfo(specRelation.Identifier);
            if (conflict == null)
            {
                return;
            }

            var specTypeMapping = GetSpecTypeMapping(specRelation.Type);
            if (specTypeMapping == null)
            {
                throw new Exception($"No SpecType mapping found for type '{specRelation.Type.Identifier}'");
            }

            if (!specTypeMapping.IsMappingEnabled)
            {
                return;
            }

            // The created relationship's id is written back into the conflict, as for spec
            // objects, so later steps can resolve it.
            if (conflict.ConflictKind == ConflictKind.DeletedInTarget && IsSetToImport(conflict))
            {
                var newRelationship = CreateRelationship(session, conflict, specRelation, specTypeMapping);

                conflict.EntityId = EntityService.GetEntityId(session, newRelationship);
                entry.ArtefactImportResult = ArtefactImportResult.Inserted;
            }
            else if (conflict.ConflictKind == ConflictKind.DeletedInSource && IsSetToImport(conflict))
            {
                DeleteElement(session, conflict.EntityId);
                entry.ArtefactImportResult = ArtefactImportResult.Deleted;
            }
            else if (conflict.ConflictKind == ConflictKind.Attribute || conflict.ConflictKind == ConflictKind.ChildChanged)
            {
                MergeRelationship(session, conflict, specRelation, specTypeMapping);
                entry.ArtefactImportResult = ArtefactImportResult.Updated;
            }
        }

        /// <summary>
        /// Updates an existing relationship. Its name, description and attributes are overwritten
        /// only when the relation itself is set to import, but stereotype properties are merged in
        /// every case.
        /// </summary>
        private void MergeRelationship(
            RiaSession session,
            ConflictInformation conflictInfo,
            SpecRelation specRelation,
            SpecTypeMappingViewData specTypeMapping)
        {
            var relationship = EntityService.QueryEntity<IDomainDependency>(session, conflictInfo.EntityId);
            if (relationship == null)
            {
                throw new Exception("_MESSAGE_|MultiUserException_EntityDeleted");
            }

            bool isSetToImport = IsSetToImport(conflictInfo);

            if (isSetToImport)
            {
                relationship.Name = GetEntityName(specRelation, true);
                SetDescValueToDomainElementProperty(relationship, specRelation.Desc, specTypeMapping);
                MergeAttributes(relationship, conflictInfo, specRelation, specRelation.Desc, specTypeMapping);
            }

            // A property-level child conflict marked for import can force a stereotype switch even
            // when the relation itself is not imported.
            bool propertyConflictSet =
                GetChildConflicts(conflictInfo.ConflictInformationUuid)
                .Any(cur => cur.EntityKind == ReqIfEntityKind.Property && IsSetToImport(cur));

            // The stereotype is swapped only when the mapped uuid differs. Properties invalid for
            // the new stereotype are deleted so that the merge below starts from a matching set.
            if ((isSetToImport || propertyConflictSet) && !AreEqual(relationship.StereoType.Uuid, specTypeMapping.StereotypeUuid))
            {
                relationship.StereoType = GetStereotypeByUuid(session, specTypeMapping.StereotypeUuid);
                DeleteInvalidStereotypeProperties(session, relationship);
            }

            // set the 'desc' value to the StereoType's 'Description'-Property, but save the information
            // that it's overriden by 'desc', so that it's not overriden by the properties sent by ReqIF.
            SetDescValueToStereotypeProperty(session, relationship, relationship.StereoType, specRelation.Desc, specTypeMapping, conflictInfo);

            // Runs after any stereotype switch, so the ReqIF values are merged against the final
            // stereotype's properties.
            MergeStereotypeProperties(session, specRelation.Values, specRelation.Type, conflictInfo, relationship, specTypeMapping);

            session.SaveOrUpdate(relationship);

            // Deferred to commit like the hierarchy revision, so it records the relationship after
            // SaveOrUpdate.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, relationship, false, true);
        }
        #endregion
    }
}
