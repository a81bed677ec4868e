/*
 * Drives a dialog for choosing one pattern context element from a list of
 * AvailablePatternContextElementModel children loaded from SelectPatternContextElementDialogData.
 * The children are kept in a private ViewModelCollection, exposed read-only and through the
 * SubElements composite list, and reported by GetChildren. Selection is not stored in a field:
 * SelectedElement reads and writes the IsSelected flags of the children that GetSelectedChildren
 * returns. On load, the first element marked IsPatternContext is preselected and its EntityId is
 * recorded. On save, only Name and the element list are written back.
 */
#nullable disable

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof (SelectPatternContextElementDialogData))]
    public class SelectPatternContextElementDialogModel : ValidatingViewModel
    {
        private readonly ViewModelCollection<AvailablePatternContextElementModel> _availablePatternContextElements = new ViewModelCollection<AvailablePatternContextElementModel>();
        private bool _applyCommandIsTopLevelCommandInContextMenu;
        private string _name;
        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        #region Construction

        public SelectPatternContextElementDialogModel()
        {
            AvailablePatternContextElements = new ReadOnlyObservableCollection<AvailablePatternContextElementModel>(_availablePatternContextElements);
            InitSubElements();
        }

        #endregion

        #region Public properties

        public bool ApplyCommandIsTopLevelCommandInContextMenu
        {
            // Only code in the same assembly, such as the load path, can set this. It raises
            // PropertyChanged on a change without running validation.
            internal set
            {
                if (_applyCommandIsTopLevelCommandInContextMenu != value)
                {
                    _applyCommandIsTopLevelCommandInContextMenu = value;
                    FirePropertyChanged(nameof (ApplyCommandIsTopLevelCommandInContextMenu));
                }
            }
            get => _applyCommandIsTopLevelCommandInContextMenu;
        }

        public ReadOnlyObservableCollection<AvailablePatternContextElementModel> AvailablePatternContextElements { get; private set; }

        /// <summary>
        /// Holds the EntityId of the element preselected during load, or null when no element was a
        /// pattern context.
        /// </summary>
        public EntityId InitiallySelectedElementEntityId { set; get; }

        public string Name
        {
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof (Name));
                }
            }
            get => _name;
        }

        public ViewModel SelectedElement
        {
            // First clears IsSelected on every currently selected child, so assigning replaces the
            // selection rather than adding to it. A null value leaves nothing selected.
            // PropertyChanged fires on every assignment, even when the same element is set again.
            set
            {
                foreach (var viewModel in GetSelectedChildren(true))
                {
                    viewModel.IsSelected = false;
                }

                if (value != null)
                {
                    value.IsSelected = true;
                }

                FirePropertyChanged(nameof (SelectedElement));
            }
            // Computed each time from the children's IsSelected flags. If several are selected,
            // the first one found wins; if none are, the result is null.
            get => GetSelectedChildren(true).FirstOrDefault();
        }

        public EntityId SelectedElementEntityId { set; get; }

        public ObservableCompositeList SubElements => _subElements;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof (SubElementsSortCriteria));
                }
            }
            get => _subElementsSortCriteria;
        }

        #endregion

        #region Protected methods

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children that belong to AvailablePatternContextElements go to the backing
            // collection, and any other property is left to the base class. In both cases the
            // child gets this model as its parent.
            if (propertyName == nameof (AvailablePatternContextElements))
            {
                _availablePatternContextElements.Add((AvailablePatternContextElementModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectPatternContextElementDialogData)viewData;
            Name = data.Name;
            ApplyCommandIsTopLevelCommandInContextMenu = data.ApplyCommandIsTopLevelCommandInContextMenu;
            // The elements must be loaded before the selection below, because the selection
            // searches them.
            _availablePatternContextElements.CopyFromViewDataCollection(this, data.AvailablePatternContextElements);
            // Example: given elements A with IsPatternContext false and B with it true, B becomes
            // selected and InitiallySelectedElementEntityId takes B's EntityId. If no element
            // qualifies, the setter deselects the selected children and the recorded id is null.
            SelectedElement = AvailablePatternContextElements.FirstOrDefault(i => i.IsPatternContext);
            InitiallySelectedElementEntityId = SelectedElement?.EntityId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // ApplyCommandIsTopLevelCommandInContextMenu and the selection ids are not written
            // back here.
            var data = (SelectPatternContextElementDialogData)viewData;
            data.Name = Name;
            data.AvailablePatternContextElements = _availablePatternContextElements.GetViewDataCollection<AvailablePatternContextElementData>();
        }

        public AvailablePatternContextElementModel CreateItemInAvailablePatternContextElements(bool localInitialization)
        {
            AvailablePatternContextElementModel viewModel;
            // With local initialization the element is created directly with this model's EntityId
            // and this model as parent. Otherwise ViewModelService creates it. Either way it is
            // added with this model as owner and returned for the caller to fill.
            if (localInitialization)
            {
                viewModel = new AvailablePatternContextElementModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<AvailablePatternContextElementModel>(this);
            }

            _availablePatternContextElements.Add(this, viewModel);
            return viewModel;
        }

        protected override List<ViewModel> GetChildren()
        {
            // Appends the elements to the base children instead of replacing them.
            var children = base.GetChildren();
            children.AddRange(_availablePatternContextElements.Cast<ViewModel>());
            return children;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void InitSubElements()
        {
            // Called from the constructor after AvailablePatternContextElements exists, so the
            // composite list holds the read-only view over the backing collection.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(AvailablePatternContextElements);
        }

        public void RemoveItemFromAvailablePatternContextElements(AvailablePatternContextElementModel item)
        {
            // The read-only AvailablePatternContextElements wrapper shows this removal because it
            // wraps the same collection.
            _availablePatternContextElements.Remove(item);
        }

        #endregion

        #region Protected methods: Validation

        /// <summary>
        /// Every step clears one property's error, including properties whose setters never trigger
        /// validation, so the dialog never reports a validation error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateAvailablePatternContextElements();
            ValidateSelectedElement();
            ValidateSubElementsSortCriteria();
            ValidateInitiallySelectedElementEntityId();
            ValidateSelectedElementEntityId();
            ValidateApplyCommandIsTopLevelCommandInContextMenu();
        }

        private void ValidateApplyCommandIsTopLevelCommandInContextMenu()
        {
            SetValidationError(nameof (ApplyCommandIsTopLevelCommandInContextMenu), null);
        }

        private void ValidateAvailablePatternContextElements()
        {
            SetValidationError(nameof (AvailablePatternContextElements), null);
        }

        private void ValidateInitiallySelectedElementEntityId()
        {
            SetValidationError(nameof (InitiallySelectedElementEntityId), null);
        }

        private void ValidateName()
        {
            SetValidationError(nameof (Name), null);
        }

        private void ValidateSelectedElement()
        {
            SetValidationError(nameof (SelectedElement), null);
        }

        private void ValidateSelectedElementEntityId()
        {
            SetValidationError(nameof (SelectedElementEntityId), null);
        }

        private void ValidateSubElementsSortCriteria()
        {
            SetValidationError(nameof (SubElementsSortCriteria), null);
        }

        #endregion
    }
}
