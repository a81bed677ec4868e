/*
 * Converts requirements diagrams and their revisions into window view data and writes edited view
 * data back onto a diagram entity. Both read paths follow the same order: load the extending
 * entities registered as "AdditionalEdges" and "AdditionalNodes", copy the scalar fields and
 * stereotype data, then turn seven owned collections plus the two extending sets into view data
 * collections. When depth is 1, grand-child counts are fetched once by entity id and passed to
 * every collection conversion. The write path checks the version first, then writes scalars and
 * the diagram context, saves the diagram, and then saves each owned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	#region RequirementsDiagramWindowDataService
	/// <summary>
	/// Maps RequirementsDiagram and RequirementsDiagramRevision to RequirementsDiagramWindowData by
	/// overriding the copy and create hooks of the generic base service.
	/// </summary>
	public class RequirementsDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<RequirementsDiagramWindowData, RequirementsDiagram, RequirementsDiagramRevision>
	{
		/// <summary>
		///		Copies data from RequirementsDiagram instance to RequirementsDiagramWindowData.
		/// </summary>
		/// <param name="session">Active session.</param>
		/// <param name="resultViewData">ViewData filled in this method.</param>
		/// <param name="parentEntity">Entity holds RequirementsDiagram instance.</param>
		/// <param name="sourceEntity">RequirementsDiagram instance.</param>
		/// <param name="entityType">Type of RequirementsDiagramWindowData</param>
		/// <param name="depth">Copy and converting depth.</param>
		/// <param name="filter">Filters</param>
		protected override void CopyFromEntity(
			RiaSession session,
			RequirementsDiagramWindowData resultViewData,
			object parentEntity,
			RequirementsDiagram sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter
		)
		{
			// The empty list only gives the variable a value; it is read later only inside the
			// sourceEntity != null branch, where it has already been replaced.
			IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<object, Type>>();

			if (sourceEntity != null)
			{
				// The extending entities are looked up by the name "AdditionalEdges" together with
				// the window view data type, and they arrive as object/type pairs rather than as a
				// typed collection.
				additionalEdges = ViewDataServiceFactory.LoadExtendingEntities<RequirementsDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
			}

			IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<object, Type>>();

			if (sourceEntity != null)
			{
				additionalNodes = ViewDataServiceFactory.LoadExtendingEntities<RequirementsDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
			}

			

			// The hierarchy is set in its own null-conditional check, so a diagram without an
			// instance or a stereotype leaves StereoTypeHierarchy untouched.
			if (sourceEntity?.Instance?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				// grandChildCounts stays null for any depth other than 1, and that null is what
				// every QueryViewDataCollection call below receives.
				GrandChildCounts grandChildCounts = null;
				EntityId entityId;

				// For example, with depth 1 the entity id is resolved once and the counts are
				// computed once, then shared by all nine collection conversions instead of being
				// queried per collection.
				if (depth == 1)
				{
					entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				

							resultViewData.Name = sourceEntity.Instance.Name;
								resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
						// With no diagram context, DiagramContextId and DiagramContextName keep
						// whatever values the view data already held.
						if (sourceEntity.DiagramContext != null)
					{
						resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
						resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
					}
							if (sourceEntity.Instance.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
																	// Each GetItems call takes the entity collection,
																	// the collection's name as a string and the filters,
																	// so the name must match the collection it is paired
																	// with.
																	var requirementDerivedLinks = GetItems(session, sourceEntity.RequirementDerivedLinks, "RequirementDerivedLinks", filter);
					var requirementNodes = GetItems(session, sourceEntity.RequirementNodes, "RequirementNodes", filter);
					var requirementRefinesLinks = GetItems(session, sourceEntity.RequirementRefinesLinks, "RequirementRefinesLinks", filter);
					var requirementContainsLinks = GetItems(session, sourceEntity.RequirementContainsLinks, "RequirementContainsLinks", filter);
					var requirementDependsLinks = GetItems(session, sourceEntity.RequirementDependsLinks, "RequirementDependsLinks", filter);
					var requirementsDiagramRegions = GetItems(session, sourceEntity.RequirementsDiagramRegions, "RequirementsDiagramRegions", filter);
					var childRequirementDiagramNodes = GetItems(session, sourceEntity.ChildRequirementDiagramNodes, "ChildRequirementDiagramNodes", filter);

							// Every collection is converted at the same depth and with the same
							// filters and counts, so all of them are shaped consistently for the
							// window.
							resultViewData.RequirementDerivedLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementDerivedLinkViewData>(session, requirementDerivedLinks, depth, filter, grandChildCounts);
				resultViewData.RequirementNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementNodeViewData>(session, requirementNodes, depth, filter, grandChildCounts);
				resultViewData.RequirementRefinesLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementRefinesLinkViewData>(session, requirementRefinesLinks, depth, filter, grandChildCounts);
				resultViewData.RequirementContainsLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementContainsLinkViewData>(session, requirementContainsLinks, depth, filter, grandChildCounts);
				resultViewData.RequirementDependsLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementDependsLinkViewData>(session, requirementDependsLinks, depth, filter, grandChildCounts);
				resultViewData.RequirementsDiagramRegions = ViewDataServiceFactory.QueryViewDataCollection<RequirementsDiagramRegionViewData>(session, requirementsDiagramRegions, depth, filter, grandChildCounts);
				resultViewData.ChildRequirementDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementDiagramNodeViewData>(session, childRequirementDiagramNodes, depth, filter, grandChildCounts);

				// The extending entities are converted as plain ViewData because their concrete
				// types come from the type in each pair.
				resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges, depth, filter, grandChildCounts);
				resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes, depth, filter, grandChildCounts);

				// Package takes precedence over ParentAsPattern. If both are null, OwnerEntityId
				// is not assigned at all.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
				
			}
			else if (parentEntity != null)
			{
				// Without a source entity no fields are copied, and only the owner id is derived
				// from the parent.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		///		Copies data from RequirementsDiagramWindowData to RequirementsDiagram instance.
		/// </summary>
		/// <param name="session">Active session.</param>
		/// <param name="targetEntity">RequirementsDiagram</param>
		/// <param name="sourceViewData">RequirementsDiagramWindowData instance.</param>
		protected override void CopyToEntity(
			RiaSession session,
			RequirementsDiagram targetEntity,
			RequirementsDiagramWindowData sourceViewData
		)
		{
			// This optimistic concurrency check runs before anything is changed. For example, an
			// entity at version 5 and view data carrying version 4 throw at once and leave the
			// entity untouched.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

			// A missing stereotype defaults to the global stereotype named
			// "RequirementsDiagramWindow", and the id is written back into sourceViewData, so the
			// caller's object is changed too.
			if (sourceViewData.StereoTypeId == null)
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("RequirementsDiagramWindow"));

				// Assignments to Instance go through the wrapped element, and the stereotype is
				// resolved from the id that was set just above.
				targetEntity.Instance.Name = sourceViewData.Name;
				targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
		// diagram context id
															{
				// entityIdTarget is null when the diagram currently has no context. That null then
				// compares unequal to any non-null source id in the branch below.
				EntityId entityIdTarget = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
							
				// if source is null, set target diagram context to null
				if (sourceViewData.DiagramContextId == null)
					targetEntity.DiagramContext = null;
				// if source and target diagram context are different
				else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(entityIdTarget))
					targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
				// if source and target diagram context are equal
				else if (entityIdTarget == sourceViewData.DiagramContextId)
				{
					// Only when the id is unchanged is the context's name taken from the view
					// data, and the context is saved separately because it is a different entity
					// from the diagram.
					targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
					session.SaveOrUpdate(targetEntity.DiagramContext);
				}
				else
				{
					// This branch is reached when the ids match while ignoring the version but are
					// not equal under ==, and it is treated as a version conflict.
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				}
			}
			// The diagram is saved before its owned lists are processed, so each list call below
			// works against an entity the session already tracks.
			session.SaveOrUpdate(targetEntity);

			// Each call receives the owning diagram, its current collection and the incoming view
			// data list of the matching kind. The seven collections here are the same seven that
			// the read paths fill.
			ViewDataServiceFactory.SaveOwnedEntityList<RequirementDerivedLink, RequirementDerivedLinkViewData>(session, targetEntity, targetEntity.RequirementDerivedLinks, sourceViewData.RequirementDerivedLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<RequirementNode, RequirementNodeViewData>(session, targetEntity, targetEntity.RequirementNodes, sourceViewData.RequirementNodes);
			ViewDataServiceFactory.SaveOwnedEntityList<RequirementRefinesLink, RequirementRefinesLinkViewData>(session, targetEntity, targetEntity.RequirementRefinesLinks, sourceViewData.RequirementRefinesLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<RequirementContainsLink, RequirementContainsLinkViewData>(session, targetEntity, targetEntity.RequirementContainsLinks, sourceViewData.RequirementContainsLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<RequirementDependsLink, RequirementDependsLinkViewData>(session, targetEntity, targetEntity.RequirementDependsLinks, sourceViewData.RequirementDependsLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<RequirementsDiagramRegion, RequirementsDiagramRegionViewData>(session, targetEntity, targetEntity.RequirementsDiagramRegions, sourceViewData.RequirementsDiagramRegions);
			ViewDataServiceFactory.SaveOwnedEntityList<RequirementDiagramNode, RequirementDiagramNodeViewData>(session, targetEntity, targetEntity.ChildRequirementDiagramNodes, sourceViewData.ChildRequirementDiagramNodes);
		}

		/// <summary>
		/// Create new entity to manipulate parameters.
		/// </summary>
		/// <param name="session">Active session.</param>
		/// <param name="parentEntity">Entity holds RequirementsDiagram instance.</param>
		/// <returns>New entity</returns>
		protected override RequirementsDiagram CreateEntity(RiaSession session, object parentEntity)
		{
			// If no branch matches the parent's type, the method returns null.
			RequirementsDiagram entity = null;
			
			// The order of the checks decides the owner. A parent that is both an IPackage and an
			// IElement is assigned to Package, not to Instance.Parent.
			if (parentEntity is IPackage package)
			{
				entity = new RequirementsDiagram(session);
				entity.Package = package;
			}
			else if (parentEntity is Pattern parentAsPattern)
			{
				entity = new RequirementsDiagram(session);
				entity.ParentAsPattern = parentAsPattern;
			}
			else if (parentEntity is IElement parentEntityIsElement)
			{
				// For a general element parent, the link is set on the wrapped instance's Parent
				// rather than on a diagram-level property.
				entity = new RequirementsDiagram(session);
				entity.Instance.Parent = parentEntityIsElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Because the recursion creates the entity, the wrapper itself is never assigned
				// as an owner.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return entity;
		}
		/// <summary>
		///		Copies data from RequirementsDiagramRevision instance to RequirementsDiagramWindowData-Revision.
		/// </summary>
		/// <param name="session">Active session.</param>
		/// <param name="resultViewData">RequirementsDiagramWindowData-Revision index filled in this method.</param>
		/// <param name="parentEntity">Entity holds RequirementsDiagram instance.</param>
		/// <param name="sourceEntity">RequirementsDiagramRevision instance.</param>
		/// <param name="depth">Copy and converting depth.</param>
		/// <param name="filter">Filters</param>
		protected override void CopyFromEntityRevision(
			RiaSession session,
			RequirementsDiagramWindowData resultViewData,
			object parentEntity,
			RequirementsDiagramRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter
		)
		{
			// Mirrors CopyFromEntity for a revision: same loading order and the same collections,
			// plus the revision time, but no owner id is set and parentEntity is not read.
			IEnumerable<KeyValuePair<object, Type>> additionalEdges = new List<KeyValuePair<object, Type>>();

			if (sourceEntity != null)
			{
				// Extending entities are looked up against the revision object itself, under the
				// same names as for the live entity.
				additionalEdges = ViewDataServiceFactory.LoadExtendingEntities<RequirementsDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
			}

			IEnumerable<KeyValuePair<object, Type>> additionalNodes = new List<KeyValuePair<object, Type>>();

			if (sourceEntity != null)
			{
				additionalNodes = ViewDataServiceFactory.LoadExtendingEntities<RequirementsDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
			}
			// The revision timestamp comes from the revised instance, with a default when none can
			// be resolved.
			resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);
			if (sourceEntity?.Instance?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				EntityId entityId;

				// At depth 1 the counts are keyed by the id of the revision object, not of the
				// live diagram.
				if (depth == 1)
				{
					entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				

							// The scalar and stereotype fields are copied exactly as in
							// CopyFromEntity, only from the revision's instance.
							resultViewData.Name = sourceEntity.Instance.Name;
								resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
						if (sourceEntity.DiagramContext != null)
					{
						resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
						resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
					}
							if (sourceEntity.Instance.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
																	// The collections come from the revision, so the
																	// view data shows the owned items as that revision
																	// holds them.
																	var requirementDerivedLinks = GetItems(session, sourceEntity.RequirementDerivedLinks, "RequirementDerivedLinks", filter);
					var requirementNodes = GetItems(session, sourceEntity.RequirementNodes, "RequirementNodes", filter);
					var requirementRefinesLinks = GetItems(session, sourceEntity.RequirementRefinesLinks, "RequirementRefinesLinks", filter);
					var requirementContainsLinks = GetItems(session, sourceEntity.RequirementContainsLinks, "RequirementContainsLinks", filter);
					var requirementDependsLinks = GetItems(session, sourceEntity.RequirementDependsLinks, "RequirementDependsLinks", filter);
					var requirementsDiagramRegions = GetItems(session, sourceEntity.RequirementsDiagramRegions, "RequirementsDiagramRegions", filter);
					var childRequirementDiagramNodes = GetItems(session, sourceEntity.ChildRequirementDiagramNodes, "ChildRequirementDiagramNodes", filter);

							resultViewData.RequirementDerivedLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementDerivedLinkViewData>(session, requirementDerivedLinks, depth, filter, grandChildCounts);
				resultViewData.RequirementNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementNodeViewData>(session, requirementNodes, depth, filter, grandChildCounts);
				resultViewData.RequirementRefinesLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementRefinesLinkViewData>(session, requirementRefinesLinks, depth, filter, grandChildCounts);
				resultViewData.RequirementContainsLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementContainsLinkViewData>(session, requirementContainsLinks, depth, filter, grandChildCounts);
				resultViewData.RequirementDependsLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementDependsLinkViewData>(session, requirementDependsLinks, depth, filter, grandChildCounts);
				resultViewData.RequirementsDiagramRegions = ViewDataServiceFactory.QueryViewDataCollection<RequirementsDiagramRegionViewData>(session, requirementsDiagramRegions, depth, filter, grandChildCounts);
				resultViewData.ChildRequirementDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementDiagramNodeViewData>(session, childRequirementDiagramNodes, depth, filter, grandChildCounts);

				// The extending sets are converted after the typed collections with the same
				// depth, filters and counts, so they line up with them.
				resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdges, depth, filter, grandChildCounts);
				resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodes, depth, filter, grandChildCounts);

			}
		}
	}
	#endregion
}
