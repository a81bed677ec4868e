/*
 * Applies imported ReqIF specifications and relation groups to the target model, driven by the
 * conflict information recorded for each ReqIF identifier. ImportSpecification and
 * ImportRelationGroup log the artefact, look up its conflict info and spec type mapping, and then
 * create, delete or merge the entity depending on the conflict kind. Creating or merging a
 * relation group finds its source and target specifications through their conflict info entity
 * ids, so those ids must already be filled in; otherwise an error is logged and an
 * ArgumentException is thrown. Merges also link the entity to the current exchange, adjust its
 * stereotype and properties, save it, schedule an automatic revision on commit, and then process
 * child conflicts.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using EntityComponentEntities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using EntityExchange = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    internal partial class ReqIfExportImport
    {
        private void ImportSpecification(RiaSession session, Specification specification)
        {
            // The entry is added to the log before any check, with the result SkippedDueToAnError.
            // A branch below replaces that result only when it finishes, so an early return, an
            // exception or an unhandled conflict kind leaves the entry marked as skipped.
            var logEntry = new ArtefactImportLogEntry();
            logEntry.ArtifactType = "Specification";
            logEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToAnError;
            logEntry.ArtefactName = specification.LongName;
            logEntry.ArtefactIdentifier = specification.Identifier;
            ImportLog.LogEntries.Add(logEntry);

            // An identifier with no conflict info needs no action, and its log entry stays marked
            // as skipped.
            var conflictInfo = GetConflictInfo(specification.Identifier);
            if (conflictInfo == null)
            {
                return;
            }
            // A missing mapping is a hard error that aborts the import of this artefact, while a
            // mapping that exists but is disabled skips the artefact silently.
            var specTypeMapping = GetSpecTypeMapping(specification.Type);
            if (specTypeMapping == null) { throw new Exception(string.Format("No SpecType mapping found for type '{0}'", specification.Type.Identifier)); }
            if (!specTypeMapping.IsMappingEnabled) { return; }

            // The specification is new for the target, so it is created in the specifications
            // package. Its entity id is written back into the conflict info, which is how relation
            // groups imported later find this specification by its ReqIF identifier.
            if (conflictInfo.ConflictKind == ConflictKind.DeletedInTarget && IsSetToImport(conflictInfo))
            {
                var spec = CreateSpecification(session, conflictInfo, ImportContext.QuerySpecificationsPackage(), specification, specTypeMapping);
                conflictInfo.EntityId = EntityService.GetEntityId(session, spec);
                logEntry.ArtefactImportResult = ArtefactImportResult.Inserted;
            }
            else if (conflictInfo.ConflictKind == ConflictKind.DeletedInSource && IsSetToImport(conflictInfo))
            {
                // The element no longer exists in the source, so the existing target entity found
                // through the conflict info is removed.
                DeleteElement(session, conflictInfo.EntityId);
                logEntry.ArtefactImportResult = ArtefactImportResult.Deleted;
            }
            else if (conflictInfo.ConflictKind == ConflictKind.Attribute || conflictInfo.ConflictKind == ConflictKind.ChildChanged)
            {
                // Attribute and child changes reach the merge without an IsSetToImport check at
                // this level. MergeSpecification checks the flag itself for the specification and
                // checks it separately for each child conflict.
                MergeSpecification(session, ImportContext.QuerySpecificationsPackage(), conflictInfo, specification, specTypeMapping);
                logEntry.ArtefactImportResult = ArtefactImportResult.Updated;
            }
        }

        private void ImportRelationGroup(RiaSession session,
            RelationGroup relationGroup)
        {
            // Follows the same log, conflict and mapping steps as ImportSpecification, but for
            // relation groups.
            var logEntry = new ArtefactImportLogEntry();
            logEntry.ArtifactType = "RelationGroup";
            logEntry.ArtefactImportResult = ArtefactImportResult.SkippedDueToAnError;
            logEntry.ArtefactName = relationGroup.LongName;
            logEntry.ArtefactIdentifier = relationGroup.Identifier;
            ImportLog.LogEntries.Add(logEntry);

            var conflictInfo = GetConflictInfo(relationGroup.Identifier);
            if (conflictInfo == null) { return; }
            
            var specTypeMapping = GetSpecTypeMapping(relationGroup.Type);
            if (specTypeMapping == null) { throw new Exception(string.Format("No SpecType mapping found for type '{0}'", relationGroup.Type.Identifier)); }
            if (!specTypeMapping.IsMappingEnabled) { return; }

            if (conflictInfo.ConflictKind == ConflictKind.DeletedInTarget && IsSetToImport(conflictInfo))
            {
                var relationGroupEntity = CreateRelationGroup(session, conflictInfo, ImportContext.QueryRelationGroupsPackage(), relationGroup, specTypeMapping);
                // The new entity id is stored in the conflict info so that later steps can resolve
                // this group.
                conflictInfo.EntityId = EntityService.GetEntityId(session, relationGroupEntity);
                logEntry.ArtefactImportResult = ArtefactImportResult.Inserted;
            }
            else if (conflictInfo.ConflictKind == ConflictKind.DeletedInSource && IsSetToImport(conflictInfo))
            {
                DeleteElement(session, conflictInfo.EntityId);
                logEntry.ArtefactImportResult = ArtefactImportResult.Deleted;
            }
            else if (conflictInfo.ConflictKind == ConflictKind.Attribute || conflictInfo.ConflictKind == ConflictKind.ChildChanged)
            {
                // Unlike MergeSpecification, this merge is not given the package, because it only
                // updates the existing entity in place.
                MergeRelationGroup(session, conflictInfo, relationGroup, specTypeMapping);
                logEntry.ArtefactImportResult = ArtefactImportResult.Updated;
            }
        }

        /// <summary>
        /// Updates an existing relation group. When the group itself is set to import, it refreshes
        /// the name, description and source and target specification references. It then updates
        /// the stereotype and stereotype properties, saves the group, and resolves its reference
        /// children.
        /// </summary>
        private void MergeRelationGroup(RiaSession session, ConflictInformation conflictInfo, RelationGroup relationGroup, SpecTypeMappingViewData specTypeMapping)
        {
            var relationGroupEntity = EntityService.QueryEntity<EntityExchange.RelationGroup>(session, conflictInfo.EntityId);
            // The entity may have been deleted since the conflicts were computed. The message key
            // signals that case to the caller.
            if (relationGroupEntity == null) { throw new Exception("_MESSAGE_|MultiUserException_EntityDeleted"); }

            // An exchange reference is recorded on every merge, whatever the flags say, so the
            // group is linked to the current exchange. The call does nothing when there is no
            // exchange.
            CreateReqIfExchangeReference(session, ImportContext.ReqIfExchange, relationGroupEntity);

            // This flag on the group's own conflict decides whether name, description and
            // specification references are updated. It also decides, together with the property
            // flags below, whether the stereotype is replaced.
            bool importStereotype = IsSetToImport(conflictInfo);
            if (importStereotype)
            {
                relationGroupEntity.Name = GetEntityName(relationGroup);
                relationGroupEntity.Description = relationGroup.Desc;

                var sourceSpecificationConflictInfo = GetConflictInfo(relationGroup.SourceSpecification.Identifier);
                var targetSpecificationConflictInfo = GetConflictInfo(relationGroup.TargetSpecification.Identifier);

                // Only the first existing reference of each kind is looked at. Any further
                // references are left untouched.
                var oldSourceSpecReference = relationGroupEntity.SourceSpecificationReference.FirstOrDefault();
                var oldTargetSpecReference = relationGroupEntity.TargetSpecificationReference.FirstOrDefault();

                // A group that has no source reference gets one. It points at the specification
                // resolved through its conflict info, and the merge throws if that specification
                // cannot be found.
                if (oldSourceSpecReference == null)
                {
                    var sourceSpecification = sourceSpecificationConflictInfo != null
                        ? EntityService.QueryEntity<EntityExchange.Specification>(session, sourceSpecificationConflictInfo.EntityId)
                        : null;
                    if (sourceSpecification == null)
                    {
                        LogError(string.Format("RelationGroup '{0}' could not be imported. The required specification '{1}' was not properly imported.",
                            relationGroup.Identifier, relationGroup.SourceSpecification.Identifier));
                        throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
                    }

                    oldSourceSpecReference = new EntityExchange.SourceSpecificationReference(session)
                    {
                        Name = string.Empty,
                        StereoType = session.GetGlobalStereoTypeByType(typeof(EntityExchange.SourceSpecificationReference)),
                        RelationGroup = relationGroupEntity,
                        Specification = sourceSpecification
                    };
                    session.Save(oldSourceSpecReference);
                }

                // A missing target reference is created in the same way, using the target
                // specification.
                if (oldTargetSpecReference == null)
                {
                    var targetSpecification = targetSpecificationConflictInfo != null
                        ? EntityService.QueryEntity<EntityExchange.Specification>(session, targetSpecificationConflictInfo.EntityId)
                        : null;
                    if (targetSpecification == null)
                    {
                        LogError(string.Format("RelationGroup '{0}' could not be imported. The required specification '{1}' was not properly imported.",
                            relationGroup.Identifier, relationGroup.TargetSpecification.Identifier));
                        throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
                    }

                    oldTargetSpecReference = new EntityExchange.TargetSpecificationReference(session)
                    {
                        Name = string.Empty,
                        StereoType = session.GetGlobalStereoTypeByType(typeof(EntityExchange.TargetSpecificationReference)),
                        RelationGroup = relationGroupEntity,
                        Specification = targetSpecification,
                    };
                    session.Save(oldTargetSpecReference);
                }

                // These checks matter when both references already existed. In that case the
                // conflict infos were never tested above, and they must be non-null before their
                // EntityId is read in the comparisons below.
                if (sourceSpecificationConflictInfo == null)
                {
                    LogError(string.Format("RelationGroup '{0}' could not be imported. The required specification '{1}' was not properly imported.",
                        relationGroup.Identifier, relationGroup.SourceSpecification.Identifier));
                    throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
                }

                if (targetSpecificationConflictInfo == null)
                {
                    LogError(string.Format("RelationGroup '{0}' could not be imported. The required specification '{1}' was not properly imported.", 
                        relationGroup.Identifier, relationGroup.TargetSpecification.Identifier));
                    throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
                }

                // The stored specification id is compared as a string with the conflict info's
                // entity id. On a mismatch, the reference is pointed at the resolved
                // specification, saved, and given an automatic revision on commit.
                if (oldSourceSpecReference.Specification.Id.ToString() != sourceSpecificationConflictInfo.EntityId.Id)
                {
                    oldSourceSpecReference.Specification = EntityService.QueryEntity<EntityExchange.Specification>(session, sourceSpecificationConflictInfo.EntityId);
                    session.SaveOrUpdate(oldSourceSpecReference);
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, oldSourceSpecReference.Instance, false, true);
                }

                if (oldTargetSpecReference.Specification.Id.ToString() != targetSpecificationConflictInfo.EntityId.Id)
                {
                    oldTargetSpecReference.Specification = EntityService.QueryEntity<EntityExchange.Specification>(session, targetSpecificationConflictInfo.EntityId);
                    session.SaveOrUpdate(oldTargetSpecReference);
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, oldTargetSpecReference.Instance, false, true);
                }
            }

            // Child conflicts include property children. Any property child set to import also
            // counts as a reason to apply the mapped stereotype, even when the group itself is not
            // set to import.
            var relationProperties = GetChildConflicts(conflictInfo.ConflictInformationUuid);
            bool propertyChanged = relationProperties.Any(cur => cur.EntityKind == ReqIfEntityKind.Property && IsSetToImport(cur));
            // The stereotype is replaced only when it differs from the mapping's stereotype. After
            // the switch, properties that are not valid for the new stereotype are deleted.
            if ((importStereotype || propertyChanged) && !AreEqual(relationGroupEntity.StereoType.Uuid, specTypeMapping.StereotypeUuid))
            {
                relationGroupEntity.StereoType = GetStereotypeByUuid(session, specTypeMapping.StereotypeUuid);
                DeleteInvalidStereotypeProperties(session, relationGroupEntity.Instance);
            }

            // The ReqIF description is also written into the stereotype property chosen by the
            // mapping. This runs on every merge, and the conflict info is passed along for that
            // method to evaluate.
            SetDescValueToStereotypeProperty(session, relationGroupEntity, relationGroupEntity.StereoType,
                relationGroup.Desc, specTypeMapping, conflictInfo);
            
            // The group is saved and a revision is scheduled for commit before the references are
            // processed.
            session.SaveOrUpdate(relationGroupEntity);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, relationGroupEntity.Instance, false, true);

            // Every child conflict is passed on, but ResolveRelationshipReferenceConflict ignores
            // anything that is not a reference set to import.
            foreach (var curChildInfo in GetChildConflicts(conflictInfo.ConflictInformationUuid))
            {
                ResolveRelationshipReferenceConflict(session, curChildInfo, relationGroup, relationGroupEntity);
            }
        }

        /// <summary>
        /// Handles one reference child of a relation group. If it was deleted in the source, the
        /// target element is removed. If it was deleted in the target, the matching spec relation
        /// is looked up in the ReqIF group by identifier and its reference is recreated.
        /// </summary>
        private void ResolveRelationshipReferenceConflict(RiaSession session, ConflictInformation conflictInfo, RelationGroup relationGroup, EntityExchange.RelationGroup relationGroupEntity)
        {
            if (conflictInfo.EntityKind != ReqIfEntityKind.Reference || !IsSetToImport(conflictInfo)) { return; }
            if (conflictInfo.ConflictKind == ConflictKind.DeletedInSource)
            {
                DeleteElement(session, conflictInfo.EntityId);
            }
            else if (conflictInfo.ConflictKind == ConflictKind.DeletedInTarget)
            {
                var specRelationReference = relationGroup.SpecRelations.FirstOrDefault(cur => cur.Identifier == conflictInfo.ReqIfIdentifier);
                CreateSpecRelationReference(session, relationGroup, relationGroupEntity, specRelationReference);
            }
        }

        /// <summary>
        /// Builds a new relation group in the target package, named and stereotyped according to
        /// the mapping, and keeps the ReqIF identifier and alternative id. A missing AlternativeID
        /// stores null.
        /// </summary>
        private EntityExchange.RelationGroup CreateRelationGroup(RiaSession session, ConflictInformation conflictInfo, EntityComponentEntities.IPackage targetPackage, RelationGroup relationGroup, SpecTypeMappingViewData specTypeMapping)
        {
            var dbRelationGroup = new EntityExchange.RelationGroup(session)
            {
                Package = targetPackage,
                Name = GetEntityName(relationGroup),
                StereoType = GetStereotypeByUuid(session, specTypeMapping.StereotypeUuid),
                ReqIfIdentifier = relationGroup.Identifier,
                ReqIfAlternativeID = relationGroup.AlternativeID != null ? relationGroup.AlternativeID.Identifier : null,
                Description = relationGroup.Desc
            };

            // The lifecycle state is set to the instance's initial state for the current session
            // context.
            dbRelationGroup.Instance.CurrentState = dbRelationGroup.Instance.GetInitialState(session, session.GetContext());

            // The exchange reference is created and saved here, before the group itself is saved
            // below.
            CreateReqIfExchangeReference(session, ImportContext.ReqIfExchange, dbRelationGroup);

            // Both specifications must resolve through their conflict info entity ids. If either
            // does not, an error is logged and an exception is thrown before the group or its
            // specification references are saved.
            var sourceSpecification = GetConflictInfo(relationGroup.SourceSpecification.Identifier);
            var targetSpecification = GetConflictInfo(relationGroup.TargetSpecification.Identifier);

            var sourceSpecificationEntity = sourceSpecification != null
                ? EntityService.QueryEntity<EntityExchange.Specification>(session, sourceSpecification.EntityId)
                : null;
            var targetSpecificationEntity = targetSpecification != null
                ? EntityService.QueryEntity<EntityExchange.Specification>(session, targetSpecification.EntityId)
                : null;
            if (sourceSpecificationEntity == null)
            {
                LogError(string.Format("RelationGroup '{0}' could not be imported. The required specification '{1}' was not properly imported.",
                    relationGroup.Identifier, relationGroup.SourceSpecification.Identifier));
                throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            if (targetSpecificationEntity == null)
            {
                LogError(string.Format("RelationGroup '{0}' could not be imported. The required specification '{1}' was not properly imported.",
                    relationGroup.Identifier, relationGroup.TargetSpecification.Identifier));
                throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            var sourceSpecificationReference = new EntityExchange.SourceSpecificationReference(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByType(typeof (EntityExchange.SourceSpecificationReference)),
                RelationGroup = dbRelationGroup,
                Specification = sourceSpecificationEntity
            };

            var targetSpecificationReference = new EntityExchange.TargetSpecificationReference(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByType(typeof (EntityExchange.TargetSpecificationReference)),
                RelationGroup = dbRelationGroup,
                Specification = targetSpecificationEntity
            };

            // The group is saved before the two references that point to it.
            session.Save(dbRelationGroup);
            session.Save(sourceSpecificationReference);
            session.Save(targetSpecificationReference);

            // One spec relation reference is attempted for each relation listed in the ReqIF
            // group. CreateSpecRelationReference may skip an individual relation.
            foreach (var specRelationReference in relationGroup.SpecRelations)
            {
                CreateSpecRelationReference(session, relationGroup, dbRelationGroup, specRelationReference);
            }

            return dbRelationGroup;
        }

        /// <summary>
        /// Uses the same identifier for two lookups. GetReferenceConflictInfo decides whether the
        /// reference is imported at all, and GetConflictInfo gives the relationship entity that the
        /// reference points to.
        /// </summary>
        private void CreateSpecRelationReference(RiaSession session, RelationGroup relationGroup, EntityExchange.RelationGroup relationGroupEntity, SpecRelationReference specRelationReference)
        {
            var specRelationConflictInfo = GetReferenceConflictInfo(specRelationReference.Identifier);
            // A reference with no conflict info, or one not set to import, is skipped without
            // logging.
            if (specRelationConflictInfo == null || !IsSetToImport(specRelationConflictInfo)) { return; }

            var targetDomainDependencyConflictInfo = GetConflictInfo(specRelationReference.Identifier);
            var targetDomainDependencyEntity = targetDomainDependencyConflictInfo != null
                ? EntityService.QueryEntity<EntityComponentEntities.IDomainDependency>(session, targetDomainDependencyConflictInfo.EntityId)
                : null;
            // A reference that should be imported but whose relationship did not resolve causes an
            // error to be logged and an exception to be thrown.
            if (targetDomainDependencyEntity == null)
            {
                LogError(string.Format("RelationGroup '{0}' could not be imported. The required relationship '{1}' was not properly imported.",
                    relationGroup.Identifier, specRelationReference.Identifier));
                throw new ArgumentException("_MESSAGE_|ReqIfSupportComponent_Exceptions_DependendObjectWasNotImported");
            }

            var specRelationReferenceEntity = new EntityExchange.SpecRelationReference(session);
            specRelationReferenceEntity.Name = string.Empty;
            specRelationReferenceEntity.StereoType = session.GetGlobalStereoTypeByType(typeof (EntityExchange.SpecRelationReference));
            specRelationReferenceEntity.RelationGroup = relationGroupEntity;
            // Both group links are set to the same relation group entity.
            specRelationReferenceEntity.SourceRelationGroup = relationGroupEntity;
            specRelationReferenceEntity.TargetDomainDependency = targetDomainDependencyEntity;
            session.Save(specRelationReferenceEntity);
        }

        /// <summary>
        /// Creates and saves a link between the current exchange and one imported element. When
        /// there is no exchange, nothing is created.
        /// </summary>
        private void CreateReqIfExchangeReference(RiaSession session, EntityExchange.ReqIfExchange reqIfExchange, object referencedElement)
        {
            if (reqIfExchange == null) { return; }

            var reqIfExchangeReference = new EntityExchange.ReqIfExchangeReference(session);
            reqIfExchangeReference.Name = string.Empty;
            reqIfExchangeReference.StereoType = session.GetGlobalStereoTypeByType(typeof(EntityExchange.ReqIfExchangeReference));
            reqIfExchangeReference.ReqIfExchange = reqIfExchange;
            
            // Only a specification, a relation group or a requirement wrapper can be linked. Any
            // other type throws before anything is saved.
            if (referencedElement is EntityExchange.Specification)
            {
                reqIfExchangeReference.Specification = (EntityExchange.Specification)referencedElement;
            }
            else if (referencedElement is EntityExchange.RelationGroup)
            {
                reqIfExchangeReference.RelationGroup = (EntityExchange.RelationGroup)referencedElement;
            }
            else if (referencedElement is RequirementComponent.RequirementEntityWrappers.Requirement)
            {
                reqIfExchangeReference.Requirement = (RequirementComponent.RequirementEntityWrappers.Requirement)referencedElement;
            }
            else { throw new ArgumentException("Invalid element type."); }

            session.Save(reqIfExchangeReference);
        }
        
        /// <summary>
        /// Updates an existing specification. When the specification is set to import, it refreshes
        /// the name, description, state and attributes. It then updates the stereotype and its
        /// properties, saves the entity, and resolves the hierarchy child conflicts.
        /// </summary>
        private void MergeSpecification(RiaSession session, EntityComponentEntities.IPackage targetPackage, ConflictInformation conflictInfo, Specification specification, SpecTypeMappingViewData specTypeMapping)
        {
            var specificationEntity = EntityService.QueryEntity<EntityExchange.Specification>(session, conflictInfo.EntityId);
            // If the specification has been deleted since the conflicts were computed, the same
            // multi-user message key is thrown as for relation groups.
            if (specificationEntity == null) { throw new Exception("_MESSAGE_|MultiUserException_EntityDeleted"); }

            CreateReqIfExchangeReference(session, ImportContext.ReqIfExchange, specificationEntity);

            bool importStereotype = IsSetToImport(conflictInfo);
            // The name, the description property, the current state derived from the ReqIF values,
            // and the attributes are written only when the specification's own conflict is set to
            // import.
            if (importStereotype)        
            {
                specificationEntity.Name = GetEntityName(specification);
                SetDescValueToDomainElementProperty(specificationEntity, specification.Desc, specTypeMapping);
                SetCurrentState(session, specificationEntity.Instance, specification.Values, specTypeMapping);
                MergeAttributes(specificationEntity, conflictInfo, specification, specification.Desc, specTypeMapping);
            }

            var specProperties = GetChildConflicts(conflictInfo.ConflictInformationUuid);
            bool propertyChanged = specProperties.Any(cur => cur.EntityKind == ReqIfEntityKind.Property && IsSetToImport(cur));
            // The stereotype is switched on the same condition as for relation groups, followed by
            // removal of properties that the new stereotype does not allow.
            if ((importStereotype || propertyChanged) && !AreEqual(specificationEntity.StereoType.Uuid, specTypeMapping.StereotypeUuid))
            {
                specificationEntity.StereoType = GetStereotypeByUuid(session, specTypeMapping.StereotypeUuid);
                DeleteInvalidStereotypeProperties(session, specificationEntity.Instance);
            }

            SetDescValueToStereotypeProperty(session, specificationEntity, specificationEntity.StereoType,
                specification.Desc, specTypeMapping, conflictInfo);

            // Stereotype property values are merged from the ReqIF values and type after any
            // stereotype switch, so they are applied to the stereotype the entity ends up with.
            MergeStereotypeProperties(session, specification.Values, specification.Type, conflictInfo, specificationEntity, specTypeMapping);
            

            session.SaveOrUpdate(specificationEntity);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, specificationEntity.Instance, false, true);

            // Each child conflict is checked against the ReqIF children and the entity's current
            // hierarchies.
            foreach (var curChildInfo in GetChildConflicts(conflictInfo.ConflictInformationUuid))
            {
                ResolveSpecHierarchyConflict(session, curChildInfo, specification.Children, specificationEntity.SpecHierarchies, specificationEntity);
            }

            // Positions are corrected once, after every child conflict has been resolved, so the
            // correction works on the final set of hierarchies.
            CorrectPositions(specificationEntity.SpecHierarchies);
        }
    }
}
