/*
 * Converts a use case diagram, either live or as a stored revision, into window view data, and
 * writes edited window data back into the live diagram. Both read methods follow the same steps.
 * They load the extending nodes and edges, copy the scalar attributes, and turn thirteen typed
 * child collections into view data through ViewDataServiceFactory, all with the same depth, filter
 * and grandchild counts. CopyToEntity checks the version first, then copies the scalars,
 * reconciles the diagram context, saves the diagram and then saves each owned collection.
 * CreateEntity attaches a new diagram to its owner according to the runtime type of the parent,
 * unwrapping wrappers recursively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	/// <summary>
	/// Supplies the diagram-specific steps for the generic entity-and-revision view data base. The
	/// live and historic read paths share their structure but work on different entity types, so a
	/// change to one usually has to be made in the other as well.
	/// </summary>
	public class UseCaseDiagramWindowDataService : EntityAndRevisionViewDataServiceBase<UseCaseDiagramWindowData, UseCaseDiagram, UseCaseDiagramRevision>
	{
		#region Standard implementations
		/// <summary>
		/// Fills the gaps of the domain on the basis of the domain entity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, UseCaseDiagramWindowData resultViewData, Object parentEntity, UseCaseDiagram sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			Int32 newDepth = Math.Max(0, depth - 1);

			IEnumerable<KeyValuePair<Object, Type>> additionalNodeEntities = new List<KeyValuePair<Object, Type>>();
			if (sourceEntity != null)
			{
				// Asks the factory for entities registered as extensions under the
				// "AdditionalNodes" key. Each result pairs the entity with its type, so the later
				// conversion can handle mixed kinds. Without a source entity, the empty list set
				// above stays in place.
				additionalNodeEntities = ViewDataServiceFactory.LoadExtendingEntities<UseCaseDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
			}
			IEnumerable<KeyValuePair<Object, Type>> additionalEdgeEntities = new List<KeyValuePair<Object, Type>>();
			if (sourceEntity != null)
			{
				// Does the same for the "AdditionalEdges" key. The key strings must match the
				// names that extensions register under, or nothing is loaded.
				additionalEdgeEntities = ViewDataServiceFactory.LoadExtendingEntities<UseCaseDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
			}
			// The null-conditional chain lets this run before the main null check. When either the
			// entity or its stereotype is missing, StereoTypeHierarchy keeps its previous value.
			if (sourceEntity?.Instance?.StereoType != null)
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only when depth is exactly 1. For example, at
				// depth 2 or 0 the value stays null, and null is what every collection query below
				// receives.
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}
				/*
				 * Set the standard attributes
				 */
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
				// The stereotype id and name are set only when a stereotype exists. Otherwise they
				// keep whatever the view data already held; they are not cleared.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// The context id and name are filled only for a diagram that has a context.
				// CopyToEntity reads the id back to decide whether the context changed, renamed or
				// was removed.
				if (sourceEntity.DiagramContext != null)
				{
					resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
					resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
				}

				/*
				 * Set the collections
				 */
				IEnumerable<UseCaseNode> allUseCaseNodes = GetItems<UseCaseNode>(session, sourceEntity.UseCaseNodes, "UseCaseNodes", filter);
				IEnumerable<ActorNode> allActorNodes = GetItems<ActorNode>(session, sourceEntity.ActorNodes, "ActorNodes", filter);
				IEnumerable<UseCaseCommunicatesLink> allUseCaseCommunicatesLinks = GetItems<UseCaseCommunicatesLink>(session, sourceEntity.UseCaseCommunicatesLinks, "UseCaseCommunicatesLinks", filter);
				IEnumerable<UseCaseExtendsLink> allUseCaseExtendsLinks = GetItems<UseCaseExtendsLink>(session, sourceEntity.UseCaseExtendsLinks, "UseCaseExtendsLinks", filter);
				IEnumerable<UseCaseIncludesLink> allUseCaseIncludesLinks = GetItems<UseCaseIncludesLink>(session, sourceEntity.UseCaseIncludesLinks, "UseCaseIncludesLinks", filter);
				IEnumerable<UseCaseGeneralizationLink> allUseCaseGeneralizationLinks = GetItems<UseCaseGeneralizationLink>(session, sourceEntity.UseCaseGeneralizationLinks, "UseCaseGeneralizationLinks", filter);
				IEnumerable<ActorGeneralizationLink> allActorGeneralizationLinks = GetItems<ActorGeneralizationLink>(session, sourceEntity.ActorGeneralizationLinks, "ActorGeneralizationLinks", filter);
				IEnumerable<PersonaNode> allPersonaNodes = GetItems<PersonaNode>(session, sourceEntity.PersonaNodes, "PersonaNodes", filter);
				IEnumerable<RepresentsLink> allRepresentsLinks = GetItems<RepresentsLink>(session, sourceEntity.RepresentsLinks, "RepresentsLinks", filter);
				IEnumerable<PersonaScenarioNode> allPersonaScenarioNodes = GetItems<PersonaScenarioNode>(session, sourceEntity.PersonaScenarioNodes, "PersonaScenarioNodes", filter);
				IEnumerable<PersonaScenarioLink> allPersonaScenarioLinks = GetItems<PersonaScenarioLink>(session, sourceEntity.PersonaScenarioLinks, "PersonaScenarioLinks", filter);
				IEnumerable<PersonaScenSpecializeUseCaseLink> allPersonaScenSpecializeUseCaseLinks = GetItems<PersonaScenSpecializeUseCaseLink>(session, sourceEntity.PersonaScenSpecializeUseCaseLinks, "PersonaScenSpecializeUseCaseLinks", filter);
				IEnumerable<RequirementUseCaseDiagramNode> allChildReqUseCaseDiagramNodes = GetItems<RequirementUseCaseDiagramNode>(session, sourceEntity.ChildReqUseCaseDiagramNodes, "ChildReqUseCaseDiagramNodes", filter);

				// Each collection is converted with the unchanged depth, the caller's filter and
				// the grandchild counts computed above. The factory picks the converter for each
				// item from the view data type argument.
				resultViewData.UseCaseNodes = ViewDataServiceFactory.QueryViewDataCollection<UseCaseDiagramUseCaseNodeViewData>(session, allUseCaseNodes, depth, filter, grandChildCounts);
				resultViewData.ActorNodes = ViewDataServiceFactory.QueryViewDataCollection<UseCaseDiagramActorNodeViewData>(session, allActorNodes, depth, filter, grandChildCounts);
				resultViewData.UseCaseCommunicatesLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseCommunicatesLinkViewData>(session, allUseCaseCommunicatesLinks, depth, filter, grandChildCounts);
				resultViewData.UseCaseExtendsLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseExtendsLinkViewData>(session, allUseCaseExtendsLinks, depth, filter, grandChildCounts);
				resultViewData.UseCaseIncludesLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseIncludesLinkViewData>(session, allUseCaseIncludesLinks, depth, filter, grandChildCounts);
				resultViewData.UseCaseGeneralizationLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseGeneralizationLinkViewData>(session, allUseCaseGeneralizationLinks, depth, filter, grandChildCounts);
				resultViewData.ActorGeneralizationLinks = ViewDataServiceFactory.QueryViewDataCollection<ActorGeneralizationLinkViewData>(session, allActorGeneralizationLinks, depth, filter, grandChildCounts);
				resultViewData.PersonaNodes = ViewDataServiceFactory.QueryViewDataCollection<PersonaNodeViewData>(session, allPersonaNodes, depth, filter, grandChildCounts);
				resultViewData.RepresentsLinks = ViewDataServiceFactory.QueryViewDataCollection<RepresentsLinkViewData>(session, allRepresentsLinks, depth, filter, grandChildCounts);
				resultViewData.PersonaScenarioNodes = ViewDataServiceFactory.QueryViewDataCollection<PersonaScenarioNodeViewData>(session, allPersonaScenarioNodes, depth, filter, grandChildCounts);
				resultViewData.PersonaScenarioLinks = ViewDataServiceFactory.QueryViewDataCollection<PersonaScenarioLinkViewData>(session, allPersonaScenarioLinks, depth, filter, grandChildCounts);
				resultViewData.PersonaScenSpecializeUseCaseLinks = ViewDataServiceFactory.QueryViewDataCollection<PersonaScenSpecializeUseCaseLinkViewData>(session, allPersonaScenSpecializeUseCaseLinks, depth, filter, grandChildCounts);
				resultViewData.ChildReqUseCaseDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementUseCaseDiagramNodeViewData>(session, allChildReqUseCaseDiagramNodes, depth, filter, grandChildCounts);

				// Extension entities become plain ViewData because their concrete types differ.
				// The Type in each pair tells the factory how to convert that entity.
				resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodeEntities, depth, filter, grandChildCounts);
				resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdgeEntities, depth, filter, grandChildCounts);

				/*
				 * Set the owner entity
				 */

				if (sourceEntity.Package != null)
				{
					// The owner is chosen by precedence: a package comes first, and a pattern
					// parent is used only when there is no package. Each branch returns early. If
					// a diagram has neither, OwnerEntityId is left unset.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
					return;
				}
				if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
					return;
				}
			}
			else if (parentEntity != null)
			{
				// With no source entity there is nothing to read, so only the owner is filled,
				// taken from the supplied parent.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Fills the gaps of the domain entity on the basis of the input view data.
		/// Known entities are to be saved by the specific component.
		/// New entities are returned or saved by the specific component
		/// depending on the view data containment type (self or owned.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, UseCaseDiagram targetEntity, UseCaseDiagramWindowData sourceViewData)
		{
			/*
			* Check the version
			*/
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				// The version is compared before anything is written. On a conflict the exception
				// leaves the entity and its collections unchanged.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// The name, stereotype and description are always overwritten from the view data. The
			// stereotype is looked up again by id in this session rather than reused from the view
			// data.
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;

			// The id of the current context, or null when the diagram has none. It is compared
			// against the id sent back by the client.
			EntityId containerId = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
			// Four cases: no id in the view data removes the context; an id for a different entity
			// replaces it; the same id with an equal version renames the existing context and
			// saves it; the same entity with a different version is treated as a concurrent edit.
			if (sourceViewData.DiagramContextId == null)
			{
				targetEntity.DiagramContext = null;
			}
			else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(containerId))
			{
				// The new context is looked up by the id the client chose. Its name is not copied,
				// so DiagramContextName has no effect when the context changes.
				targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
			}
			else if (containerId == sourceViewData.DiagramContextId)
			{
				// Only in this branch is the context's name written. The context is saved
				// separately because it is an entity in its own right, not part of the diagram.
				targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
				session.SaveOrUpdate(targetEntity.DiagramContext);
			}
			else
			{
				// Reached when EqualsIgnoreVersion matches but the == comparison does not. For
				// example, the client sent the right context with a different version number, so
				// the rename is refused.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			// The diagram is saved before its collections so that it already exists in the session
			// when it is passed as owner to each SaveOwnedEntityList call below.
			session.SaveOrUpdate(targetEntity);

			/*
			 * Save the entity owned collections
			 */
			ViewDataServiceFactory.SaveOwnedEntityList<UseCaseNode, UseCaseDiagramUseCaseNodeViewData>(session, targetEntity, targetEntity.UseCaseNodes, sourceViewData.UseCaseNodes);
			// Every owned collection is reconciled the same way: the live entity list is compared
			// against the view data list under the owning diagram. The generic pair must match the
			// collection, or items would be converted with the wrong view data type.
			ViewDataServiceFactory.SaveOwnedEntityList<ActorNode, UseCaseDiagramActorNodeViewData>(session, targetEntity, targetEntity.ActorNodes, sourceViewData.ActorNodes);
			ViewDataServiceFactory.SaveOwnedEntityList<UseCaseCommunicatesLink, UseCaseCommunicatesLinkViewData>(session, targetEntity, targetEntity.UseCaseCommunicatesLinks, sourceViewData.UseCaseCommunicatesLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<UseCaseExtendsLink, UseCaseExtendsLinkViewData>(session, targetEntity, targetEntity.UseCaseExtendsLinks, sourceViewData.UseCaseExtendsLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<UseCaseIncludesLink, UseCaseIncludesLinkViewData>(session, targetEntity, targetEntity.UseCaseIncludesLinks, sourceViewData.UseCaseIncludesLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<UseCaseGeneralizationLink, UseCaseGeneralizationLinkViewData>(session, targetEntity, targetEntity.UseCaseGeneralizationLinks, sourceViewData.UseCaseGeneralizationLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<ActorGeneralizationLink, ActorGeneralizationLinkViewData>(session, targetEntity, targetEntity.ActorGeneralizationLinks, sourceViewData.ActorGeneralizationLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<PersonaNode, PersonaNodeViewData>(session, targetEntity, targetEntity.PersonaNodes, sourceViewData.PersonaNodes);
			ViewDataServiceFactory.SaveOwnedEntityList<RepresentsLink, RepresentsLinkViewData>(session, targetEntity, targetEntity.RepresentsLinks, sourceViewData.RepresentsLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<PersonaScenarioNode, PersonaScenarioNodeViewData>(session, targetEntity, targetEntity.PersonaScenarioNodes, sourceViewData.PersonaScenarioNodes);
			ViewDataServiceFactory.SaveOwnedEntityList<PersonaScenarioLink, PersonaScenarioLinkViewData>(session, targetEntity, targetEntity.PersonaScenarioLinks, sourceViewData.PersonaScenarioLinks);
			ViewDataServiceFactory.SaveOwnedEntityList<PersonaScenSpecializeUseCaseLink, PersonaScenSpecializeUseCaseLinkViewData>(session, targetEntity, targetEntity.PersonaScenSpecializeUseCaseLinks, sourceViewData.PersonaScenSpecializeUseCaseLinks);
			// Child requirement nodes are saved as owned items like the others, even though their
			// view data type comes from outside the use case node family.
			ViewDataServiceFactory.SaveOwnedEntityList<RequirementUseCaseDiagramNode, RequirementUseCaseDiagramNodeViewData>(session, targetEntity, targetEntity.ChildReqUseCaseDiagramNodes, sourceViewData.ChildReqUseCaseDiagramNodes);

		}
		#endregion Standard implementations
		#region Creation implementation
		/// <summary>
		/// Creates an instance of the domain entity of the type supported by
		/// class on the basis of the container entity.
		/// </summary>
		protected override UseCaseDiagram CreateEntity(RiaSession session, Object parentEntity)
		{
			// Stays null and is returned when the parent matches none of the cases below.
			UseCaseDiagram result = null;
			// The order of the tests matters. A parent that is both a package and an element is
			// treated as a package, so the diagram gets Package set instead of Instance.Parent.
			if (parentEntity is IPackage)
			{
				IPackage tmpPackage = (IPackage)parentEntity;
				result = new UseCaseDiagram(session);
				result.Package = tmpPackage;
				return result;
			}
			// A pattern parent is stored in ParentAsPattern. This matches the second owner case
			// that CopyFromEntity reads back.
			if (parentEntity is Pattern)
			{
				Pattern tmpPattern = (Pattern)parentEntity;
				result = new UseCaseDiagram(session);
				result.ParentAsPattern = tmpPattern;
				return result;
			}
			// Any other element becomes the parent of the diagram's instance. CopyFromEntity does
			// not read this link back as an owner.
			if (parentEntity is IElement)
			{
				IElement tmpElement = (IElement)parentEntity;
				result = new UseCaseDiagram(session);
				result.Instance.Parent = tmpElement;
				return result;
			}
			// Wrappers are unwrapped and the method is called again on the inner instance, so a
			// wrapped package or pattern goes through the same precedence as an unwrapped one.
			if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				return CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			// Reached only by parents that match none of the types above; the caller receives
			// null.
			return result;
		}
		#endregion Creation implementation
		#region Historic object implementation
		/// <summary>
		/// Fills the gaps of the view data on the basis of the revision entity.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseDiagramWindowData resultViewData, Object parentEntity, UseCaseDiagramRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
		{
			Int32 newDepth = Math.Max(0, depth - 1);

			IEnumerable<KeyValuePair<Object, Type>> additionalNodeEntities = new List<KeyValuePair<Object, Type>>();
			if (sourceEntity != null)
			{
				// Extending nodes are loaded for the revision under the same "AdditionalNodes" key
				// used for live entities.
				additionalNodeEntities = ViewDataServiceFactory.LoadExtendingEntities<UseCaseDiagramWindowData>(session, "AdditionalNodes", sourceEntity, filter);
			}
			IEnumerable<KeyValuePair<Object, Type>> additionalEdgeEntities = new List<KeyValuePair<Object, Type>>();
			if (sourceEntity != null)
			{
				// Extending edges are loaded for the revision under the "AdditionalEdges" key, as
				// on the live path.
				additionalEdgeEntities = ViewDataServiceFactory.LoadExtendingEntities<UseCaseDiagramWindowData>(session, "AdditionalEdges", sourceEntity, filter);
			}
			// The revision time is the one attribute that only the historic view carries. It comes
			// from the instance through GetRevisionTimeOrDefault.
			resultViewData.RevisionDateTime = sourceEntity.Instance.GetRevisionTimeOrDefault(session);
			if (sourceEntity?.Instance?.StereoType != null)
				resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// As on the live path, grandchild counts are fetched only at depth 1. Here the id
				// is taken from the revision entity.
				if (depth == 1)
				{
					EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}
				/*
				 * Set the standard attributes
				 */
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
				// The stereotype id and name are copied from the revision's instance. This is the
				// same rule as on the live path: they are left untouched when there is no
				// stereotype.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// The context id and name are copied from the revision and left untouched when it
				// has no context.
				if (sourceEntity.DiagramContext != null)
				{
					resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
					resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
				}
				/*
				 * Set the collections
				 */
				IEnumerable<UseCaseNodeRevision> allUseCaseNodes = GetItems<UseCaseNodeRevision>(session, sourceEntity.UseCaseNodes, "UseCaseNodes", filter);
				IEnumerable<ActorNodeRevision> allActorNodes = GetItems<ActorNodeRevision>(session, sourceEntity.ActorNodes, "ActorNodes", filter);
				IEnumerable<UseCaseCommunicatesLinkRevision> allUseCaseCommunicatesLinks = GetItems<UseCaseCommunicatesLinkRevision>(session, sourceEntity.UseCaseCommunicatesLinks, "UseCaseCommunicatesLinks", filter);
				IEnumerable<UseCaseExtendsLinkRevision> allUseCaseExtendsLinks = GetItems<UseCaseExtendsLinkRevision>(session, sourceEntity.UseCaseExtendsLinks, "UseCaseExtendsLinks", filter);
				IEnumerable<UseCaseIncludesLinkRevision> allUseCaseIncludesLinks = GetItems<UseCaseIncludesLinkRevision>(session, sourceEntity.UseCaseIncludesLinks, "UseCaseIncludesLinks", filter);
				IEnumerable<UseCaseGeneralizationLinkRevision> allUseCaseGeneralizationLinks = GetItems<UseCaseGeneralizationLinkRevision>(session, sourceEntity.UseCaseGeneralizationLinks, "UseCaseGeneralizationLinks", filter);
				IEnumerable<ActorGeneralizationLinkRevision> allActorGeneralizationLinks = GetItems<ActorGeneralizationLinkRevision>(session, sourceEntity.ActorGeneralizationLinks, "ActorGeneralizationLinks", filter);
				IEnumerable<PersonaNodeRevision> allPersonaNodes = GetItems<PersonaNodeRevision>(session, sourceEntity.PersonaNodes, "PersonaNodes", filter);
				IEnumerable<RepresentsLinkRevision> allRepresentsLinks = GetItems<RepresentsLinkRevision>(session, sourceEntity.RepresentsLinks, "RepresentsLinks", filter);
				IEnumerable<PersonaScenarioNodeRevision> allPersonaScenarioNodes = GetItems<PersonaScenarioNodeRevision>(session, sourceEntity.PersonaScenarioNodes, "PersonaScenarioNodes", filter);
				IEnumerable<PersonaScenarioLinkRevision> allPersonaScenarioLinks = GetItems<PersonaScenarioLinkRevision>(session, sourceEntity.PersonaScenarioLinks, "PersonaScenarioLinks", filter);
				IEnumerable<PersonaScenSpecializeUseCaseLinkRevision> allPersonaScenSpecializeUseCaseLinks = GetItems<PersonaScenSpecializeUseCaseLinkRevision>(session, sourceEntity.PersonaScenSpecializeUseCaseLinks, "PersonaScenSpecializeUseCaseLinks", filter);
				IEnumerable<RequirementUseCaseDiagramNodeRevision> allChildReqUseCaseDiagramNodes = GetItems<RequirementUseCaseDiagramNodeRevision>(session, sourceEntity.ChildReqUseCaseDiagramNodes, "ChildReqUseCaseDiagramNodes", filter);

				// Each converted collection replaces the corresponding list on the view data,
				// using the same depth, filter and counts as the live path.
				resultViewData.UseCaseNodes = ViewDataServiceFactory.QueryViewDataCollection<UseCaseDiagramUseCaseNodeViewData>(session, allUseCaseNodes, depth, filter, grandChildCounts);
				resultViewData.ActorNodes = ViewDataServiceFactory.QueryViewDataCollection<UseCaseDiagramActorNodeViewData>(session, allActorNodes, depth, filter, grandChildCounts);
				resultViewData.UseCaseCommunicatesLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseCommunicatesLinkViewData>(session, allUseCaseCommunicatesLinks, depth, filter, grandChildCounts);
				resultViewData.UseCaseExtendsLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseExtendsLinkViewData>(session, allUseCaseExtendsLinks, depth, filter, grandChildCounts);
				resultViewData.UseCaseIncludesLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseIncludesLinkViewData>(session, allUseCaseIncludesLinks, depth, filter, grandChildCounts);
				resultViewData.UseCaseGeneralizationLinks = ViewDataServiceFactory.QueryViewDataCollection<UseCaseGeneralizationLinkViewData>(session, allUseCaseGeneralizationLinks, depth, filter, grandChildCounts);
				resultViewData.ActorGeneralizationLinks = ViewDataServiceFactory.QueryViewDataCollection<ActorGeneralizationLinkViewData>(session, allActorGeneralizationLinks, depth, filter, grandChildCounts);
				resultViewData.PersonaNodes = ViewDataServiceFactory.QueryViewDataCollection<PersonaNodeViewData>(session, allPersonaNodes, depth, filter, grandChildCounts);
				resultViewData.RepresentsLinks = ViewDataServiceFactory.QueryViewDataCollection<RepresentsLinkViewData>(session, allRepresentsLinks, depth, filter, grandChildCounts);
				resultViewData.PersonaScenarioNodes = ViewDataServiceFactory.QueryViewDataCollection<PersonaScenarioNodeViewData>(session, allPersonaScenarioNodes, depth, filter, grandChildCounts);
				resultViewData.PersonaScenarioLinks = ViewDataServiceFactory.QueryViewDataCollection<PersonaScenarioLinkViewData>(session, allPersonaScenarioLinks, depth, filter, grandChildCounts);
				resultViewData.PersonaScenSpecializeUseCaseLinks = ViewDataServiceFactory.QueryViewDataCollection<PersonaScenSpecializeUseCaseLinkViewData>(session, allPersonaScenSpecializeUseCaseLinks, depth, filter, grandChildCounts);
				resultViewData.ChildReqUseCaseDiagramNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementUseCaseDiagramNodeViewData>(session, allChildReqUseCaseDiagramNodes, depth, filter, grandChildCounts);

				// Extension entities from the revision become plain ViewData, just as on the live
				// path. Unlike CopyFromEntity, this method never sets OwnerEntityId.
				resultViewData.AdditionalNodes = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalNodeEntities, depth, filter, grandChildCounts);
				resultViewData.AdditionalEdges = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalEdgeEntities, depth, filter, grandChildCounts);
			}
		}
		#endregion Historic object implementation

		/// <summary>
		/// The parameterless constructor does nothing extra. All behaviour comes from the overrides
		/// above and the base class.
		/// </summary>
		public UseCaseDiagramWindowDataService()
		{
		}
	}
}
