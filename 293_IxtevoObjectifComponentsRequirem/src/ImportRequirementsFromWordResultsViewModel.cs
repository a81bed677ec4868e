/*
 * Holds the list of per-requirement outcomes that the import dialog shows once an import finishes.
 * The items sit in a ViewModelCollection that is exposed to bindings as a read-only observable
 * collection. Items enter either through CreateItemInResults, through AddChild while the child
 * tree is being built, or through CopyFromViewData, which syncs the list with the view data.
 * CopyToViewData leaves the view data unchanged, so results flow only from view data to view
 * model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(ImportRequirementsFromWordResultsViewData))]
    public class ImportRequirementsFromWordResultsViewModel : ValidatingViewModel
    {

        /// <summary>
        /// The editable list behind Results. The read-only wrapper built in the constructor
        /// reflects every change made here, so changes are made only through this field.
        /// </summary>
        private readonly ViewModelCollection<ImportRequirementsFromWordResultViewModel> _results = new ViewModelCollection<ImportRequirementsFromWordResultViewModel>();

        public ReadOnlyObservableCollection<ImportRequirementsFromWordResultViewModel> Results
        { get; private set; }

        /// <summary>
        /// Add new item to <see cref="Results" />
        /// </summary>
        /// <param name="localInitialization"><see langword="true"/> in case of first (new) initialization of item.
        /// Local initialization is done instead of copying item from server.</param>
        public ImportRequirementsFromWordResultViewModel CreateItemInResults(bool localInitialization)
        {
            ImportRequirementsFromWordResultViewModel item;
            // A local item is set up with InitNew using this model's EntityId and this model as
            // parent. Otherwise ViewModelService sets it up for this parent. In both cases the
            // item is then added to the list and returned.
            if (localInitialization)
            {
                item = new ImportRequirementsFromWordResultViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ImportRequirementsFromWordResultViewModel>(this);
            }
            _results.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes item from <see cref="Results" />
        /// </summary>
        public void RemoveItemFromResults(ImportRequirementsFromWordResultViewModel item)
        {
            // Removes the given item through the backing collection, so the read-only Results view
            // updates with it.
            _results.Remove(item);
        }

        protected override void Validate()
        {
            ValidateResults();
        }

        private void ValidateResults()
        {
            // No condition is checked, so validation always clears any error stored under
            // "Results".
            string errorMessage = null;
            SetValidationError("Results", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Adds every result item to the children, so the framework can reach each item through
            // this model.
            children.AddRange(_results.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Results":
                    // Uses the single-argument Add, and the parent link is set just after, at the
                    // end of the method.
                    _results.Add((ImportRequirementsFromWordResultViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportRequirementsFromWordResultsViewData myViewData = (ImportRequirementsFromWordResultsViewData)viewData;
            // Makes the item list match the Results collection in the view data, with this model
            // as the items' parent.
            _results.CopyFromViewDataCollection(this, myViewData.Results);

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the cast runs; no field is written into the view data.
            ImportRequirementsFromWordResultsViewData myViewData = (ImportRequirementsFromWordResultsViewData)viewData;

        }

        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public ImportRequirementsFromWordResultsViewModel()
        {
            // Wraps the backing collection once, at construction. Results therefore always
            // reflects _results and is never null.
            Results = new ReadOnlyObservableCollection<ImportRequirementsFromWordResultViewModel>(_results);
        }
    }
}
