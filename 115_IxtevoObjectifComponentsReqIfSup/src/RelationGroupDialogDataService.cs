/*
 * Maps relation groups and their revisions to dialog view data, and writes edited dialog data back
 * to the group. When reading, the code copies the specification ids and names, the name,
 * description, element state and spec relation references. When writing, it makes sure the group
 * has one source and one target specification reference and repoints each one whose id differs
 * from the dialog's. After a change it drops spec relation references whose relationship ends are
 * not found under the chosen specifications, using two native SQL counts, and only then saves the
 * owned list. New groups attach to a package or a parent element, unwrapping domain entity
 * wrappers first.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using NHibernate;

    /// <summary>Represents a data service that handles RelationGroupDialogData</summary>
    public class RelationGroupDialogDataService : EntityAndRevisionViewDataServiceBase<RelationGroupDialogData, RelationGroup, RelationGroupRevision>
    {
        /// <summary>Copies an entity into its equivalent view data</summary>
        /// <param name="session">Session context of the operation</param>
        /// <param name="resultViewData">Target view data</param>
        /// <param name="parentEntity">The parent entity of the entity to copy</param>
        /// <param name="sourceEntity">Source entity</param>
        /// <param name="entityType">Actual type of the source entity</param>
        /// <param name="depth">Depth of the query</param>
        /// <param name="filter">Specifies data subsets to be returned</param>
        protected override void CopyFromEntity(RiaSession session, RelationGroupDialogData resultViewData, object parentEntity, RelationGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter /* notnull */ )
        {
            // Depth minus one, floored at zero: depth 3 gives 2, depth 0 or 1 gives 0; it is used
            // only for the dialog settings query further down.
            int childDepth = Math.Max(0, depth - 1);

            IElement settingsEntity = null;
            // Dialog settings are looked up per database user and per view data type before the
            // null check, so they are filled for a new, unsaved group too.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, session.GetDatabaseUser(), resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Fetch source and target spec ids and names
                SourceSpecificationReference sourceSpecificationReference = sourceEntity.SourceSpecificationReference.FirstOrDefault();
                // Only the first source reference is read; with none, the source id and name stay
                // unset on the view data.
                if (sourceSpecificationReference != null)
                {
                    // The id is taken through the session as an EntityId; CopyToEntity later
                    // compares its Id string against the specification's numeric Id.
                    resultViewData.SourceSpecificationId = session.GetEntityId(sourceSpecificationReference.Specification);
                    resultViewData.SourceSpecificationName = sourceSpecificationReference.Specification.Name;
                }

                TargetSpecificationReference targetSpecificationReference = sourceEntity.TargetSpecificationReference.FirstOrDefault();
                if (targetSpecificationReference != null)
                {
                    resultViewData.TargetSpecificationId = session.GetEntityId(targetSpecificationReference.Specification);
                    resultViewData.TargetSpecificationName = targetSpecificationReference.Specification.Name;

                }
            }

            if (sourceEntity != null)
            {
                // Get grandchild counts if needed
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only at depth exactly 1 and handed to the
                // collection query; at any other depth null is passed.
                if (depth == 1)
                {
                    EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                // Copy simple properties
                resultViewData.Description = sourceEntity.Description;
                // The name is held on the wrapped Instance element, not on the group; CopyToEntity
                // writes it back to the same place.
                resultViewData.Name = sourceEntity.Instance.Name;

                // Copy child collections and owned objects
                var specRelationReferencesEntities = GetItems(session, sourceEntity.SpecRelationReferences, "SpecRelationReferences", filter);


                // Copy owned objects

                resultViewData.Element = session.QueryViewData<ElementStateViewData>(sourceEntity.Instance, entityType, depth, filter);

                // Copy child collections

                resultViewData.SpecRelationReferences = session.QueryViewDataCollection<SpecRelationReferenceViewData>(specRelationReferencesEntities, depth, filter, grandChildCounts);

                // Set the owner entity id if applicable
                if (sourceEntity.Package != null)  //Root object
                {
                    // Only a group placed directly in a package gets an owner here; a group nested
                    // under an element leaves OwnerEntityId unset.
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package); //If the current entity is a package we reference it as Owner
                }
            }
            else
            {
                // With no entity (a new dialog), the owner is the parent passed in, and the
                // element state is initialised from that parent instead of queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                // Init owned objects

                resultViewData.Element = session.InitViewData<ElementStateViewData>(parentEntity, entityType, depth, filter);
            }

            if (settingsEntity != null)
            {
                resultViewData.DialogSettings = session.QueryViewData<DialogSettingsViewData>(settingsEntity, childDepth, filter);
            }
        }

        /// <summary>Copies an entity revision into its equivalent view data</summary>
        /// <param name="session">Session context of the operation</param>
        /// <param name="resultViewData">Target view data</param>
        /// <param name="parentEntity">The parent entity of the entity to copy</param>
        /// <param name="sourceEntity">Source entity</param>
        /// <param name="depth">Depth of the query</param>
        /// <param name="filter">Specifies data subsets to be returned</param>
        protected override void CopyFromEntityRevision(RiaSession session, RelationGroupDialogData resultViewData, object parentEntity, RelationGroupRevision sourceEntity, int depth, IEnumerable<Filter> filter /* notnull */ )
        {
            // Same depth rule as in CopyFromEntity: depth 2 gives 1, anything at or below 1 gives
            // 0.
            int childDepth = Math.Max(0, depth - 1);

            IElement settingsEntity = null;

            if (sourceEntity != null)
            {
                // Fetch source and target spec ids and names
                SourceSpecificationReferenceRevision sourceSpecificationReference = sourceEntity.SourceSpecificationReference.FirstOrDefault();
                if (sourceSpecificationReference != null)
                {
                    // The revision path copies only the specification names, not their ids. It
                    // also loads no dialog settings and sets no owner.
                    resultViewData.SourceSpecificationName = sourceSpecificationReference.Specification.Name;
                }

                TargetSpecificationReferenceRevision targetSpecificationReference = sourceEntity.TargetSpecificationReference.FirstOrDefault();
                if (targetSpecificationReference != null)
                {
                    resultViewData.TargetSpecificationName = targetSpecificationReference.Specification.Name;

                }
            }


            if (sourceEntity != null)
            {
                // Get grandchild counts if needed
                GrandChildCounts grandChildCounts = null;
                // As for live entities, grandchild counts are fetched only at depth 1; otherwise
                // the collection query receives null.
                if (depth == 1)
                {
                    EntityId sourceEntityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                // Copy simple properties
                resultViewData.Description = sourceEntity.Description;
                // The revision's name also comes from its Instance element.
                resultViewData.Name = sourceEntity.Instance.Name;

                // Copy child collections and owned objects
                var specRelationReferencesEntities = GetItems(session, sourceEntity.SpecRelationReferences, "SpecRelationReferences", filter);


                // Copy owned objects

                resultViewData.Element = session.QueryViewData<ElementStateViewData>(sourceEntity.Instance, depth, filter);

                // Copy child collections

                resultViewData.SpecRelationReferences = session.QueryViewDataCollection<SpecRelationReferenceViewData>(specRelationReferencesEntities, depth, filter, grandChildCounts);
            }

            if (settingsEntity != null)
            {
                resultViewData.DialogSettings = session.QueryViewData<DialogSettingsViewData>(settingsEntity, childDepth, filter);
            }
        }

        /// <summary>Creates a new entity by calling the appropriate constructor and passing provided values and the session</summary>
        /// <param name="session">Session context of the operation</param>
        /// <param name="parentEntity">The parent entity of the entity to create</param>
        /// <param name="sourceViewData">Source view data</param>
        /// <returns>A new entity</returns>
        protected override RelationGroup CreateEntity(RiaSession session, object parentEntity, RelationGroupDialogData sourceViewData) /*notnull*/
        {
            // The group starts with an empty name and the global stereotype for RelationGroup. It
            // is saved before being returned, and the dialog values are applied afterwards by
            // CopyToEntity.
            var relationGroup = CreateEntity(session, parentEntity);
            relationGroup.Name = string.Empty;
            relationGroup.StereoType = session.GetGlobalStereoTypeByType(typeof(RelationGroup));
            session.Save(relationGroup);
            return relationGroup;
        }

        /// <summary>Copies values of view data to an entity</summary>
        /// <param name="session">Session context of the operation</param>
        /// <param name="targetEntity">Target entity</param>
        /// <param name="sourceViewData">Source view data</param>
        protected override void CopyToEntity(RiaSession session, RelationGroup targetEntity, RelationGroupDialogData sourceViewData)
        {
            // Set dialog settings
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            // Set owned object
            SourceSpecificationReference sourceSpecificationReference = targetEntity.SourceSpecificationReference.FirstOrDefault();
            // A group without a source reference gets one with an empty name, the global
            // stereotype, and a back link to this group; it is saved immediately.
            if (sourceSpecificationReference == null)
            {
                sourceSpecificationReference = new SourceSpecificationReference(session)
                {
                    Name = string.Empty,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(SourceSpecificationReference)),
                    RelationGroup = targetEntity
                };
                session.Save(sourceSpecificationReference);
            }
            bool sourceSpecificationChanged = false;

            // The check compares strings: a specification with Id 42 and a view data Id of "42"
            // count as unchanged. A reference with no specification always counts as changed.
            if (sourceSpecificationReference.Specification == null || sourceSpecificationReference.Specification.Id.ToString() != sourceViewData.SourceSpecificationId.Id)
            {
                sourceSpecificationChanged = true;
                // The reference is repointed to whatever specification the dialog's id resolves to
                // and saved; the flag records the change for the cleanup below.
                sourceSpecificationReference.Specification = session.QueryEntity<Specification>(sourceViewData.SourceSpecificationId);
                session.SaveOrUpdate(sourceSpecificationReference);
            }

            // Target side mirrors the source side: create the reference if missing, then repoint
            // it when the id differs.
            TargetSpecificationReference targetSpecificationReference = targetEntity.TargetSpecificationReference.FirstOrDefault();
            if (targetSpecificationReference == null)
            {
                targetSpecificationReference = new TargetSpecificationReference(session)
                {
                    Name = string.Empty,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(TargetSpecificationReference)),
                    RelationGroup = targetEntity
                };
                session.Save(targetSpecificationReference);
            }
            bool targetSpecificationChanged = false;

            if (targetSpecificationReference.Specification == null || targetSpecificationReference.Specification.Id.ToString() != sourceViewData.TargetSpecificationId.Id)
            {
                targetSpecificationChanged = true;
                targetSpecificationReference.Specification = session.QueryEntity<Specification>(sourceViewData.TargetSpecificationId); ;
                session.SaveOrUpdate(targetSpecificationReference);
            }
            // Cleanup runs only when at least one side changed and both references now hold a
            // specification; otherwise the relation list is left as sent.
            if ((targetSpecificationChanged || sourceSpecificationChanged) && sourceSpecificationReference.Specification != null && targetSpecificationReference.Specification != null)
            {
               // This prunes the view data list before SaveOwnedEntityList runs below, so rejected
               // references are dropped when the owned list is synchronised. Running it after that
               // save would persist them.
               RemoveInvalidRelationships(session, sourceSpecificationReference.Specification.Id, targetSpecificationReference.Specification.Id, sourceViewData);
            }
            // Set simple properties
            targetEntity.Description = sourceViewData.Description;
            // Name goes to the Instance element, matching where CopyFromEntity reads it.
            targetEntity.Instance.Name = sourceViewData.Name;

            // Update owned objects
            if (sourceViewData.Element != null)
            {
                // Element state is applied only when the dialog sent one; a null Element leaves
                // the instance's state as it is.
                session.UpdateViewData(targetEntity.Instance, sourceViewData.Element);
            }


            // The group is saved before its owned spec relation references are synchronised
            // against the pruned view data list.
            session.SaveOrUpdate(targetEntity);
            // Update child collections
            session.SaveOwnedEntityList(targetEntity, targetEntity.SpecRelationReferences, sourceViewData.SpecRelationReferences);

        }

        /// <summary>
        /// Removes, from the view data only, every spec relation reference whose relationship's
        /// client element is not under the source specification or whose server element is not
        /// under the target specification.
        /// </summary>
        private void RemoveInvalidRelationships(RiaSession session, long sourceSpecificationId, long targetSpecificationId, RelationGroupDialogData viewData)
        {
            // The loop runs over a snapshot copy, because items are removed from the live list
            // inside the loop.
            foreach (var viewDataToValidate in viewData.SpecRelationReferences.Items.ToList())
            {
                // Each item names its dependency by TargetDomainDependencyId; when no relationship
                // is found, the item is kept.
                var relationship = session.QueryEntity<EntityComponent.Entities.IDependsRelationship>(viewDataToValidate.TargetDomainDependencyId);
                // Client is checked against the source specification and server against the
                // target; direction matters, so a swapped pair fails.
                if (relationship != null && !IsValidRelationship(session, relationship.ClientElement.Id, relationship.ServerElement.Id, sourceSpecificationId, targetSpecificationId))
                {
                    viewData.SpecRelationReferences.Items.Remove(viewDataToValidate);
                }
            }
        }

        /// <summary>
        /// Returns true only when both ends are referenced by a SpecHierarchy element lying under
        /// the matching specification.
        /// </summary>
        private bool IsValidRelationship(RiaSession session, long clientElementId, long serverElementId, long sourceSpecificationId, long targetSpecificationId)
        {
            // Counts SpecHierarchy elements that reference the given element and whose
            // hierarchical owner path contains the specification id. The source and target texts
            // are identical; only the bound parameters differ.
            string sourceQuery = "select Count(*) from IElement e join IDomainElement de on de.IDomainElementID = e.IElementID where de.SubtypeName = 'Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy' AND e.HierarchicalOwnerId like :ownerPattern AND e.ReferencedElementID = :elementId ";
            string targetQuery = "select Count(*) from IElement e join IDomainElement de on de.IDomainElementID = e.IElementID where de.SubtypeName = 'Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy' AND e.HierarchicalOwnerId like :ownerPattern AND e.ReferencedElementID = :elementId ";
            ISession session1 = session.GetNHibernateSession();
            ISQLQuery sourceWrappedQuery = session1.CreateSQLQuery(sourceQuery);
            // With a specification id of 17, the pattern is "%,17,_%". It matches an owner path
            // like "1,17,230", but not "1,17," (the underscore needs one more character) or
            // "1,170,5" or "5,117,8" (the commas fence the id).
            sourceWrappedQuery.SetParameter("ownerPattern", $"%,{sourceSpecificationId},_%");
            sourceWrappedQuery.SetParameter("elementId", clientElementId);
            ISQLQuery targetWrappedQuery = session1.CreateSQLQuery(targetQuery);
            // Same pattern for the target side, bound to the target specification id and the
            // relationship's server element.
            targetWrappedQuery.SetParameter("ownerPattern", $"%,{targetSpecificationId},_%");
            targetWrappedQuery.SetParameter("elementId", serverElementId);

            // Both queries always run, even when the source count alone would settle the answer;
            // each returns a single count value.
            object sourceResult = sourceWrappedQuery.UniqueResult();
            object targetResult = targetWrappedQuery.UniqueResult();

            int sourceCount = (int)sourceResult;
            int targetCount = (int)targetResult;
            // A zero on either side makes the relationship invalid, e.g. counts 3 and 0 give
            // false.
            return sourceCount > 0 && targetCount > 0;
        }
        /// <summary>
        /// Builds an unsaved group attached to its parent; the overload that takes view data names,
        /// stereotypes and saves it.
        /// </summary>
        protected override RelationGroup CreateEntity(RiaSession session, object parentEntity)
        {
            RelationGroup entity = null;
            // A package parent makes this a root group; CopyFromEntity reports such a package as
            // OwnerEntityId.
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new RelationGroup(session);
                entity.Package = package;
            }
            else if (parentEntity is IElement)
            {
                // An element parent nests the group by setting the parent of its Instance; Package
                // stays unset.
                IElement parent = (IElement)parentEntity;
                entity = new RelationGroup(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses on its instance, which is then
                // matched as a package or an element.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Any other parent type falls through and null is returned.
            return entity;
        }
    }
}
