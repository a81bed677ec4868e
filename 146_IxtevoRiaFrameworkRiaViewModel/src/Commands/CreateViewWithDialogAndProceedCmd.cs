/*
 * Implements a four-step create flow. It builds and sets up a dialog model from the context and
 * shows it. If the user accepts, it inserts the dialog's data as a new TViewModelToCreate, then
 * optionally queries and shows a follow-on TNextViewModel from the created item. Execute drives
 * the steps in order, and subclasses customise them through the virtual hooks. The dialog model is
 * removed from the ViewModelFactory either by OnDisposeDialog in a finally block or inside
 * InitDialog when setup fails.
 */
namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Create)]
    public abstract class CreateViewWithDialogAndProceedCmd<TContextViewModel, TDialogModel, TViewModelToCreate, TNextViewModel>
        : ViewModelCommand<TContextViewModel>
        where TContextViewModel : ViewModel
        where TDialogModel : ViewModel, new()
        where TViewModelToCreate : ViewModel, new()
        where TNextViewModel : ViewModel, new()
    {
        private readonly string _ownerCollectionPropertyName;
        protected string OwnerCollectionPropertyName
        {
            get
            {
                return _ownerCollectionPropertyName;
            }
        }
        /// <summary>
        /// The name is stored as given and passed unchanged to InsertViewModelAndQueryResult in
        /// step 2. No null check is made here.
        /// </summary>
        public CreateViewWithDialogAndProceedCmd(string ownerCollectionPropertyName) : base()
        {
            _ownerCollectionPropertyName = ownerCollectionPropertyName;
        }

        protected virtual int DialogModelQueryDepth { get { return 0; } }
        protected virtual int NextViewModelQueryDepth { get { return 0; } }

        /// <summary>
        /// Unlike ActivateViewCmd, this does not consult base.CanExecute, so only a null context
        /// disables the command.
        /// </summary>
        public override bool CanExecute(TContextViewModel contextViewModel)
        {
            return contextViewModel != null;
        }
        public override void Execute(TContextViewModel contextViewModel, object contextView)
        {
            TDialogModel dialogModel = InitDialog(contextViewModel);
            // A null dialog ends the command before the try block, so no cleanup hook runs for it.
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    TViewModelToCreate createdViewModel = InsertDialogModel(contextViewModel, dialogModel);
                    // The new item is inserted before CanProceed is asked, so returning false
                    // skips only the follow-on view, never the insert.
                    if (CanProceed(contextViewModel, dialogModel, createdViewModel))
                    {
                        TNextViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel, createdViewModel);
                        ShowViewToProceed(viewModelToProceed);
                    }
                }
                else
                {
                    // On cancel, OnCancelDialog runs first and OnDisposeDialog follows in the
                    // finally block, so both default hooks remove the dialog from the factory.
                    OnCancelDialog(dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }

        //
        // Step 1
        //
        public virtual TDialogModel InitDialog(TContextViewModel contextViewModel)
        {
            TDialogModel dialogModel = ViewModelService.InitViewModel<TDialogModel>(contextViewModel, DialogModelQueryDepth);
            try
            {
                // Execute's finally block is not yet in effect while SetupDialog runs, so a setup
                // failure removes the dialog here before rethrowing.
                SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch
            {
                OnDisposeDialog(dialogModel);
                throw;
            }
        }
        protected virtual void SetupDialog(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
            //Hook to initialize properties of dialog
        }

        //
        // Step 2
        //
        public virtual TViewModelToCreate InsertDialogModel(TContextViewModel contextViewModel, TDialogModel dialogModel)
        {
            return ViewModelService.InsertViewModelAndQueryResult<TViewModelToCreate>(contextViewModel, dialogModel, OwnerCollectionPropertyName);
        }
        //
        // Step 3 (optional)
        //
        public virtual bool CanProceed(TContextViewModel contextViewModel, TDialogModel dialogModel, TViewModelToCreate createdViewModel)
        {
            return true;
        }

        //
        // Step 4 (optional)
        //
        public virtual TNextViewModel QueryViewModelToProceed(TContextViewModel contextViewModel, TViewModelToCreate createdViewModel)
        {
            // The next view is queried from createdViewModel, the newly created element.
            return ViewModelService.QueryViewModel<TNextViewModel>(createdViewModel, NextViewModelQueryDepth);
        }
        protected virtual void ShowViewToProceed(TNextViewModel viewModelToProceed)
        {
            // A null next view model shows nothing, so an override of QueryViewModelToProceed can
            // return null to stop after the insert.
            if (viewModelToProceed == null)
            {
                return;
            }
            ViewModelService.ViewService.Show(viewModelToProceed);
        }


        public virtual void OnCancelDialog(TDialogModel dialogModel)
        {
            //Hook for canceling dialog
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        public virtual void OnDisposeDialog(TDialogModel dialogModel)
        {
            //Hook for disposing dialog
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }
    }
}
