/*
 * Maps association entities and their revisions to a flat view data object and back, as overrides
 * hooked into EntityAndRevisionViewDataServiceBase. The two read methods copy the name,
 * cardinalities and role names directly, and turn each referenced class, property, attribute,
 * parent and stereotype into an id through EntityService.GetEntityId. The write method does the
 * reverse: it resolves those ids with EntityService.QueryEntity, assigns them to the entity and
 * saves it through the session. Creation is split in two: the two-argument CreateEntity attaches a
 * new association to its parent, and the three-argument overload builds on it to set the default
 * stereotype and the standard flags.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {

    /// <summary>
    ///     This class is used to get data from Associations and set it to ClassAssociationLinkSingleSemanticViewData
    /// </summary>
    public class
        ClassAssociationLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<
            ClassAssociationLinkSingleSemanticViewData, IAssociation, IAssociationRevision> {

        /// <summary>
        /// Fills the view data from an association revision with the same field mapping as
        /// CopyFromEntity, except that no owner id is copied and no default stereotype is set when
        /// the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            ClassAssociationLinkSingleSemanticViewData resultViewData, object parentEntity,
            IAssociationRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            // A null revision leaves the view data exactly as it was passed in.
            if (sourceEntity != null) {
                resultViewData.AssociationName = sourceEntity.Name;
                resultViewData.FirstCardinality = sourceEntity.FirstCardinality;
                resultViewData.SecondCardinality = sourceEntity.SecondCardinality;
                resultViewData.FirstRoleName = sourceEntity.FirstRoleName;
                resultViewData.SecondRoleName = sourceEntity.SecondRoleName;
                // Each reference is null-checked on its own, so a missing end leaves that id field
                // at its incoming value instead of clearing it.
                if (sourceEntity.FirstProperty != null) {
                    resultViewData.FirstPropertyId = EntityService.GetEntityId(session, sourceEntity.FirstProperty);
                }

                if (sourceEntity.SecondAttribute != null) {
                    resultViewData.SecondAttributeId = EntityService.GetEntityId(session, sourceEntity.SecondAttribute);
                }

                if (sourceEntity.FirstAttribute != null) {
                    resultViewData.FirstAttributeId = EntityService.GetEntityId(session, sourceEntity.FirstAttribute);
                }

                if (sourceEntity.FirstClass != null) {
                    resultViewData.FirstClassId = EntityService.GetEntityId(session, sourceEntity.FirstClass);
                }

                if (sourceEntity.SecondClass != null) {
                    resultViewData.SecondClassId = EntityService.GetEntityId(session, sourceEntity.SecondClass);
                }

                if (sourceEntity.SecondProperty != null) {
                    resultViewData.SecondPropertyId = EntityService.GetEntityId(session, sourceEntity.SecondProperty);
                }

                if (sourceEntity.Parent != null) {
                    resultViewData.ParentId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }

                // The stereotype gives both an id and a display name, and the name is read from
                // the entity directly rather than looked up by id.
                if (sourceEntity.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }

        /// <summary>
        /// Fills the view data from the current association, or prepares defaults when there is no
        /// association yet, such as for a record about to be created under parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            ClassAssociationLinkSingleSemanticViewData resultViewData, object parentEntity, IAssociation sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter) {

            // With no association, the stereotype id defaults to the project's stereotype named
            // "Association". This matches what the three-argument CreateEntity later assigns, so a
            // new record shows the same stereotype it will be saved with.
            if (sourceEntity == null) {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session,
                    session.GetProject().GetStereoTypeByName(session, "Association"));
            }
            // Same mapping as in CopyFromEntityRevision; a change to one block usually needs the
            // same change in the other.
            if (sourceEntity != null) {
                resultViewData.AssociationName = sourceEntity.Name;
                resultViewData.FirstCardinality = sourceEntity.FirstCardinality;
                resultViewData.SecondCardinality = sourceEntity.SecondCardinality;
                resultViewData.FirstRoleName = sourceEntity.FirstRoleName;
                resultViewData.SecondRoleName = sourceEntity.SecondRoleName;
                if (sourceEntity.FirstProperty != null) {
                    resultViewData.FirstPropertyId = EntityService.GetEntityId(session, sourceEntity.FirstProperty);
                }

                if (sourceEntity.SecondAttribute != null) {
                    resultViewData.SecondAttributeId = EntityService.GetEntityId(session, sourceEntity.SecondAttribute);
                }

                if (sourceEntity.FirstAttribute != null) {
                    resultViewData.FirstAttributeId = EntityService.GetEntityId(session, sourceEntity.FirstAttribute);
                }

                if (sourceEntity.FirstClass != null) {
                    resultViewData.FirstClassId = EntityService.GetEntityId(session, sourceEntity.FirstClass);
                }

                if (sourceEntity.SecondClass != null) {
                    resultViewData.SecondClassId = EntityService.GetEntityId(session, sourceEntity.SecondClass);
                }

                if (sourceEntity.SecondProperty != null) {
                    resultViewData.SecondPropertyId = EntityService.GetEntityId(session, sourceEntity.SecondProperty);
                }

                if (sourceEntity.Parent != null) {
                    resultViewData.ParentId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }

                if (sourceEntity.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }


                // Only the entity path carries an owner; revisions do not supply one here.
                if (sourceEntity.Owner != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null) {
                // For a not-yet-created association, the owner id falls back to the parent the
                // caller supplied.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }


        /// <summary>
        ///     Updates an IAssociation with the values of ClassAssociationLinkSingleSemanticViewData.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <param name="targetEntity">The target IAssociation.</param>
        /// <param name="sourceViewData">The source ClassAssociationLinkSingleSemanticViewData.</param>
        protected override void CopyToEntity(RiaSession session, IAssociation targetEntity,
            ClassAssociationLinkSingleSemanticViewData sourceViewData) {

            // A query-only view data is never written back, and nothing is saved.
            if (sourceViewData.IsQueryOnly) {
                return;
            }
            targetEntity.Name = sourceViewData.AssociationName;
            // Unlike the read methods, every reference is reassigned from its id with no null
            // check, so each end reflects exactly what the view data holds. Stereotype, owner and
            // the standard flags are not written here, so they keep the values set at creation.
            targetEntity.Parent = EntityService.QueryEntity<IClass>(session, sourceViewData.ParentId);
            targetEntity.FirstClass = EntityService.QueryEntity<IClass>(session, sourceViewData.FirstClassId);
            targetEntity.SecondClass = EntityService.QueryEntity<IClass>(session, sourceViewData.SecondClassId);
            targetEntity.FirstProperty = EntityService.QueryEntity<IClassProperty>(session, sourceViewData.FirstPropertyId);
            targetEntity.SecondProperty = EntityService.QueryEntity<IClassProperty>(session, sourceViewData.SecondPropertyId);
            targetEntity.FirstAttribute = EntityService.QueryEntity<IAttribute>(session, sourceViewData.FirstAttributeId);
            targetEntity.SecondAttribute = EntityService.QueryEntity<IAttribute>(session, sourceViewData.SecondAttributeId);
            targetEntity.FirstCardinality = sourceViewData.FirstCardinality;
            targetEntity.SecondCardinality = sourceViewData.SecondCardinality;
            targetEntity.FirstRoleName = sourceViewData.FirstRoleName;
            targetEntity.SecondRoleName = sourceViewData.SecondRoleName;
            // Persists the entity only after all fields have been assigned.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        ///     Create a new association entity with initial settings.
        /// </summary>
        /// <param name="session">Current Session.</param>
        /// <param name="parentEntity">The parent entity of created entity.</param>
        /// <returns>A new association entity typed IAssociation.</returns>
        protected override IAssociation CreateEntity(RiaSession session, object parentEntity) {
            // Stays null when parentEntity matches none of the branches, and that null is returned
            // to the caller.
            IAssociation result = null;
            // The IClass test runs before the IElement test, so an object that passes both takes
            // this branch and only has Parent set.
            if (parentEntity is IClass) {
                var parentClass = (IClass) parentEntity;
                result = new IAssociation();
                result.Parent = parentClass;
            }
            else if (parentEntity is IElement) {
                // An element parent adopts the association through AddItemToOwnedElements instead
                // of having Parent assigned.
                var parent = (IElement) parentEntity;
                result = new IAssociation();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper is unwrapped and creation is handed back to this method with the inner
                // instance.
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            // A wrapper parent returns whatever the recursive call produced for its inner
            // instance, which can also be null.
            return result;
        }


        /// <summary>
        ///     Create a new association entity with initial settings.
        /// </summary>
        /// <param name="session">Current Session.</param>
        /// <param name="parentEntity">The parent entity of created entity.</param>
        /// <param name="sourceViewData">The source ClassAssociationLinkSingleSemanticViewData.</param>
        /// <returns>A new association entity typed IAssociation.</returns>
        protected override IAssociation CreateEntity(RiaSession session, object parentEntity,
            ClassAssociationLinkSingleSemanticViewData sourceViewData) {
            // This overload creates through the single-argument CreateEntity above, which links
            // the association to its parent. A null result makes the next line throw.
            IAssociation result = CreateEntity(session, parentEntity);
            // The stereotype is looked up by name in the session's project on every creation, the
            // same lookup that CopyFromEntity uses for its default id.
            result.StereoType = session.GetProject().GetStereoTypeByName(session, "Association");
            // Both ends start marked as standard; CopyToEntity never changes these flags.
            result.FirstIsStandard = true;
            result.SecondIsStandard = true;
            return result;
        }
    }
}
