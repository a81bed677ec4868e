using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaDiagramServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
	/// <summary>
	/// Adds a new node with form to use case diagram
	/// </summary>
	public class AddNodeWithFormToUseCaseDiagramExtension : AddNodeToDiagramExtensionBase<UseCaseDiagram>
	{
		/// <summary>
		/// All semantic entities types that are valid for this extension.
		/// </summary>
		private static HashSet<string> ValidSemanticTypes = new HashSet<string>
		{
			"Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase",
			"Ixtevo.Objectif.Components.EntityComponent.Entities.IActor",
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona",
			"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario",
			"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase",
			"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
			"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram",
			"Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram",
			"Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
			"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram",
			"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram",
			"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
			"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram",
		};

		/// <summary>
		/// Adds the node to a diagram.
		/// Invokes diagram specific validation before creating the node.
		/// </summary>
		protected override void AddNodeToDiagram(RiaSession session, object contextEntity, UseCaseDiagram contextDiagram, IFormNodeView nodeData)
		{
			// Validation runs before creation so that a rejection leaves no node behind.
			ExecuteCustomValidation(session, contextDiagram, contextEntity, nodeData);
			EntityId newNodeEntityId = RiaDiagramService.ExecuteCreateNode(session, contextEntity, contextDiagram, nodeData);

			// A null id means the framework created no node; the server message gives internal
			// detail while the exception carries a resource key for the client.
			if (newNodeEntityId == null)
			{
				session.AddServerMessage(MessageType.Error, "AddNodeWithFormToUseCaseDiagramExtension.AddNodeToDiagram(): newNodeEntityId is not set");
				throw new Exception(@"Diagram_CreateNodeWithForm_Message_Node_NotCreated");
			}
		}

		/// <summary>
		/// Executes a custom validation.
		/// </summary>
		/// <param name="session">Used session.</param>
		/// <param name="useCaseDiagram">Diagram instance to add the new node to.</param>
		/// <param name="contextEntity">New node's semantic entity.</param>
		/// <param name="nodeData">New node's form.</param>
		private void ExecuteCustomValidation(RiaSession session, UseCaseDiagram useCaseDiagram, object contextEntity, IFormNodeView nodeData)
		{
		}

		/// <summary>
		/// Checks, if the given semantic entity type is valid for adding to the given diagram.
		/// </summary>
		/// <param name="semanticEntityTypeFullName">
		/// The semantic entity type full name.
		/// </param>
		protected override bool IsSemanticEntityTypeValid(string semanticEntityTypeFullName)
		{
			// Matching uses full type names exactly; a renamed or moved wrapper type stops being
			// accepted until this set is updated.
			return ValidSemanticTypes.Contains(semanticEntityTypeFullName);
		}
	}
}
