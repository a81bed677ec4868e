/*
 * Creates a block diagram under a pattern through a dialog and, when the user asks for it, opens
 * the new diagram's window in the document area. Execute builds and shows the dialog and inserts
 * the diagram on confirmation. It then checks CanProceed before querying and showing the window
 * model. A cancelled dialog goes to OnCancelDialog instead.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Create <see cref="BlockDiagramViewModel"/>
	/// </summary>
	[CommandContext(typeof(PatternViewModel))]
	[CommandPosition(100)]
	public class PatternBlockDiagramCommandsCreateBlockDiagramCommand : CreateViewWithDialogAndProceedCmd<ViewModel, BlockDiagramDialogModel, BlockDiagramViewModel, BlockDiagramWindowModel>
	{
		/// <summary>
		/// The base receives AdditionalChildren as its argument.
		/// </summary>
		public PatternBlockDiagramCommandsCreateBlockDiagramCommand() :
			base("AdditionalChildren")
		{
		}

		#region CreateViewWithDialogAndProceedCmd<ViewModel,BlockDiagramDialogModel,BlockDiagramViewModel,BlockDiagramWindowModel> Members

		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// An extension method decides the redirection, keyed by the context's entity id and
			// the BlockDiagram type name and taking the modifier-key state into account.
			return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "BlockDiagram", areModifierKeysPressed, out redirectionCommand);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			var dialogModel = InitDialog(contextViewModel);
			if (dialogModel != null)
			{
				if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
				{
					// The dialog model is removed from the view model factory before it is
					// inserted as the new diagram.
					ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
					var createdViewModel = ViewModelService.InsertViewModelAndQueryResult<BlockDiagramViewModel>(dialogModel);
					// A null result from the insert skips opening any window.
					if (createdViewModel != null && CanProceed(contextViewModel, dialogModel, createdViewModel))
					{
						// The window model for the created diagram is queried with
						// CommandMethods.Second.
						var viewModelToProceed = ViewModelService.QueryViewModel<BlockDiagramWindowModel>(createdViewModel, CommandMethods.Second);
						ShowViewToProceed(viewModelToProceed);
					}
				}
				else
				{
					OnCancelDialog(dialogModel);
				}
			}
		}

		protected override void ShowViewToProceed(BlockDiagramWindowModel viewModelToProceed)
		{
			if (viewModelToProceed != null)
			{
				WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
			}
		}

		public override bool CanProceed(ViewModel contextViewModel, BlockDiagramDialogModel dialogModel, BlockDiagramViewModel createdViewModel)
		{
			// Proceeding depends only on the dialog's OpenDiagram flag.
			return dialogModel.OpenDiagram;
		}

		#endregion
	}
}
