/*
 * Maps a Requirement to and from the compact MailDescriptionRequirementViewData nested under
 * mail-derived relationships. Reading copies the identifier, name, stereotype, current state and
 * an owner id. Writing stores the identifier, name and stereotype, then clears, replaces or
 * updates the icon of the current state, throwing on a version conflict. Creation places a new
 * requirement under a package, a pattern, an element or a wrapped instance.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class MailDescriptionRequirementViewDataService
			: EntityViewDataServiceBase<
							MailDescriptionRequirementViewData, Requirement>
	{
		protected override void CopyFromEntity(
						RiaSession session,
						MailDescriptionRequirementViewData resultViewData,
						object parentEntity,
						Requirement sourceEntity,
						System.Type entityType,
						int depth,
						IEnumerable<Filter> filter)
		{

			if (null != sourceEntity)
			{
				// The hierarchy uses sourceEntity.StereoType, while StereoTypeId and
				// StereoTypeName below come from Instance.StereoType.
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}

			if (null != sourceEntity)
			{
				resultViewData.Identifier = sourceEntity.Identifier;
				resultViewData.RequirementName = sourceEntity.Instance.Name;
				if (null != sourceEntity.Instance.StereoType)
				{
					resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (null != sourceEntity.Instance.CurrentState)
				{
					resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
					resultViewData.CurrentStateId = session.GetEntityId(sourceEntity.Instance.CurrentState);
					resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
				}

				// Package takes precedence over ParentAsPattern; with neither set, OwnerEntityId
				// stays unchanged.
				if (null != sourceEntity.Package)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package);
				}
				else if (null != sourceEntity.ParentAsPattern)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsPattern);
				}
			}
			else if (null != parentEntity)
			{
				// Without a requirement, only the owner id, taken from the parent, is set.
				resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
			}
		}

		protected override void CopyToEntity(
						RiaSession session,
						Requirement targetEntity,
						MailDescriptionRequirementViewData sourceViewData)
		{
			targetEntity.Identifier = sourceViewData.Identifier;
			targetEntity.Instance.Name = sourceViewData.RequirementName;
			// StereoTypeId is passed to QueryEntity on every write, whatever its value.
			targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
			// Current-state cases: a null id clears the state; an id for a different state,
			// ignoring version, loads that state; the same state comparing equal with == keeps it
			// and saves only the view's icon onto it, so the state name is never written back; the
			// same state failing == throws the version conflict.
			EntityId currentStateId = (null == targetEntity.Instance.CurrentState ? null
									: session.GetEntityId(targetEntity.Instance.CurrentState));
			if (null == sourceViewData.CurrentStateId)
			{
				targetEntity.Instance.CurrentState = null;
			}
			else if (!sourceViewData.CurrentStateId.EqualsIgnoreVersion(currentStateId))
			{
				targetEntity.Instance.CurrentState = session.QueryEntity<IState>(sourceViewData.CurrentStateId);
			}
			else if (currentStateId == sourceViewData.CurrentStateId)
			{
				targetEntity.Instance.CurrentState.Icon = sourceViewData.CurrentStateIcon;

				session.SaveOrUpdate(targetEntity.Instance.CurrentState);
			}
			else
			{
				// throw optimistic lock exception
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override Requirement CreateEntity(RiaSession session, object parentEntity)
		{
			Requirement newEntity = null;
			// Checks run in the order IPackage, Pattern, IElement, wrapper, so an object matching
			// several is attached by the first match; a wrapper is unwrapped and retried, and any
			// other non-null parent returns null.
			if (parentEntity is IPackage)
			{
				var parentPackage = (IPackage) parentEntity;
				newEntity = new Requirement(session);
				newEntity.Package = parentPackage;
			}
			else if (parentEntity is Pattern)
			{
				var parentPattern = (Pattern)parentEntity;
				newEntity = new Requirement(session);
				newEntity.ParentAsPattern = parentPattern;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement) parentEntity;
				newEntity = new Requirement(session);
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
