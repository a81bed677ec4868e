/*
 * Server-side model service for requirements diagrams, whose operations are chosen by
 * ExecuteCommand from an operation id string. The insert operations store a node from its view
 * data, then link the new node to a diagram lane by saving a RequirementsDiagramLaneNodeReference.
 * The update and intermediary insert paths then walk every lane that has a package and re-parent
 * the semantic elements of its nodes into that package, asserting write access first. Afterwards,
 * diagram nodes of moved elements of listed types are removed when they sit in a lane whose
 * package differs from the element's new owner. The intermediary insert first stores nodes, then
 * resolves the placeholder ids carried by links into the entity ids created for those nodes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.Constants;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
	/// <summary>
	/// Domainservice for requirements diagrams
	/// </summary>
	public class RequirementsDiagramService : IModelService
	{
		/// <summary>
		/// Handles the "InsertNodeWithNodeReferences" operation: the filter is ignored and null is
		/// returned.
		/// </summary>
		public ViewData InsertNodeWithNodeReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			return InsertNodeWithNodeReferences(session, contextEntity, inputViewDatas, false);
		}

		/// <summary>
		/// Same insert as above, but returns newly initialised view data of the inserted view
		/// data's type in the context of the diagram.
		/// </summary>
		public ViewData InsertNodeWithNodeReferencesAndInitViewData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			return InsertNodeWithNodeReferences(session, contextEntity, inputViewDatas, true);
		}

		/// <summary>
		/// Expects inputViewDatas to hold one lane view data and one node or edge view data. If
		/// several of either kind are passed, the loop keeps the last of each, and all others are
		/// ignored.
		/// </summary>
		private ViewData InsertNodeWithNodeReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, bool initNewViewData)
		{
			var requirementsDiagram = contextEntity as RequirementsDiagram;

			if (requirementsDiagram == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}

			// extract DiagramLane and (NodeViewData or EdgeViewData)
			RequirementsDiagramLaneViewData diagramLaneViewData = null;
			ViewData nodeOrEdgeViewData = null;

			foreach (var inputViewData in inputViewDatas)
			{
				if (inputViewData is RequirementsDiagramLaneViewData)
				{
					diagramLaneViewData = (RequirementsDiagramLaneViewData)inputViewData;
				}
				else
				{
					nodeOrEdgeViewData = inputViewData;
				}
			}

			// Both parts are required, so a node view data passed without a lane view data throws
			// ArgumentException.
			if (diagramLaneViewData == null || nodeOrEdgeViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}

			var diagramLane = EntityService.QueryEntity<RequirementsDiagramLane>(session, diagramLaneViewData.EntityId);

			// The owner must be set before the insert, because InsertViewData stores the dialog
			// data together with the OwnerEntityId it carries at that moment.
			SetOwnerForRequirementNodes(session, nodeOrEdgeViewData, requirementsDiagram, diagramLane);
			InsertNodeWithNodeReferences(session, nodeOrEdgeViewData, diagramLane);

			if (initNewViewData)
			{
				// Called with the view data's type name, the diagram, 0 and an empty filter list,
				// after the node and its lane reference have been saved.
				return ViewDataServiceFactory.InitViewData(session, nodeOrEdgeViewData.GetType().FullName, requirementsDiagram, 0, new List<Filter>());
			}

			return null;
		}

		/// <summary>
		/// Inserts the view data, reloads the created entity by its id and unwraps it to a diagram
		/// node, then saves a lane node reference that ties this node to the lane. Throws when the
		/// entity is not a domain wrapper or when its instance is not a diagram node.
		/// </summary>
		private IAbstractDiagramNode InsertNodeWithNodeReferences(RiaSession session, ViewData dialogData,
		                                                          RequirementsDiagramLane diagramLane)
		{
			var nodeId = ViewDataServiceFactory.InsertViewData(session, dialogData);
			var nodeWrapper = EntityService.QueryEntity(session, nodeId) as IDomainEntityWrapper;
			if (nodeWrapper == null)
			{
				throw new Exception("node not properly created");
			}

			var rtmNode = nodeWrapper.GetInstance() as IAbstractDiagramNode;
			if (rtmNode == null)
			{
				throw new Exception("node not properly created");
			}

			var nodeReference = new RequirementsDiagramLaneNodeReference(session);
			nodeReference.Instance.Name = string.Empty;
			// The reference gets an empty name and the global stereotype registered for the
			// reference type.
			nodeReference.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(RequirementsDiagramLaneNodeReference));
			nodeReference.RequirementsDiagramLane = diagramLane;
			nodeReference.Instance.AbstractDiagramNode = rtmNode;

			session.Save(nodeReference);

			return rtmNode;
		}

		/// <summary>
		/// Only RequirementNodeDialogData receives an owner, and any other view data passes
		/// unchanged. The owner is the lane's package, else the diagram's package, else the
		/// diagram's ParentAsPattern. For example, a lane without a package in a diagram with
		/// package P gives P's entity id.
		/// </summary>
		private void SetOwnerForRequirementNodes(RiaSession session, ViewData dialogData,
		                                         RequirementsDiagram requirementsDiagram, RequirementsDiagramLane requirementsDiagramLane)
		{
			if ((dialogData as RequirementNodeDialogData) == null)
			{
				return;
			}

			var ownerEntityId = (requirementsDiagramLane.Package != null
				                     ? requirementsDiagramLane.Package.GetEntityId(session)
				                     : (requirementsDiagram.Package != null ? requirementsDiagram.Package.GetEntityId(session) : requirementsDiagram.ParentAsPattern.GetEntityId(session)));

			(dialogData as RequirementNodeDialogData).SemanticElement.OwnerEntityId = ownerEntityId;
		}

		/// <summary>
		/// Applies each view data update and records its entity id. It then moves the semantic
		/// elements of nodes in package lanes, using node references that are read after the
		/// updates so they reflect the new lane memberships.
		/// </summary>
		public ViewData UpdateElementsAfterResizeMoveNodes(RiaSession session, object contextEntity,
		                                                   IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var requirementsDiagram = contextEntity as RequirementsDiagram;

			if (requirementsDiagram == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}

			// This snapshot is taken before any update is applied.
			var nodesInsidePackageLanes = GetNodesInsidePackageLanes(requirementsDiagram);
			var updatedEntities = new List<EntityId>();

			foreach (var inputViewData in inputViewDatas)
			{
				ViewDataServiceFactory.UpdateViewData(session, inputViewData);
				updatedEntities.Add(inputViewData.EntityId);
			}

			var nodeReferencesInsidePackageLanes = GetNodeReferencesInsidePackageLanes(requirementsDiagram);

			MoveNodeSemanticElementsToCorrespondingPackages(session, requirementsDiagram.Package, nodesInsidePackageLanes, nodeReferencesInsidePackageLanes, updatedEntities);

			return null;
		}

		/// <summary>
		/// The move is driven by the node references collected after the change and by the ids of
		/// the updated entities.
		/// </summary>
		private void MoveNodeSemanticElementsToCorrespondingPackages(RiaSession session, IPackage diagramPackage, List<IAbstractDiagramNode> prevNodesInsidePackageLanes,
		                                                             List<RequirementsDiagramLaneNodeReference> newNodeReferencesInsidePackageLanes, List<EntityId> updatedEntities)
		{
			MoveNodeSemanticElementsToLanePackage(session, newNodeReferencesInsidePackageLanes, updatedEntities);
		}

		/// <summary>
		/// Runs in two passes. The first moves only nodes whose ids are in updatedEntities. The
		/// second moves the remaining nodes in package lanes, but only if their element was not
		/// already moved. Example: element E has node N1 in lane A (package PA, just moved) and
		/// node N2 in lane B (package PB). Pass one moves E to PA, and pass two skips N2 because E
		/// is already recorded. If E's type is listed, the removal step then drops N2, since PB
		/// differs from PA.
		/// </summary>
		private void MoveNodeSemanticElementsToLanePackage(RiaSession session, IEnumerable<RequirementsDiagramLaneNodeReference> nodeReferences, List<EntityId> updatedEntities)
		{
			List<IElement> movedElements = new List<IElement>();

			foreach (var nodeReference in nodeReferences)
			{
				if (nodeReference.RequirementsDiagramLane.Package != null)
				{
					var node = GetLaneNodeIfAffectedByMoveToLanePackage(nodeReference);

					// element is considered modified if updated entities contain it
					if (node != null && updatedEntities.Any(id => id.Id == node.Id.ToString()))
					{
						// A match compares the string form of the node's Id with EntityId.Id.
						MoveNodeSemanticElementToPackage(session, node, nodeReference.RequirementsDiagramLane.Package, movedElements);
					}
				}
			}

			foreach (var lane in nodeReferences)
			{
				if (lane.RequirementsDiagramLane.Package != null)
				{
					var node = GetLaneNodeIfAffectedByMoveToLanePackage(lane);

					// This check lets the package of a recently updated node take precedence over
					// other lanes holding the same element.
					if (node != null && !movedElements.Contains(node.SemanticElement))
					{
						MoveNodeSemanticElementToPackage(session, node, lane.RequirementsDiagramLane.Package, movedElements);
					}
				}
			}

			// Only elements that actually changed owner in either pass are checked.
			RemoveRequirementDiagramNodesInsideInvalidLanes(session, movedElements);
		}

		/// <summary>
		/// Does nothing when the element already belongs to the target package, so such an element
		/// is not recorded as moved. Write access is asserted on both the element and the package
		/// before SetParent changes the parent.
		/// </summary>
		private void MoveNodeSemanticElementToPackage(RiaSession session, IAbstractDiagramNode node,
		                                              IPackage targetPackage, List<IElement> movedElements)
		{
			if (node.SemanticElement.Owner != targetPackage)
			{
				node.SemanticElement.AssertWriteAccessKind(session);
				targetPackage.AssertWriteAccessKind(session);

				DragDropService.SetParent(session, targetPackage, node.SemanticElement);
				movedElements.Add(node.SemanticElement);
			}
		}

		/// <summary>
		/// Gathers references from every lane of every region that has a package; lanes without a
		/// package contribute nothing.
		/// </summary>
		private List<RequirementsDiagramLaneNodeReference> GetNodeReferencesInsidePackageLanes(RequirementsDiagram requirementskDiagram)
		{
			List<RequirementsDiagramLaneNodeReference> nodeReferencesInsideLanes = new List<RequirementsDiagramLaneNodeReference>();

			foreach (var region in requirementskDiagram.RequirementsDiagramRegions)
			{
				foreach (var lane in region.RequirementsDiagramLanes.Where(l => l.Package != null))
				{
					nodeReferencesInsideLanes.AddRange(lane.LaneNodeReferences);
				}
			}

			return nodeReferencesInsideLanes;
		}

		/// <summary>
		/// Maps the package-lane references to their nodes, dropping references that have no
		/// requirement node.
		/// </summary>
		private List<IAbstractDiagramNode> GetNodesInsidePackageLanes(RequirementsDiagram requirementsDiagram)
		{
			List<IAbstractDiagramNode> nodesInsidePackageLanes = new List<IAbstractDiagramNode>();
			List<RequirementsDiagramLaneNodeReference> nodeReferencesInsideLanes = GetNodeReferencesInsidePackageLanes(requirementsDiagram);

			foreach (var nodeRef in nodeReferencesInsideLanes)
			{
				var node = GetLaneNodeIfAffectedByMoveToLanePackage(nodeRef);

				if (node != null)
				{
					nodesInsidePackageLanes.Add(node);
				}
			}

			return nodesInsidePackageLanes;
		}

		/// <summary>
		/// Yields the referenced requirement node's instance, or null when the reference has none.
		/// </summary>
		public static IAbstractDiagramNode GetLaneNodeIfAffectedByMoveToLanePackage(RequirementsDiagramLaneNodeReference nodeReference)
		{
			if (nodeReference.RequirementNode != null)
			{
				return nodeReference.RequirementNode.Instance;
			}

			return null;
		}

		/// <summary>
		/// Uses the first RequirementsDiagramLaneDialogData in the input and ignores any other view
		/// data.
		/// </summary>
		public ViewData UpdateRequirementDiagramLane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var diagramLane = contextEntity as RequirementsDiagramLane;

			if (diagramLane == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}

			var inputViewData = inputViewDatas.OfType<RequirementsDiagramLaneDialogData>().FirstOrDefault();
			if (inputViewData == null)
			{
				throw new ArgumentException(nameof(inputViewDatas));
			}

			ViewDataServiceFactory.UpdateViewData(session, inputViewData);

			if (inputViewData.RemoveAllNodes)
			{
				// ToList copies the references first, so the loop does not enumerate the lane's
				// collection while nodes and references are being removed. Each node is removed
				// before its reference.
				foreach (var nodeReference in diagramLane.LaneNodeReferences.ToList())
				{
					nodeReference.Instance.AbstractDiagramNode.Remove();
					nodeReference.Instance.Remove();
				}
			}

			// With an empty id list the first pass moves nothing, so the second pass moves every
			// node left in the lane into the lane's package, if the lane has one.
			MoveNodeSemanticElementsToLanePackage(session, diagramLane.LaneNodeReferences, new List<EntityId>());

			return null;
		}

		/// <summary>
		/// For each moved element whose type name is listed in RequirementsDiagramConstants
		/// (SubtypeName is used for domain elements), every diagram node of it is checked. A node
		/// is removed if any of its requirement lane references points to a lane whose package is
		/// not the element's owner package. Removal is deferred until after the scan, so the
		/// collections being enumerated do not change during the loop.
		/// </summary>
		public static void RemoveRequirementDiagramNodesInsideInvalidLanes(RiaSession session, List<IElement> movedElements)
		{
			List<IAbstractDiagramNode> toRemove = new List<IAbstractDiagramNode>();

			foreach (var element in movedElements)
			{
				var elementFullName = element.GetType().FullName;
				if (element is IDomainElement)
				{
					elementFullName = ((IDomainElement)element).SubtypeName;
				}

				if (RequirementsDiagramConstants.SemanticTypeFullNamesToSynchronizeRequirementLanePackage.Contains(elementFullName))
				{
					var elementOwner = element.Owner as IPackage;

					// Elements whose owner is not a package are skipped entirely.
					if (elementOwner == null)
					{
						continue;
					}

					var semanticNodes = element.DiagramElements.OfType<IAbstractDiagramNode>();

					foreach (var semanticNode in semanticNodes)
					{
						// Only lane references of the RequirementsDiagramLaneNodeReference subtype
						// are resolved to wrappers.
						var laneReferences = semanticNode.LaneReferences.Where(r => r.SubtypeName == typeof(RequirementsDiagramLaneNodeReference).FullName);

						// get node reference
						foreach (var laneReference in laneReferences)
						{
							var nodeReference = EntityService.GetWrapperInstance(session, typeof(RequirementsDiagramLaneNodeReference).FullName, laneReference) as RequirementsDiagramLaneNodeReference;

							// A lane without a package never causes removal. Break adds a node
							// once and stops checking its other lanes.
							if (nodeReference?.RequirementsDiagramLane.Package != null && nodeReference?.RequirementsDiagramLane.Package != elementOwner)
							{
								toRemove.Add(semanticNode);
								break;
							}
						}
					}
				}
			}

			foreach (var removeNode in toRemove)
			{
				removeNode.Remove();
			}
		}

		/// <summary>
		/// The context may be a diagram or a lane. With a lane, the diagram is reached through the
		/// lane's region, and every inserted node also gets a lane reference to that lane.
		/// </summary>
		public ViewData InsertIntermediaryNodesAndSubNodesAndEdges(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var requirementsDiagram = contextEntity as RequirementsDiagram;
			var requirementsDiagramLane = contextEntity as RequirementsDiagramLane;

			if (requirementsDiagramLane != null)
			{
				requirementsDiagram = requirementsDiagramLane.RequirementsDiagramRegion.RequirementsDiagram;
			}

			if (requirementsDiagram == null)
			{
				throw new ArgumentException(nameof(contextEntity));
			}

			var nodesInsidePackageLanes = GetNodesInsidePackageLanes(requirementsDiagram);
			var insertedEntityIds = new List<EntityId>();
			var intermediaryNodes = new Collection<ViewData>();
			var intermediaryLinks = new Collection<ViewData>();
			
			foreach (var inputViewData in inputViewDatas)
			{
				// Classification uses only reflection. A view data with an IntermediaryId property
				// and no entity id is a node. Otherwise, one with any source, target or common
				// intermediary id property is a link. Anything else throws. Nested child items
				// still lacking a UniqueNodeId are also queued as links.
				var intermediaryIdProperernPropertyInfo1 = inputViewData.GetType().GetProperty("IntermediaryId");
				var sourceProperty = inputViewData.GetType().GetProperty("SourceNodeIntermediaryId");
				var targetProperty = inputViewData.GetType().GetProperty("TargetNodeIntermediaryId");
				var commonProperty = inputViewData.GetType().GetProperty("CommonNodeIntermediaryId");

				if (intermediaryIdProperernPropertyInfo1 != null && inputViewData.EntityId == null)
				{
					intermediaryNodes.Add(inputViewData);
				}
				else if (sourceProperty != null || targetProperty != null || commonProperty != null)
				{
					intermediaryLinks.Add(inputViewData);
				}
				else
				{
					throw new ArgumentException("Only intermediary views expected");
				}

				foreach (var toAdd in FindIntermediaryUniquePartViewDatas(inputViewData))
				{
					intermediaryLinks.Add(toAdd);
				}
			}

			// All nodes are inserted before any link is processed, so the mapping holds every
			// placeholder a link can refer to. A duplicate intermediary id makes Dictionary.Add
			// throw.
			var intermediaryIdToEntityIdMapping = new Dictionary<string, EntityId>();

			foreach (var dialogData in intermediaryNodes)
			{
				var intermediaryId = GetIntermediaryId(dialogData);

				if (string.IsNullOrEmpty(intermediaryId))
				{
					throw new ArgumentException("Intermediary Id for node expected");
				}

				var entityId = ViewDataServiceFactory.InsertViewData(session, dialogData);

				intermediaryIdToEntityIdMapping.Add(intermediaryId, entityId);
				insertedEntityIds.Add(entityId);

				if (requirementsDiagramLane != null)
				{
					CreateLaneNodeReference(session, requirementsDiagramLane, entityId);
				}
			}

			var alreadyProcessedLinkViewData = new List<ViewData>();

			// set ids based on intermediary ids
			foreach (var intermediaryLinkViewData in intermediaryLinks)
			{
				TryFillIntermediaryProperty(intermediaryLinkViewData, "SourceNodeIntermediaryId", "SourceNodeId", intermediaryIdToEntityIdMapping);
				TryFillIntermediaryProperty(intermediaryLinkViewData, "TargetNodeIntermediaryId", "TargetNodeId", intermediaryIdToEntityIdMapping);
				TryFillIntermediaryProperty(intermediaryLinkViewData, "CommonNodeIntermediaryId", "CommonNodeId", intermediaryIdToEntityIdMapping);

				// Links whose UniqueNodeIntermediaryId was resolved are only filled here, and the
				// next loop neither inserts nor updates them.
				if (!string.IsNullOrEmpty(TryFillIntermediaryProperty(intermediaryLinkViewData, "UniqueNodeIntermediaryId", "UniqueNodeId", intermediaryIdToEntityIdMapping)))
				{
					alreadyProcessedLinkViewData.Add(intermediaryLinkViewData);
				}
			}

			foreach (var intermediaryLinkViewData in intermediaryLinks)
			{
				if (alreadyProcessedLinkViewData.Exists(v => v == intermediaryLinkViewData))
				{
					continue;
				}

				// Links that already have an entity id are updated, and the rest are inserted.
				if (intermediaryLinkViewData.EntityId != null)
				{
					ViewDataServiceFactory.UpdateViewData(session, intermediaryLinkViewData);
				}
				else
				{
					ViewDataServiceFactory.InsertViewData(session, intermediaryLinkViewData);
				}
			}

			var nodeReferencesInsidePackageLanes = GetNodeReferencesInsidePackageLanes(requirementsDiagram);

			// insertedEntityIds holds only node ids, so the first move pass acts on newly created
			// nodes alone.
			MoveNodeSemanticElementsToCorrespondingPackages(session, requirementsDiagram.Package, nodesInsidePackageLanes, nodeReferencesInsidePackageLanes, insertedEntityIds);

			return null;
		}

		/// <summary>
		/// A null lane is a no-op. Otherwise the node is loaded by id and a lane reference is built
		/// as in the insert path, but stored with SaveOrUpdate.
		/// </summary>
		private void CreateLaneNodeReference(RiaSession session,
		                                     RequirementsDiagramLane requirementsDiagramLane, EntityId nodeEntityId)
		{
			if (requirementsDiagramLane == null)
			{
				return;
			}

			var requirementNode = EntityService.QueryEntity<IAbstractDiagramNode>(session, nodeEntityId);
			var laneReference = new RequirementsDiagramLaneNodeReference(session)
			{
				RequirementsDiagramLane = requirementsDiagramLane
			};
			laneReference.Instance.Name = string.Empty;
			laneReference.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(RequirementsDiagramLaneNodeReference));
			laneReference.Instance.AbstractDiagramNode = requirementNode;
			session.SaveOrUpdate(laneReference);
		}

		/// <summary>
		/// Searches two levels. First it reads the view data's attributed properties typed as
		/// ViewData. On each non-null value it reads attributed ViewDataCollection properties and
		/// enumerates their Items via reflection. It returns items that have a UniqueNodeId
		/// property whose value is null and that also declare a UniqueNodeIntermediaryId property.
		/// </summary>
		private IList<ViewData> FindIntermediaryUniquePartViewDatas(ViewData possibleViewData)
		{
			IList<ViewData> viewDatasToAdd = new List<ViewData>();
			var viewDataPropertyInfos1 = GetPropertiesWithCustomAttributeAndType(possibleViewData.GetType(), typeof(ViewDataChildViewCollectionAttribute), typeof(ViewData));

			foreach (var viewDataProperty in viewDataPropertyInfos1)
			{
				var viewData1 = viewDataProperty.GetValue(possibleViewData, null);

				if (viewData1 == null)
				{
					continue;
				}

				var viewDataPropertyInfos2 = GetPropertiesWithCustomAttributeAndType(viewData1.GetType(), typeof(ViewDataChildViewCollectionAttribute), typeof(ViewDataCollection<ViewData>));

				foreach (var viewDataProperty2 in viewDataPropertyInfos2)
				{
					var collection = viewDataProperty2.GetValue(viewData1, null);

					if (collection == null)
					{
						continue;
					}

					var itemsProperty = collection.GetType().GetProperty("Items");
					if (itemsProperty == null)
					{
						continue;
					}

					var toProcess = (IEnumerable<ViewData>)itemsProperty.GetValue(collection, null);
					foreach (var viewDataElement in toProcess)
					{
						var viewUniquePropertyInfo = viewDataElement.GetType().GetProperty("UniqueNodeId");
						if (viewUniquePropertyInfo != null && viewUniquePropertyInfo.GetValue(viewDataElement, null) == null && viewDataElement.GetType().GetProperty("UniqueNodeIntermediaryId") != null)
						{
							viewDatasToAdd.Add(viewDataElement);
						}
					}
				}
			}

			return viewDatasToAdd;
		}

		/// <summary>
		/// Selects public properties carrying ViewDataChildViewCollectionAttribute whose type
		/// matches propertyTypeType according to IsAssignaleType.
		/// </summary>
		private IList<PropertyInfo> GetPropertiesWithCustomAttributeAndType(Type viewDataTypeInfo, Type customAttributeType, Type propertyTypeType)
		{
			IList<PropertyInfo> viewDataPropertyInfos1 = new List<PropertyInfo>();

			foreach (var property in viewDataTypeInfo.GetProperties())
			{
				if (property.GetCustomAttributes(typeof(ViewDataChildViewCollectionAttribute), false).Count() > 0 && IsAssignaleType(propertyTypeType, property.PropertyType))
				{
					viewDataPropertyInfos1.Add(property);
				}
			}

			return viewDataPropertyInfos1;
		}

		/// <summary>
		/// When both types are generic, they must share the generic definition and have exactly one
		/// type argument, and the arguments are compared by assignability. For example,
		/// ViewDataCollection&lt;ViewData&gt; accepts ViewDataCollection&lt;T&gt; for any T derived
		/// from ViewData. Both generic but with different definitions gives false; otherwise plain
		/// IsAssignableFrom decides.
		/// </summary>
		private static bool IsAssignaleType(Type typeToExpect, Type typeToTest)
		{
			if (typeToExpect.IsGenericType && typeToTest.IsGenericType)
			{
				if (typeToExpect.GetGenericTypeDefinition() == typeToTest.GetGenericTypeDefinition())
				{
					var genericArgumentsLeft = typeToExpect.GetGenericArguments();
					var genericArgumentsRight = typeToTest.GetGenericArguments();

					if (genericArgumentsLeft.Length == 1 && genericArgumentsLeft.Length == genericArgumentsRight.Length)
					{
						return genericArgumentsLeft[0].IsAssignableFrom(genericArgumentsRight[0]);
					}
				}
			}
			else
			{
				return typeToExpect.IsAssignableFrom(typeToTest);
			}

			return false;
		}

		/// <summary>
		/// Relies on the IntermediaryId property existing, which holds for view data classified as
		/// nodes; a non-string value yields null.
		/// </summary>
		private string GetIntermediaryId(ViewData nodeViewData)
		{
			return nodeViewData.GetType().GetProperty("IntermediaryId").GetValue(nodeViewData, null) as string;
		}

		/// <summary>
		/// If the property exists and holds a string, the id is looked up and written into
		/// propertyToFill. For example, "n1" mapped to E7 sets SourceNodeId to E7 and returns "n1".
		/// An id missing from the mapping makes the indexer throw KeyNotFoundException, and a
		/// missing property or null value returns null.
		/// </summary>
		private static string TryFillIntermediaryProperty(ViewData intermediaryLinkViewData, string intermediaryPropertyToTest, string propertyToFill, Dictionary<string, EntityId> inteintermediaryIdToEntityIdMapping)
		{
			var intermediarySourceProperty = intermediaryLinkViewData.GetType().GetProperty(intermediaryPropertyToTest);

			if (intermediarySourceProperty != null)
			{
				var intermediaryId = intermediarySourceProperty.GetValue(intermediaryLinkViewData, null) as string;

				if (intermediaryId != null)
				{
					var sourceEntityId = inteintermediaryIdToEntityIdMapping[intermediaryId];
					intermediaryLinkViewData.GetType().GetProperty(propertyToFill).SetValue(intermediaryLinkViewData, sourceEntityId, null);
					return intermediaryId;
				}
			}

			return null;
		}

		/// <inheritdoc cref="IModelService.ExecuteCommand"/>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
                        IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Dispatch compares the exact, case-sensitive operation id, and an unknown id throws.
            if (operationId == "InsertNodeWithNodeReferences")
            {
                result = InsertNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertNodeWithNodeReferencesAndInitViewData")
			{
				result = InsertNodeWithNodeReferencesAndInitViewData(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "UpdateElementsAfterResizeMoveNodes")
			{
				result = UpdateElementsAfterResizeMoveNodes(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "UpdateRequirementDiagramLane")
			{
				result = UpdateRequirementDiagramLane(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "InsertIntermediaryNodesAndSubNodesAndEdges")
			{
				result = InsertIntermediaryNodesAndSubNodesAndEdges(session, contextEntity, inputViewDatas, filter);
			}
			else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return result;
        }

    }
}
