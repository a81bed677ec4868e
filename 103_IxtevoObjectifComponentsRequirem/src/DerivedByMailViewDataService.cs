/*
 * Maps mail-derived requirement relationships (MailDerivedReqRshp) and their revisions to
 * DerivedByMailViewData and back. Reading copies the linked mail's sender, id, receive time and
 * subject, plus the requirement id and the owner id. Writing resolves the requirement by id, then
 * clears, replaces or edits the linked mail, depending on how the incoming mail id compares with
 * the current one. Creation attaches a new relationship to a requirement, to an element, or to the
 * instance behind a domain wrapper.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class DerivedByMailViewDataService
			: EntityAndRevisionViewDataServiceBase<
							DerivedByMailViewData, 
							MailDerivedReqRshp,
							RequirementEntityWrapperRevisions.MailDerivedReqRshpRevision>
	{
		/// <summary>
		/// When sourceEntity is null but parentEntity is given, only OwnerEntityId is set, taken
		/// from the parent; with both null the view data is left untouched.
		/// </summary>
		protected override void CopyFromEntity(
						RiaSession session,
						DerivedByMailViewData resultViewData,
						object parentEntity,
						MailDerivedReqRshp sourceEntity,
						System.Type entityType,
						int depth,
						IEnumerable<Filter> filter)
		{
			// The stereotype hierarchy comes from the mail's stereotype, not from the
			// relationship's own, and is filled only when a mail is linked.
			if (sourceEntity != null && null != sourceEntity.Mail)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Mail.StereoType.GetStereoTypeHierarchy(session);
			}

			if (null != sourceEntity)
			{
				if (null != sourceEntity.Mail)
				{
					resultViewData.MailFrom = sourceEntity.Mail.From;
                    resultViewData.MailId = session.GetEntityId(sourceEntity.Mail);
                    resultViewData.MailReceiveDateTime = sourceEntity.Mail.ReceiveDateTime;
					resultViewData.MailSubject = sourceEntity.Mail.Subject;
				}

                if (null != sourceEntity.Requirement)
                {
                    resultViewData.RequirementId = session.GetEntityId(sourceEntity.Requirement);
                }

                if (null != sourceEntity.ParentRequirement)
                {
                    // OwnerEntityId comes from ParentRequirement, which CreateEntity sets for a
                    // relationship made under a requirement, while Requirement feeds
                    // RequirementId.
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentRequirement);
                }

			}
			else if (null != parentEntity)
			{
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}
		}

		/// <summary>
		/// Unlike CopyFromEntity, this sets neither StereoTypeHierarchy nor OwnerEntityId, and a
		/// null revision leaves the view data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(
						RiaSession session,
						DerivedByMailViewData resultViewData,
						object parentEntity,
						RequirementEntityWrapperRevisions.MailDerivedReqRshpRevision sourceEntity,
						int depth,
						IEnumerable<Filter> filter)
		{
			if (null != sourceEntity)
			{
				if (null != sourceEntity.Mail)
				{
					resultViewData.MailFrom = sourceEntity.Mail.From;
					resultViewData.MailId = session.GetEntityId(sourceEntity.Mail);
					resultViewData.MailReceiveDateTime = sourceEntity.Mail.ReceiveDateTime;
					resultViewData.MailSubject = sourceEntity.Mail.Subject;
				}

				if (null != sourceEntity.Requirement)
				{
					resultViewData.RequirementId = session.GetEntityId(sourceEntity.Requirement);
				}
			}
		}

		protected override void CopyToEntity(
						RiaSession session,
						MailDerivedReqRshp targetEntity,
						DerivedByMailViewData sourceViewData)
		{
			// A null Name becomes an empty string before saving; an existing name is kept as is.
			if (targetEntity.Name == null)
			{
				targetEntity.Name = string.Empty;
			}

			// RequirementId is passed to QueryEntity on every write, whatever its value, so the
			// link always follows the view data.
			targetEntity.Requirement = session.QueryEntity<Requirement>(sourceViewData.RequirementId);
			// Cases: a null MailId unlinks the mail; a MailId for another entity, compared
			// ignoring version, loads and links that mail; the same entity that also compares
			// equal with == gets its sender, receive time and subject overwritten and saved; the
			// same entity failing == raises the version conflict below.
			EntityId oldMailId = (null == targetEntity.Mail ? null
								: session.GetEntityId(targetEntity.Mail));
			if (null == sourceViewData.MailId)
			{
				targetEntity.Mail = null;
			}
			else if (!sourceViewData.MailId.EqualsIgnoreVersion(oldMailId))
			{
				targetEntity.Mail = session.QueryEntity<Entities.Mail>(sourceViewData.MailId);
			}
			else if (oldMailId == sourceViewData.MailId)
			{
				targetEntity.Mail.From = sourceViewData.MailFrom;
				targetEntity.Mail.ReceiveDateTime = sourceViewData.MailReceiveDateTime;
				targetEntity.Mail.Subject = sourceViewData.MailSubject;

				session.SaveOrUpdate(targetEntity.Mail);
			}
			else
			{
				// throw optimistic lock exception
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// The relationship is saved only after the mail branch, so a thrown conflict leaves it
			// unsaved by this method.
			session.SaveOrUpdate(targetEntity);
		}

		protected override MailDerivedReqRshp CreateEntity(RiaSession session, object parentEntity, DerivedByMailViewData sourceViewData)
		{
			MailDerivedReqRshp newEntity = CreateEntity(session, parentEntity);
			newEntity.Name = string.Empty;
			newEntity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session,
							typeof(MailDerivedReqRshp));

			// Writes the parent's id back into the incoming view data when no requirement is
			// named, so CopyToEntity, which resolves RequirementId, links the new relationship to
			// its parent requirement.
			if ((sourceViewData.RequirementId == null) && (parentEntity is Requirement))
			{
				sourceViewData.RequirementId = session.GetEntityId(parentEntity);
			}

			return newEntity;
		}

		/// <summary>
		/// A Requirement parent becomes ParentRequirement, an IElement parent becomes the
		/// instance's Parent, and a domain wrapper is unwrapped with GetInstance and the method
		/// recurses on it; any other non-null parent yields null.
		/// </summary>
		protected override MailDerivedReqRshp CreateEntity(RiaSession session, object parentEntity)
		{
			MailDerivedReqRshp newEntity = null;
			if(parentEntity is Requirement)
			{
				var parentRequirement = (Requirement)parentEntity;
				newEntity = new MailDerivedReqRshp(session);
				newEntity.ParentRequirement = parentRequirement;
			}
			else if(parentEntity is Entities.IElement)
			{
				Entities.IElement parentElement = (Entities.IElement) parentEntity;
				newEntity = new MailDerivedReqRshp(session);
				newEntity.Instance.Parent = parentElement;
			}
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			return newEntity;
		}
	}
}
