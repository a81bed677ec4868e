using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Collections;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Provides a service class to supply the ViewData for the <see cref="Requirement"/> entity wrapper using the
    /// <see cref="AiAssistantItemRequirementViewData"/> ViewData.
    /// </summary>
    public class AiAssistantItemRequirementViewDataService : EntityViewDataServiceBase<AiAssistantItemRequirementViewData, Requirement>
    {
        /// <summary>
        /// Override this method if you need to copy an entity to a Pdata object.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="resultViewData">The data object.</param>
        /// <param name="parentEntity">The parent entity if any, null otherwise.</param>
        /// <param name="sourceEntity">The entity object.</param>
        /// <param name="entityType">The entity type (used by EntityAndViewDataServiceBase).</param>
        /// <param name="depth">The recursion depth (used by recursive copy process). The used parameter notifies an
        /// implementation of a copy method - such as this one - how much child objects have to be prefetched/cloned.
        /// A parameter value of zero means prefetch/clone as much as possible, a parameter value larger than zero means
        /// prefetch/clone just so much child objects that the parameter is decreased to 0. If a copy method uses the
        /// <see cref="ViewDataServiceFactory.QueryViewData"/> method with decreased values the sub-copy can use the depth parameter
        /// to decide what to do.</param>
        /// <param name="filter">Optional filter instructions if a method filters the entities to be cloned.</param>
        protected override void CopyFromEntity(RiaSession session, AiAssistantItemRequirementViewData resultViewData,
            object parentEntity, Requirement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The super stereotype name is set even when there is no requirement, so new items
            // also carry it.
            resultViewData.SuperStereoTypeName = "Requirement";

            if (sourceEntity != null)
            {
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Content = sourceEntity.Content;
                // The name and AI assistant id are stored on the Instance, while the other text
                // fields are stored on the wrapper.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.GeneratedAiAssistantId = sourceEntity.Instance.GeneratedAiAssistantId;
                resultViewData.OtherAcceptanceCriteria = sourceEntity.OtherAcceptanceCriteria;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // OwnedPackage
                if (sourceEntity.Package != null)
                {
                    // A package owner takes precedence over a pattern parent; with neither set,
                    // OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                // With no requirement, the parent's id becomes the owner so that a new item can be
                // placed.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        /// <summary>
        /// Override this method if you need to copy a Pdata object to an entity.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="targetEntity">The entity object.</param>
        /// <param name="sourceViewData">The data object. This is null if a deleted view-data was called with the according ViewData identifier.</param>
        protected override void CopyToEntity(RiaSession session, Requirement targetEntity, AiAssistantItemRequirementViewData sourceViewData)
        {
            // The five fields copied back mirror those read in CopyFromEntity; the stereotype and
            // owner are never written from the view data.
            targetEntity.Identifier = sourceViewData.Identifier;
            targetEntity.Content = sourceViewData.Content;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.GeneratedAiAssistantId = sourceViewData.GeneratedAiAssistantId;
            targetEntity.OtherAcceptanceCriteria = sourceViewData.OtherAcceptanceCriteria;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Override this method if you need to create specialized entities.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="parentEntity">The parent entity if any, null otherwise.</param>
        /// <returns>Returns a new entity object.</returns>
        protected override Requirement CreateEntity(RiaSession session, object parentEntity)
        {
            Requirement entity = null;

            //ParentEntity is Package
            if (parentEntity is IPackage)
            {
                // ParentEntity is Package
                IPackage parentEntityPackage = (IPackage)parentEntity;
                // Each branch creates a requirement in the session and links it to its parent:
                // through Package, through ParentAsPattern, or as the Instance's Parent.
                entity = new Requirement(session);
                entity.Package = parentEntityPackage;
            }
            //ParentEntity is Pattern
            else if (parentEntity is Pattern)
            {
                // ParentEntity is Pattern
                Pattern parentEntityPattern = (Pattern)parentEntity;
                entity = new Requirement(session);
                entity.ParentAsPattern = parentEntityPattern;
            }
            else if (parentEntity is IElement)
            {
                // ParentEntity is Element
                IElement parentAsElement = (IElement)parentEntity;
                entity = new Requirement(session);
                entity.Instance.Parent = parentAsElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call recurses on the inner instance. A null
                // parent throws at GetType, and any other parent type returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
