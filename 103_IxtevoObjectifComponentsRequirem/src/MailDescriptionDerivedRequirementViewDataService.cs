/*
 * Maps a mail-derived requirement relationship to MailDescriptionDerivedRequirementViewData, which
 * nests a MailDescriptionRequirementViewData for the linked requirement. Reading asks the session
 * for that nested view data one level shallower. Writing inserts, re-links or updates the nested
 * requirement before saving the relationship. LoadExtendingEntities supplies these relationships
 * as extra children of a mail's description view.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class MailDescriptionDerivedRequirementViewDataService
			: EntityViewDataServiceBase<
							MailDescriptionDerivedRequirementViewData, MailDerivedReqRshp>
	{
		protected override void CopyFromEntity(
						RiaSession session,
						MailDescriptionDerivedRequirementViewData resultViewData,
						object parentEntity,
						MailDerivedReqRshp sourceEntity,
						System.Type entityType,
						int depth,
						IEnumerable<Filter> filter)
		{
			// nextDepth never drops below zero: depth 3 gives 2, while depth 1 and depth 0 both
			// give 0.
			int nextDepth = Math.Max(0, depth - 1);
			object grandParentEntity = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts counts = null;
				// Grand-child counts are fetched only at depth 1, where the nested requirement is
				// built at depth 0; at any other depth counts stays null.
				if (depth == 1)
				{
					EntityId entityId = session.GetEntityId(sourceEntity);
					counts = GetGrandChildCounts(session, entityId);
				}
				if (null != sourceEntity.Requirement)
				{
					resultViewData.Requirement = session.QueryViewData<
											MailDescriptionRequirementViewData>
									(sourceEntity.Requirement, nextDepth, filter, counts);
				}
				if (null != sourceEntity.ParentRequirement)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentRequirement);
				}
			}
			else
			{
				if (null != parentEntity)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}
				// Without a relationship, the nested Requirement is still created through
				// InitViewData, with the original parent entity as its parent, rather than being
				// left null.
				resultViewData.Requirement = session.InitViewData<
									MailDescriptionRequirementViewData>(grandParentEntity, nextDepth, filter);
			}
		}

		protected override void CopyToEntity(
						RiaSession session,
						MailDerivedReqRshp targetEntity,
						MailDescriptionDerivedRequirementViewData sourceViewData)
		{
			// A transient nested requirement is inserted first, and the relationship then points
			// at the stored entity through the returned id; a persisted one is re-linked only when
			// its EntityId differs from the current target, and its fields are pushed through
			// UpdateViewData either way.
			if(null == sourceViewData.Requirement)
			{
				targetEntity.Requirement = null;
			}
			else if (sourceViewData.Requirement.IsTransient)
			{
				EntityId requirementId = session.InsertViewData(sourceViewData.Requirement);
				targetEntity.Requirement = session.QueryEntity<Requirement>(requirementId);
			}
			else
			{
				if ((null == targetEntity.Requirement) ||
					(sourceViewData.Requirement.EntityId != session.GetEntityId(targetEntity.Requirement)))
				{
					targetEntity.Requirement = session.QueryEntity<Requirement>(sourceViewData.Requirement.EntityId);
				}

				session.UpdateViewData(sourceViewData.Requirement);
			}

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A Requirement parent becomes ParentRequirement, an IElement parent becomes the
		/// instance's Parent, and a wrapper is unwrapped and retried; other non-null parents give
		/// null.
		/// </summary>
		protected override MailDerivedReqRshp CreateEntity(RiaSession session, object parentEntity)
		{
			MailDerivedReqRshp newEntity = null;
			if(parentEntity is Requirement)
			{
				var parentRequirement = (Requirement) parentEntity;
				newEntity = new MailDerivedReqRshp(session);
				newEntity.ParentRequirement = parentRequirement;
			}
			else if(parentEntity is IElement)
			{
				var parentElement = (IElement) parentEntity;
				newEntity = new MailDerivedReqRshp(session);
				newEntity.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			return newEntity;
		}

		
		/* PassThru extension for property MailDescriptionViewData.AdditionalChildren. */
		public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// Runs lazily as an iterator, so nothing is queried until the result is enumerated. It
			// yields only for the mail description view's AdditionalChildren point with a Mail
			// parent, pairing each relationship returned by GetItems with the view data type used
			// to show it; any other combination gives an empty sequence.
			if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MailDescriptionViewData") 
							&& (extensionPointName == "AdditionalChildren") 
							&& (parentEntity is Entities.Mail))
			{
				foreach (object item in GetItems(session, (((Entities.Mail)parentEntity).GetMailDerivedReqRshps(session)), "MailDerivedReqRshps", filter))
				{
					yield return new KeyValuePair<object, System.Type>(item, typeof(MailDescriptionDerivedRequirementViewData));
				}
			}
		}
	}
}
