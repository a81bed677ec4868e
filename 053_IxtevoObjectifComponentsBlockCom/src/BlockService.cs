using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
	/// <summary>
	/// The class has no fields, so each call depends only on its arguments and on what the session
	/// holds.
	/// </summary>
	public class BlockService : IModelService
	{
		#region Entry Point
		/// <summary>
		/// Picks the handler by an exact, case-sensitive match on operationId and returns that
		/// handler's result unchanged, which for most operations is null.
		/// </summary>
		public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData ret = null;
			if (operationId == "UpdateInitialValueProperties")
			{
				ret = UpdateInitialValueProperties(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "DeleteElement")
			{
				ret = DeleteElement(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "InsertPortPart")
			{
				ret = InsertPortPart(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "GetElementUsages")
			{
				ret = GetElementUsages(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "UpdateBlockAssociationReferenceProperties")
			{
				ret = UpdateBlockAssociationReferenceProperties(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "UpdateReferenceProperty")
			{
				ret = UpdateReferenceProperty(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "UpdateBlockAggregationReferenceProperties")
			{
				ret = UpdateBlockAggregationReferenceProperties(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "QuerySelectFlowProperties")
			{
				ret = QuerySelectFlowProperties(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "QuerySelectBlockOperations")
			{
				ret = QuerySelectBlockOperations(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "InsertPortPartAndInitNew")
			{
				ret = InsertPortPartAndInitNew(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "CreateActivityActionBlockReference")
			{
				ret = CreateActivityActionBlockReference(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "MoveElementsToPackage")
			{
				ret = MoveElementsToPackage(session, contextEntity, inputViewDatas, filter);
			}
			else if (operationId == "CreateFromModelActActionDerivedBlock")
			{
				ret = CreateFromModelActActionDerivedBlock(session, contextEntity, inputViewDatas, filter);
			}
			else
			{
				// An id matching no branch throws a plain Exception whose message carries the id.
				throw new Exception(string.Format("Unknown operation id: {0}", operationId));
			}
			return ret;
		}
		#endregion
		#region Services
		/// <summary>
		/// Reads only the first input view data; null or any other view data type does nothing, and
		/// null is always returned. An aggregation link refreshes that aggregation alone. A block,
		/// or a block shown as a node, refreshes every container and part aggregation of the block.
		/// It then refreshes the reference properties of every association reached through the
		/// block's child reference properties.
		/// </summary>
		public ViewData UpdateInitialValueProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData viewData = inputViewDatas.FirstOrDefault<ViewData>();

			if (viewData is BlockAggregationLinkSemanticViewData baViewData)
			{
				BlockAggregation blockAggregation = EntityService.QueryEntity<BlockAggregation>(session, viewData.EntityId);
				UpdateInitialValueProperties(session, blockAggregation);
			}
			else if (viewData is BlockViewData blockViewData || viewData is BlockNodeBlockViewData blockNodeBlockViewData)
			{
				Block block = EntityService.QueryEntity<Block>(session, viewData.EntityId);
				foreach (BlockAggregation curContainer in block.Containers)
				{
					UpdateInitialValueProperties(session, curContainer);
				}
				foreach (BlockAggregation curPart in block.Parts)
				{
					UpdateInitialValueProperties(session, curPart);
				}
				foreach (ReferenceProperty curChildReferenceProperty in block.ChildReferenceProperties)
				{
					// References that point to an aggregation rather than an association are
					// skipped by this filter.
					foreach(ReferencePropertyReference refPropRef in curChildReferenceProperty.ReferencePropertyReferences.Where(propref => propref.BlockAssociation != null))
					{
						// Walks every reference of the association, not just the child one, so the
						// reference properties at both ends get refreshed.
						foreach(ReferencePropertyReference curRefProp in refPropRef.BlockAssociation.ReferencePropertyReferences)
						{
							UpdateInitialValueProperties(session, curRefProp.ReferenceProperty);
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Removes each initial value built from the value property, then the value property
		/// itself; a null value property does nothing.
		/// </summary>
		private void DeleteValuePropertyAndUpdateInitialValueProperties(RiaSession session, ValueProperty valueProperty)
		{
			if(valueProperty == null)
			{
				return;
			}
			// Enumerates a copy made by ToList, so the removals cannot change the collection being
			// iterated.
			foreach(InitialValueProperty initialValue in valueProperty.InitialValueProperties.ToList())
			{
				initialValue.Instance.Remove();
			}
			valueProperty.Instance.Remove();
		}
		/// <summary>
		/// Syncs an aggregation's initial values with the value properties of its Part block. First
		/// it refreshes the reference property behind the first reference, if there is one. Initial
		/// values whose value property is no longer on the block are unlinked, not deleted, and a
		/// new initial value is added for each value property that has none. For example, a block
		/// with value properties A and B and an aggregation holding values for A and C leaves A
		/// alone, unlinks C and adds B with B's DefaultValue.
		/// </summary>
		private void UpdateInitialValueProperties(RiaSession session, BlockAggregation blockAggregation)
		{
			ReferencePropertyReference refProp = blockAggregation.ReferencePropertyReferences.FirstOrDefault();
			if(refProp != null)
			{
				UpdateInitialValueProperties(session, refProp.ReferenceProperty);
			}
			Block block = blockAggregation.Part;
			// Value properties are matched by Id only, never by reference or name.
			foreach (var curInitialValue in blockAggregation.InitialValueProperties.Where(curInitialValue => 
				{
					return block.ValueProperties.All(curValueProperty =>
					{
						return !(curInitialValue.ValueProperty.Id.Equals(curValueProperty.Id));
					});
				}))
			{
				// Setting BlockAggregation to null detaches the stale initial value from this
				// aggregation; the entity itself is not removed.
				curInitialValue.BlockAggregation = null;
			}

			// Looked up once and shared by every initial value created in the loop below.
			IStereoType initialValueStereoType = SessionExtension.GetGlobalStereoTypeByName(session, "InitialValueProperty");
			foreach(ValueProperty valueProperty in block.ValueProperties)
			{
				if(!blockAggregation.InitialValueProperties.Any(cur => cur.ValueProperty.Id.Equals(valueProperty.Id)))
				{
					// The new initial value is not saved on its own; the only save in this method
					// is the SaveOrUpdate on the aggregation at the end.
					InitialValueProperty blockInitialValueProperty = new InitialValueProperty(session);
					// Starts from the value property's DefaultValue; existing initial values keep
					// whatever value they already hold.
					blockInitialValueProperty.InitialValue = valueProperty.DefaultValue;
					blockInitialValueProperty.Name = "";
					blockInitialValueProperty.StereoType = initialValueStereoType;
					blockInitialValueProperty.ValueProperty = valueProperty;
					blockInitialValueProperty.BlockAggregation = blockAggregation;
				}
			}
			session.SaveOrUpdate(blockAggregation);
		}
		/// <summary>
		/// Same sync as the aggregation overload, but for a reference property: its Type block
		/// supplies the value properties, and unlinking clears ReferenceProperty instead of
		/// BlockAggregation. The reference property is saved at the end.
		/// </summary>
		private void UpdateInitialValueProperties(RiaSession session, ReferenceProperty referenceProperty)
		{
			Block block = referenceProperty.Type;
			foreach (var curInitialValue in referenceProperty.InitialValueProperties.Where(curInitialValue => 
			{
				return block.ValueProperties.All(curValueProperty =>
				{
					return !(curInitialValue.ValueProperty.Id.Equals(curValueProperty.Id));
				});
			}))
			{
				curInitialValue.ReferenceProperty = null;
			}

			IStereoType initialValueStereoType = SessionExtension.GetGlobalStereoTypeByName(session, "InitialValueProperty");
			foreach (ValueProperty valueProperty in block.ValueProperties)
			{
				if (!referenceProperty.InitialValueProperties.Any(cur => cur.ValueProperty.Id.Equals(valueProperty.Id)))
				{
					InitialValueProperty blockInitialValueProperty = new InitialValueProperty(session);
					blockInitialValueProperty.InitialValue = valueProperty.DefaultValue;
					blockInitialValueProperty.Name = "";
					blockInitialValueProperty.StereoType = initialValueStereoType;
					blockInitialValueProperty.ValueProperty = valueProperty;
					blockInitialValueProperty.ReferenceProperty = referenceProperty;
				}
			}
			session.SaveOrUpdate(referenceProperty);
		}
		/// <summary>
		/// The first input view data must be a part node or a reference node, otherwise null is
		/// returned; that node is loaded by EntityId. The second view data is the dialog, and its
		/// type decides which kind of port is created. The result is the view data of the new port
		/// part node, or null when the dialog is missing or of none of the three types.
		/// </summary>
		public ViewData InsertPortPart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			var nodeVD = inputViewDatas.FirstOrDefault();

			PartNode partNode = null;
			ReferenceNode referenceNode = null;

			var partNodeVD = nodeVD as PartNodeViewData;
			if (partNodeVD != null)
				partNode = EntityService.QueryEntity<PartNode>(session, nodeVD.EntityId);
			else
			{
				var refNodeVD = nodeVD as ReferenceNodeViewData;
				if (refNodeVD != null)
					referenceNode = EntityService.QueryEntity<ReferenceNode>(session, nodeVD.EntityId);
				else
					return null;
			}

			var ret = (ViewData)null;
			// ElementAtOrDefault gives null when fewer than two view datas are supplied, which
			// then falls through to the final null.
			var dialogData = inputViewDatas.ElementAtOrDefault(1);

			// The dialog types are tested in this order, and each branch returns, so a dialog
			// matching several of these types goes to the first match.
			if (dialogData is StandardPortNodeDialogData standardPortDialog)
			{
				if (partNode != null)
					ret = InsertStandardPortPart(session, standardPortDialog, partNode);
				else if (referenceNode != null)
					ret = InsertStandardPortPart(session, standardPortDialog, referenceNode);
				return ret;
			}

			if (dialogData is FlowPortNodeDialogData flowPortDialog)
			{
				if (partNode != null)
					ret = InsertFlowPortPart(session, flowPortDialog, partNode);
				else if (referenceNode != null)
					ret = InsertFlowPortPart(session, flowPortDialog, referenceNode);
				return ret;
			}

			if (dialogData is PortNodeDialogData portDialog)
			{
				if (partNode != null)
					ret = InsertPortPartPort(session, portDialog, partNode);
				else if (referenceNode != null)
					ret = InsertPortPartPort(session, portDialog, referenceNode);
				return ret;
			}

			return null;
		}

		/// <summary>
		/// Creates three linked entities. The StandardPort is owned by the part's block, so the
		/// port belongs to the block type. The StandardPortPartNode is owned by the diagram part
		/// node and takes its position and size from the dialog. The StandardPortPart is owned by
		/// the aggregation and ties that aggregation to the new port.
		/// </summary>
		private StandardPortPartNodeViewData InsertStandardPortPart(RiaSession session, StandardPortNodeDialogData standardPortDialog, PartNode partNode)
		{
			BlockAggregation partWrapper = partNode.BlockAggregation;

			Block block = partWrapper.Part;

			StandardPort initStandardPort = new StandardPort(session);
			initStandardPort.Instance.Owner = block.Instance;
			initStandardPort.Block = block;
			initStandardPort.Name = standardPortDialog.SemanticElement.Name;
			initStandardPort.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "StandardPort");
			// The port is saved before the node and the part that refer to it are built.
			session.SaveOrUpdate(initStandardPort);

			StandardPortPartNode initStandardPortPartNode = new StandardPortPartNode(session);
			initStandardPortPartNode.Instance.Owner = partNode.Instance;
			initStandardPortPartNode.PartNode = partNode;
			initStandardPortPartNode.Name = "";
			initStandardPortPartNode.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "StandardPortPartNode");
			initStandardPortPartNode.Instance.X = standardPortDialog.X;
			initStandardPortPartNode.Instance.Y = standardPortDialog.Y;
			initStandardPortPartNode.Instance.Width = standardPortDialog.Width;
			initStandardPortPartNode.Instance.Height = standardPortDialog.Height;

			StandardPortPart initStandardPortPart = new StandardPortPart(session);
			initStandardPortPart.Instance.Owner = partWrapper.Instance;
			initStandardPortPart.Name = "";
			initStandardPortPart.BlockAggregation = partWrapper;
			initStandardPortPart.StandardPort = initStandardPort;
			initStandardPortPart.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "StandardPortPart");

			// The part is never saved by itself; it is linked to the node just before the node's
			// SaveOrUpdate.
			initStandardPortPartNode.StandardPortPart = initStandardPortPart;
			session.SaveOrUpdate(initStandardPortPartNode);

			return ViewDataServiceFactory.QueryViewData<StandardPortPartNodeViewData>(session, initStandardPortPartNode, 0);
		}
		/// <summary>
		/// Reference-node variant of the part-node overload. The port goes on the reference
		/// property's Type block, and the StandardPortPart is owned by and linked to the reference
		/// property instead of an aggregation.
		/// </summary>
		private StandardPortPartNodeViewData InsertStandardPortPart(RiaSession session, StandardPortNodeDialogData standardPortDialog, ReferenceNode referenceNode)
		{
			ReferenceProperty referenceProperty = referenceNode.ReferenceProperty;

			Block block = referenceProperty.Type;

			StandardPort initStandardPort = new StandardPort(session);
			initStandardPort.Instance.Owner = block.Instance;
			initStandardPort.Block = block;
			initStandardPort.Name = standardPortDialog.SemanticElement.Name;
			initStandardPort.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "StandardPort");
			session.SaveOrUpdate(initStandardPort);

			StandardPortPartNode initStandardPortPartNode = new StandardPortPartNode(session);
			initStandardPortPartNode.Instance.Owner = referenceNode.Instance;
			initStandardPortPartNode.ReferenceNode = referenceNode;
			initStandardPortPartNode.Name = "";
			initStandardPortPartNode.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "StandardPortPartNode");
			initStandardPortPartNode.Instance.X = standardPortDialog.X;
			initStandardPortPartNode.Instance.Y = standardPortDialog.Y;
			initStandardPortPartNode.Instance.Width = standardPortDialog.Width;
			initStandardPortPartNode.Instance.Height = standardPortDialog.Height;

			StandardPortPart initStandardPortPart = new StandardPortPart(session);
			initStandardPortPart.Instance.Owner = referenceProperty.Instance;
			initStandardPortPart.Name = "";
			initStandardPortPart.ReferenceProperty = referenceProperty;
			initStandardPortPart.StandardPort = initStandardPort;
			initStandardPortPart.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "StandardPortPart");

			initStandardPortPartNode.StandardPortPart = initStandardPortPart;
			session.SaveOrUpdate(initStandardPortPartNode);

			return ViewDataServiceFactory.QueryViewData<StandardPortPartNodeViewData>(session, initStandardPortPartNode, 0);
		}

		/// <summary>
		/// For a part node, the flow port belongs to the part's block and the flow port part
		/// belongs to the aggregation.
		/// </summary>
		private FlowPortPartNodeViewData InsertFlowPortPart(RiaSession session, FlowPortNodeDialogData flowPortDialog, PartNode partNode)
		{
			var portOwner = partNode.BlockAggregation.Part.Instance;
			var portPartOwner = partNode.BlockAggregation.Instance.CastToIElement();
			return InsertFlowPortPart(session, flowPortDialog, partNode.Instance, portOwner, portPartOwner);
		}
		/// <summary>
		/// For a reference node, the flow port belongs to the reference property's Type block and
		/// the flow port part belongs to the reference property.
		/// </summary>
		private FlowPortPartNodeViewData InsertFlowPortPart(RiaSession session, FlowPortNodeDialogData flowPortDialog, ReferenceNode referenceNode)
		{
			var portOwner = referenceNode.ReferenceProperty.Type.Instance;
			var portPartOwner = referenceNode.ReferenceProperty.Instance.CastToIElement();
			return InsertFlowPortPart(session, flowPortDialog, referenceNode.Instance, portOwner, portPartOwner);
		}

		/// <summary>
		/// Shared by both flow port overloads: it creates and saves the flow port first, then
		/// builds the diagram node and part that refer to it, and returns the node's view data.
		/// </summary>
		private static FlowPortPartNodeViewData InsertFlowPortPart(RiaSession session, FlowPortNodeDialogData flowPortDialog,
							IAbstractDiagramNode partNode, IDomainElement portOwner, IElement portPartOwner)
		{
			var flowPort = CreateAndSaveFlowPort(session, flowPortDialog, portOwner);
			var flowPortPartNode = CreateFlowPortPartAndReferenceFlowPort(session, flowPortDialog, partNode, flowPort, portPartOwner);

			return ViewDataServiceFactory.QueryViewData<FlowPortPartNodeViewData>(session, flowPortPartNode, 0);
		}

		/// <summary>
		/// Copies name, type, atomic, conjugated, in, out and description from the dialog's
		/// SemanticElement. Type is loaded by the dialog's TypeId. The nested initializer Instance
		/// = { Owner = ... } sets Owner on the existing Instance object rather than replacing
		/// Instance.
		/// </summary>
		private static FlowPort CreateAndSaveFlowPort(RiaSession session, FlowPortNodeDialogData flowPortDialog, IElement portOwner)
		{
			var flowPort = new FlowPort(session)
			{
				Instance = { Owner = portOwner },
				Type = session.QueryEntity<IElement>(flowPortDialog.SemanticElement.TypeId),
				Name = flowPortDialog.SemanticElement.Name,
				IsAtomic = flowPortDialog.SemanticElement.IsAtomic,
				IsConjugated = flowPortDialog.SemanticElement.IsConjugated,
				In = flowPortDialog.SemanticElement.In,
				Out = flowPortDialog.SemanticElement.Out,
				Description = flowPortDialog.SemanticElement.Description,
				StereoType = session.GetGlobalStereoTypeByName("FlowPort"),
			};
			session.SaveOrUpdate(flowPort);
			return flowPort;
		}
		/// <summary>
		/// The node is owned by the diagram node that was passed in and takes its geometry from the
		/// dialog. The FlowPortPart is owned by portPartOwner and points at the flow port. Only the
		/// node is saved here, after the part has been linked to it.
		/// </summary>
		private static FlowPortPartNode CreateFlowPortPartAndReferenceFlowPort(RiaSession session, FlowPortNodeDialogData flowPortDialog,
						IElement partNode, FlowPort flowPort, IElement portPartOwner)
		{
			var flowPortPartNode = new FlowPortPartNode(session)
			{
				Name = string.Empty,
				StereoType = session.GetGlobalStereoTypeByName("FlowPortPartNode")
			};
			flowPortPartNode.Instance.Owner = partNode;
			flowPortPartNode.Instance.X = flowPortDialog.X;
			flowPortPartNode.Instance.Y = flowPortDialog.Y;
			flowPortPartNode.Instance.Width = flowPortDialog.Width;
			flowPortPartNode.Instance.Height = flowPortDialog.Height;

			var flowPortPart = new FlowPortPart(session)
			{
				Name = string.Empty,
				FlowPort = flowPort,
				StereoType = session.GetGlobalStereoTypeByName("FlowPortPart")
			};
			flowPortPart.Instance.Owner = portPartOwner;

			flowPortPartNode.FlowPortPart = flowPortPart;
			session.SaveOrUpdate(flowPortPartNode);
			return flowPortPartNode;
		}

		/// <summary>
		/// Works like the standard port version, but the Port also copies atomic, conjugated, in
		/// and out from the dialog. It gets the dialog's child port flow property relationships as
		/// an owned list.
		/// </summary>
		private PortPartNodeViewData InsertPortPartPort(RiaSession session, PortNodeDialogData portDialog, PartNode partNode)
		{
			BlockAggregation partWrapper = partNode.BlockAggregation;

			Block block = partWrapper.Part;

			Port initPort = new Port(session);
			initPort.Instance.Owner = block.Instance;
			initPort.Block = block;
			initPort.Name = portDialog.SemanticElement.Name;
			initPort.IsAtomic = portDialog.SemanticElement.IsAtomic;
			initPort.IsConjugated = portDialog.SemanticElement.IsConjugated;
			initPort.In = portDialog.SemanticElement.In;
			initPort.Out = portDialog.SemanticElement.Out;
			initPort.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "Port");
			session.SaveOrUpdate(initPort);

			// Runs after the port's save, with the new port as owner of the relationship list
			// taken from the dialog.
			ViewDataServiceFactory.SaveOwnedEntityList<PortFlowPropertyRship, PortFlowPropertyRshipViewData>(session, initPort, initPort.ChildPortFlowPropertyRships, portDialog.SemanticElement.ChildPortFlowPropertyRships);

			PortPartNode initPortPartNode = new PortPartNode(session);
			initPortPartNode.Instance.Owner = partNode.Instance;
			initPortPartNode.PartNode = partNode;
			initPortPartNode.Name = string.Empty;
			initPortPartNode.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PortPartNode");
			initPortPartNode.Instance.X = portDialog.X;
			initPortPartNode.Instance.Y = portDialog.Y;
			initPortPartNode.Instance.Width = portDialog.Width;
			initPortPartNode.Instance.Height = portDialog.Height;

			PortPart initPortPart = new PortPart(session);
			initPortPart.Instance.Owner = partWrapper.Instance;
			initPortPart.Name = string.Empty;
			initPortPart.BlockAggregation = partWrapper;
			initPortPart.Port = initPort;
			initPortPart.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PortPart");

			initPortPartNode.PortPart = initPortPart;
			session.SaveOrUpdate(initPortPartNode);

			return ViewDataServiceFactory.QueryViewData<PortPartNodeViewData>(session, initPortPartNode, 0);
		}
		/// <summary>
		/// Reference-node variant: the port goes on the reference property's Type block and the
		/// PortPart is owned by the reference property. Unlike the part-node variant, it persists
		/// the port and the node with Save instead of SaveOrUpdate.
		/// </summary>
		private PortPartNodeViewData InsertPortPartPort(RiaSession session, PortNodeDialogData portDialog, ReferenceNode referenceNode)
		{
			ReferenceProperty referenceProperty = referenceNode.ReferenceProperty;

			Block block = referenceProperty.Type;

			Port initPort = new Port(session);
			initPort.Instance.Owner = block.Instance;
			initPort.Block = block;
			initPort.Name = portDialog.SemanticElement.Name;
			initPort.IsAtomic = portDialog.SemanticElement.IsAtomic;
			initPort.IsConjugated = portDialog.SemanticElement.IsConjugated;
			initPort.In = portDialog.SemanticElement.In;
			initPort.Out = portDialog.SemanticElement.Out;
			initPort.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "Port");
			session.Save(initPort);

			ViewDataServiceFactory.SaveOwnedEntityList<PortFlowPropertyRship, PortFlowPropertyRshipViewData>(session, initPort, initPort.ChildPortFlowPropertyRships, portDialog.SemanticElement.ChildPortFlowPropertyRships);

			PortPartNode initPortPartNode = new PortPartNode(session);
			initPortPartNode.Instance.Owner = referenceNode.Instance;
			initPortPartNode.ReferenceNode = referenceNode;
			initPortPartNode.Name = "";
			initPortPartNode.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PortPartNode");
			initPortPartNode.Instance.X = portDialog.X;
			initPortPartNode.Instance.Y = portDialog.Y;
			initPortPartNode.Instance.Width = portDialog.Width;
			initPortPartNode.Instance.Height = portDialog.Height;

			PortPart initPortPart = new PortPart(session);
			initPortPart.Instance.Owner = referenceProperty.Instance;
			initPortPart.Name = "";
			initPortPart.ReferenceProperty = referenceProperty;
			initPortPart.Port = initPort;
			initPortPart.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PortPart");

			initPortPartNode.PortPart = initPortPart;
			session.Save(initPortPartNode);

			return ViewDataServiceFactory.QueryViewData<PortPartNodeViewData>(session, initPortPartNode, 0);
		}
		/// <summary>
		/// For every reference of the aggregation, deletes the referenced property and then the
		/// reference, and finally the aggregation itself; null does nothing.
		/// </summary>
		private void DeleteBlockAggregationAndReferenceProperties(RiaSession session, BlockAggregation blockAggregation)
		{
			if (blockAggregation == null)
			{
				return;
			}
			foreach (ReferencePropertyReference curReferenceProperty in blockAggregation.ReferencePropertyReferences)
			{
				session.Delete(curReferenceProperty.ReferenceProperty);
				session.Delete(curReferenceProperty);
			}
			session.Delete(blockAggregation);
		}
		#region CreateReferenceProperty
		/// <summary>
		/// Builds a reference property owned by owner, typed as type, with the given name and
		/// cardinality, plus a nameless ReferencePropertyReference linking it to the association.
		/// Neither new object is saved directly; only the owner block and the association are
		/// passed to SaveOrUpdate.
		/// </summary>
		private ReferenceProperty CreateReferenceProperty(RiaSession session, Block owner, string name, string cardinality, Block type, BlockAssociation association)
		{
			IStereoType referencePropertyStereoType = SessionExtension.GetGlobalStereoTypeByName(session, "ReferenceProperty");
			IStereoType referencePropertyReferenceStereoType = SessionExtension.GetGlobalStereoTypeByName(session, "ReferencePropertyReference");
			ReferenceProperty referenceProperty = new ReferenceProperty(session)
			{
				Cardinality = cardinality,
				Name = name,
				Block = owner,
				StereoType = referencePropertyStereoType,
				Type = type,
			};
			ReferencePropertyReference referenceReferenceProperty = new ReferencePropertyReference(session)
			{
				BlockAssociation = association,
				ReferenceProperty = referenceProperty,
				StereoType = referencePropertyReferenceStereoType,
				Name = ""
			};
			session.SaveOrUpdate(owner);
			session.SaveOrUpdate(association);
			return referenceProperty;
		}
		/// <summary>
		/// Same as the association overload, but the reference links the property to an
		/// aggregation, and the aggregation is the one saved.
		/// </summary>
		private ReferenceProperty CreateReferenceProperty(RiaSession session, Block owner, string name, string cardinality, Block type, BlockAggregation aggregation)
		{
			IStereoType referencePropertyStereoType = SessionExtension.GetGlobalStereoTypeByName(session, "ReferenceProperty");
			IStereoType referencePropertyReferenceStereoType = SessionExtension.GetGlobalStereoTypeByName(session, "ReferencePropertyReference");
			ReferenceProperty referenceProperty = new ReferenceProperty(session) {
				Cardinality = cardinality,
				Name = name,
				Block = owner,
				StereoType = referencePropertyStereoType,
				Type = type,
			};
			ReferencePropertyReference referenceReferenceProperty = new ReferencePropertyReference(session) {
				BlockAggregation = aggregation,
				ReferenceProperty = referenceProperty,
				StereoType = referencePropertyReferenceStereoType,
				Name = ""
			};
			session.SaveOrUpdate(owner);
			session.SaveOrUpdate(aggregation);
			return referenceProperty;
		}
		#endregion CreateReferenceProperty
		/// <summary>
		/// Removes a reference property and updates the association or aggregation behind it, which
		/// it finds through its first reference; null does nothing. For an association, the
		/// navigable flags flip so that the end whose block owned the deleted property becomes
		/// non-navigable. If no references are left, a reference property is rebuilt on the
		/// opposite block. For an aggregation, ContainerIsNavigable becomes true, which
		/// UpdateBlockAggregationReferenceProperties reads as "no reference property".
		/// </summary>
		private void DeleteReferenceProperty(RiaSession session, ReferenceProperty referenceProperty)
		{
			if (referenceProperty == null)
			{
				return;
			}
			BlockAssociation association = referenceProperty.ReferencePropertyReferences.FirstOrDefault()?.BlockAssociation;
			BlockAggregation aggregation = referenceProperty.ReferencePropertyReferences.FirstOrDefault()?.BlockAggregation;
			if (association != null)
			{
				// If the owning block is neither end, both flags are false, the navigable flags
				// stay as they are and nothing is recreated.
				bool isFirstblock = referenceProperty.Block.Id.Equals(association.FirstBlock.Id);
				bool isSecondBlock = referenceProperty.Block.Id.Equals(association.SecondBlock.Id);
				foreach (ReferencePropertyReference referenceReferenceProperty in referenceProperty.ReferencePropertyReferences)
				{
					session.Delete(referenceReferenceProperty);
				}
				session.Delete(referenceProperty);
				// Checked after the deletes above, so it counts what the association still holds.
				if (association.ReferencePropertyReferences.Count == 0)
				{
					IStereoType referencePropertyStereoType = SessionExtension.GetGlobalStereoTypeByName(session, "ReferenceProperty");
					IStereoType referencePropertyReferenceStereoType = SessionExtension.GetGlobalStereoTypeByName(session, "ReferencePropertyReference");
					if (isFirstblock)
					{
						association.FirstEndIsNavigable = false;
						association.SecondEndIsNavigable = true;
						// Example: deleting the property owned by FirstBlock leaves the second end
						// navigable and recreates the property on SecondBlock, named
						// FirstRoleName, with FirstCardinality and type FirstBlock.
						// CreateReferenceProperty saves the association, which also writes the
						// flipped flags.
						ReferenceProperty recreatedReferenceProperty = this.CreateReferenceProperty(session, association.SecondBlock, association.FirstRoleName, association.FirstCardinality, association.FirstBlock, association);
						UpdateInitialValueProperties(session, recreatedReferenceProperty);
					}
					else if (isSecondBlock)
					{
						association.FirstEndIsNavigable = true;
						association.SecondEndIsNavigable = false;
						ReferenceProperty recreatedReferenceProperty = this.CreateReferenceProperty(session, association.FirstBlock, association.SecondRoleName, association.SecondCardinality, association.SecondBlock, association);
						UpdateInitialValueProperties(session, recreatedReferenceProperty);
					}
				} 
				else
				{
					if (isFirstblock)
					{
						association.FirstEndIsNavigable = false;
						association.SecondEndIsNavigable = true;
					}
					else if (isSecondBlock)
					{
						association.FirstEndIsNavigable = true;
						association.SecondEndIsNavigable = false;
					}
					// When other references remain, nothing is recreated; only the flags change
					// and are saved here.
					session.SaveOrUpdate(association);
				}
			}
			if (aggregation != null)
			{
				foreach (ReferencePropertyReference referenceReferenceProperty in referenceProperty.ReferencePropertyReferences)
				{
					session.Delete(referenceReferenceProperty);
				}
				session.Delete(referenceProperty);
				aggregation.ContainerIsNavigable = true;
				session.SaveOrUpdate(aggregation);
			}
		}
		/// <summary>
		/// Same cascade as for aggregations: each referenced property and its reference are deleted
		/// before the association itself.
		/// </summary>
		private void DeleteBlockAssociationAndReferenceProperties(RiaSession session, BlockAssociation blockAssociation)
		{
			if (blockAssociation == null)
			{
				return;
			}
			foreach (ReferencePropertyReference curReferenceProperty in blockAssociation.ReferencePropertyReferences)
			{
				session.Delete(curReferenceProperty.ReferenceProperty);
				session.Delete(curReferenceProperty);
			}
			session.Delete(blockAssociation);
		}
		/// <summary>
		/// Chooses the delete routine by the runtime type of contextEntity and always returns null;
		/// null context does nothing. The checks are separate ifs, not else-ifs, so an entity of
		/// more than one listed type runs every matching routine in this order.
		/// </summary>
		public ViewData DeleteElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (contextEntity == null)
			{
				return null;
			}
			if (contextEntity is Unit)
			{
				this.DeleteUnit(session, (Unit)contextEntity);
			}
			if (contextEntity is QuantityKind)
			{
				this.DeleteQuantityKind(session, (QuantityKind)contextEntity);
			}
			if (contextEntity is ValueProperty)
			{
				DeleteValuePropertyAndUpdateInitialValueProperties(session, (ValueProperty)contextEntity);
			}
			if (contextEntity is StandardPort)
			{
				this.DeleteStandardPortAndParts(session, (StandardPort)contextEntity);
			}
			if (contextEntity is Port)
			{
				this.DeletePortAndParts(session, (Port)contextEntity);
			}
			if (contextEntity is FlowPort)
			{
				this.DeleteFlowPortAndParts(session, (FlowPort)contextEntity);
			}
			if (contextEntity is BlockAssociation)
			{
				this.DeleteBlockAssociationAndReferenceProperties(session, (BlockAssociation)contextEntity);
			}
			if (contextEntity is BlockAggregation)
			{
				this.DeleteBlockAggregationAndReferenceProperties(session, (BlockAggregation)contextEntity);
			}
			if (contextEntity is ReferenceProperty)
			{
				this.DeleteReferenceProperty(session, (ReferenceProperty)contextEntity);
			}
			if (contextEntity is Block)
			{
				DeleteBlock(session, (Block)contextEntity);
			}
			return null;
		}
		/// <summary>
		/// The first input view data must be non-null, but only that check uses it. The context
		/// type picks the usage query, and the first matching type returns its result. Any other
		/// context gives null.
		/// </summary>
		public ViewData GetElementUsages(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ElementUsageContextViewData ret;
			if (inputViewDatas.FirstOrDefault<ViewData>() == null)
			{
				return null;
			}
			if (contextEntity is Signal)
			{
				GetSignalUsages(session, (Signal)contextEntity, out ret);
				return ret;
			}
			if (contextEntity is FlowSpecification)
			{
				GetFlowSpecificationUsages(session, (FlowSpecification)contextEntity, out ret);
				return ret;
			}
			if (contextEntity is BlockValueType)
			{
				GetBlockValueTypeUsages(session, (BlockValueType)contextEntity, out ret);
				return ret;
			}
			if (contextEntity is Block)
			{
				GetBlockUsages(session, (Block)contextEntity, out ret);
				return ret;
			}
			return null;
		}
		/// <summary>
		/// Deletes the reference properties, and their references, reached through the block's
		/// FirstBlocks and SecondBlocks associations and through its Parts aggregations, then the
		/// block. The associations and aggregations themselves are not deleted here.
		/// </summary>
		private void DeleteBlock(RiaSession session, Block block)
		{
			if (block == null)
			{
				return;
			}
			foreach (ReferencePropertyReference referencePropertyReference in block.FirstBlocks
				.SelectMany(cur => cur.ReferencePropertyReferences)
				.Concat(block.SecondBlocks.SelectMany(cur => cur.ReferencePropertyReferences))
				.Concat(block.Parts.SelectMany(cur => cur.ReferencePropertyReferences)))
			{
				session.Delete(referencePropertyReference.ReferenceProperty);
				session.Delete(referencePropertyReference);
			}
			session.Delete(block);
		}
		/// <summary>
		/// Removes each unit property through its Instance, then the unit; null does nothing.
		/// </summary>
		private void DeleteUnit(RiaSession session, Unit unit)
		{
			if (unit == null)
			{
				return;
			}
			foreach (UnitProperty unitProperty in unit.UnitProperties)
			{
				unitProperty.Instance.Remove();
			}
			unit.Instance.Remove();
		}
		/// <summary>
		/// Sets the out value to null when the specification is null. Otherwise it lists one entry
		/// for each flow port that GetFlowPorts returns for the specification, with the port's
		/// Block given as the owner.
		/// </summary>
		private void GetFlowSpecificationUsages(RiaSession session, FlowSpecification flowSpecification, out ElementUsageContextViewData elementUsagesViewData)
		{
			elementUsagesViewData = null;
			if (flowSpecification == null)
			{
				return;
			}
			elementUsagesViewData = new ElementUsageContextViewData { ContextElementId = session.GetEntityId(flowSpecification), UsageEntries = new ViewDataCollection<ElementUsageContextEntryViewData>() };
			foreach (FlowPort port in flowSpecification.Instance.GetFlowPorts(session))
			{
				ElementUsageContextEntryViewData entry = new ElementUsageContextEntryViewData
				{
					ElementId = session.GetEntityId(port),
					ElementName = port.Name,
					ElementStereoTypeName = port.StereoType.Name,
					ElementOwnerId = session.GetEntityId(port.Block),
					ElementOwnerName = port.Block.Name,
					ElementOwnerStereoTypeName = port.Block.StereoType.Name
				};
				elementUsagesViewData.UsageEntries.Add(entry);
			}
		}
		/// <summary>
		/// Lists the flow ports, then the flow properties, returned for the block's instance. A
		/// flow property's owner is its FlowSpecification when set, otherwise its Block.
		/// </summary>
		private void GetBlockUsages(RiaSession session, Block block, out ElementUsageContextViewData elementUsagesViewData)
		{
			elementUsagesViewData = null;
			if (block == null)
			{
				return;
			}
			elementUsagesViewData = new ElementUsageContextViewData { ContextElementId = session.GetEntityId(block), UsageEntries = new ViewDataCollection<ElementUsageContextEntryViewData>() };
			foreach (FlowPort port in block.Instance.GetFlowPorts(session))
			{
				ElementUsageContextEntryViewData entry = new ElementUsageContextEntryViewData
				{
					ElementId = session.GetEntityId(port),
					ElementName = port.Name,
					ElementStereoTypeName = port.StereoType.Name,
					ElementOwnerId = session.GetEntityId(port.Block),
					ElementOwnerName = port.Block.Name,
					ElementOwnerStereoTypeName = port.Block.StereoType.Name
				};
				elementUsagesViewData.UsageEntries.Add(entry);
			}
			foreach (FlowProperty flowProperty in block.Instance.GetFlowProperties(session))
			{
				// If a flow property has neither a FlowSpecification nor a Block, entry stays null
				// and that null is still added to UsageEntries.
				ElementUsageContextEntryViewData entry = null;
				if (flowProperty.FlowSpecification != null)
				{
					entry = new ElementUsageContextEntryViewData
					{
						ElementId = session.GetEntityId(flowProperty),
						ElementName = flowProperty.Name,
						ElementStereoTypeName = flowProperty.StereoType.Name,
						ElementOwnerId = session.GetEntityId(flowProperty.FlowSpecification),
						ElementOwnerName = flowProperty.FlowSpecification.Name,
						ElementOwnerStereoTypeName = flowProperty.FlowSpecification.StereoType.Name
					};
				}
				else if (flowProperty.Block != null)
				{
					entry = new ElementUsageContextEntryViewData
					{
						ElementId = session.GetEntityId(flowProperty),
						ElementName = flowProperty.Name,
						ElementStereoTypeName = flowProperty.StereoType.Name,
						ElementOwnerId = session.GetEntityId(flowProperty.Block),
						ElementOwnerName = flowProperty.Block.Name,
						ElementOwnerStereoTypeName = flowProperty.Block.StereoType.Name
					};
				}
				elementUsagesViewData.UsageEntries.Add(entry);
			}
		}
		/// <summary>
		/// Same pattern as GetBlockUsages, but it first lists the value properties in
		/// BlockValueProperties, each with its owning Block, before the flow ports and flow
		/// properties.
		/// </summary>
		private void GetBlockValueTypeUsages(RiaSession session, BlockValueType blockValueType, out ElementUsageContextViewData elementUsagesViewData)
		{
			elementUsagesViewData = null;
			if (blockValueType == null)
			{
				return;
			}
			elementUsagesViewData = new ElementUsageContextViewData { ContextElementId = session.GetEntityId(blockValueType), UsageEntries = new ViewDataCollection<ElementUsageContextEntryViewData>() };
			foreach (ValueProperty property in blockValueType.BlockValueProperties)
			{
				ElementUsageContextEntryViewData entry = new ElementUsageContextEntryViewData
				{
					ElementId = session.GetEntityId(property),
					ElementName = property.Name,
					ElementStereoTypeName = property.StereoType.Name,
					ElementOwnerId = session.GetEntityId(property.Block),
					ElementOwnerName = property.Block.Name,
					ElementOwnerStereoTypeName = property.Block.StereoType.Name
				};
				elementUsagesViewData.UsageEntries.Add(entry);
			}
			foreach (FlowPort port in blockValueType.Instance.GetFlowPorts(session))
			{
				ElementUsageContextEntryViewData entry = new ElementUsageContextEntryViewData
				{
					ElementId = session.GetEntityId(port),
					ElementName = port.Name,
					ElementStereoTypeName = port.StereoType.Name,
					ElementOwnerId = session.GetEntityId(port.Block),
					ElementOwnerName = port.Block.Name,
					ElementOwnerStereoTypeName = port.Block.StereoType.Name
				};
				elementUsagesViewData.UsageEntries.Add(entry);
			}
			foreach (var flowProperty in blockValueType.Instance.GetFlowProperties(session))
			{
				ElementUsageContextEntryViewData entry = null;
				if (flowProperty.FlowSpecification != null)
				{
					entry = new ElementUsageContextEntryViewData
					{
						ElementId = session.GetEntityId(flowProperty),
						ElementName = flowProperty.Name,
						ElementStereoTypeName = flowProperty.StereoType.Name,
						ElementOwnerId = session.GetEntityId(flowProperty.FlowSpecification),
						ElementOwnerName = flowProperty.FlowSpecification.Name,
						ElementOwnerStereoTypeName = flowProperty.FlowSpecification.StereoType.Name
					};
				}
				else if (flowProperty.Block != null)
				{
					entry = new ElementUsageContextEntryViewData
					{
						ElementId = session.GetEntityId(flowProperty),
						ElementName = flowProperty.Name,
						ElementStereoTypeName = flowProperty.StereoType.Name,
						ElementOwnerId = session.GetEntityId(flowProperty.Block),
						ElementOwnerName = flowProperty.Block.Name,
						ElementOwnerStereoTypeName = flowProperty.Block.StereoType.Name
					};
				}
				elementUsagesViewData.UsageEntries.Add(entry);
			}
		}
		/// <summary>
		/// Same flow port and flow property listing as GetBlockUsages, run for a signal.
		/// </summary>
		private void GetSignalUsages(RiaSession session, Signal signal, out ElementUsageContextViewData elementUsagesViewData)
		{
			elementUsagesViewData = null;
			if (signal == null)
			{
				return;
			}
			elementUsagesViewData = new ElementUsageContextViewData { ContextElementId = session.GetEntityId(signal), UsageEntries = new ViewDataCollection<ElementUsageContextEntryViewData>() };
			foreach (FlowPort port in signal.Instance.GetFlowPorts(session))
			{
				ElementUsageContextEntryViewData entry = new ElementUsageContextEntryViewData
				{
					ElementId = session.GetEntityId(port),
					ElementName = port.Name,
					ElementStereoTypeName = port.StereoType.Name,
					ElementOwnerId = session.GetEntityId(port.Block),
					ElementOwnerName = port.Block.Name,
					ElementOwnerStereoTypeName = port.Block.StereoType.Name
				};
				elementUsagesViewData.UsageEntries.Add(entry);
			}
			foreach (FlowProperty flowProperty in signal.Instance.GetFlowProperties(session))
			{
				ElementUsageContextEntryViewData entry = null;
				if (flowProperty.FlowSpecification != null)
				{
					entry = new ElementUsageContextEntryViewData
					{
						ElementId = session.GetEntityId(flowProperty),
						ElementName = flowProperty.Name,
						ElementStereoTypeName = flowProperty.StereoType.Name,
						ElementOwnerId = session.GetEntityId(flowProperty.FlowSpecification),
						ElementOwnerName = flowProperty.FlowSpecification.Name,
						ElementOwnerStereoTypeName = flowProperty.FlowSpecification.StereoType.Name
					};
				}
				else if (flowProperty.Block != null)
				{
					entry = new ElementUsageContextEntryViewData
					{
						ElementId = session.GetEntityId(flowProperty),
						ElementName = flowProperty.Name,
						ElementStereoTypeName = flowProperty.StereoType.Name,
						ElementOwnerId = session.GetEntityId(flowProperty.Block),
						ElementOwnerName = flowProperty.Block.Name,
						ElementOwnerStereoTypeName = flowProperty.Block.StereoType.Name
					};
				}
				elementUsagesViewData.UsageEntries.Add(entry);
			}
		}
		/// <summary>
		/// Units keep existing and only lose their link to the quantity kind. The kind's properties
		/// are removed, then the kind.
		/// </summary>
		private void DeleteQuantityKind(RiaSession session, QuantityKind quantityKind)
		{
			if (quantityKind == null)
			{
				return;
			}
			foreach (Unit unit in quantityKind.Units)
			{
				unit.QuantityKind = null;
			}
			foreach (QuantityKindProperty quantityKindProperty in quantityKind.QuantityKindProperties)
			{
				quantityKindProperty.Instance.Remove();
			}
			quantityKind.Instance.Remove();
		}
		/// <summary>
		/// This and the two methods below share one pattern: remove every part that refers to the
		/// port, then the port itself. A null port does nothing.
		/// </summary>
		private void DeleteFlowPortAndParts(RiaSession session, FlowPort flowPort)
		{
			if (flowPort == null)
			{
				return;
			}
			foreach (FlowPortPart flowPortPart in flowPort.FlowPortParts)
			{
				flowPortPart.Instance.Remove();
			}
			flowPort.Instance.Remove();
		}
		private void DeleteStandardPortAndParts(RiaSession session, StandardPort standardPort)
		{
			if (standardPort == null)
			{
				return;
			}
			foreach (StandardPortPart standardPortPart in standardPort.StandardPortParts)
			{
				standardPortPart.Instance.Remove();
			}
			standardPort.Instance.Remove();
		}
		private void DeletePortAndParts(RiaSession session, Port port)
		{
			if (port == null)
			{
				return;
			}
			foreach (PortPart portPart in port.PortParts)
			{
				portPart.Instance.Remove();
			}
			port.Instance.Remove();
		}
		/// <summary>
		/// Writes the dialog's name and cardinality onto the association end or aggregation
		/// container that the reference property mirrors, not onto the property itself. That needs
		/// dialog data first, a ReferenceProperty context and at least one reference, otherwise
		/// null. The Update…ReferenceProperties handlers copy the end values back onto reference
		/// properties.
		/// </summary>
		public ViewData UpdateReferenceProperty(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ReferencePropertyDialogData referencePropertyDialogData = inputViewDatas.FirstOrDefault() as ReferencePropertyDialogData;
			if (referencePropertyDialogData == null)
			{
				return null;
			}
			ReferenceProperty referenceProperty = contextEntity as ReferenceProperty;
			if (referenceProperty == null)
			{
				return null;
			}
			if (referenceProperty.ReferencePropertyReferences.Count == 0)
			{
				return null;
			}
			BlockAssociation association = referenceProperty.ReferencePropertyReferences.First().BlockAssociation;
			BlockAggregation aggregation = referenceProperty.ReferencePropertyReferences.First().BlockAggregation;
			if (association != null)
			{
				bool isFirstblock = referenceProperty.Block.Id.Equals(association.FirstBlock.Id);
				bool isSecondBlock = referenceProperty.Block.Id.Equals(association.SecondBlock.Id);
				// A property owned by FirstBlock mirrors the second end, so the dialog updates
				// SecondRoleName and SecondCardinality, and the other way round for SecondBlock.
				if (isFirstblock)
				{
					// These comparisons only skip assignments of equal values; the association is
					// saved either way.
					if (association.SecondRoleName != referencePropertyDialogData.Name)
					{
						association.SecondRoleName = referencePropertyDialogData.Name;
					}
					if (association.SecondCardinality != referencePropertyDialogData.Cardinality)
					{
						association.SecondCardinality = referencePropertyDialogData.Cardinality;
					}
					session.SaveOrUpdate(association);
				} 
				else if (isSecondBlock)
				{
					if (association.FirstRoleName != referencePropertyDialogData.Name)
					{
						association.FirstRoleName = referencePropertyDialogData.Name;
					}
					if (association.FirstCardinality != referencePropertyDialogData.Cardinality)
					{
						association.FirstCardinality = referencePropertyDialogData.Cardinality;
					}
					session.SaveOrUpdate(association);
				}
			}
			if (aggregation != null)
			{
				if (aggregation.ContainerRoleName != referencePropertyDialogData.Name)
				{
					aggregation.ContainerRoleName = referencePropertyDialogData.Name;
				}
				if (aggregation.ContainerCardinality != referencePropertyDialogData.Cardinality)
				{
					aggregation.ContainerCardinality = referencePropertyDialogData.Cardinality;
				}
				session.SaveOrUpdate(aggregation);
			}
			return null;
		}
		/// <summary>
		/// Brings the aggregation's single reference property in line with its container end.
		/// ContainerIsNavigable false means a property should exist. It is created on Part, named
		/// ContainerRoleName and typed Container, when missing, or renamed and re-carded when
		/// present. ContainerIsNavigable true deletes any existing property and its reference.
		/// </summary>
		public ViewData UpdateBlockAggregationReferenceProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData viewData = inputViewDatas.FirstOrDefault<ViewData>();

			if (viewData is BlockAggregationLinkSemanticViewData dialogData)
			{
				ReferenceProperty referenceProperty = null;
				BlockAggregation aggregation = EntityService.QueryEntity<BlockAggregation>(session, viewData.EntityId);
				// Only the first reference is considered; an aggregation is handled here as having
				// at most one reference property.
				ReferencePropertyReference referenceReferenceProperty = aggregation.ReferencePropertyReferences.FirstOrDefault();
				if (referenceReferenceProperty != null)
				{
					referenceProperty = referenceReferenceProperty.ReferenceProperty;
				}
				bool doesReferenceExist = !aggregation.ContainerIsNavigable;
				SessionExtension.GetGlobalStereoTypeByName(session, "ReferenceProperty");
				SessionExtension.GetGlobalStereoTypeByName(session, "ReferencePropertyReference");
				if (doesReferenceExist)
				{
					if (referenceProperty == null)
					{
						ReferenceProperty recreatedReferenceProperty = CreateReferenceProperty(session, aggregation.Part, aggregation.ContainerRoleName,
							aggregation.ContainerCardinality, aggregation.Container, aggregation);
						// A newly created property gets its initial values straight away; an
						// existing one is only renamed and re-carded.
						UpdateInitialValueProperties(session, recreatedReferenceProperty);
					} else
					{
						if (referenceProperty.Name != aggregation.ContainerRoleName)
						{
							referenceProperty.Name = aggregation.ContainerRoleName;
						}
						if (referenceProperty.Cardinality != aggregation.ContainerCardinality)
						{
							referenceProperty.Cardinality = aggregation.ContainerCardinality;
						}
						session.SaveOrUpdate(referenceProperty);
					}
				} 
				else
				{
					if (referenceReferenceProperty != null)
					{
						session.Delete(referenceReferenceProperty.ReferenceProperty);
						session.Delete(referenceReferenceProperty);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Brings both reference properties of an association in line with its ends. Each end's
		/// property is created, updated or deleted depending on the navigable flags. The property
		/// owned by FirstBlock takes SecondRoleName, SecondCardinality and type SecondBlock, and
		/// the property owned by SecondBlock mirrors the first end.
		/// </summary>
		public ViewData UpdateBlockAssociationReferenceProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			ViewData viewData = inputViewDatas.FirstOrDefault<ViewData>();

			if (viewData is BlockAssociationLinkSemanticViewData dialogData)
			{
				ReferenceProperty firstReferenceProperty = null;
				ReferenceProperty secondReferenceProperty = null;
				BlockAssociation blockAssociation = EntityService.QueryEntity<BlockAssociation>(session, viewData.EntityId);
				// The references are told apart by which end block owns their reference property.
				ReferencePropertyReference firstCurReferenceProperty = blockAssociation.ReferencePropertyReferences.FirstOrDefault(cur => cur.ReferenceProperty.Block.Id.Equals(blockAssociation.FirstBlock.Id));
				ReferencePropertyReference secondCurReferenceProperty = blockAssociation.ReferencePropertyReferences.FirstOrDefault(cur => cur.ReferenceProperty.Block.Id.Equals(blockAssociation.SecondBlock.Id));
				if (firstCurReferenceProperty != null)
				{
					firstReferenceProperty = firstCurReferenceProperty.ReferenceProperty;
				}
				if (secondCurReferenceProperty != null)
				{
					secondReferenceProperty = secondCurReferenceProperty.ReferenceProperty;
				}
				// Truth table: both flags true or both false keep both properties; only
				// FirstEndIsNavigable true keeps only the first; only SecondEndIsNavigable true
				// keeps only the second. This matches DeleteReferenceProperty, which sets the
				// owning end to false and the other to true.
				bool doesFirstReferenceExist = blockAssociation.FirstEndIsNavigable || !blockAssociation.SecondEndIsNavigable;
				bool doesSecondReferenceExist = blockAssociation.SecondEndIsNavigable || !blockAssociation.FirstEndIsNavigable;
				SessionExtension.GetGlobalStereoTypeByName(session, "ReferenceProperty");
				SessionExtension.GetGlobalStereoTypeByName(session, "ReferencePropertyReference");
				if (doesFirstReferenceExist)
				{
					if (firstReferenceProperty == null)
					{
						ReferenceProperty recreatedReferenceProperty = CreateReferenceProperty(session, blockAssociation.FirstBlock, blockAssociation.SecondRoleName,
							blockAssociation.SecondCardinality, blockAssociation.SecondBlock, blockAssociation);
						UpdateInitialValueProperties(session, recreatedReferenceProperty);

					} else
					{
						if (firstReferenceProperty.Name != blockAssociation.SecondRoleName)
						{
							firstReferenceProperty.Name = blockAssociation.SecondRoleName;
						}
						if (firstReferenceProperty.Cardinality != blockAssociation.SecondCardinality)
						{
							firstReferenceProperty.Cardinality = blockAssociation.SecondCardinality;
						}
						session.SaveOrUpdate(firstReferenceProperty);
					}
				}
				else
				{
					// Deleting removes the property before its reference, the same order as in the
					// other delete routines.
					if (firstCurReferenceProperty != null)
					{
						session.Delete(firstCurReferenceProperty.ReferenceProperty);
						session.Delete(firstCurReferenceProperty);
					}
				}

				if (doesSecondReferenceExist)
				{
					if (secondReferenceProperty == null)
					{
						ReferenceProperty recreatedReferenceProperty = CreateReferenceProperty(session, blockAssociation.SecondBlock, blockAssociation.FirstRoleName,
							blockAssociation.FirstCardinality, blockAssociation.FirstBlock, blockAssociation);
						UpdateInitialValueProperties(session, recreatedReferenceProperty);

					}
					else
					{
						if (secondReferenceProperty.Name != blockAssociation.FirstRoleName)
						{
							secondReferenceProperty.Name = blockAssociation.FirstRoleName;
						}
						if (secondReferenceProperty.Cardinality != blockAssociation.FirstCardinality)
						{
							secondReferenceProperty.Cardinality = blockAssociation.FirstCardinality;
						}
						session.SaveOrUpdate(secondReferenceProperty);
					}
				}
				else
				{
					if (secondCurReferenceProperty != null)
					{
						session.Delete(secondCurReferenceProperty.ReferenceProperty);
						session.Delete(secondCurReferenceProperty);
					}
				}
			}
			return null;
		}
        /// <summary>
        /// Resolves the block through GetBlock and returns its SelectFlowPropertiesDialogData; a
        /// missing input or an unresolved block throws a plain Exception.
        /// </summary>
        public ViewData QuerySelectFlowProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return this.QueryViewDataBlockSelectViewData<SelectFlowPropertiesDialogData>(session, contextEntity, inputViewDatas);
        }
        public ViewData QuerySelectBlockOperations(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return QueryViewDataPortOperation(session, contextEntity, inputViewDatas);
        }
        /// <summary>
        /// Any view data type can be requested for the resolved block; the first input view data is
        /// used only to find that block.
        /// </summary>
        private ViewData QueryViewDataBlockSelectViewData<TViewData>(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas) where TViewData : ViewData
        {
            ViewData first = inputViewDatas.FirstOrDefault();
            if (first == null)
            {
                throw new Exception();
            }
            Block block = GetBlock(session, contextEntity, first);
            if (block == null)
            {
                throw new Exception();
            }
            return ViewDataServiceFactory.QueryViewData<TViewData>(session, block, 0);
        }
        /// <summary>
        /// Builds SelectPortOperationsDialogData for a port. Block holds the operations of the
        /// block that owns the port, and RefBlock those of the port's type block. Which of the two
        /// are filled depends on the port's stereotype. The input must be a PortDialogData whose
        /// Element and StereoTypeId are set, otherwise ArgumentException is thrown.
        /// </summary>
        private ViewData QueryViewDataPortOperation(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas)
        {
            ViewData inputViewData = inputViewDatas.FirstOrDefault();
            if (inputViewData == null)
            {
                throw new Exception();
            }
            PortDialogData srcViewData = inputViewData as PortDialogData;
            if (srcViewData == null || srcViewData.Element == null || srcViewData.Element.StereoTypeId == null)
            {
                throw new ArgumentException("StereoTypeId in port inputviewdata not set");
            }
            IStereoType stereoType = session.QueryEntity<IStereoType>(srcViewData.Element.StereoTypeId);
            SessionExtension.GetGlobalStereoTypeByType(session, typeof(Port));
            IStereoType stereoTypeFullPort = SessionExtension.GetGlobalStereoTypeByName(session, "FullPort");
            IStereoType stereoTypeProxyPort = SessionExtension.GetGlobalStereoTypeByName(session, "ProxyPort");
            var ret = new SelectPortOperationsDialogData
			{
                StereoTypeId = srcViewData.Element.StereoTypeId
            };

            var hasTarget = false;
            var hasSource = false;
            // A prefix match on HierarchicalSuperStereotypeId. FullPort is tested first, so it
            // wins if both prefixes match. A full port gets only the source (RefBlock), a proxy
            // port only the target (Block), and any other stereotype both.
            if (stereoType.HierarchicalSuperStereotypeId.StartsWith(stereoTypeFullPort.HierarchicalSuperStereotypeId))
            {
                hasSource = true;
            }
            else if (stereoType.HierarchicalSuperStereotypeId.StartsWith(stereoTypeProxyPort.HierarchicalSuperStereotypeId))
            {
                hasTarget = true;
            }
            else
            {
                hasSource = true;
                hasTarget = true;
            }
            if (hasTarget)
            {
                Block block = GetBlock(session, contextEntity, inputViewData);
                if (block != null)
                {
                    ret.Block = ViewDataServiceFactory.QueryViewData<SelectBlockOperationsDialogData>(session, block, 0);
                    // When both are wanted and the port's TypeId is the owning block itself, the
                    // source is dropped so the same block is not queried again as RefBlock.
                    if (hasSource && srcViewData.TypeId != null && EntityExtension.KeyEquals(srcViewData.TypeId, block.Id))
                    {
                        hasSource = false;
                    }
                }
            }
            if (hasSource)
            {
                // RefBlock stays unset when no block is found for TypeId.
                Block block = session.QueryEntity<Block>(srcViewData.TypeId);
                if (block != null)
                {
                    ret.RefBlock = ViewDataServiceFactory.QueryViewData<SelectBlockOperationsDialogData>(session, block, 0);
                }
            }
            return ret;
        }
        /// <summary>
        /// Tries three sources in order: a Port context gives its Block; otherwise the view data's
        /// EntityId is loaded as a Block; otherwise its OwnerEntityId goes through
        /// GetBlockByEntityId. If none applies, null is returned.
        /// </summary>
        private static Block GetBlock(RiaSession session, object contextEntity, ViewData inputViewData)
        {
            Block block = null;
            Port port = contextEntity as Port;
            if (port != null)
            {
                block = port.Block;
            }
            else if (inputViewData.EntityId != null)
            {
                block = session.QueryEntity<Block>(inputViewData.EntityId);
            }
            else if (inputViewData.OwnerEntityId != null)
            {
                block = GetBlockByEntityId(session, inputViewData.OwnerEntityId);
            }
            return block;
        }
        /// <summary>
        /// Matches the entity's full type name exactly. A Block id returns that block, a
        /// BlockAggregation id returns its ParentBlock, and a ReferenceNode id returns the Block
        /// owning the node's reference property. Any other type gives null, so renaming these
        /// wrapper types breaks the lookup.
        /// </summary>
        private static Block GetBlockByEntityId(RiaSession session, EntityId entityId)
        {
            Block block = null;
            string entityTypeId = entityId.EntityTypeId;
            if (!(entityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"))
            {
                if (!(entityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"))
                {
                    if (entityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
                    {
                        block = session.QueryEntity<ReferenceNode>(entityId).ReferenceProperty.Block;
                    }
                }
                else
                {
                    block = session.QueryEntity<BlockAggregation>(entityId).ParentBlock;
                }
            }
            else
            {
                block = session.QueryEntity<Block>(entityId);
            }
            return block;
        }
        /// <summary>
        /// Runs InsertPortPart and ignores its result. It then initialises a fresh view data of the
        /// same runtime type as the second input, for that input's owner entity, with an empty
        /// filter list. A missing second view data throws on GetType.
        /// </summary>
        public ViewData InsertPortPartAndInitNew(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            this.InsertPortPart(session, contextEntity, inputViewDatas, filter);
            ViewData instanceViewData = inputViewDatas.ElementAtOrDefault(1);
            return session.InitViewData(instanceViewData.GetType().FullName, session.QueryEntity(instanceViewData.OwnerEntityId), 0, new List<Filter>());
        }
        public ViewData CreateActivityActionBlockReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return null;
        }
		/// <summary>
		/// The context must be an IPackage; null or anything else throws ArgumentNullException, and
		/// a null input list throws ArgumentException.
		/// </summary>
		public ViewData MoveElementsToPackage(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			if (contextEntity == null || !(contextEntity is IPackage))
				throw new ArgumentNullException(nameof(contextEntity));
			if (inputViewDatas == null)
				throw new ArgumentException(nameof(inputViewDatas));
			var owner = (IPackage)contextEntity;
			List<IElement> elements = new List<IElement>();
			// View datas whose entity cannot be loaded or is not an IElement are skipped without
			// error.
			foreach (var vd in inputViewDatas)
			{
				var entity = session.QueryEntity(vd.EntityId);
				if (entity != null)
				{
					var element = entity.CastToIElement();
					if (element != null)
						elements.Add(element);
				}
			}

			// With nothing to move, null is returned before any change is made.
			if (!elements.Any())
				return null;

			// Elements are moved first, and diagram nodes left inside invalid lanes are cleaned up
			// for the same elements afterwards.
			DragDropService.MoveEntities(session, owner, elements);
			BlockDiagramService.RemoveBlockDiagramNodesInsideInvalidLanes(session, elements);
			return null;
		}
		/// <summary>
		/// Creates a new block in a chosen package and links it to a model activity element through
		/// an ActivityActionDerivedBlockRshp. The element comes from the first input view data and
		/// the package from the SelectTargetDialogData. A missing element, a missing dialog or a
		/// target that is not an IPackage throws. The method returns null.
		/// </summary>
		public ViewData CreateFromModelActActionDerivedBlock(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
			// OfType skips null items, so this is the first non-null view data of any type, and
			// its EntityId must name a ModelActivityElement.
			var devianceContextViewData = inputViewDatas.OfType<ViewData>().FirstOrDefault() ?? throw new ArgumentException("devianceContextViewData is not set");
			var modelActivityElement = session.QueryEntity<ModelActivityElement>(devianceContextViewData.EntityId) ?? throw new ArgumentException(nameof(contextEntity));
			var dialogData = inputViewDatas.OfType<SelectTargetDialogData>().FirstOrDefault() ?? throw new Exception("dialogData not set");

			var owner = (session.QueryEntity<IElement>(dialogData.SelectedTargetId) as IPackage) ?? throw new ArgumentException("owner must be of type IPackage");

			session.GetElementContext<object>(session.GetEntityId(owner), ContextSearchOption.Parent);
			IStereoType stereoType = session.GetGlobalStereoTypeByType(typeof(Block));
			// The block's name comes from BlockDialogService, based on the activity element's name
			// and the target package.
			var entity = new Block(session)
			{
				Name = BlockDialogService.GetNewBlockName(session, modelActivityElement.Name, owner),
				StereoType = stereoType,
				Package = owner
			};
			// Generated after Name, StereoType and Package are set, since the block itself is
			// passed to the generator.
			entity.Identifier = IdentifierGeneration.GenerateIdentifier(session, stereoType, entity.CastToIElement(), true);

			// The new block is both ParentBlock and Block of the relationship. The stereotype is
			// looked up by the relationship's own type.
			var blockRshp = new ActivityActionDerivedBlockRshp(session)
			{
				Name = string.Empty,
				StereoType = session.GetGlobalStereoTypeByType(typeof(ActivityActionDerivedBlockRshp)),
				ParentBlock = entity,
				ModelActivityAction = modelActivityElement,
				Block = entity
			};

			// The block is saved before the relationship that refers to it.
			session.SaveOrUpdate(entity);
			session.SaveOrUpdate(blockRshp);

			return null;
		}

		#endregion Services
	}
}
