namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers;
    using Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Produces the <see cref="FormDesignerSettingsViewData"/> based on an <see cref="FormDesignerSettings"/>.
    /// </summary>
    public class FormDesignerSettingsViewDataService : EntityAndRevisionViewDataServiceBase<FormDesignerSettingsViewData, FormDesignerSettings, FormDesignerSettingsRevision>
    {
        #region additional copy methods

        /// <summary>
        /// Create the result view data from an entity.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">The type of the entity being processed.</param>
        /// <param name="depth">The depth for object graph traversal.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntity(RiaSession session, FormDesignerSettingsViewData resultViewData, object parentEntity, FormDesignerSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // When there is no settings entity, only the owner comes from the parent, and
            // ShowTechnicalPropertyNames keeps its default.
            if (sourceEntity != null)
            {
                resultViewData.ShowTechnicalPropertyNames = sourceEntity.ShowTechnicalPropertyNames;
                if (sourceEntity.DatabaseUser != null)
                {
                    // The owner is the database user the settings belong to, not a form.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                }
            }

            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Create the result view data from an entity revision.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="depth">The depth for object graph traversal.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntityRevision(RiaSession session, FormDesignerSettingsViewData resultViewData, object parentEntity, FormDesignerSettingsRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A revision copies only the flag; it never sets OwnerEntityId.
            if (sourceEntity != null)
            {
                resultViewData.ShowTechnicalPropertyNames = sourceEntity.ShowTechnicalPropertyNames;
            }
        }

        /// <summary>
        /// Create the entity from the ViewData.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="targetEntity">The result entity.</param>
        /// <param name="sourceViewData">The view data.</param>
        protected override void CopyToEntity(RiaSession session, FormDesignerSettings targetEntity, FormDesignerSettingsViewData sourceViewData)
        {
            // Only this one flag is written back; the owner link is set when the entity is
            // created, not here.
            targetEntity.ShowTechnicalPropertyNames = sourceViewData.ShowTechnicalPropertyNames;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create the entity from the ParentId.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>The entity.</returns>
        protected override FormDesignerSettings CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when the parent matches none of the cases below, and the caller then
            // receives null.
            FormDesignerSettings settings = null;

            // The order of the checks matters: a DatabaseUser or IElement match wins before the
            // wrapper check.
            if(parentEntity is DatabaseUser)
            {
                DatabaseUser user = (DatabaseUser)parentEntity;
                settings = new FormDesignerSettings(session);
                settings.DatabaseUser = user;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                settings = new FormDesignerSettings(session);
                // Settings for an element are attached through the instance's parent rather than
                // DatabaseUser.
                settings.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the method recurses on the inner instance, so a
                // wrapped user or element is handled the same way.
                settings = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return settings;
        }
        #endregion
    }
}
