/*
 * Converts between MultiReviewAttachmentRship entities and flat MultiReviewAttachmentViewData
 * rows. CopyFromEntity flattens the attached file product, with its check-out user, stereotype and
 * current state, into ID, name and icon fields. CopyToEntity only rebinds the file product by ID
 * and saves. New attachments are built in two stages: the parent-only CreateEntity picks the
 * parent link from the parent's type, then the view-data overload sets the default name, the
 * review link and the global stereotype.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    public class MultiReviewAttachmentViewDataService : EntityViewDataServiceBase<MultiReviewAttachmentViewData, MultiReviewAttachmentRship>
    {
        protected override void CopyFromEntity(RiaSession session, MultiReviewAttachmentViewData resultViewData, object parentEntity, MultiReviewAttachmentRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Each nested reference is checked on its own, so a missing check-out user,
                // stereotype or state leaves only its own fields unset while the rest are still
                // copied.
                if (sourceEntity.FileProduct != null)
                {
                    resultViewData.FileProductFileExtension = sourceEntity.FileProduct.FileExtension;
                    resultViewData.FileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);

                    if (sourceEntity.FileProduct.CheckOutUser != null)
                    {
                        resultViewData.CheckOutUserFullName = sourceEntity.FileProduct.CheckOutUser.FullName;
                        resultViewData.CheckOutUserId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CheckOutUser);
                    }

                    resultViewData.FileProductName = sourceEntity.FileProduct.Name;

                    if (sourceEntity.FileProduct.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.FileProduct.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.FileProduct.StereoType.Name;
                    }

                    if (sourceEntity.FileProduct.CurrentState != null)
                    {
                        resultViewData.CurrentStateIcon = sourceEntity.FileProduct.CurrentState.Icon;
                        resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CurrentState);
                        resultViewData.CurrentStateName = sourceEntity.FileProduct.CurrentState.Name;
                    }
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // No attachment exists yet, so the owner ID is taken from the parent the new row
                // would belong to.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, MultiReviewAttachmentRship targetEntity, MultiReviewAttachmentViewData sourceViewData)
        {
            // The file product is looked up by FileProductId in the same session; no other view
            // field is written back before the entity is saved or updated.
            targetEntity.FileProduct = EntityService.QueryEntity<FileProduct>(session, sourceViewData.FileProductId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override MultiReviewAttachmentRship CreateEntity(RiaSession session, object parentEntity, MultiReviewAttachmentViewData sourceViewData)
        {
            // Relies on the parent-only overload, which returns null for a parent it does not
            // recognise; the Name assignment would then throw NullReferenceException.
            MultiReviewAttachmentRship returnValue = this.CreateEntity(session, parentEntity);

            returnValue.Name = string.Empty;
            // Mirrors ParentMultiReview into MultiReview, so an attachment created under a
            // MultiReview refers to that review through both properties.
            returnValue.MultiReview = returnValue.ParentMultiReview;

            // Every new attachment gets the global stereotype registered for the
            // MultiReviewAttachmentRship type in this session.
            returnValue.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(MultiReviewAttachmentRship));

            return returnValue;
        }

        protected override MultiReviewAttachmentRship CreateEntity(RiaSession session, object parentEntity)
        {
            MultiReviewAttachmentRship multiReviewAttachmentRship = null;

            // MultiReview is tested first, so a review parent takes the ParentMultiReview link
            // even if it also matches a later test.
            if (parentEntity is MultiReview parentMultiReview)
            {
                multiReviewAttachmentRship = new MultiReviewAttachmentRship() { ParentMultiReview = parentMultiReview };
            }
            else if (parentEntity is IElement element)
            {
                multiReviewAttachmentRship = new MultiReviewAttachmentRship() { Parent = element };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the method recurses on the inner
                // object. A null parentEntity reaches this GetType call and throws
                // NullReferenceException, and any other type yields null.
                multiReviewAttachmentRship = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return multiReviewAttachmentRship;
        }
    }
}
