/*
 * Translates RepresentsLink diagram edges, and their revisions, to and from
 * RepresentsLinkViewData. Reading copies edge geometry, label placement, endpoint node ids and
 * stereotype, then builds nested view data for the linked RepresentsRship and for the edge label
 * through ViewDataServiceFactory. For a link not yet created, reading supplies a default
 * stereotype, the parent as owner and initialised child views instead. Writing checks the version,
 * copies the same fields back, resolves endpoints as an ActorNode source and a PersonaNode target,
 * and then inserts, relinks or updates the nested relationship before saving.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class RepresentsLinkViewDataService :
		EntityAndRevisionViewDataServiceBase<RepresentsLinkViewData, RepresentsLink,
			RepresentsLinkRevision>
	{
		protected override void CopyFromEntity(RiaSession session,
			RepresentsLinkViewData resultViewData, object parentEntity, RepresentsLink sourceEntity, Type entityType,
			int depth, IEnumerable<Filter> filter)
		{

			// Nested relationship view data is read one level shallower, never below zero: depth 3
			// gives 2, while depth 1 or 0 gives 0.
			var childDepth = Math.Max(0, depth - 1);
			var myParent = parentEntity;
			if (sourceEntity == null)
			{
				// A link not yet created is given the id of the global stereotype looked up by the
				// name RepresentsLink.
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("RepresentsLink"));
			}

			if (sourceEntity != null)
			{
				GrandChildCounts counts = null;
				// Grandchild counts are fetched only when reading at depth 1 and are then passed
				// into the nested query; at any other depth, null is passed.
				if (depth == 1)
				{
					var parentViewDataId = EntityService.GetEntityId(session, sourceEntity);
					counts = GetGrandChildCounts(session, parentViewDataId);
				}

				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				
				if (sourceEntity.SourceNode != null)
				{
					resultViewData.SourceNodeId =
						EntityService.GetEntityId(session, sourceEntity.SourceNode);
				}
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TargetNode != null)
				{
					resultViewData.TargetNodeId =
						EntityService.GetEntityId(session, sourceEntity.TargetNode);
				}

				// Without a linked relationship, RepresentsRship is left unset rather than
				// initialised.
				if (sourceEntity.RepresentsRship != null)
					resultViewData.RepresentsRship =
						ViewDataServiceFactory.QueryViewData<RepresentsLinkRepresentsRshipViewData>(
							session,
							sourceEntity.RepresentsRship, childDepth, filter, counts);

				// The edge label view is read from the underlying instance at the same depth, not
				// at childDepth.
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(
					session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.UseCaseDiagram != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
            }
			else
			{
				// Without a source entity the view is a template for a new link: the owner comes
				// from the parent, and both child views are initialised rather than queried.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.RepresentsRship =
					ViewDataServiceFactory.InitViewData<RepresentsLinkRepresentsRshipViewData>(session, myParent,
						childDepth, filter);
				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session,
					parentEntity, entityType, depth, filter);

			}
		}

		protected override void CopyToEntity(RiaSession session, RepresentsLink targetEntity,
			RepresentsLinkViewData sourceViewData)
		{
			// A version mismatch aborts the save before any field is changed, including the
			// stereotype default applied below.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

			// A missing stereotype id is replaced by the id of the global RepresentsLink
			// stereotype before it is resolved below.
			if (sourceViewData.StereoTypeId == null)
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("RepresentsLink"));

			targetEntity.Name = "";
			targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
			targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
			targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
			targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
			// Endpoints are resolved by id with fixed types: the target as a PersonaNode and the
			// source as an ActorNode.
			targetEntity.TargetNode = EntityService
				.QueryEntity<PersonaNode>(session, sourceViewData.TargetNodeId);
			targetEntity.SourceNode = EntityService
				.QueryEntity<ActorNode>(session,
					sourceViewData.SourceNodeId);
			targetEntity.Instance.StereoType
				= EntityService.QueryEntity<Entities.IStereoType>(session, sourceViewData.StereoTypeId);

			// There are three cases for the nested relationship. Null clears the link. Transient
			// view data is inserted first, and the entity is loaded back by the returned id.
			// Existing view data is relinked only when its id differs from the current one, and is
			// then updated in place.
			if (sourceViewData.RepresentsRship == null)
			{
				targetEntity.RepresentsRship = null;
			}
			else if (sourceViewData.RepresentsRship.IsTransient)
			{
				var newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.RepresentsRship);
				targetEntity.RepresentsRship =
					EntityService.QueryEntity<RepresentsRship>(session, newId);
			}
			else
			{
				if (targetEntity.RepresentsRship == null ||
				    sourceViewData.RepresentsRship.EntityId != EntityService.GetEntityId(session, targetEntity.RepresentsRship))
				{
					targetEntity.RepresentsRship =
						EntityService.QueryEntity<RepresentsRship>(session,
							sourceViewData.RepresentsRship.EntityId);
				}

				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.RepresentsRship);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override RepresentsLink CreateEntity(RiaSession session, object parentEntity)
		{
			RepresentsLink newEntity = null;
			// A diagram parent sets UseCaseDiagram, which CopyFromEntity later reports as the
			// owner. Any other element becomes the instance's parent, and a wrapper is unwrapped
			// and retried.
			if (parentEntity is UseCaseDiagram)
			{
				var parentDiagram = (UseCaseDiagram)parentEntity;
				newEntity = new RepresentsLink(session)
				{
					UseCaseDiagram = parentDiagram
				};
			}
			else if (parentEntity is Entities.IElement)
			{
				var parentElement = (Entities.IElement)parentEntity;
				newEntity = new RepresentsLink(session)
				{
					Instance =
					{
						Parent = parentElement
					}
				};
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}

		protected override void CopyFromEntityRevision(RiaSession session,
			RepresentsLinkViewData resultViewData, object parentEntity, RepresentsLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Revisions fill the same fields as CopyFromEntity but set no owner id and apply no
			// default stereotype; the edge label query here also takes no entity type.
			var childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts counts = null;
				if (depth == 1)
				{
					var parentViewDataId = EntityService.GetEntityId(session, sourceEntity);
					counts = GetGrandChildCounts(session, parentViewDataId);
				}

				resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
				resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
				resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
				resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
				if (sourceEntity.SourceNode != null)
				{
					resultViewData.SourceNodeId =
						EntityService.GetEntityId(session, sourceEntity.SourceNode);
				}
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.TargetNode != null)
				{
					resultViewData.TargetNodeId =
						EntityService.GetEntityId(session, sourceEntity.TargetNode);
				}

				if (sourceEntity.RepresentsRship != null)
					resultViewData.RepresentsRship =
						ViewDataServiceFactory.QueryViewData<RepresentsLinkRepresentsRshipViewData>(
							session,
							sourceEntity.RepresentsRship, childDepth, filter, counts);

				resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(
					session, sourceEntity.Instance, depth, filter);
			}
		}
	}
}
