/*
 * Describes one spreadsheet column by its header text, its column index and the values found under
 * it, which are held as child ExcelPropertyValueViewModel items. Children enter either through
 * CreateItemInExistingValues or through AddChild, and both copy methods move the header, the index
 * and the whole value collection to and from ExcelPropertyViewData. Every check passes a null
 * message, so validation here never reports an error of its own.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.ObjectModel;

    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    [ViewModel(typeof(ExcelPropertyViewData))]
    public class ExcelPropertyViewModel
        : ValidatingViewModel
    {
        #region Member Fields

        private string _headerName;
        /// <summary>
        /// Column position held as a long; no check here limits its range.
        /// </summary>
        private long _columnIdx;
        #endregion // Member Fields

        #region HeaderName Property

        public string HeaderName
        {
            get
            {
                return _headerName;
            }
            set
            {
                if (_headerName != value)
                {
                    string previousValue = _headerName;
                    _headerName = value;
                    Validate();
                    FirePropertyChanged(nameof(HeaderName));
                }
            }
        }

        #endregion // HeaderName Property

        #region ColumnIdx Property

        public long ColumnIdx
        {
            get
            {
                return _columnIdx;
            }
            set
            {
                // An equal value is ignored; otherwise the setter stores, validates and then
                // raises the change.
                if (_columnIdx != value)
                {
                    long previousValue = _columnIdx;
                    _columnIdx = value;
                    Validate();
                    FirePropertyChanged(nameof(ColumnIdx));
                }
            }
        }

        #endregion // ColumnIdx Property

        #region ExistingValues Property

        /// <summary>
        /// Read-only view over _existingValues, created once in the constructor, so bindings keep
        /// seeing the same collection instance while its items change.
        /// </summary>
        public ReadOnlyObservableCollection<ExcelPropertyValueViewModel> ExistingValues { get; private set; }
        private readonly ViewModelCollection<ExcelPropertyValueViewModel> _existingValues = new ViewModelCollection<ExcelPropertyValueViewModel>();
        /// <summary>
        /// localInitialization true builds the item here and initialises it with this EntityId and
        /// with this as parent; false hands initialisation to ViewModelService. The new item is
        /// appended and returned to the caller.
        /// </summary>
        public ExcelPropertyValueViewModel CreateItemInExistingValues(bool localInitialization)
        {
            ExcelPropertyValueViewModel newVM;
            if (localInitialization)
            {
                newVM = new ExcelPropertyValueViewModel();
                newVM.InitNew(EntityId, this);
            }
            else
            {
                newVM = ViewModelService.InitViewModel<ExcelPropertyValueViewModel>(this, 0);
            }
            _existingValues.Add(this, newVM);
            return newVM;
        }

        /// <summary>
        /// Only removes the item; no flag or parent notification follows, unlike removal of value
        /// mappings in ArtefactPropertyToExcelColumnViewModel.
        /// </summary>
        public void RemoveItemFromExistingValues(ExcelPropertyValueViewModel item)
        {
            _existingValues.Remove(item);
        }

        #endregion // ExistingValues Property

        #region Constructor

        public ExcelPropertyViewModel()
        {
            ExistingValues = new ReadOnlyObservableCollection<ExcelPropertyValueViewModel>(_existingValues);
        }
        #endregion // Constructor

        #region Validation

        /// <summary>
        /// Each of the three checks passes a null message for its key.
        /// </summary>
        protected override void Validate()
        {
            ValidateHeaderName();
            ValidateColumnIdx();
            ValidateExistingValues();
        }

        private void ValidateHeaderName()
        {
            string message = null;

            SetValidationError("HeaderName", message);
        }

        private void ValidateColumnIdx()
        {
            string message = null;

            SetValidationError("ColumnIdx", message);
        }

        private void ValidateExistingValues()
        {
            string message = null;

            SetValidationError("ExistingValues", message);
        }

        /// <summary>
        /// Adds the value items after the base class's children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // default view model code
            children.AddRange(_existingValues.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Only the key "ExistingValues" is routed into the local collection, with a cast that
        /// throws for another type; the parent link is set for every child.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ExistingValues")
            {
                _existingValues.Add((ExcelPropertyValueViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion // Validation

        #region Copying to/from ViewData

        /// <summary>
        /// Header and index go through their setters, and so through Validate, before the value
        /// collection is loaded from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ExcelPropertyViewData typedViewData = (ExcelPropertyViewData)viewData;
            this.HeaderName = typedViewData.HeaderName;
            this.ColumnIdx = typedViewData.ColumnIdx;
            // default view model code
            _existingValues.CopyFromViewDataCollection<ExcelPropertyValueViewData>(this, typedViewData.ExistingValues);
        }

        /// <summary>
        /// Replaces the view data's collection with one built from the current items.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ExcelPropertyViewData typedViewData = (ExcelPropertyViewData)viewData;
            typedViewData.HeaderName = this.HeaderName;
            typedViewData.ColumnIdx = this.ColumnIdx;

            // default view model code
            typedViewData.ExistingValues = _existingValues.GetViewDataCollection<ExcelPropertyValueViewData>();
        }

        /// <summary>
        /// Yields the own EntityId when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
        #endregion // Copying to/from ViewData

    }
}
