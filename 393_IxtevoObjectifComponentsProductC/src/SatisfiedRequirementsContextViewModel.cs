/*
 * Holds three child lists (selected directories, selected files and satisfied requirements) that
 * mirror SatisfiedRequirementsContextViewData. Each list is a private ViewModelCollection behind a
 * read-only view. A list is filled in one of four ways: by a Create method, which builds and
 * initializes a new child; by an internal Add method, which takes a child already built; by
 * AddChild during tree rebuilding; or by CopyFromViewData. GetChildren exposes all three lists to
 * the base class, and CopyToViewData converts them back into view data. The model has no scalar
 * properties, so the only id it observes is its own EntityId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(SatisfiedRequirementsContextViewData))]
    public class SatisfiedRequirementsContextViewModel : ValidatingViewModel
    {
        public ReadOnlyObservableCollection<CompareDirectoryViewModel> SelectedDirectories { get; private set; }

        private readonly ViewModelCollection<CompareDirectoryViewModel> _selectedDirectories = new ViewModelCollection<CompareDirectoryViewModel>();

        /// <summary>
        /// When localInitialization is true, the directory is constructed here and given this
        /// model's EntityId and this model through InitNew. Otherwise ViewModelService builds it.
        /// Either way it is added with this model as owner and returned.
        /// </summary>
        public CompareDirectoryViewModel CreateItemInSelectedDirectories(bool localInitialization)
        {
            CompareDirectoryViewModel item;
            if (localInitialization)
            {
                item = new CompareDirectoryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CompareDirectoryViewModel>(this);
            }
            _selectedDirectories.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removal goes through the backing collection, which is what the SelectedDirectories view
        /// reflects.
        /// </summary>
        public void RemoveItemFromSelectedDirectories(CompareDirectoryViewModel item)
        {
            _selectedDirectories.Remove(item);
        }

        public ReadOnlyObservableCollection<CompareFileViewModel> SelectedFiles { get; private set; }

        private readonly ViewModelCollection<CompareFileViewModel> _selectedFiles = new ViewModelCollection<CompareFileViewModel>();

        /// <summary>
        /// This follows the same two paths as CreateItemInSelectedDirectories, but for
        /// CompareFileViewModel children.
        /// </summary>
        public CompareFileViewModel CreateItemInSelectedFiles(bool localInitialization)
        {
            CompareFileViewModel item;
            if (localInitialization)
            {
                item = new CompareFileViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CompareFileViewModel>(this);
            }
            _selectedFiles.Add(this, item);
            return item;
        }

        public void RemoveItemFromSelectedFiles(CompareFileViewModel item)
        {
            _selectedFiles.Remove(item);
        }

        public ReadOnlyObservableCollection<SatisfiedRequirementViewModel> SatisfiedRequirements { get; private set; }

        private readonly ViewModelCollection<SatisfiedRequirementViewModel> _satisfiedRequirements = new ViewModelCollection<SatisfiedRequirementViewModel>();

        /// <summary>
        /// This follows the same two paths again and appends the new entry to
        /// SatisfiedRequirements.
        /// </summary>
        public SatisfiedRequirementViewModel CreateItemInSatisfiedRequirements(bool localInitialization)
        {
            SatisfiedRequirementViewModel item;
            if (localInitialization)
            {
                item = new SatisfiedRequirementViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<SatisfiedRequirementViewModel>(this);
            }
            _satisfiedRequirements.Add(this, item);
            return item;
        }

        public void RemoveItemFromSatisfiedRequirements(SatisfiedRequirementViewModel item)
        {
            _satisfiedRequirements.Remove(item);
        }

        /// <summary>
        /// The wrappers are built once over the readonly backing fields, so the exposed collections
        /// stay the same objects for the model's lifetime.
        /// </summary>
        public SatisfiedRequirementsContextViewModel()
        {
            SelectedDirectories = new ReadOnlyObservableCollection<CompareDirectoryViewModel>(_selectedDirectories);
            SelectedFiles = new ReadOnlyObservableCollection<CompareFileViewModel>(_selectedFiles);
            SatisfiedRequirements = new ReadOnlyObservableCollection<SatisfiedRequirementViewModel>(_satisfiedRequirements);
        }

        /// <summary>
        /// Returns the base class's children followed by every directory, then every file, then
        /// every requirement, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_selectedDirectories.Cast<ViewModel>());
            children.AddRange(_selectedFiles.Cast<ViewModel>());
            children.AddRange(_satisfiedRequirements.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// propertyName must equal one of the three collection names exactly, and anything else
        /// goes to the base class. A child of the wrong type for the named list makes the cast
        /// throw InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SelectedDirectories")
                _selectedDirectories.Add((CompareDirectoryViewModel)childViewModel);
            else if (propertyName == "SelectedFiles")
                _selectedFiles.Add((CompareFileViewModel)childViewModel);
            else if (propertyName == "SatisfiedRequirements")
                _satisfiedRequirements.Add((SatisfiedRequirementViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            // This runs after every branch, the base one included, so each child added here refers
            // back to this model.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Reads only the three lists, handing each to its collection's copy helper with this model
        /// as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SatisfiedRequirementsContextViewData)viewData;
            _selectedDirectories.CopyFromViewDataCollection(this, data.SelectedDirectories);
            _selectedFiles.CopyFromViewDataCollection(this, data.SelectedFiles);
            _satisfiedRequirements.CopyFromViewDataCollection(this, data.SatisfiedRequirements);
        }

        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Adds a child the caller has already built, with this model as owner. It skips the
        /// InitNew or ViewModelService step that the Create methods perform.
        /// </summary>
        internal void AddSelectedDirectory(CompareDirectoryViewModel directory)
        {
            _selectedDirectories.Add(this, directory);
        }

        internal void AddSelectedFile(CompareFileViewModel file)
        {
            _selectedFiles.Add(this, file);
        }

        internal void AddSatisfiedRequirement(SatisfiedRequirementViewModel requirement)
        {
            _satisfiedRequirements.Add(this, requirement);
        }
        /// <summary>
        /// No member of this class calls Validate. Each of its checks passes a null message for one
        /// list.
        /// </summary>
        protected override void Validate()
        {
            ValidateSelectedDirectories();
            ValidateSelectedFiles();
            ValidateSatisfiedRequirements();
        }

        private void ValidateSelectedDirectories()
        {
            string errorMessage = null;
            SetValidationError("SelectedDirectories", errorMessage);
        }

        private void ValidateSelectedFiles()
        {
            string errorMessage = null;
            SetValidationError("SelectedFiles", errorMessage);
        }

        private void ValidateSatisfiedRequirements()
        {
            string errorMessage = null;
            SetValidationError("SatisfiedRequirements", errorMessage);
        }

        /// <summary>
        /// Each list is converted into a view-data collection of the matching view-data type,
        /// giving the output side of CopyFromViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SatisfiedRequirementsContextViewData)viewData;
            data.SelectedDirectories = _selectedDirectories.GetViewDataCollection<CompareDirectoryViewData>();
            data.SelectedFiles = _selectedFiles.GetViewDataCollection<CompareFileViewData>();
            data.SatisfiedRequirements = _satisfiedRequirements.GetViewDataCollection<SatisfiedRequirementViewData>();
        }
    }
}
