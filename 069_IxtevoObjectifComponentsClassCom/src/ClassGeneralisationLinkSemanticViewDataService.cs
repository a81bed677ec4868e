using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Service class for the generalisation link semantic view data service.
    /// </summary>
    public class ClassGeneralisationLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ClassGeneralisationLinkSemanticViewData, IGeneralisation, IGeneralisationRevision>
    {
        /// <summary>
        /// Copy the entity to view data.
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="resultViewData">The destination view data instance</param>
        /// <param name="parentEntity">The parent entity</param>
        /// <param name="sourceEntity">The source entity instance</param>
        /// <param name="entityType">type of the entity</param>
        /// <param name="depth">of the viewdata (for nested view data services)</param>
        /// <param name="filter">Array of filters</param>
        protected override void CopyFromEntity(RiaSession session, ClassGeneralisationLinkSemanticViewData resultViewData, object parentEntity, IGeneralisation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A brand-new generalisation is offered the project's "Generalization" stereotype by
            // default, so the client shows a preselected stereotype before anything is saved.
            if (sourceEntity == null)
            {
                resultViewData.StereoTypeId = session.GetEntityId(session.GetProject().GetStereoTypeByName(session, "Generalization"));
            }

            // Kept as a separate test from the default above, so the default id is set first and
            // the owner fallback below still runs for the same null entity.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.AccessType = sourceEntity.AccessType;
                resultViewData.Virtual = sourceEntity.Virtual;
                resultViewData.IsImplementsRelationship = sourceEntity.IsImplementsRelationship;
                // When the entity has no stereotype, the view data keeps its default id instead of
                // the "Generalization" default, which is only applied to new entities.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.SuperClass != null)
                {
                    resultViewData.SuperClassId = session.GetEntityId(sourceEntity.SuperClass);
                }

                if (sourceEntity.SubClass != null)
                {
                    resultViewData.SubClassId = session.GetEntityId(sourceEntity.SubClass);
                }

                // The owner id comes from the entity's Owner, which can differ from the parent
                // passed in.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        /// <summary>
        /// Copy the view data to entity.
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="targetEntity">The destination entity instance</param>
        /// <param name="sourceViewData">The source view data instance</param>
        protected override void CopyToEntity(RiaSession session, IGeneralisation targetEntity, ClassGeneralisationLinkSemanticViewData sourceViewData)
        {
            // Query-only view data must never write back, so it returns before any entity field or
            // stereotype is touched.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // Saving without a stereotype falls back to the global "Generalization" stereotype,
            // looked up through a different call than the project one used when reading; the
            // chosen id is also written back into the view data.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("Generalization"));
            }

            // Every field is overwritten, including null class ids, so a missing SubClassId or
            // SuperClassId becomes whatever QueryEntity returns for it.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            targetEntity.AccessType = sourceViewData.AccessType;
            targetEntity.Virtual = sourceViewData.Virtual;
            targetEntity.IsImplementsRelationship = sourceViewData.IsImplementsRelationship;
            targetEntity.SubClass = session.QueryEntity<IClass>(sourceViewData.SubClassId);
            targetEntity.SuperClass = session.QueryEntity<IClass>(sourceViewData.SuperClassId);
            // Saved only after all fields are assigned, so the stored entity is never half updated
            // by this method.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create associated entity.
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="parentEntity">The parent entity (maybe null)</param>
        /// <returns>new generalisation entity</returns>
        protected override IGeneralisation CreateEntity(RiaSession session, object parentEntity)
        {
            IGeneralisation result = null;

            // if parentEntity is a direct IClass it's the subclass
            if (parentEntity is IClass)
            {
                // A class parent becomes the subclass; the generalisation is not added to any
                // owned elements list here.
                IClass parentClass = (IClass)parentEntity;
                result = new IGeneralisation();
                result.SubClass = parentClass;
            }
            else if (parentEntity is IElement)
            {
                // Any other element owns the new generalisation, but no subclass or superclass is
                // set.
                IElement parentElement = (IElement)parentEntity;
                result = new IGeneralisation();
                parentElement.AddItemToOwnedElements(result);
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and passed back to this method, so the branches above
                // are applied to the inner instance.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matches none of the branches.
            return result;
        }

        /// <summary>
        /// Copy the revision to view data.
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="resultViewData">The destination view data instance</param>
        /// <param name="parentEntity">The parent entity</param>
        /// <param name="sourceEntity">The source entity instance</param>
        /// <param name="depth">of the viewdata (for nested view data services)</param>
        /// <param name="filter">Array of filters</param>
        protected override void CopyFromEntityRevision(RiaSession session, ClassGeneralisationLinkSemanticViewData resultViewData, object parentEntity, IGeneralisationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Unlike CopyFromEntity, a null revision gets no default stereotype and no owner from
            // the parent, and no owner is copied at all.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.AccessType = sourceEntity.AccessType;
                resultViewData.Virtual = sourceEntity.Virtual;
                resultViewData.IsImplementsRelationship = sourceEntity.IsImplementsRelationship;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.SuperClass != null)
                {
                    resultViewData.SuperClassId = session.GetEntityId(sourceEntity.SuperClass);
                }

                if (sourceEntity.SubClass != null)
                {
                    resultViewData.SubClassId = session.GetEntityId(sourceEntity.SubClass);
                }
            }
        }
    }
}
