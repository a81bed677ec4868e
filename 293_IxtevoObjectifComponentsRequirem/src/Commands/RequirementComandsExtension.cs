using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;

/// <summary>
/// Opens the source requirement of a contained-in link as a read-only floating pane, or warns
/// instead of opening it a second time.
/// </summary>
[CommandPosition(400)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class RequirementDialogContainedInViewOpenCommand : ProceedToNextViewCmd<RequirementDialogContainedInViewModel, RequirementDialogModel>
{
	/// <summary>
	/// Executes the ContainedInView open command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="contextView">The context view of the command.</param>
	public override void Execute(RequirementDialogContainedInViewModel contextViewModel, object contextView)
	{
		// The wait cursor is reset in the finally block, so an exception while querying or opening
		// the view cannot leave it stuck.
		ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
		try
		{
			var dialogModel = this.Init(contextViewModel, contextView);

			// The same requirement can only be open in one pane at a time, so an open pane gets a
			// warning rather than a duplicate.
			if (WpfViewService.PaneService.IsPaneOpened(dialogModel))
			{
				// This message key is shared by every open command in this file, so rewording it
				// changes all of their warnings.
				var warningMessage = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
				var warningCaption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
				ViewModelService.ViewService.ShowMessageBox(warningMessage, warningCaption, contextViewModel);
			}
			else
			{
				WpfViewService.PaneService.OpenFloatingPane(dialogModel);
			}

		}
		finally
		{
			ViewModelService.CursorService.ResetOverrideCursor();
		}
	}

	/// <summary>
	/// The init method to initialize the view model for the ContainedInView.
	/// </summary>
	/// <param name="contextViewModel">The context view model.</param>
	/// <param name="contextView">The context view.</param>
	public RequirementDialogModel Init(RequirementDialogContainedInViewModel contextViewModel, object contextView)
	{
		// Unlike QueryViewModelToProceed, this path does not check EntityId for null before
		// querying.
		var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.SourceRequirement.EntityId, 0);
		// Views reached through a relationship are for reading only; editing goes through the
		// requirement's own dialog.
		dialogModel.IsReadOnly = true;
		return dialogModel;
	}

	/// <summary>
	/// Queries the <see cref="RequirementDialogModel"/> to proceed with.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <returns>
	/// The ViewModel of type <see cref="RequirementDialogModel"/>
	/// </returns>
	public override RequirementDialogModel QueryViewModelToProceed(RequirementDialogContainedInViewModel contextViewModel)
	{
		// A null id returns default (null) without querying, which leaves the caller with no view
		// model to proceed to.
		if (contextViewModel.SourceRequirement.EntityId != null)
		{
			// QueryViewModelToProceed repeats Init's query with its own cursor handling because
			// the base class may call it without going through Execute.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.SourceRequirement.EntityId, 0);
				dialogModel.IsReadOnly = true;
				return dialogModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		return default;
	}

}

/// <summary>
/// Open the attached file product in ProductComponent.
/// </summary>
[CommandPosition(1500)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class RequirementAttachRshipViewOpenCommand : ViewModelCommand<RequirementAttachRshipViewModel>
{
	/// <summary>
	/// Executes the attached file product view open command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="contextView">The context view of the command.</param>
	public override void Execute(RequirementAttachRshipViewModel contextViewModel, object contextView)
	{
		// This uses a modal dialog, not a pane, so the open check goes through
		// ViewService.IsWindowOpen rather than PaneService.
		ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
		try
		{
			var dialogModel = this.Init(contextViewModel, contextView);
			if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
			{
				var warningMessage = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
				var warningCaption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
				ViewModelService.ViewService.ShowMessageBox(warningMessage, warningCaption, contextViewModel);
			}
			else
			{
				// The dialog's view model is taken out of the factory when the window closes, so
				// the next open builds a fresh, read-only instance.
				ViewModelService.ViewService.ShowDialog(dialogModel, null, callback: result => ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true));
			}

		}
		finally
		{
			ViewModelService.CursorService.ResetOverrideCursor();
		}
	}
	/// <summary>
	/// The init method to initialize the view model for the attached file product.
	/// </summary>
	/// <param name="contextViewModel">The context view model.</param>
	/// <param name="contextView">The context view.</param>
	public ViewModel Init(RequirementAttachRshipViewModel contextViewModel, object contextView)
	{
		// The file product dialog type is resolved by name at runtime, with no compile-time
		// reference to ProductViewModels; if that assembly cannot be loaded, Type.GetType returns
		// null.
		var dialogModel =
		ViewModelService.QueryViewModel(
			Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductDialogViewModel,ProductViewModels"),
			contextViewModel.ServerFileProductId, 0);
		// IsReadOnly is set only when the resolved type declares it; otherwise the dialog opens
		// with its default mode.
		if (dialogModel.GetType().GetProperty("IsReadOnly") != null)
		{
			dialogModel.GetType().GetProperty("IsReadOnly").SetValue(dialogModel, true, null);
		}
		return dialogModel;
	}

	/// <inheritdoc/>
	public override bool CanExecute(RequirementAttachRshipViewModel contextViewModel)
	{
		if (!base.CanExecute(contextViewModel))
		{
			return false;
		}
		// A deleted revision stub has no file product to show, so the command is hidden for it.
		return !(contextViewModel.ServerFileProductId is RevisionEntityId { IsDeletedRevisionStub: true }); // Do not show the context menu for Deleted Revision Stub.
	}
}


/// <summary>
/// Opens the requirement that attaches this item as a read-only floating pane, warning if it is
/// already open.
/// </summary>
[CommandPosition(1100)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class AttachedByRequirementViewOpenCommand : ProceedToNextViewCmd<AttachedByRequirementViewModel, RequirementDialogModel>
{
	/// <summary>
	/// Executes the AttachedByRequirementView open command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="contextView">The context view of the command.</param>
	public override void Execute(AttachedByRequirementViewModel contextViewModel, object contextView)
	{
		ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
		try
		{
			var dialogModel = this.Init(contextViewModel, contextView);

			if (WpfViewService.PaneService.IsPaneOpened(dialogModel))
			{
				var warningMessage = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
				var warningCaption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
				ViewModelService.ViewService.ShowMessageBox(warningMessage, warningCaption, contextViewModel);
			}
			else
			{
				WpfViewService.PaneService.OpenFloatingPane(dialogModel);
			}

		}
		finally
		{
			ViewModelService.CursorService.ResetOverrideCursor();
		}
	}

	/// <summary>
	/// The init method to initialize the view model for the AttachedByRequirementView.
	/// </summary>
	/// <param name="contextViewModel">The context view model.</param>
	/// <param name="contextView">The context view.</param>
	public RequirementDialogModel Init(AttachedByRequirementViewModel contextViewModel, object contextView)
	{
		// RequirementId is queried without a null check here; only QueryViewModelToProceed guards
		// against null.
		var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.RequirementId, 0);
		dialogModel.IsReadOnly = true;
		return dialogModel;
	}

	/// <summary>
	/// Queries the <see cref="RequirementDialogModel"/> to proceed with.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <returns>
	/// The ViewModel of type <see cref="RequirementDialogModel"/>
	/// </returns>
	public override RequirementDialogModel QueryViewModelToProceed(AttachedByRequirementViewModel contextViewModel)
	{
		if (contextViewModel.RequirementId != null)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.RequirementId, 0);
				dialogModel.IsReadOnly = true;
				return dialogModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		return default;
	}

}

/// <summary>
/// Opens the target requirement of a depends-on link read-only; it uses TargetRequirement, while
/// the depending-view command uses SourceRequirement.
/// </summary>
[CommandPosition(400)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class RequirementDialogDependsOnViewOpenCommand : ProceedToNextViewCmd<RequirementDialogDependsOnViewModel, RequirementDialogModel>
{
	/// <summary>
	/// Executes the DependsOnView open command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="contextView">The context view of the command.</param>
	public override void Execute(RequirementDialogDependsOnViewModel contextViewModel, object contextView)
	{
		ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
		try
		{
			var dialogModel = this.Init(contextViewModel, contextView);

			if (WpfViewService.PaneService.IsPaneOpened(dialogModel))
			{
				var warningMessage = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
				var warningCaption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
				ViewModelService.ViewService.ShowMessageBox(warningMessage, warningCaption, contextViewModel);
			}
			else
			{
				WpfViewService.PaneService.OpenFloatingPane(dialogModel);
			}

		}
		finally
		{
			ViewModelService.CursorService.ResetOverrideCursor();
		}
	}

	/// <summary>
	/// The init method to initialize the view model for the DependsOnView.
	/// </summary>
	/// <param name="contextViewModel">The context view model.</param>
	/// <param name="contextView">The context view.</param>
	public RequirementDialogModel Init(RequirementDialogDependsOnViewModel contextViewModel, object contextView)
	{
		var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.TargetRequirement.EntityId, 0);
		dialogModel.IsReadOnly = true;
		return dialogModel;
	}

	/// <summary>
	/// Queries the <see cref="RequirementDialogModel"/> to proceed with.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <returns>
	/// The ViewModel of type <see cref="RequirementDialogModel"/>
	/// </returns>
	public override RequirementDialogModel QueryViewModelToProceed(RequirementDialogDependsOnViewModel contextViewModel)
	{
		if (contextViewModel.TargetRequirement.EntityId != null)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.TargetRequirement.EntityId, 0);
				dialogModel.IsReadOnly = true;
				return dialogModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		return default;
	}

	/// <inheritdoc/>
	public override bool CanExecute(RequirementDialogDependsOnViewModel contextViewModel)
	{
		if (!base.CanExecute(contextViewModel))
		{
			return false;
		}
		// The null-conditional means a missing TargetRequirement does not hide the command; only a
		// deleted revision stub does.
		return !(contextViewModel.TargetRequirement?.EntityId is RevisionEntityId { IsDeletedRevisionStub: true }); // Do not show the context menu for Deleted Revision Stub.
	}
}

/// <summary>
/// Opens the source requirement of a depending link read-only, warning if its pane is already open.
/// </summary>
[CommandPosition(400)]
[CommandRequiredAccessRight(AccessKind.Read)]
public class RequirementDialogDependingViewOpenCommand : ProceedToNextViewCmd<RequirementDialogDependingViewModel, RequirementDialogModel>
{
	/// <summary>
	/// Executes the DependingView open command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="contextView">The context view of the command.</param>
	public override void Execute(RequirementDialogDependingViewModel contextViewModel, object contextView)
	{
		ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
		try
		{
			var dialogModel = this.Init(contextViewModel, contextView);

			if (WpfViewService.PaneService.IsPaneOpened(dialogModel))
			{
				var warningMessage = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
				var warningCaption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
				ViewModelService.ViewService.ShowMessageBox(warningMessage, warningCaption, contextViewModel);
			}
			else
			{
				WpfViewService.PaneService.OpenFloatingPane(dialogModel);
			}

		}
		finally
		{
			ViewModelService.CursorService.ResetOverrideCursor();
		}
	}

	/// <summary>
	/// The init method to initialize the view model for the DependingView.
	/// </summary>
	/// <param name="contextViewModel">The context view model.</param>
	/// <param name="contextView">The context view.</param>
	public RequirementDialogModel Init(RequirementDialogDependingViewModel contextViewModel, object contextView)
	{
		var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.SourceRequirement.EntityId, 0);
		dialogModel.IsReadOnly = true;
		return dialogModel;
	}

	/// <summary>
	/// Queries the <see cref="RequirementDialogModel"/> to proceed with.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <returns>
	/// The ViewModel of type <see cref="RequirementDialogModel"/>
	/// </returns>
	public override RequirementDialogModel QueryViewModelToProceed(RequirementDialogDependingViewModel contextViewModel)
	{
		if (contextViewModel.SourceRequirement.EntityId != null)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				var dialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.SourceRequirement.EntityId, 0);
				dialogModel.IsReadOnly = true;
				return dialogModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		return default;
	}

}
/// <summary>
/// Brings up the <see cref="RequirementHistoryEntryViewModel"/> with the Requirement details when double clicked or Show differences invoked
/// with the standard selected properties.
/// </summary>
[CommandPosition(300)]
[CommandRequiredAccessRight(AccessKind.Read)]
[IsSessionContextIndependent]
public class RequirementHistoryDialogShowDifferencesCommand : ViewModelCommand<RequirementHistoryDialogModel>
{
	/// <summary>
	/// Invokes the PSC.Execute(IEnumerable of <see cref="ElementHistoryEntryViewModel"/> context view model1, <see cref="ElementHistoryEntryViewModel"/> context view model2) method.
	/// </summary>
	/// <param name="contextViewModel">The context object</param>
	/// <param name="contextView">The context view.</param>
	public override void Execute(RequirementHistoryDialogModel contextViewModel, object contextView)
	{
		// The selection is passed in the order of HistoryEntryView, not the order in which the
		// user clicked.
		var contextViews = contextViewModel.HistoryEntryView.Where(vm => vm.IsSelected).Select(c => c.ElementHistoryEntryView);
		XmiCompareService.Execute(contextViewModel, contextViews, contextView);
	}
	/// <inheritdoc/>
	public override bool CanExecute(RequirementHistoryDialogModel contextViewModel)
	{
		if (contextViewModel == null)
		{
			return false;
		}

		// Exactly one or two revisions must be selected: one is compared against its context, two
		// against each other. Zero or three or more disables the command.
		var selectedRevisionsCount = contextViewModel.HistoryEntryView.Count(i => i.IsSelected);

		// The command is disabled while a revision command is running, so a comparison cannot
		// start against history that is changing.
		return contextViewModel != null && !contextViewModel.IsRevisionCommandWorking && selectedRevisionsCount is 1 or 2;
	}
}

/// <summary>
/// Create-review command bound to the Requirement entity type; both overrides only pass through to
/// the base class.
/// </summary>
[CommandPosition(2800)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
public class RequirementCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ReviewDialogModel>
{
	/// <summary>
	/// Executes the CreateReview create command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="inputViewModel">The input view model of the command.</param>
	protected override bool GetExecuteAsync(ViewModel contextViewModel, Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ReviewDialogModel inputViewModel)
	{
		return base.GetExecuteAsync(contextViewModel, inputViewModel);
	}

	/// <summary>
	/// Executes the CreateReview create command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="contextView">The context view of the command.</param>
	public override void Execute(ViewModel contextViewModel, object contextView)
	{
		base.Execute(contextViewModel, contextView);
	}
}
/// <summary>
/// Removes the MailDerivedReqRship.
/// </summary>
[CommandPosition(7900)]
[CommandRequiredAccessRight(AccessKind.Write)]
[IsSessionContextIndependent]
public class RequirementDialogRemoveDerivedFromMailCommand : ViewModelCommand<RequirementDialogModel>
{
	/// <summary>
	/// Invokes the PSC.Execute(RequirementDialogModel context view model) method.
	/// </summary>
	/// <param name="contextViewModel">The context object</param>
	/// <param name="contextView">The context view.</param>
	public override void Execute(RequirementDialogModel contextViewModel, object contextView)
	{
		// Does nothing when there is no selection, because a relationship can be removed only when
		// one is selected.
		if (contextViewModel.SelectedChildMailDerivedReqRship != null)
		{
			contextViewModel.RemoveItemFromChildMailDerivedReqRshps(contextViewModel.SelectedChildMailDerivedReqRship);
		}
	}

	/// <inheritdoc/>
	public override bool CanExecute(RequirementDialogModel contextViewModel)
	{
		return contextViewModel != null && contextViewModel.SelectedChildMailDerivedReqRship != null;
	}
}

/// <summary>
/// Open Select Mail Dialog to Add an item in DerivedFromMail Rship Collection
/// </summary>
[CommandPosition(8000)]
[CommandRequiredAccessRight(AccessKind.Write)]
[IsSessionContextIndependent]
public class RequirementDialogAddDerivedFromMailCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel, Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectMailDialogModel>
{
	/// <summary>
	/// Get ModelServiceId.
	/// </summary>
	protected override string ModelServiceId => "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";

	/// <summary>
	/// Get OperationId.
	/// </summary>
	protected override string OperationId => "QuerySelectMailDialog";

	/// <summary>
	/// Execute the selection from dialog proceesing command.  
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="dialogModel">The input view model of the command.</param>
	/// <returns>The view models to show in the same context.</returns>
	public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectMailDialogModel dialogModel)
	{
		// Returning null on cancel or on no selection leaves the collection unchanged.
		if (dialogModel == null || dialogModel.SelectedMail == null)
		{
			return null;
		}
		// Ids are compared ignoring version, so a newer revision of a mail that is already linked
		// counts as a duplicate.
		if (contextViewModel.ChildMailDerivedReqRshps.Any(rship => EntityId.AreEqualIgnoreVersion(rship.MailId, dialogModel.SelectedMail.EntityId)))
		{
			// Mail already exits in this collection.
			return null;
		}
		// Everything shown for the mail is copied onto the new item at once, so the list displays
		// it without reloading the mail.
		var listViewItemViewModel = contextViewModel.CreateItemInChildMailDerivedReqRshps(true);
		listViewItemViewModel.MailSubject = dialogModel.SelectedMail.Subject;
		listViewItemViewModel.MailFrom = dialogModel.SelectedMail.From;
		listViewItemViewModel.MailReceiveDateTime = dialogModel.SelectedMail.ReceiveDateTime;
		listViewItemViewModel.MailId = dialogModel.SelectedMail.EntityId;
		// Always returns null, because the new item lives in the context dialog and there is no
		// other view to show.
		return null;
	}

	/// <summary>
	///  Returns the Filters required for the Select Mail Dialog.
	/// </summary>
	protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
	{
		// Joins the ids of mails already linked, e.g. "a|b". Items with a null MailId are skipped;
		// if none remain, the parameter is empty.
		var mailIds = string.Join("|", contextViewModel.ChildMailDerivedReqRshps.Where(view => view.MailId != null).Select(view => view.MailId.Id));
		// Negate removes mails that are already linked from the selection dialog, so a duplicate
		// can only get through the check in ProcessSelection.
		yield return new Filter
		{
			ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Mail",
			CollectionName = "*",
			Condition = new PredicateCondition { PredicateType = "ElementHasIdIn", Param = mailIds, Negate = true }
		};
	}
	/// <inheritdoc/>
	public override Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectMailDialogModel QueryDialog(RequirementDialogModel contextViewModel)
	{
		// The true flag passes an option that the single-argument overload does not set.
		return base.QueryDialog(contextViewModel, true);
	}
}
