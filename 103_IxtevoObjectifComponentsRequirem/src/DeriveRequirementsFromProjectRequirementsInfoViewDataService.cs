using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Provides a service class to supply the ViewData for the <see cref="Project"/> entity wrapper using the
    /// <see cref="DeriveRequirementsFromProjectRequirementsInfoViewData"/> ViewData.
    /// </summary>
    public class DeriveRequirementsFromProjectRequirementsInfoViewDataService : EntityViewDataServiceBase<DeriveRequirementsFromProjectRequirementsInfoViewData, Project>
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
        protected override void CopyFromEntity(RiaSession session, DeriveRequirementsFromProjectRequirementsInfoViewData resultViewData,
            object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // An existing project copies only its owner's id. When there is no project, the
            // parent's id is used so that a new item can be placed.
            if (sourceEntity != null)
            {
                // A project with no owner leaves OwnerEntityId unset and does not fall back to the
                // parent entity.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Override this method if you need to copy a Pdata object to an entity.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="targetEntity">The entity object.</param>
        /// <param name="sourceViewData">The data object. This is null if a deleted view-data was called with the according ViewData identifier.</param>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, DeriveRequirementsFromProjectRequirementsInfoViewData sourceViewData)
        {
            // The info view data carries nothing to copy back; only the project is saved or
            // updated.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Override this method if you need to create specialized entities.
        /// </summary>
        /// <param name="session">The session to be used by this method.</param>
        /// <param name="parentEntity">The parent entity if any, null otherwise.</param>
        /// <returns>Returns a new entity object.</returns>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project entity = null;

            //ParentEntity is Organization
            if (parentEntity is Organization)
            {
                // ParentEntity is Organization
                Organization parentEntityProject = (Organization)parentEntity;
                // A new project is tied to its parent organization here; an IElement parent takes
                // it into its owned elements instead.
                entity = new Project();
                entity.ParentOrganization = parentEntityProject;
            }
            else if (parentEntity is IElement)
            {
                // ParentEntity is Element
                IElement parentAsElement = (IElement)parentEntity;
                entity = new Project();
                parentAsElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call recurses on the inner instance. A null
                // parent throws at GetType, and any other parent type yields null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
