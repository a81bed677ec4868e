/*
 * Maps review comments, stored as ReviewCommentRship entities and their revisions, to and from
 * ReviewCommentViewData. Reading copies the comment text, the IsNecessary flag, the current state
 * and the reviewer's id and full name, from either the live entity or a revision. Writing takes
 * back only IsNecessary and the reviewer, resolved by id, and saves through the session. New
 * comments are linked to a review, an element or the unwrapped instance of a wrapper, then get an
 * empty name and the global stereotype for ReviewCommentRship.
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
	/// Implementation of the ViewDataService for the ReviewCommentViewData class.
	/// </summary>
	public class ReviewCommentViewDataService : EntityAndRevisionViewDataServiceBase<ReviewCommentViewData, ReviewCommentRship, ReviewCommentRshipRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ReviewCommentViewData resultViewData, object parentEntity, ReviewCommentRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.Reviewer != null)
			{
				// The full name is read through Reviewer.User.DatabaseUser, two levels beyond the
				// reviewer null check above.
				resultViewData.DatabaseUserFullName = sourceEntity.Reviewer.User.DatabaseUser.FullName;
			}
			
			if (sourceEntity != null)
			{
				resultViewData.IsNecessary = sourceEntity.IsNecessary;
				resultViewData.Comment = sourceEntity.Comment;
				
				if (sourceEntity.CurrentState != null)
				{
					resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
					resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
				}
				if (sourceEntity.Reviewer != null)
				{
					resultViewData.ReviewerId = EntityService.GetEntityId(session, sourceEntity.Reviewer);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// With no entity yet, the parent's id serves as owner so a new row can be tied to
				// it.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ReviewCommentRship targetEntity, ReviewCommentViewData sourceViewData)
		{
			targetEntity.IsNecessary = sourceViewData.IsNecessary;
			// ReviewerId is resolved to a ProjectUser. The comment text and state in the view are
			// not copied here, so they stay as stored on the entity.
			targetEntity.Reviewer = EntityService.QueryEntity<ProjectUser>(session, sourceViewData.ReviewerId);
			
			session.SaveOrUpdate(targetEntity);
		}
		
		protected override ReviewCommentRship CreateEntity(RiaSession session, object parentEntity, ReviewCommentViewData sourceViewData)
		{
			var impact = CreateEntity(session, parentEntity);
			impact.Name = string.Empty;
			// Review mirrors ParentReview, which the two-argument overload sets only when the
			// parent is a review.
			impact.Review = impact.ParentReview;
			impact.StereoType = session.GetGlobalStereoTypeByType(typeof(ReviewCommentRship));
			return impact;
		}
		
		/// <summary>
		/// Returns null for a parent that is neither a review, an element nor a wrapper.
		/// </summary>
		protected override ReviewCommentRship CreateEntity(RiaSession session, object parentEntity)
		{
			ReviewCommentRship newEntity = null;
		
			if (parentEntity is Review)
			{
				Review rship = (Review)parentEntity;
				newEntity = new ReviewCommentRship();
				newEntity.ParentReview = rship;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				newEntity = new ReviewCommentRship();
				newEntity.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is passed back into this same method, so nested wrappers
                // are removed one level per call until a review or element is reached.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
			
			return newEntity;
		}

		/// <summary>
		/// Revision counterpart of CopyFromEntity. It sets no owner id, so a null revision leaves
		/// the view data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ReviewCommentViewData resultViewData, object parentEntity, ReviewCommentRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.Reviewer != null)
			{
				resultViewData.DatabaseUserFullName = sourceEntity.Reviewer.User.DatabaseUser.FullName;
			}
			
			if (sourceEntity != null)
			{
				resultViewData.IsNecessary = sourceEntity.IsNecessary;
				resultViewData.Comment = sourceEntity.Comment;
				
				if (sourceEntity.CurrentState != null)
				{
					resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
					resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
				}
				if (sourceEntity.Reviewer != null)
				{
					resultViewData.ReviewerId = EntityService.GetEntityId(session, sourceEntity.Reviewer);
				}
			}
		}
	}
}
