/*
 * Saves a dialog's view model by inserting it when it has no entity ID yet and updating it
 * otherwise, and returns the refreshed result typed as the caller's view model.
 * DialogSaveServiceOptions supplies the optional steps, which run in a fixed order: removal from
 * the view model factory, then the BeforeSave veto, then the insert or update, then clearing the
 * dirty flag, and finally AfterSave.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class DialogSaveService
    {
        /// <summary>
        /// When BeforeSave returns false this returns null, because TResultViewModel is a reference
        /// type. In that case the dirty flag stays set and AfterSave is not called.
        /// </summary>
        public static TResultViewModel Execute<TResultViewModel>(
            ViewModel dialogModelToSave, ViewModel viewModelToRefresh, DialogSaveServiceOptions options = null)
            where TResultViewModel : ViewModel, new()
        {
            if (dialogModelToSave is null)
            {
                throw new ArgumentNullException(nameof(dialogModelToSave));
            }

            if (options is null)
            {
                options = new();
            }

            if (options.RemoveViewModelInstancesFromFactory)
            {
                // Factory removal runs before BeforeSave, so it still happens when BeforeSave
                // later vetoes the save.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModelToSave, true);
            }

            var doSavingProcess = options.BeforeSave is null || options.BeforeSave(dialogModelToSave);
            if (!doSavingProcess)
            {
                return default;
            }

            TResultViewModel result;

            // A null EntityId means the entity is not stored yet, so it is inserted into the owner
            // collection named in the options on viewModelToRefresh. Otherwise the update goes
            // through the dialog model's parent view model, and viewModelToRefresh is not used.
            if (dialogModelToSave.EntityId == null)
            {
                result = ViewModelService.InsertViewModelAndQueryResult<TResultViewModel>(
                    viewModelToRefresh, dialogModelToSave, options.OwnerCollectionPropertyName, 0,
                    options.ExecuteAsync);
            }
            else
            {
                // The as cast yields null when the returned view model is not a TResultViewModel.
                // That null is still passed to AfterSave and returned.
                result = ViewModelService.UpdateViewModelAndQueryResult(
                    dialogModelToSave.ParentViewModel, dialogModelToSave, options.ExecuteAsync) as TResultViewModel;
            }

            // The flag is reset after either branch, even when the result is null.
            dialogModelToSave.IsDirty = false;

            options.AfterSave?.Invoke(result);

            return result;
        }
    }

    public class DialogSaveServiceOptions
    {
        /// <summary>
        /// By default inserts target the AdditionalChildren collection and factory removal is on.
        /// ExecuteAsync starts false and both callbacks start null.
        /// </summary>
        public DialogSaveServiceOptions()
        {
            OwnerCollectionPropertyName = nameof(ViewModel.AdditionalChildren);
            RemoveViewModelInstancesFromFactory = true;
        }

        public string OwnerCollectionPropertyName { get; set; }
        public bool ExecuteAsync { get; set; }
        public bool RemoveViewModelInstancesFromFactory { get; set; }
        public Predicate<ViewModel> BeforeSave { get; set; }
        public Action<ViewModel> AfterSave { get; set; }
    }
}
