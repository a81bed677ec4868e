/*
 * Builds the dialog view data for an actor node, the shape that places an actor on a use-case or
 * system-context diagram, from a node or from a node revision, and saves dialog edits back.
 * Reading copies the node's geometry and embeds the actor's own dialog data one level shallower.
 * For a new node, it also finds the package or pattern that owns the diagram, so the embedded new
 * actor is prepared under it. Saving first checks the entity version, then sets the fixed element
 * fields and geometry, and links, creates or updates the actor.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class ActorNodeDialogDataService : EntityAndRevisionViewDataServiceBase<ActorNodeDialogData, ActorNode, ActorNodeRevision>
	{
		protected override void CopyFromEntity(RiaSession session, ActorNodeDialogData resultViewData, object parentEntity, ActorNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Embedded actor data is queried one level shallower, clamped at zero: depth 3 gives
			// 2, and depth 1 or 0 gives 0.
			var vdDepth = Math.Max(0, depth-1);

			// determine the package under which a new actor is created
			object packageOfDiagram = parentEntity;
			if (parentEntity != null)
			{
				// The parent must be a domain wrapper whose instance is an IElement, or the casts
				// throw. This check runs for existing nodes as well, so a parent whose owner is
				// neither a package nor a pattern throws here too.
				IElement owner = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
				
				// DiagramPackage under diagramPackage or package under Package
				IPackage parentPackage = owner as IPackage;
				if (parentPackage != null)
				{
					packageOfDiagram = parentPackage;
				}
				else
				{
					// DiagramPackage under Component
					Pattern parentComponent = owner as Pattern;
					if (parentComponent != null)
					{
						packageOfDiagram = parentComponent;
					}
					else
					{
						throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
					}
				}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts defaultMetrics = null;
				// Metrics are computed only for a top-level query and are handed to the embedded
				// actor query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					defaultMetrics = GetGrandChildCounts(session, entityId);
				}

				// business attributes
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Actor != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ActorDialogData>(session, sourceEntity.Actor, vdDepth, filter, defaultMetrics);
				}

				// A use-case diagram takes precedence over a system-context diagram; if neither is
				// set, OwnerEntityId keeps its default.
				if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
				else if (sourceEntity.SystemContextDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
				}
			}
			else // new entity
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// The owning package or pattern, not the diagram, is passed as the parent when the
				// new actor's dialog data is initialised.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ActorDialogData>(session, packageOfDiagram, vdDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, ActorNode targetEntity, ActorNodeDialogData sourceViewData)
		{
			// The version check comes before any field is changed, so a conflicting save leaves
			// the node untouched.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// element part
			targetEntity.Instance.Name = String.Empty;
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("ActorNode");
			targetEntity.Instance.Owner = (EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as AbstractDomainEntityWrapper).GetInstance() as IElement;
			
			// business attributes
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.Height = sourceViewData.Height;

			// entweder neuen Actor anlegen oder alten Actor ändern, wenn bei der id was anderes steht
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.Actor = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.Actor = EntityService.QueryEntity<IActor>(session, entityId);
			}
			else
			{
				if (targetEntity.Actor == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.Actor))
				{
					targetEntity.Actor = EntityService.QueryEntity<IActor>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}

			// The node is saved last, after its actor link has been settled.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The system-context diagram is matched by its full type name string rather than by type,
		/// and is attached through SetOwnerWrapper. Wrappers are unwrapped and the method recurses
		/// on the inner instance; any other parent yields null.
		/// </summary>
		protected override ActorNode CreateEntity(RiaSession session, object parentEntity)
		{
			ActorNode entity = null;

			if (parentEntity is UseCaseDiagram)
			{
				UseCaseDiagram useCaseDiagram = (UseCaseDiagram)parentEntity;
				entity = new ActorNode(session) { UseCaseDiagram = useCaseDiagram };
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
			{
				AbstractDomainEntityWrapper systemContextDiagram = (AbstractDomainEntityWrapper)parentEntity;
				entity = new ActorNode(session);
				entity.SetOwnerWrapper(systemContextDiagram);
			}
			else if (parentEntity is IElement)
			{
				IElement owner = (IElement)parentEntity;
				entity = new ActorNode(session);
				entity.Instance.Parent = owner;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}

		/// <summary>
		/// Unlike CopyFromEntity, the revision path does not resolve the diagram's package and sets
		/// no owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ActorNodeDialogData resultViewData, object parentEntity, ActorNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			var vdDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				GrandChildCounts defaultMetrics = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					defaultMetrics = GetGrandChildCounts(session, entityId);
				}

				// business attributes
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Actor != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ActorDialogData>(session, sourceEntity.Actor, vdDepth, filter, defaultMetrics);
				}
			}
		}
	}
}
