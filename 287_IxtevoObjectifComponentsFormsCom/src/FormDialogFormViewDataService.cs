/*
 * Maps a Form or its revision to FormDialogFormViewData, which carries the form's layout and its
 * context stereotype id, and, for a live form, its owner id. Editing writes back only the context
 * stereotype, and then the form is saved. CreateEntity places a new form under a package or
 * element parent, and it unwraps domain entity wrappers before doing so.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;

    using FormsViewDatas;

#pragma warning disable SA1649 // File name must match first type name
    public class FormDialogFormViewDataService : EntityAndRevisionViewDataServiceBase<FormDialogFormViewData, Form, FormRevision>
#pragma warning restore SA1649 // File name must match first type name
    {
        /// <summary>
        /// Copies the layout and, when present, the context stereotype id and the owner id. With no
        /// source form but a parent, only OwnerEntityId is set from that parent.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormDialogFormViewData resultViewData, object parentEntity, Form sourceEntity, System.Type entityType, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.FormLayout = sourceEntity.FormLayout;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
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
        /// Revision variant: it fills only the layout and the context stereotype id. No owner id is
        /// set, and a null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormDialogFormViewData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.FormLayout = sourceEntity.FormLayout;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                }
            }
        }

        /// <summary>
        /// FormLayout in the view data is not written back here; only the context stereotype is.
        /// The stereotype is looked up again by its id, and then the form is saved or updated in
        /// the session.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Form targetEntity, FormDialogFormViewData sourceViewData)
        {
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A package parent is set as the form's Package, and an element parent adds the form to
        /// its owned elements. A wrapper is unwrapped and this method is called again on the
        /// wrapped instance. Other non-null parent types produce null.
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
