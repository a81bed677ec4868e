/*
 * Base for extensions that place an existing semantic entity as a node on a diagram of one wrapper
 * type. AddNodeToDiagram checks its four arguments for null and resolves the diagram into
 * TDiagramType. It then checks the entity's type name with IsSemanticEntityTypeValid and only
 * after that calls the derived overload. Each failed check posts an error message to the session
 * and then throws. IsValid runs the same diagram resolution but posts no messages.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions
{
	public abstract class AddNodeToDiagramExtensionBase<TDiagramType> : IAddNodeToDiagramExtension where TDiagramType : class, IDomainEntityWrapper
	{
		public void AddNodeToDiagram(RiaSession session, object semanticEntity, object contextDiagram, IFormNodeView formNodeViewData)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			if (semanticEntity == null)
				throw new ArgumentNullException("semanticEntity");

			if (contextDiagram == null)
				throw new ArgumentNullException("contextDiagram");

			if (formNodeViewData == null)
				throw new ArgumentNullException("formNodeViewData");

			TDiagramType entityOrWrapper;
			if (!TryGetDiagramInstance(session, contextDiagram, out entityOrWrapper))
			{
				session.AddServerMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, "Wrapper of \"" + contextDiagram.GetType().FullName + "\" does not exist", null);
				throw new Exception("Diagram_CreateNodeWithForm_Message_EntityOfDiagram_DoesNotExist");
			}

			// A domain element is checked by its SubtypeName; any other object is checked by its
			// runtime full type name.
			var semanticSubtypeName = semanticEntity is IDomainElement ? ((IDomainElement)semanticEntity).SubtypeName : semanticEntity.GetType().FullName;

			if (!IsSemanticEntityTypeValid(semanticSubtypeName))
			{
				session.AddServerMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, "The type \"" + semanticSubtypeName + "\" is not valid for diagram of type \"" + contextDiagram.GetType().FullName + "\"", null);
				throw new Exception("Diagram_CreateNodeWithForm_Message_Node_NotValid");
			}

			AddNodeToDiagram(session, semanticEntity, entityOrWrapper, formNodeViewData);
		}

		public bool IsValid(RiaSession session, object contextDiagram)
		{
			TDiagramType entityOrWrapper;
			return TryGetDiagramInstance(session, contextDiagram, out entityOrWrapper);
		}

		/// <summary>
		/// Accepts a TDiagramType passed in directly only if its wrapped instance is a diagram.
		/// Otherwise it accepts a diagram whose SubtypeName equals the full name of TDiagramType
		/// and looks it up by id. A lookup that returns null or throws gives false.
		/// </summary>
		internal bool TryGetDiagramInstance(RiaSession session, object contextDiagram, out TDiagramType entityOrWrapper)
		{
			entityOrWrapper = contextDiagram as TDiagramType;
			if (entityOrWrapper != null)
				return entityOrWrapper.GetInstance() is IAbstractDiagram;

			var diagram = contextDiagram as IAbstractDiagram;
			if (diagram == null) return false;

			if (diagram.SubtypeName != typeof (TDiagramType).FullName)
				return false;

			try
			{
				entityOrWrapper = EntityService.QueryEntity<TDiagramType>(session, EntityService.GetEntityId(session, diagram));
				return entityOrWrapper != null;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns false by default, so every node is rejected unless a subclass overrides this.
		/// </summary>
		protected virtual bool IsSemanticEntityTypeValid(string semanticEntityFullTypeName)
		{
			return false;
		}

		protected abstract void AddNodeToDiagram(RiaSession session, Object contextEntity, TDiagramType contextDiagram, IFormNodeView formNodeViewData);
	}
}
