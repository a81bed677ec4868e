/*
 * Creates a requirements diagram for a test set execution and opens it in the document host. The
 * service is first asked whether diagrams already exist. If they do, the web client always sends
 * the create request with the flag false, while the desktop client lets the user choose true or
 * false, or cancel. The flag travels in a ResultViewModel passed to the create operation;
 * QueryExistingDiagram calls this flag overwrite. Every path that yields a diagram re-queries it
 * by EntityId and computes its edge label positions before returning or opening it.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands;

using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Linq;

[CommandPosition(200)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact","TestSetExecution")]
[CommandRequiredAccessRight(AccessKind.Read)]
public class TestSetExecutionCommandsCreateRequirementsDiagramCommand : GenericExecuteCmd
{
	     
	#region Handle methods.	

	protected override string ModelServiceId
	{
		get { return "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestSetExecutionCreateDiagramService"; }
	}

	protected override string OperationId
	{
		get { return "CreateRequirementsDiagramForTestSetExecution"; }
	}

	/// <summary>
	/// This property holds an operation id on the same service that asks whether the test set
	/// execution already has diagrams; a true BooleanResult means it does.
	/// </summary>
	protected string HasMultipleDiagramsForTestSetExecution
	{
		get { return "GetAmountOfDiagrammsFromTestSetExecution"; }
	}

	/// Specify a list of view models that has to be updated after handle has been called.
	/// @param contextViewModel specifies the context view model for the handle action.
	/// @return list of view models as result of the current modification of the context view model
	protected override List<ViewModel> GetViewModelsToRefresh( ViewModel contextViewModel)
	{
		return new List<ViewModel>
		{ 
			contextViewModel 
		};
	} 	

	#endregion
	
	#region Generated HandleShortcut methods
	
	protected override bool GetExecuteAsync(ViewModel contextViewModel)
	{
		return base.GetExecuteAsync(contextViewModel);
	}
	#endregion
	
	#region Execute methods.

	public override void Execute( ViewModel contextViewModel, object contextView)
	{
		// The cursor is set before the try block, and the finally block resets it on every return
		// below.
		ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
		try
		{
			RequirementsDiagramWindowModel diagramVM = new RequirementsDiagramWindowModel();
			ResultViewModel multipleDiragramsResult = ViewModelService.ExecuteOperation(ModelServiceId, HasMultipleDiagramsForTestSetExecution,
			context: contextViewModel, executeAsync: false) as ResultViewModel;
			// If the check gives no answer, the command ends without creating anything.
			if (multipleDiragramsResult == null)
			{
				return;
			}

			if (multipleDiragramsResult?.BooleanResult == true)
			{
				diagramVM = ExecuteWithAlreadyExistingDiagrams(multipleDiragramsResult, contextViewModel);
			}
			else
			{
				diagramVM = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, context: contextViewModel, executeAsync: false)
					as RequirementsDiagramWindowModel;
			}

			// A null value here means the user cancelled or the operation returned no diagram, so
			// nothing is opened.
			if(diagramVM == null)
			{
				return;
			}

			// Requery the diagram view model from the server.
			diagramVM = ViewModelService.QueryViewModel<RequirementsDiagramWindowModel>(diagramVM.EntityId);
			InitLabels(diagramVM);

			// Open the diagram in the document content host.
			WpfViewService.PaneService.OpenInDocumentContentHost(diagramVM);
		}
		finally
		{
		    ViewModelService.CursorService.ResetOverrideCursor() ;		
		}
		
	}

	private RequirementsDiagramWindowModel ExecuteWithAlreadyExistingDiagrams(ResultViewModel result, ViewModel contextViewModel)
	{
		// Any client kind other than WebClient takes the dialog path.
		if (RiaServiceConnection.ClientKind == CoreComponent.CoreViewDatas.Enumerations.ClientKind.WebClient)
		{
			return ExecuteWithAlreadyExistingDiagramsForWebClient(result, contextViewModel);
		}

		return ExecuteWithAlreadyExistingDiagramsForDesktopClient(result, contextViewModel);
	}

	private RequirementsDiagramWindowModel ExecuteWithAlreadyExistingDiagramsForWebClient( ResultViewModel result, ViewModel contextViewModel)
	{
		// The result object from the check is reused as the request, with the flag forced to
		// false.
		result.BooleanResult = false;
		return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel
										,result, new List<ViewModel>(), executeAsync: false) as RequirementsDiagramWindowModel;
	}

	private RequirementsDiagramWindowModel ExecuteWithAlreadyExistingDiagramsForDesktopClient( ResultViewModel result, ViewModel contextViewModel)
	{
		DialogResult dialogResult = ViewModelService.ViewService.ConfirmOrCancel(string.Format(LocalizationService.Localize("TestSetExecutionCommandsCreateRequirementsDiagramCommand_Messagebox_Question"), Environment.NewLine),
		LocalizationService.Localize("TestSetExecutionCommandsCreateRequirementsDiagramCommand_Messagebox_Caption"));
		// Yes sends true and No sends false; Cancel, None or any other answer returns null, which
		// Execute treats as nothing to open.
		switch (dialogResult)
		{
			case DialogResult.Yes:
				result.BooleanResult = true;
				break;
			case DialogResult.No:
				result.BooleanResult = false;
				break;
			case DialogResult.Cancel:
			case DialogResult.None:
				return null;
			default:
				return null;
		}
		return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel
												,result, new List<ViewModel>(), executeAsync: false) as RequirementsDiagramWindowModel;
	}

	private void InitLabels(RequirementsDiagramWindowModel diagram)
	{
		// A failure while computing the label index of one edge is ignored so that the other edges
		// still get theirs; all edges are then updated and re-queried together.
		var edges = diagram.GetEdges();
		foreach (var edge in edges)
		{
			try
			{
			diagram.RoutingStrategy.CalculateEdgeLabelIndex(edge);
			}
			catch
			{ }
		}
		ViewModelService.UpdateAndQueryViewModels(edges.OfType<ViewModel>(), edges.OfType<ViewModel>());
	}

	/// <summary>
	/// This entry point creates a diagram without prompting. It returns null when diagrams already
	/// exist, and a missing check result counts as no existing diagrams.
	/// </summary>
	public ViewModel QueryNewDiagram(ViewModel contextViewModel)
	{
		ResultViewModel multipleDiragramsResult = ViewModelService.ExecuteOperation(ModelServiceId, HasMultipleDiagramsForTestSetExecution,
		context: contextViewModel, executeAsync: false) as ResultViewModel;
		if (multipleDiragramsResult?.BooleanResult ?? false)
		{
			return null;
		}
		var result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, context: contextViewModel, executeAsync: false)
			as RequirementsDiagramWindowModel;
		
		if(result == null)
		{
			return null;
		}

		result = ViewModelService.QueryViewModel<RequirementsDiagramWindowModel>(result.EntityId);
		InitLabels(result);
		return result;
	}

	/// <summary>
	/// This method skips the existence check and sends a new ResultViewModel for the test set
	/// execution, with the flag set to the caller's overwrite choice.
	/// </summary>
	public ViewModel QueryExistingDiagram(ViewModel contextViewModel, bool overwrite)
	{
		ResultViewModel result = new ResultViewModel();
		result.InitNew(contextViewModel.EntityId);
		result.BooleanResult = overwrite;
		RequirementsDiagramWindowModel viewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
		result, new List<ViewModel>(), false) as RequirementsDiagramWindowModel;
		if(viewModel == null)
		{
			return null;
		}
		viewModel = ViewModelService.QueryViewModel<RequirementsDiagramWindowModel>(viewModel.EntityId);
		InitLabels(viewModel);
		return viewModel;
	}

	#endregion

}
