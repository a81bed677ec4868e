/*
 * Represents one directory in an import tree: its name, its creation date, the files directly in
 * it and its subdirectories. Each subdirectory is another ImportDirectoryProductViewModel, so the
 * tree can nest to any depth. Children enter the two private lists through CreateItemIn methods,
 * AddChild or CopyFromViewData, are exposed through read-only wrappers, and leave through the
 * RemoveItemFrom methods. CopyFromViewData and CopyToViewData map the same four members in both
 * directions through ImportDirectoryProductViewData. Every Validate helper passes a null message,
 * so no value is rejected here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(ImportDirectoryProductViewData))]
    public class ImportDirectoryProductViewModel : ValidatingViewModel
    {
        private DateTime _creationDate;

        private string _name;

        /// <summary>
        /// Holds only the files directly inside this directory.
        /// </summary>
        private readonly ViewModelCollection<ImportFileProductViewModel> _fileProducts = new ViewModelCollection<ImportFileProductViewModel>();

        /// <summary>
        /// Uses the same type as this class, which is what makes the structure recursive.
        /// </summary>
        private readonly ViewModelCollection<ImportDirectoryProductViewModel> _subDirectoryProducts = new ViewModelCollection<ImportDirectoryProductViewModel>();

        public ImportDirectoryProductViewModel()
        {
            // The wrappers view the private lists without copying them, so later additions and
            // removals show up in FileProducts and SubDirectoryProducts.
            FileProducts = new ReadOnlyObservableCollection<ImportFileProductViewModel>((ObservableCollection<ImportFileProductViewModel>)(object)_fileProducts);
            SubDirectoryProducts = new ReadOnlyObservableCollection<ImportDirectoryProductViewModel>((ObservableCollection<ImportDirectoryProductViewModel>)(object)_subDirectoryProducts);
            ObserveChildren(_fileProducts);
            ObserveChildren(_subDirectoryProducts);
        }

        public DateTime CreationDate
        {
            get
            {
                return _creationDate;
            }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different DateTimeKind counts as no change and raises nothing.
                if (_creationDate != value)
                {
                    DateTime creationDate = _creationDate;
                    _creationDate = value;
                    Validate();
                    FirePropertyChanged("CreationDate");
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String inequality is ordinal, so a case change such as "Docs" to "docs" counts
                // as a change and raises PropertyChanged.
                if (_name != value)
                {
                    string name = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public ReadOnlyObservableCollection<ImportFileProductViewModel> FileProducts { get; private set; }

        /// <summary>
        /// When localInitialization is true, the file is built here with this directory's EntityId
        /// and this as parent. When it is false, this is handed to ViewModelService.InitViewModel.
        /// The new file is appended to FileProducts and returned.
        /// </summary>
        public ImportFileProductViewModel CreateItemInFileProducts(bool localInitialization)
        {
            ImportFileProductViewModel importFileProductViewModel;
            if (localInitialization)
            {
                importFileProductViewModel = new ImportFileProductViewModel();
                importFileProductViewModel.InitNew(EntityId, (ViewModel)(object)this);
            }
            else
            {
                importFileProductViewModel = ViewModelService.InitViewModel<ImportFileProductViewModel>(this, 0, null);
            }
            _fileProducts.Add(this, importFileProductViewModel);
            return importFileProductViewModel;
        }

        public void RemoveItemFromFileProducts(ImportFileProductViewModel item)
        {
            _fileProducts.Remove(item);
        }

        public ReadOnlyObservableCollection<ImportDirectoryProductViewModel> SubDirectoryProducts { get; private set; }

        /// <summary>
        /// Follows the same creation path as CreateItemInFileProducts, producing a directory one
        /// level down.
        /// </summary>
        public ImportDirectoryProductViewModel CreateItemInSubDirectoryProducts(bool localInitialization)
        {
            ImportDirectoryProductViewModel importDirectoryProductViewModel;
            if (localInitialization)
            {
                importDirectoryProductViewModel = new ImportDirectoryProductViewModel();
                importDirectoryProductViewModel.InitNew(EntityId, (ViewModel)(object)this);
            }
            else
            {
                importDirectoryProductViewModel = ViewModelService.InitViewModel<ImportDirectoryProductViewModel>(this, 0, null);
            }
            _subDirectoryProducts.Add(this, importDirectoryProductViewModel);
            return importDirectoryProductViewModel;
        }

        public void RemoveItemFromSubDirectoryProducts(ImportDirectoryProductViewModel item)
        {
            _subDirectoryProducts.Remove(item);
        }

        /// <summary>
        /// Runs whenever CreationDate or Name changes, and each helper passes a null message for
        /// its field.
        /// </summary>
        protected override void Validate()
        {
            ValidateCreationDate();
            ValidateName();
            ValidateFileProducts();
            ValidateSubDirectoryProducts();
        }

        private void ValidateCreationDate()
        {
            string message = null;
            SetValidationError("CreationDate", message);
        }

        private void ValidateName()
        {
            string message = null;
            SetValidationError("Name", message);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Base children come first, then all files, then all subdirectories. Only direct
            // children are listed.
            children.AddRange(_fileProducts.Cast<ViewModel>());
            children.AddRange(_subDirectoryProducts.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The strings must match the property names exactly, and any other name falls through
            // to the base class. In every case the child's parent is then set to this.
            if (propertyName == "FileProducts")
            {
                _fileProducts.Add((ImportFileProductViewModel)(object)childViewModel);
            }
            else if (propertyName == "SubDirectoryProducts")
            {
                _subDirectoryProducts.Add((ImportDirectoryProductViewModel)(object)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel((ViewModel)(object)this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportDirectoryProductViewData importDirectoryProductViewData = (ImportDirectoryProductViewData)(object)viewData;
            CreationDate = importDirectoryProductViewData.CreationDate;
            Name = importDirectoryProductViewData.Name;
            // The two lists are loaded after the scalar fields, files before subdirectories, with
            // this as owner.
            _fileProducts.CopyFromViewDataCollection(this, importDirectoryProductViewData.FileProducts);
            _subDirectoryProducts.CopyFromViewDataCollection(this, importDirectoryProductViewData.SubDirectoryProducts);
        }

        private void ValidateFileProducts()
        {
            string message = null;
            SetValidationError("FileProducts", message);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ImportDirectoryProductViewData importDirectoryProductViewData = (ImportDirectoryProductViewData)(object)viewData;
            importDirectoryProductViewData.CreationDate = CreationDate;
            importDirectoryProductViewData.Name = Name;
            // Both lists are written back along with the scalar fields, matching what
            // CopyFromViewData reads.
            importDirectoryProductViewData.FileProducts = _fileProducts.GetViewDataCollection<ImportFileProductViewData>();
            importDirectoryProductViewData.SubDirectoryProducts = _subDirectoryProducts.GetViewDataCollection<ImportDirectoryProductViewData>();
        }

        private void ValidateSubDirectoryProducts()
        {
            string message = null;
            SetValidationError("SubDirectoryProducts", message);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields an empty sequence when EntityId is null, and the single id otherwise.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
