/*
 * Maps review attachments between their stored entity and revision forms and the
 * ReviewAttachmentViewData sent to clients, as overrides of the base view data service. Reading
 * flattens the attached file product's extension, name, checkout user, stereotype and current
 * state into id and display fields, from either the live entity or a revision. Writing resolves
 * only the file product from its id and saves the entity through the session. New attachments are
 * built from their parent, which may be a review, an element or a wrapper around either, and then
 * get an empty name and the global stereotype for ReviewAttachment.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{	
	/// <summary>
	/// Implementation of the ViewDataService for the ReviewAttachmentViewData class.
	/// </summary>
	public class ReviewAttachmentViewDataService : EntityAndRevisionViewDataServiceBase<ReviewAttachmentViewData, ReviewAttachment, ReviewAttachmentRevision>
	{
		/// <summary>
		/// Fills the view data from a live attachment, checking each nested reference for null;
		/// fields whose reference is missing are left as they were. When there is no attachment
		/// yet, the owner id is taken from the parent instead, so a blank row still knows which
		/// entity it belongs to.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ReviewAttachmentViewData resultViewData, object parentEntity, ReviewAttachment sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{	
				if (sourceEntity.FileProduct != null)
				{
					resultViewData.FileProductFileExtension = sourceEntity.FileProduct.FileExtension;
					resultViewData.FileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
					if(sourceEntity.FileProduct.CheckOutUser != null)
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
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ReviewAttachment targetEntity, ReviewAttachmentViewData sourceViewData)
		{
			// FileProductId is the only view field written back; the file name, extension,
			// checkout user and state shown in the view are derived from the file product again on
			// the next read.
			targetEntity.FileProduct = EntityService.QueryEntity<FileProduct>(session, sourceViewData.FileProductId);
			
			// The entity is persisted here, whether it is new from CreateEntity or an existing
			// one.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Builds the attachment through the two-argument overload, then fills the fields that
		/// overload leaves unset. Review is copied from ParentReview, so for a review parent both
		/// refer to the same review.
		/// </summary>
		protected override ReviewAttachment CreateEntity(RiaSession session, object parentEntity, ReviewAttachmentViewData sourceViewData)
		{		
			var attachment = CreateEntity(session, parentEntity);
			attachment.Name = string.Empty;
			attachment.Review = attachment.ParentReview;
			
			attachment.StereoType = session.GetGlobalStereoTypeByType(typeof(ReviewAttachment));
			return attachment;
		}
		
		/// <summary>
		/// Chooses the link by parent type, tested in order: a review is set as ParentReview, an
		/// element as Parent, and a wrapper is unwrapped and tried again. A parent of any other
		/// type yields null.
		/// </summary>
		protected override ReviewAttachment CreateEntity(RiaSession session, object parentEntity)
		{
			ReviewAttachment newEntity = null;
		
			if (parentEntity is Review)
			{
				Review rship = (Review)parentEntity;
				newEntity = new ReviewAttachment();
				newEntity.ParentReview = rship;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				newEntity = new ReviewAttachment();
				newEntity.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Hands the wrapped instance back to this override.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
			
			return newEntity;
		}
		
		/// <summary>
		/// Same file product flattening as CopyFromEntity, but read from a stored revision. Nothing
		/// is set unless both the revision and its file product exist, and no owner id is set here.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ReviewAttachmentViewData resultViewData, object parentEntity, ReviewAttachmentRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.FileProduct != null)
			{	
				resultViewData.FileProductFileExtension = sourceEntity.FileProduct.FileExtension;
				resultViewData.FileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
				if(sourceEntity.FileProduct.CheckOutUser != null)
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
		}
	}
}
