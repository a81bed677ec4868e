/*
 * Holds one editable composition entry of a customized view type, with an optional nested child
 * customized view type, and keeps it in step with CustomizedViewTypeCompositionViewData.
 * CopyFromViewData fills the properties from the data and builds or reuses the child through
 * ViewModelFactory, then derives LocalizedNavigationPath; CopyToViewData writes back only the two
 * identifiers and the child's data. Most setters store the value, rerun Validate over every
 * property and then raise PropertyChanged. IsSelected instead pushes this entry up to the nearest
 * enclosing CustomizedViewTypeDialogModel when it becomes true. The parent link set on the child,
 * in the setter or in AddChild, is what lets such upward walks through the tree work.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    /// <summary>
    /// The attribute names CustomizedViewTypeCompositionViewData, the same type that
    /// CopyFromViewData and CopyToViewData cast their argument to; passing any other data type
    /// fails that cast with InvalidCastException.
    /// </summary>
    [ViewModel(typeof(CustomizedViewTypeCompositionViewData))]
    public class CustomizedViewTypeCompositionViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields for the properties below; each is changed only through its property
        /// setter, except _childCustomizedViewType, which AddChild also writes directly.
        /// </summary>
        private Guid _compositionUuid;
        private Guid _customizedCompositionUuid;
        private ChildCustomizedViewTypeViewModel _childCustomizedViewType;
        private string _navigationPath;
        private bool _isSelected;
        private bool _isManualComposition;
        private bool _manualViewTypeCompositionCanBeSource;
        private bool _manualViewTypeCompositionCanBeTarget;
        private string _navigationPathLocalizationKey;
        private string _localizedNavigationPath;

        public Guid CompositionUuid
        {
            get { return _compositionUuid; }
            set
            {
                // Guid comparison is by value, so assigning the same identifier again neither
                // revalidates nor raises PropertyChanged.
                if (_compositionUuid != value)
                {
                    var oldCompositionUuid = _compositionUuid;
                    _compositionUuid = value;
                    // Validate runs before the event, so the validation errors for the new value
                    // are already set when listeners are notified.
                    Validate();
                    FirePropertyChanged(nameof(CompositionUuid));
                }
            }
        }

        public Guid CustomizedCompositionUuid
        {
            get { return _customizedCompositionUuid; }
            set
            {
                if (_customizedCompositionUuid != value)
                {
                    var oldCustomizedCompositionUuid = _customizedCompositionUuid;
                    _customizedCompositionUuid = value;
                    Validate();
                    FirePropertyChanged(nameof(CustomizedCompositionUuid));
                }
            }
        }

        public ChildCustomizedViewTypeViewModel ChildCustomizedViewType
        {
            get { return _childCustomizedViewType; }
            set
            {
                // Reference comparison: a different instance with equal content still replaces the
                // child, while reassigning the same instance does nothing.
                if (!ReferenceEquals(_childCustomizedViewType, value))
                {
                    _childCustomizedViewType = value;
                    // The back-link is set before notifying, so the new child can reach this model
                    // at once; a null child gets no parent call.
                    if (_childCustomizedViewType != null) _childCustomizedViewType.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged(nameof(ChildCustomizedViewType));
                }
            }
        }

        /// <summary>
        /// Runs all ten property checks in a fixed order; every setter except IsSelected and
        /// LocalizedNavigationPath calls it, so a change to one property re-reports all of them.
        /// </summary>
        protected override void Validate()
        {
            ValidateCompositionUuid();
            ValidateCustomizedCompositionUuid();
            ValidateChildCustomizedViewType();
            ValidateNavigationPath();
            ValidateIsSelected();
            ValidateIsManualComposition();
            ValidateManualViewTypeCompositionCanBeSource();
            ValidateManualViewTypeCompositionCanBeTarget();
            ValidateNavigationPathLocalizationKey();
            ValidateLocalizedNavigationPath();
        }

        /// <summary>
        /// Each Validate method builds errorMessage and hands it to SetValidationError under its
        /// property's name; in this class every one of them passes null.
        /// </summary>
        private void ValidateCompositionUuid()
        {
            string errorMessage = null;

            SetValidationError(nameof(CompositionUuid), errorMessage);
        }

        private void ValidateCustomizedCompositionUuid()
        {
            string errorMessage = null;

            SetValidationError(nameof(CustomizedCompositionUuid), errorMessage);
        }

        private void ValidateChildCustomizedViewType()
        {
            string errorMessage = null;

            SetValidationError(nameof(ChildCustomizedViewType), errorMessage);
        }
        /// <summary>
        /// Appends the single child field as is, without a null check, so a model with no child
        /// puts a null entry in the returned list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_childCustomizedViewType);
            return children;
        }

        /// <summary>
        /// Attaches a child by property name; the ChildCustomizedViewType case writes the field
        /// directly, so unlike the setter neither Validate nor PropertyChanged runs.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ChildCustomizedViewType))
            {
                _childCustomizedViewType = (ChildCustomizedViewTypeViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set in both branches, including for children handed to the base
            // class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Values go through the property setters rather than the fields, so each changed value
        /// revalidates and raises its own event. NavigationPath and NavigationPathLocalizationKey
        /// must be assigned before LocalizeNavigationPath, which reads both. IsSelected and
        /// LocalizedNavigationPath are not taken from the data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CustomizedViewTypeCompositionViewData)viewData;
            CompositionUuid = data.CompositionUuid;
            CustomizedCompositionUuid = data.CustomizedCompositionUuid;
            NavigationPath = data.NavigationPath;
            IsManualComposition = data.IsManualComposition;
            ManualViewTypeCompositionCanBeSource = data.ManualViewTypeCompositionCanBeSource;
            ManualViewTypeCompositionCanBeTarget = data.ManualViewTypeCompositionCanBeTarget;
            NavigationPathLocalizationKey = data.NavigationPathLocalizationKey;

            // GetOrCreate receives this model as parent; a null child in the data clears the
            // current child through the setter.
            ChildCustomizedViewType = data.ChildCustomizedViewType != null ? ViewModelFactory.GetOrCreate<ChildCustomizedViewTypeViewModel>(this, data.ChildCustomizedViewType) : null;
            // Runs last, after the key and the path are in place; calling it earlier would
            // localize the previous values.
            LocalizeNavigationPath();
        }

        /// <summary>
        /// Writes back only CompositionUuid, CustomizedCompositionUuid and the child's view data;
        /// the navigation and manual-composition fields of the data object are left as they were.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CustomizedViewTypeCompositionViewData)viewData;
            data.CompositionUuid = this.CompositionUuid;
            data.CustomizedCompositionUuid = this.CustomizedCompositionUuid;
            // The child's data comes from its own GetViewData, so nested state is written back
            // through the child; with no child, null is written.
            data.ChildCustomizedViewType = this.ChildCustomizedViewType != null ? this.ChildCustomizedViewType.GetViewData<ChildCustomizedViewTypeViewData>() : null;
        }

        /// <summary>
        /// Yields this model's EntityId when it has one and an empty sequence otherwise; the
        /// child's id is not included.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null) yield return this.EntityId;
        }
  
        public string NavigationPath
        {
            get { return _navigationPath; }
            set
            {
                if (_navigationPath != value)
                {
                    var oldNavigationPath = _navigationPath;
                    _navigationPath = value;
                    Validate();
                    FirePropertyChanged(nameof(NavigationPath));
                }
            }
        }

        private void ValidateNavigationPath()
        {
            string errorMessage = null;

            SetValidationError(nameof(NavigationPath), errorMessage);
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Unlike the other setters it skips Validate. Becoming true pushes this entry into
                // the dialog's SelectedItem; becoming false leaves SelectedItem unchanged.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    FirePropertyChanged(nameof(IsSelected));
                    if (_isSelected)
                    {
                        // Found by walking parents, so it resolves only once the parent chain is
                        // set; an entry with no dialog above it changes no selection.
                        var dialogViewModel = GetDialogViewModel();
                        if (dialogViewModel != null)
                        {
                            dialogViewModel.SelectedItem = this;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts at ParentViewModel rather than this model and returns the first
        /// CustomizedViewTypeDialogModel going upward, or null at the top. Example: with a chain
        /// entry, then A, then a dialog, the loop checks A, moves on, finds the dialog and returns
        /// it.
        /// </summary>
        private CustomizedViewTypeDialogModel GetDialogViewModel()
        {
            ViewModel currentViewModel = ParentViewModel;
            while (currentViewModel != null)
            {
                if (currentViewModel is CustomizedViewTypeDialogModel)
                {
                    return (CustomizedViewTypeDialogModel)currentViewModel;
                }
                currentViewModel = currentViewModel.ParentViewModel;
            }
            return null;
        }

        private void ValidateIsSelected()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsSelected), errorMessage);
        }

        public bool IsManualComposition
        {
            get { return _isManualComposition; }
            set
            {
                if (_isManualComposition != value)
                {
                    var oldIsManualComposition = _isManualComposition;
                    _isManualComposition = value;
                    Validate();
                    FirePropertyChanged(nameof(IsManualComposition));
                }
            }
        }

        private void ValidateIsManualComposition()
        {
            string errorMessage = null;

            SetValidationError(nameof(IsManualComposition), errorMessage);
        }

        public bool ManualViewTypeCompositionCanBeSource
        {
            get { return _manualViewTypeCompositionCanBeSource; }
            set
            {
                if (_manualViewTypeCompositionCanBeSource != value)
                {
                    var oldManualViewTypeCompositionCanBeSource = _manualViewTypeCompositionCanBeSource;
                    _manualViewTypeCompositionCanBeSource = value;
                    Validate();
                    FirePropertyChanged(nameof(ManualViewTypeCompositionCanBeSource));
                }
            }
        }

        public bool ManualViewTypeCompositionCanBeTarget
        {
            get { return _manualViewTypeCompositionCanBeTarget; }
            set
            {
                if (_manualViewTypeCompositionCanBeTarget != value)
                {
                    var oldManualViewTypeCompositionCanBeTarget = _manualViewTypeCompositionCanBeTarget;
                    _manualViewTypeCompositionCanBeTarget = value;
                    Validate();
                    FirePropertyChanged(nameof(ManualViewTypeCompositionCanBeTarget));
                }
            }
        }

        private void ValidateManualViewTypeCompositionCanBeSource()
        {
            string errorMessage = null;

            SetValidationError(nameof(ManualViewTypeCompositionCanBeSource), errorMessage);
        }

        private void ValidateManualViewTypeCompositionCanBeTarget()
        {
            string errorMessage = null;

            SetValidationError(nameof(ManualViewTypeCompositionCanBeTarget), errorMessage);
        }

        public string NavigationPathLocalizationKey
        {
            get { return _navigationPathLocalizationKey; }
            set
            {
                if (_navigationPathLocalizationKey != value)
                {
                    var oldNavigationPathLocalizationKey = _navigationPathLocalizationKey;
                    _navigationPathLocalizationKey = value;
                    Validate();
                    FirePropertyChanged(nameof(NavigationPathLocalizationKey));
                }
            }
        }

        private void ValidateNavigationPathLocalizationKey()
        {
            string errorMessage = null;

            SetValidationError(nameof(NavigationPathLocalizationKey), errorMessage);
        }

        /// <summary>
        /// Derived value: its setter skips Validate, CopyFromViewData does not read it from the
        /// data and CopyToViewData does not write it back.
        /// </summary>
        public string LocalizedNavigationPath
        {
            get { return _localizedNavigationPath; }
            set
            {
                if (_localizedNavigationPath != value)
                {
                    _localizedNavigationPath = value;
                    FirePropertyChanged(nameof(LocalizedNavigationPath));
                }
            }
        }

        /// <summary>
        /// Passes NavigationPath to the GetLocalizedString extension on
        /// NavigationPathLocalizationKey and stores the result. Neither the NavigationPath nor the
        /// key setter calls it, so changing either one leaves LocalizedNavigationPath as it was
        /// until this runs again.
        /// </summary>
        internal void LocalizeNavigationPath()
        {
            LocalizedNavigationPath = NavigationPathLocalizationKey.GetLocalizedString(NavigationPath);
        }

        private void ValidateLocalizedNavigationPath()
        {
            string errorMessage = null;

            SetValidationError(nameof(LocalizedNavigationPath), errorMessage);
        }
    }
}
