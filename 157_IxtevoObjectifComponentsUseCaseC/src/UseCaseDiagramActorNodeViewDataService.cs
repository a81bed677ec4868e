using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// Provides queries for <see cref="UseCaseDiagramActorNodeViewData"/> as defined in the Service Layer.
	/// </summary>
	public class UseCaseDiagramActorNodeViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseDiagramActorNodeViewData, ActorNode, ActorNodeRevision>
	{
		/// <summary>
		/// This method is used to copy the default (non-foreign entity) properties of an <see cref="ActorNode"/> into the
		/// corresponding <see cref="UseCaseDiagramActorNodeViewData"/>.
		/// </summary>
		/// <param name="session">Session to be used for any operations that require a database context, e.g. lazy loads.</param>
		/// <param name="resultViewData"><see cref="UseCaseDiagramActorNodeViewData"/> to be initialized.</param>
		/// <param name="parentEntity">Entity that owns the "containment relation" to this entity. May be <c>null</c>. Reserved for
		/// internal use.</param>
		/// <param name="sourceEntity"><see cref="ActorNode"/> that resulted from the queries in the Service.</param>
		/// <param name="entityType"><see cref="Type"/> of the entity that is the immediate parent of the containment relation to this
		/// entity. It may represent an entity or revision of any level in the inheritance hierarchy (always >= Entity or Revision).
		/// May be <c>null</c> if the parent's entity type is unknown because the parent has been reached through a non-containment
		/// relation (e.g. m:n relation).</param>
		/// <param name="depth">Recursion depth. When a view data service firstly executes (that is not triggered by a parent service),
		/// level will be 1. When the view data service is triggered by a parent service, level will be the recursion value passed to the
		/// parent.</param>
		/// <param name="filter">List of filters supplied by the client</param>
		protected override void CopyFromEntity(RiaSession session, UseCaseDiagramActorNodeViewData resultViewData, object parentEntity, ActorNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Child services get one level less depth, clamped at zero so a depth of 0 never
			// becomes negative; a depth of 3 passes 2 to the actor.
			int myDepth = Math.Max(0, depth - 1);
			object myParent = parentEntity;

			if (sourceEntity != null)
			{
				// Colour is taken from the node's actor, not from the node itself, so nodes of the
				// same actor show the same colour.
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Actor, session);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are queried only at the top level, depth 1, and handed to the
				// actor query; deeper levels pass null.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.CompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.Actor != null)
				{
					resultViewData.Actor = ViewDataServiceFactory.QueryViewData<ActorNodeActorViewData>(session, sourceEntity.Actor, myDepth, filter, grandChildCounts);
				}
				// A node belongs to either a use case diagram or a system context diagram; the use
				// case diagram wins if both are set.
				if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
				else
				if (sourceEntity.SystemContextDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Actor = ViewDataServiceFactory.InitViewData<ActorNodeActorViewData>(session, myParent, myDepth, filter);
			}
		}

		/// <summary>
		/// This method is used to copy the default (non-foreign entity) properties of an <see cref="UseCaseDiagramActorNodeViewData"/> into the
		/// corresponding <see cref="ActorNode"/>.
		/// </summary>
		/// <param name="session">Session to be used for any operations that require a database context, e.g. lazy loads.</param>
		/// <param name="targetEntity"><see cref="ActorNode"/> to be initialized.</param>
		/// <param name="sourceViewData"><see cref="UseCaseDiagramActorNodeViewData"/> that contains the property values sent from the client.</param>
		protected override void CopyToEntity(RiaSession session, ActorNode targetEntity, UseCaseDiagramActorNodeViewData sourceViewData)
		{
			//Check if entity has been updated by other member since it has been loaded
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Name and stereotype are fixed for every actor node, whatever the client sent.
			targetEntity.Instance.Name = "ActorNode";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("ActorNode");
			// The owner id must resolve to an AbstractDomainEntityWrapper; any other result makes
			// the cast yield null and GetInstance throws.
			targetEntity.Instance.Owner = (EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as AbstractDomainEntityWrapper).GetInstance() as Entities.IElement;
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.CompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// A null actor detaches it; a transient actor is inserted first so its new id can be
			// resolved into an entity.
			if (sourceViewData.Actor == null)
			{
				targetEntity.Actor = null;
			}
			else
			if (sourceViewData.Actor.IsTransient)
			{
				EntityId actorInstanceId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Actor);
				targetEntity.Actor = EntityService.QueryEntity<Entities.IActor>(session, actorInstanceId);
			}
			else
			{
				// The actor reference is swapped only when the client points to a different actor;
				// the actor's own fields are updated in both cases.
				if (targetEntity.Actor == null || sourceViewData.Actor.EntityId != EntityService.GetEntityId(session, targetEntity.Actor))
				{
					targetEntity.Actor = EntityService.QueryEntity<Entities.IActor>(session, sourceViewData.Actor.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Actor);
			}


			// Saving comes last so the node is written with its resolved actor reference.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new <see cref="ActorNode"/> within the specified parent entity.
		/// </summary>
		/// <param name="session">Current session.</param>
		/// <param name="parentEntity">Parent entity that the new entity should be contained in.</param>
		/// <returns>The newly created entity.</returns>
		protected override ActorNode CreateEntity(RiaSession session, object parentEntity)
		{
			ActorNode val = null;
			// Checks run in order: use case diagram, system context diagram, element, then any
			// wrapper.
			if (parentEntity is UseCaseDiagram)
			{
				UseCaseDiagram parent = (UseCaseDiagram)parentEntity;
				val = new ActorNode(session);
				val.UseCaseDiagram = parent;
			}
			else
			{
				// The system context diagram type is matched by full name string, so a renamed
				// type falls through to the later checks.
				if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
				{
					AbstractDomainEntityWrapper mother = ((AbstractDomainEntityWrapper)parentEntity);
					val = new ActorNode(session);
					((AbstractDomainEntityWrapper)(object)val).SetOwnerWrapper(mother);
				}
				else
				{
					if (parentEntity is Entities.IElement)
					{
						Entities.IElement owner = (Entities.IElement)parentEntity;
						val = new ActorNode(session);
						val.Instance.Parent = owner;
					}
					else
					{
						// Wrappers are unwrapped and retried on their instance; a null parent
						// throws here, and an unmatched type returns null.
						if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
						{
							val = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
						}
					}
				}
			}
			return val;
		}

		/// <summary>
		/// Called to obtain the entities of the <see cref="UseCaseDiagramActorNodeViewData"/>s that serve as extension
		/// nodes on the specified view data.
		/// </summary>
		/// <param name="session">Current session.</param>
		/// <param name="parentViewDataType">Type of parent view data that is loading the extending entities.</param>
		/// <param name="extensionPointName">Name of the view data service extension point that needs the entities.</param>
		/// <param name="parentEntity">Parent entity of the view data that is loading the extensions</param>
		/// <param name="filter">List of filters supplied by the client</param>
		/// <returns>A list of entities to be served as extending view data.</returns>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// UseCase diagram actor nodes that add children to the system context diagram view data,
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
			{
				AbstractDomainEntityWrapper entityAsWrapper = ((AbstractDomainEntityWrapper)parentEntity);
				// Only diagram children of type ActorNode are taken, then filtered by the client's
				// filters.
				foreach (ActorNode entity in GetItems(session, entityAsWrapper.GetDiagramChildWrappers<ActorNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(entity, typeof(UseCaseDiagramActorNodeViewData));
				}
			}
			// UseCase diagram actor nodes on system context diagram revision view data,
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")
			{
				AbstractDomainEntityWrapperRevision entityAsWrapper = ((AbstractDomainEntityWrapperRevision)parentEntity);
				foreach (ActorNodeRevision entity in GetItems(session, entityAsWrapper.GetDiagramChildWrappers<ActorNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(entity, typeof(UseCaseDiagramActorNodeViewData));
				}
			}
		}

		/// <summary>
		/// This method is used to copy the default (non-foreign entity) properties of an <see cref="ActorNodeRevision"/> into the
		/// corresponding <see cref="UseCaseDiagramActorNodeViewData"/>.
		/// </summary>
		/// <param name="session">Session to be used for any operations that require a database context, e.g. lazy loads.</param>
		/// <param name="resultViewData"><see cref="UseCaseDiagramActorNodeViewData"/> to be initialized.</param>
		/// <param name="parentEntity">Entity that owns the "containment relation" to this entity. May be <c>null</c>. Reserved for
		/// internal use.</param>
		/// <param name="sourceEntity"><see cref="ActorNodeRevision"/> that resulted from the queries in the Service.</param>
		/// <param name="depth">Recursion depth. When a view data service firstly executes (that is not triggered by a parent service),
		/// level will be 1. When the view data service is triggered by a parent service, level will be the recursion value passed to the
		/// parent.</param>
		/// <param name="filter">List of filters supplied by the client</param>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseDiagramActorNodeViewData resultViewData, object parentEntity, ActorNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Revisions use the same depth rule as live nodes: one less, never below zero.
			int myDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Actor, session);
			}
			// Unlike live nodes, a missing revision sets nothing, and no owner id is copied, since
			// revisions are only read for display.
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// As for live nodes, grandchild counts are gathered only at top-level depth 1.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.CompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.Actor != null)
				{
					resultViewData.Actor = ViewDataServiceFactory.QueryViewData<ActorNodeActorViewData>(session, sourceEntity.Actor, myDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
