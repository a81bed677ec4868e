/*
 * Maps ExplainsLink entities to and from ExplainsLinkSimpleViewData for diagram views, and creates
 * new links under a given owner. CopyFromEntity copies the waypoints, the edge join kind and the
 * stereotype, then works out the owning diagram's id by checking the diagram references in a fixed
 * order. When there is no entity, it takes the owner id from the parent instead. CopyToEntity
 * writes the same fields back and saves the entity through the session. CreateEntity picks how to
 * attach a new link from the parent's runtime type name. If no name matches, it falls back to an
 * IElement parent or unwraps a domain entity wrapper and tries again.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices
{
	/// <summary>
	/// View data service for the ExplainsLink entity.
	/// </summary>
	public class ExplainsLinkSimpleViewDataService : EntityViewDataServiceBase<ExplainsLinkSimpleViewData, ExplainsLink>
	{
		#region Methods
		/// <summary>
		/// Fills the view data either from an existing link or, when sourceEntity is null, only
		/// with the owner id taken from parentEntity. Any field not assigned here keeps whatever
		/// value the view data already held.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ExplainsLinkSimpleViewData resultViewData, object parentEntity, ExplainsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

				// With no stereotype, StereoTypeId and StereoTypeName are not assigned at all, so
				// they are not reset to empty.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// The first non-null diagram reference in this chain decides the owner. For
				// example, a link that refers to both a ClassDiagram and an ActivityDiagram
				// reports the ClassDiagram id. If every reference is null, OwnerEntityId is left
				// untouched.
				if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
				else if (sourceEntity.PackageDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
				}
				else if (sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}
				else if (sourceEntity.InternalBlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
				}
				else if (sourceEntity.ClassDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
				}
				else if (sourceEntity.GoalDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
				}
				else if (sourceEntity.SystemContextDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
				}
				else if (sourceEntity.ActivityDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
				}
				else if (sourceEntity.ProcessStateMachineDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProcessStateMachineDiagram);
				}
				else if (sourceEntity.RequirementsDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
				}
			}
			else if (parentEntity != null)
			{
				// This path serves a link that does not exist yet, so the client still learns
				// which owner it belongs to.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Overwrites the stereotype on every call with whatever QueryEntity returns for
		/// StereoTypeId. The owner reference is not changed here.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ExplainsLink targetEntity, ExplainsLinkSimpleViewData sourceViewData)
		{
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			// Persists only after all three fields are assigned, so the saved state includes the
			// new waypoints, join kind and stereotype together.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Returns null when no branch matches, which includes a null parentEntity.
		/// </summary>
		protected override ExplainsLink CreateEntity(RiaSession session, object parentEntity)
		{
			ExplainsLink entity = null;

			// Compares the exact full type name as a string, so a subclass of one of these diagram
			// types has a different FullName and skips this branch. Every diagram branch does the
			// same work: it wraps the parent as the owner through SetOwnerWrapper.
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				AbstractDomainEntityWrapper owner = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ExplainsLink(session);
				entity.SetOwnerWrapper(owner);
			}
			else if (parentEntity is IElement)
			{
				IElement owner = (IElement)parentEntity;
				entity = new ExplainsLink(session);
				entity.Instance.Parent = owner;
			}
			else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
		#endregion
	}
}
