/*
 * Base for extensions that create a new node on a diagram for a semantic entity of type
 * TNodeSemanticType and return the new node's id. CreateNode checks its four arguments for null
 * and requires the diagram to be an AbstractDomainEntityWrapper whose instance is an
 * IAbstractDiagram. It then resolves the entity into TNodeSemanticType and checks the diagram's
 * SubtypeName with IsDiagramTypeValid before calling the derived overload. Each failed check posts
 * an error message to the session and then throws. IsValid repeats only the entity resolution.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaDiagramServices.Interfaces;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions
{
	public abstract class CreateNodeExtensionBase<TNodeSemanticType> : ICreateNodeExtension where TNodeSemanticType : class
	{
		public EntityId CreateNode(RiaSession session, object semanticEntity, object contextDiagram, IFormNodeView formNodeViewData)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			if (semanticEntity == null)
				throw new ArgumentNullException("semanticEntity");

			if (contextDiagram == null)
				throw new ArgumentNullException("contextDiagram");

			if (formNodeViewData == null)
				throw new ArgumentNullException("formNodeViewData");

            // The diagram is not looked up by id; only a wrapper passed in directly is accepted,
            // and anything else fails.
            var diagramWrapper = contextDiagram as AbstractDomainEntityWrapper;
            if (! (contextDiagram is AbstractDomainEntityWrapper))
            {
				session.AddServerMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, "\"" + contextDiagram.GetType().FullName + "\" is not an AbstractDomainEntityWrapper", null);
				throw new Exception("Diagram_CreateNodeWithForm_Message_EntityOfDiagram_DoesNotExist");
            }

            var diagramInstance = diagramWrapper.GetInstance() as IAbstractDiagram;
            if (diagramInstance == null)
            {
				session.AddServerMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, "Instance of \"" + contextDiagram.GetType().FullName + "\" is not an IAbstractDiagram", null);
				throw new Exception("Diagram_CreateNodeWithForm_Message_EntityOfDiagram_DoesNotExist");
            }

			TNodeSemanticType semanticEntityOrWrapper;
			if (!TryGetEntityAsSemanticEntity(session, semanticEntity, out semanticEntityOrWrapper))
			{
				session.AddServerMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, "Semantic Type for \"" + semanticEntity.GetType().FullName + "\" does not exist", null);
				throw new Exception("Diagram_CreateNodeWithForm_Message_SemanticEntityOfNode_DoesNotExist");
			}

			// Validity is decided by the diagram's subtype name, not by the semantic entity's
			// type.
			if (!IsDiagramTypeValid(diagramInstance.SubtypeName))
			{
				session.AddServerMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error, "The type \"" + semanticEntity.GetType().FullName + "\" is not valid for diagram of type \"" + diagramInstance.SubtypeName + "\"", null);
				throw new Exception("Diagram_CreateNodeWithForm_Message_Node_NotValid");
			}

            return CreateNode(session, semanticEntityOrWrapper, diagramInstance, formNodeViewData);
		}

		public bool IsValid(RiaSession session, object contextEntity)
		{
			TNodeSemanticType entityOrWrapper;
			return TryGetEntityAsSemanticEntity(session, contextEntity, out entityOrWrapper);
		}

		/// <summary>
		/// An object that is already a TNodeSemanticType is accepted as it is. Otherwise a domain
		/// element whose SubtypeName equals the full name of that type is looked up by id. A lookup
		/// that returns null or throws gives false.
		/// </summary>
		internal bool TryGetEntityAsSemanticEntity(RiaSession session, object contextEntity, out TNodeSemanticType entityOrWrapper)
		{
			entityOrWrapper = contextEntity as TNodeSemanticType;
			if (entityOrWrapper != null)
				return true;

			var diagram = contextEntity as IDomainElement;
			if (diagram == null) return false;

			if (diagram.SubtypeName != typeof (TNodeSemanticType).FullName)
				return false;

			try
			{
				entityOrWrapper = EntityService.QueryEntity<TNodeSemanticType>(session, EntityService.GetEntityId(session, diagram));
				return entityOrWrapper != null;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns false by default, so node creation fails with an error unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual bool IsDiagramTypeValid(string diagramEntityFullTypeName)
		{
			return false;
		}

		protected abstract EntityId CreateNode(RiaSession session, TNodeSemanticType semanticEntity, IAbstractDiagram diagramInstance, IFormNodeView formNodeViewData);
	}
}
