/*
 * Maps a Form or one of its revisions into AvailableFormViewData, and maps edited view data back
 * onto a Form. The copy overrides fill the name, the stereotype and context stereotype ids and
 * names, and the hierarchy of the context stereotype; for a live form they also fill the owner id.
 * CopyToEntity writes the name and both stereotypes back and saves the form. CreateEntity builds a
 * new Form and attaches it to a package or element parent. Ids are read with
 * EntityService.GetEntityId, and CopyToEntity looks the stereotypes up again by id through
 * EntityService.QueryEntity in the same session.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

#pragma warning disable SA1649 // File name must match first type name
    public class AvailableFormViewDataService : EntityAndRevisionViewDataServiceBase<AvailableFormViewData, Form, FormRevision>
#pragma warning restore SA1649 // File name must match first type name
    {
        /// <summary>
        /// Each field is set only when its reference is non-null, so a form without a StereoType
        /// leaves StereoTypeId and StereoTypeName as the view data already held them. With no
        /// source form but a parent, OwnerEntityId is the only field filled.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, AvailableFormViewData resultViewData, object parentEntity, Form sourceEntity, System.Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // The hierarchy comes from the context stereotype, not from StereoType, and it has its
            // own guard ahead of the other fields.
            if (sourceEntity != null && sourceEntity.ContextStereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.ContextStereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Shortcoming: Elements should NOT initialize the OwnerEntityId during CopyFromEntity() since
                // the Owner may not be persisted yet (e.g. during CopyFromParentEntity()). This breaks
                // the use case of containment-dependent initializers of querying the owner entity id.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Same mapping as CopyFromEntity but for a stored revision. OwnerEntityId is never set
        /// here, and a null revision leaves the view data untouched even when a parent is given.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, AvailableFormViewData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.ContextStereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.ContextStereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }

        /// <summary>
        /// All three fields are overwritten, so the view data must carry the current stereotype ids
        /// even when they are unchanged. Each stereotype is resolved from its id before the form is
        /// saved or updated.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Form targetEntity, AvailableFormViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A package parent becomes the new form's Package, and an element parent takes the form
        /// into its owned elements. A domain entity wrapper is unwrapped and this method runs again
        /// on the wrapped instance, so each call removes one wrapper layer. Any other non-null
        /// parent type yields null.
        /// </summary>
        protected override Form CreateEntity(RiaSession session, object parentEntity)
        {
            Form result = null;
            if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)parentEntity;
                result = new Form();
                result.Package = parentPackage;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new Form();
                // Here the parent records the form, while in the package branch the form records
                // its parent through Package.
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Type is a wrapped domain entity - delegate to base implementation
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
