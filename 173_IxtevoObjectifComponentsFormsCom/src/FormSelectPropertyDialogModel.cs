using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof (FormSelectPropertyDialogData))]
    public class FormSelectPropertyDialogModel
      : ViewModel
    {
        private readonly ViewModelCollection<FormPropertyViewModel> _formProperties
            = new ViewModelCollection<FormPropertyViewModel>();

        private readonly ViewModelCollection<FormJoinViewModel> _formJoins
            = new ViewModelCollection<FormJoinViewModel>();

        private readonly List<FormPropertyViewModel> _propertiesCache = new List<FormPropertyViewModel>();
        private readonly List<FormJoinViewModel> _joinsCache = new List<FormJoinViewModel>();
        private readonly List<string> _selectablePropertyTypes = new List<string>();

        private readonly List<string> _rejectedTypeFormats = new List<string>();

        private string _contextStereoTypeName;
        private EntityId _contextStereoTypeId;

        #region Sub elements

        /// <summary>
        /// The FormProperties and FormJoins.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Sort criteria of sub elements of tree nodes.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria;

        /// <summary>
        /// Initialize sub elements.
        /// </summary>
        private void InitSubElements()
        {
            // The composite list wraps the live read-only views, so it must be built after
            // FormProperties and FormJoins are assigned in the constructor.
            var subElements = new ObservableCompositeList();
            subElements.AddList(FormProperties);
            subElements.AddList(FormJoins);
            _subElements = subElements;
        }

        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// The sort criteria for the sub elements of tree nodes.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(@"SubElementsSortCriteria");
                }
            }
        }

        #endregion Sub elements

        #region ContextStereoTypeName

        /// <summary>
        /// The name of the stereotype of the context value.
        /// This value cannot be set in the UI.
        /// </summary>
        public string ContextStereoTypeName
        {
            get
            {
                return _contextStereoTypeName;
            }
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged(@"ContextStereoTypeName");
                }
            }
        }

        #endregion ContextStereoTypeName

        #region ContextStereoTypeId

        /// <summary>
        /// The id of the stereotype of the context value.
        /// This value cannot be set in the UI.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get
            {
                return _contextStereoTypeId;
            }
            internal set
            {
                // The value is always stored, but the change notification ignores version
                // differences. A change from a non-null id to null still notifies, because
                // EqualsIgnoreVersion is called on the old id.
                var oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                if ((oldValue == null && _contextStereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged(@"ContextStereoTypeId");
                }
            }
        }

        #endregion ContextStereoTypeId

        #region FormProperties

        public void RemoveItemFromFormProperties(FormPropertyViewModel item)
        {
            _formProperties.Remove(item);
        }

        public ReadOnlyObservableCollection<FormPropertyViewModel> FormProperties { get; private set; }

        public FormPropertyViewModel CreateItemInFormProperties(bool localInitialization)
        {
            FormPropertyViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new FormPropertyViewModel();
                // Local initialization builds the item in place with this dialog's EntityId.
                // Otherwise ViewModelService creates it, and the item is added to the collection
                // in both cases.
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<FormPropertyViewModel>(this, 0, null);
            }

            _formProperties.Add(this, viewModel);

            return viewModel;
        }

        #endregion FormProperties

        #region FormJoins

        public void RemoveItemFromFormJoins(FormJoinViewModel item)
        {
            _formJoins.Remove(item);
        }

        public ReadOnlyObservableCollection<FormJoinViewModel> FormJoins { get; private set; }

        public FormJoinViewModel CreateItemInFormJoins(bool localInitialization)
        {
            FormJoinViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new FormJoinViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<FormJoinViewModel>(this, 0, null);
            }

            _formJoins.Add(this, viewModel);

            return viewModel;
        }

        #endregion FormJoins

        #region Copy Methods

        /// <summary>
        /// Returns all children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_formProperties.Cast<ViewModel>());
            children.AddRange(_formJoins.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Add child view models from properties and collections of view models.
        /// </summary>
        /// <param name="childViewModel">
        /// Child ViewModel to add.
        /// </param>
        /// <param name="propertyName">
        /// Name of the property of the model that contains the child view model.
        /// </param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(FormProperties))
            {
                _formProperties.Add((FormPropertyViewModel) childViewModel);
            }
            else if (propertyName == nameof(FormJoins))
            {
                _formJoins.Add((FormJoinViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Initialize ViewModel from view data.
        /// </summary>
        /// <param name="viewData">
        /// Data used as a base for user interface.
        /// </param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the view data is not a FormSelectPropertyDialogData.
            var data = (FormSelectPropertyDialogData) viewData;

            ContextStereoTypeName = data.ContextStereoTypeName;
            ContextStereoTypeId = data.ContextStereoTypeId;
            _formProperties.CopyFromViewDataCollection(this, data.FormProperties);
            _formJoins.CopyFromViewDataCollection(this, data.FormJoins);

            // Set the caches.
            if (_propertiesCache.Count <= _formProperties.Count)
            {
                _propertiesCache.Clear();
                // ToList takes a snapshot, so later edits to the collection do not change the
                // cache.
                _propertiesCache.AddRange(_formProperties.ToList());
            }
            else
            {
                _formProperties.Clear();
                foreach (var item in _propertiesCache)
                {
                    _formProperties.Add(item);
                }
            }

            // The joins follow the same keep-the-largest rule as the properties, applied
            // independently.
            if (_joinsCache.Count <= _formJoins.Count)
            {
                _joinsCache.Clear();
                _joinsCache.AddRange(_formJoins.ToList());
            }
            else
            {
                _formJoins.Clear();
                foreach (var item in _joinsCache)
                {
                    _formJoins.Add(item);
                }
            }
        }

        /// <summary>
        /// Gets the EntityIds of the ViewModel that are observed in addition to the ones hosted and the ones
        /// returned by GetObservedEntityIdsFromChildren.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // The context stereotype is observed too, so changes to that entity reach this dialog.
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
        }

        #endregion Copy Methods

        #region Construction, Initialization and Disposal

        public FormSelectPropertyDialogModel()
        {
            // The read-only wrappers expose the private collections live; they must exist before
            // InitSubElements reads them.
            FormProperties = new ReadOnlyObservableCollection<FormPropertyViewModel>(_formProperties);
            FormJoins = new ReadOnlyObservableCollection<FormJoinViewModel>(_formJoins);

            InitSubElements();
        }

        #endregion Construction, Initialization and Disposal

        #region SelectedJoin

        /// <summary>
        /// The join selected by the user in the tree view.
        /// </summary>
        public FormJoinViewModel SelectedJoin { get; set; }

        #endregion SelectedJoin

        #region SelectedProperty

        /// <summary>
        /// The property selected by the user in the tree view.
        /// </summary>
        public FormPropertyViewModel SelectedProperty { get; set; }

        #endregion SelectedProperty

        public List<string> SelectablePropertyTypes => _selectablePropertyTypes;

        public List<string> RejectedTypeFormats => _rejectedTypeFormats;

        /// <summary>
        /// The kind of relationship property to select.
        /// </summary>
        public RelationshipPropertyKind RelationshipPropertyKind { get; set; }

        /// <summary>
        /// Forces an evaluation of the validity of the selection.
        /// </summary>
        public void ForceValidityCheck()
        {
            // This only raises a notification, so bindings re-read IsValid, which is recomputed on
            // each access.
            FirePropertyChanged(@"IsValid");
        }

        /// <summary>
        /// True if at least one node in the tree is selected.
        /// </summary>
        public virtual bool IsValid => GetSelectedChildren(true).Any();
    }
}
