using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Action for Save&New button on a dialog that saves the dialog, and init a new dialog for inserting an entity of similar kind.
	/// </summary>
	[CommandPosition(700)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class MethodDialogSaveAndNewCommand : ViewModelCommand<MethodDialogModel>, IAsyncViewModelCommand
	{
		// ReSharper disable InconsistentNaming

		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		/// <summary>
		/// These identifiers are unused here; the save goes through ExecuteSaveAndNewAction.
		/// </summary>
		private const string OperationId = "InsertAndInitViewData";
		// ReSharper restore InconsistentNaming

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(MethodDialogModel contextViewModel, object contextView)
		{
			// Save the dialog and set up a new dialog model
			MethodDialogModel newDialogModel = SaveDialogAndInitNew(contextViewModel);

			// Figure out the window showing the dialog, and change the data context on it
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
			WpfViewService.PaneService.FocusFirstElement(newDialogModel);

			// Gets rid of the oldDialog model.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		/// <summary>
		/// Saves the dialog and sets up a new dialog model for inserting an entity of similar kind.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <returns>The dialog model used for the new dialog.</returns>
		public MethodDialogModel SaveDialogAndInitNew(MethodDialogModel contextViewModel)
		{
			MethodDialogModel newDialogModel = contextViewModel.ExecuteSaveAndNewAction<MethodDialogModel, MethodViewModel>();

#pragma warning disable S1121 // Assignments should not be made from within sub-expressions
			// The new dialog keeps the kind of the one just saved, so Save&New on a constructor
			// opens another constructor.
			switch (contextViewModel.Kind)
			{
				case MethodKind.METHODKIND_CONSTRUCTOR:
					newDialogModel.Kind = MethodKind.METHODKIND_CONSTRUCTOR;
					newDialogModel.Declaration.SemanticName = "Constructor";
					// For a class named Order this gives "Order()", built from the identifier form
					// of ClassName.
					newDialogModel.Declaration.DeclarationAsString = ElementName.Create(contextViewModel.ClassName).ToIdentifier().Value + "()";
					break;
				case MethodKind.METHODKIND_DESTRUCTOR:
					newDialogModel.Kind = MethodKind.METHODKIND_DESTRUCTOR;
					newDialogModel.Declaration.SemanticName = "Destructor";
					// Same as the constructor case with a leading tilde, e.g. "~Order()".
					newDialogModel.Declaration.DeclarationAsString = "~" + ElementName.Create(contextViewModel.ClassName).ToIdentifier().Value + "()";
					break;
				case MethodKind.METHODKIND_METHOD:
					newDialogModel.Kind = MethodKind.METHODKIND_METHOD;
					break;
				case MethodKind.METHODKIND_OPERATOR:
					newDialogModel.Kind = MethodKind.METHODKIND_OPERATOR;
					break;
			}
#pragma warning restore S1121 // Assignments should not be made from within sub-expressions

			// Mark the new dialog model as not dirty.
			newDialogModel.IsDirty = false;
			// IsDirty is reset after the defaults above are set, so those preset values alone do
			// not count as unsaved changes.
			return newDialogModel;
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			// Execute runs off the UI thread; IsWorking marks the command busy until the
			// continuation below clears it.
			Task beginExecute = Task.Factory.StartNew(() => Execute((MethodDialogModel) contextViewModel, contextView));

			beginExecute.ContinueWith(
				(a) =>
				{
					// Faults are passed to ErrorProvider rather than rethrown, so a failed save
					// leaves the old dialog in place.
					if (beginExecute.IsFaulted && beginExecute.Exception != null)
					{
						foreach (Exception exception in beginExecute.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(exception);
						}
					}

					// Cleared on success and on failure alike, so the command never stays busy.
					IsWorking = false;
				});
		}
	}
}
