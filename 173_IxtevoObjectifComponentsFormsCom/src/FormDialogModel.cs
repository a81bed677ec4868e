/*
 * Backs a form dialog by loading a FormDialogData record into dialog state and child view models
 * for the queried data, the form layout, child form references, dialog settings and a graph node
 * view, and CopyToViewData writes them back. Loading runs in a fixed order: scalar fields first,
 * then the child view models, then InitFormFromViewData. That last step defaults the current
 * stereo type, keeps the incoming data for save-and-new, places queried properties into the layout
 * and decides whether the form lies outside the active workspace context. Validity adds a
 * recursive walk over the layout's control tree to the base checks. Changes to the child
 * references re-sync the query columns of reference controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// The attribute pairs this model with FormDialogData, which is why CopyFromViewData and
    /// CopyToViewData cast their argument straight to that type.
    /// </summary>
    [ViewModel(typeof(FormDialogData))]
    public class FormDialogModel : ValidatingViewModel, IFormDialogModel
    {
        public Action<ViewModel> ProcessResultAction { get; set; }

        /// <summary>
        /// Names returned here are excluded from the base class's dirty flag. Toggling the busy
        /// indicator or storing new tab and list view layout strings therefore does not count as an
        /// edit of the dialog. A new array is built on every read.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => new[]
        {
            nameof(IsWorking),
            nameof(TabPositionSettings),
            nameof(ListViewSettings)
        };

        /// <summary>
        /// Snapshot of the incoming Data view data. InitFormFromViewData stores it when the data is
        /// created with form context, and SetDataCopyForSaveAndNew can replace it.
        /// ResetDataForSaveAndNew builds a fresh Data view model from it.
        /// </summary>
        private QueryPropertiesViewData _dataCopyForSaveAndNew;
        QueryPropertiesViewModel _data;

        FormLayoutViewModel _layout;

        EntityId _contextEntityId;
        string _customSaveServiceId;
        string _customSaveOperationId;
        bool _isWorking;
        string _initialStereoTypeHierarchy;
        string _tabPositionSettings;
        bool _isReadOnly;
        string _listViewSettings;
        bool _isSaveAndNewChecked;
        /// <summary>
        /// Held weakly so the dialog does not keep its owner alive. The OwnerViewModel setter only
        /// keeps references whose target is a ViewModel.
        /// </summary>
        WeakReference _ownerViewModel;

        /// <summary>
        /// Backing list for the read-only ChildFormReferences wrapper. Every change to it raises
        /// CollectionChanged, which re-syncs the layout's reference controls.
        /// </summary>
        readonly ViewModelCollection<FormReferenceViewModel> _childFormReferences = new ViewModelCollection<FormReferenceViewModel>();

        EntityId _formEntityId;

        EntityId _contextStereoTypeId;
        string _customEditServiceId;
        string _customEditOperationId;
        EntityId _currentStereoTypeId;
        string _queryInstanceContextElementName;
        FormUsageKind _formUsageKind;
        QueryGridViewModel _filteredQueryInstance;
        /// <summary>
        /// Set of numeric action ids exposed through Actions. RemoveActions empties it, and
        /// ResetDataForSaveAndNew does so first.
        /// </summary>
        readonly HashSet<long> _actions = new HashSet<long>();
        bool _isCreateOnReferencesControlDisabled;
        bool _isFormInExternalContext;
        bool _isCreateWithDialog;
        string _contextEntityFullTypeName;
        DialogSettingsViewModel _dialogSettings;
        bool _reinitDialogOnSaveAndNew;
        FormNodeViewModel _nodeView;
        bool _isContextEntityDiagram;
        EntityId _createdEntityId;
        
        /// <summary>
        /// Both refresh overrides return true, so the base class's automatic and manual refresh are
        /// turned off for dialogs.
        /// </summary>
        public override bool IsAutoRefreshDisabled => true;

        public override bool IsManualRefreshDisabled => true;

        /// <summary>
        /// Returns false for read-only dialogs without looking at the layout. Otherwise it returns
        /// true only when the layout yields a name text box. A null Layout also gives false,
        /// because the null-conditional lookup returns null.
        /// </summary>
        public bool GetIsFocusNameTextBox()
        {
            if (IsReadOnly)
            {
                return false;
            }
            return GetNameTextBoxFromMainGrid() != null;
        }

        /// <summary>
        /// Returns null when no layout is assigned, because of the null-conditional call.
        /// </summary>
        public FormControlTextBoxViewModel GetNameTextBoxFromMainGrid()
        {
            return Layout?.TryFindNameTextBoxControlToFocus();
        }

        public bool DialogSupportsContextMenus => true;

        public FormDialogModel()
        {
            // The wrapper is a live read-only view over the backing list. Items added by AddChild,
            // CreateItemInChildFormReferences or CopyFromViewDataCollection show up here without
            // copying.
            ChildFormReferences = new ReadOnlyObservableCollection<FormReferenceViewModel>(_childFormReferences);
            _childFormReferences.CollectionChanged -= ChildFormReferences_CollectionChanged; //Remove to avoid multiple handler registration
            _childFormReferences.CollectionChanged += ChildFormReferences_CollectionChanged;

        }

        /// <summary>
        /// Child slots are appended after the base children in a fixed order: data, layout, each
        /// child reference, dialog settings, node view.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(_data);
            result.Add(_layout);
            result.AddRange(_childFormReferences);
            result.Add(_dialogSettings);
            result.Add(_nodeView);

            return result;
        }

        /// <summary>
        /// Dispatches on the property-name string, and any name not listed goes to the base class.
        /// The branches write the fields directly rather than through the setters, so no Validate
        /// or PropertyChanged runs here. Adding to the child references still raises
        /// CollectionChanged and so triggers the control re-sync.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Data")
            {
                _data = (QueryPropertiesViewModel)childViewModel;
            }
            else if (propertyName == "Layout")
            {
                _layout = (FormLayoutViewModel)childViewModel;
            }
            else if (propertyName == "ChildFormReferences")
            {
                _childFormReferences.Add((FormReferenceViewModel)childViewModel);
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else if (propertyName == "NodeView")
            {
                _nodeView = (FormNodeViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every branch, the base fallback included, ends with the child's parent set to this
            // dialog.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters here. The scalar properties go through their setters, so most of them run
        /// Validate and may raise PropertyChanged. The child view models come next.
        /// InitFormFromViewData must come last because it reads Data, Layout, ContextStereoTypeId
        /// and FormEntityId.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var formDialogData = (FormDialogData)viewData;
            ContextEntityId = formDialogData.ContextEntityId;
            CustomSaveServiceId = formDialogData.CustomSaveServiceId;
            CustomSaveOperationId = formDialogData.CustomSaveOperationId;
            InitialStereoTypeHierarchy = formDialogData.InitialStereoTypeHierarchy;
            TabPositionSettings = formDialogData.TabPositionSettings;
            ListViewSettings = formDialogData.ListViewSettings;
            FormEntityId = formDialogData.FormEntityId;
            ContextStereoTypeId = formDialogData.ContextStereoTypeId;
            CustomEditServiceId = formDialogData.CustomEditServiceId;
            CustomEditOperationId = formDialogData.CustomEditOperationId;
            CurrentStereoTypeId = formDialogData.CurrentStereoTypeId;
            QueryInstanceContextElementName = formDialogData.QueryInstanceContextElementName;
            FormUsageKind = formDialogData.FormUsageKind;
            IsCreateOnReferencesControlDisabled = formDialogData.IsCreateOnReferencesControlDisabled;
            IsCreateWithDialog = formDialogData.IsCreateWithDialog;
            ContextEntityFullTypeName = formDialogData.ContextEntityFullTypeName;
            ReinitDialogOnSaveAndNew = formDialogData.ReinitDialogOnSaveAndNew;
            IsContextEntityDiagram = formDialogData.IsContextEntityDiagram;

            // Each child slot becomes null when the view data has none; otherwise the factory
            // supplies a view model parented to this dialog.
            Data = formDialogData.Data != null ? ViewModelFactory.GetOrCreate<QueryPropertiesViewModel>(this, formDialogData.Data) : null;
            Layout = formDialogData.Layout != null ? ViewModelFactory.GetOrCreate<FormLayoutViewModel>(this, formDialogData.Layout) : null;
            // Layout is assigned on the line above, so the CollectionChanged handler fired while
            // the references are filled can already find the layout's controls to sync.
            _childFormReferences.CopyFromViewDataCollection(this, formDialogData.ChildFormReferences);
            DialogSettings = formDialogData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, formDialogData.DialogSettings) : null;
            NodeView = formDialogData.NodeView != null ? ViewModelFactory.GetOrCreate<FormNodeViewModel>(this, formDialogData.NodeView) : null;

            InitFormFromViewData(formDialogData);
        }

        /// <summary>
        /// Yields each non-null id in a fixed order: own entity, context entity, form, context
        /// stereo type, current stereo type. Duplicates are not removed. After InitFormFromViewData
        /// copies ContextStereoTypeId into an empty CurrentStereoTypeId, the same id is yielded
        /// twice.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextEntityId != null)
            {
                yield return ContextEntityId;
            }
            if (FormEntityId != null)
            {
                yield return FormEntityId;
            }
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
            if (CurrentStereoTypeId != null)
            {
                yield return CurrentStereoTypeId;
            }
        }
          
        /// <summary>
        /// Returns the stored snapshot reference itself, or null when none was kept.
        /// </summary>
        public QueryPropertiesViewData GetDataCopyForSaveAndNew()
        {
            return _dataCopyForSaveAndNew;
        }
        /// <summary>
        /// Replaces the snapshot that the next ResetDataForSaveAndNew rebuilds Data from.
        /// </summary>
        public void SetDataCopyForSaveAndNew(QueryPropertiesViewData dataCopyForSaveAndNew)
        {
            _dataCopyForSaveAndNew = dataCopyForSaveAndNew;
        }

        /// <summary>
        /// Prepares the dialog for the next record after save-and-new. It clears the action ids,
        /// then recomputes the external-context flag. It then replaces the layout's queried
        /// properties with a view model built from the snapshot and clears the modified markers.
        /// Data is dereferenced directly, so it must be set before this is called.
        /// </summary>
        internal void ResetDataForSaveAndNew()
        {
            RemoveActions();
            VerifyFormExternalContext();
            QueriedPropertiesService.ReplaceExistingQueriedProperties(Layout, Data, ViewModelFactory.GetOrCreate<QueryPropertiesViewModel>(this, _dataCopyForSaveAndNew), true);
            // Runs after the replacement so the values just loaded from the snapshot are not
            // reported as user modifications.
            Data.ResetModifiedProperties();
        }

        /// <summary>
        /// Compares by reference. A new value, null included, is reparented, validated and
        /// announced; assigning the same instance does nothing.
        /// </summary>
        public QueryPropertiesViewModel Data
        {
            get => _data;
            set
            {
                if (_data != value)
                {
                    _data = value;
                    _data?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("Data");
                }
            }
        }

        /// <summary>
        /// Same pattern as Data. A new layout also changes IsValid, Name, IsDocumentPane and
        /// ContainerKind, which all read it.
        /// </summary>
        public FormLayoutViewModel Layout
        {
            get => _layout;
            set
            {
                if (_layout != value)
                {
                    _layout = value;
                    _layout?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("Layout");
                }
            }
        }

        /// <summary>
        /// Runs every per-property validator in turn. Each one shown passes a null error for its
        /// property, which keeps that entry clear. Most setters call this on every change, so
        /// loading through CopyFromViewData runs it many times.
        /// </summary>
        protected override void Validate()
        {
            ValidateData();
            ValidateLayout();
            ValidateContextStereoTypeId();
            ValidateContextEntityId();
            ValidateCustomSaveServiceId();
            ValidateCustomSaveOperationId();
            ValidateLastOpenedDiagram();
            ValidateIsWorking();
            ValidateInitialStereoTypeHierarchy();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateListViewSettings();
            ValidateIsSaveAndNewChecked();
            ValidateOwnerViewModel();
            ValidateIsDialogClosing();
            ValidateFormEntityId();
            ValidateChildFormReferences();
            ValidateDialogResult();
            ValidateCustomEditServiceId();
            ValidateCustomEditOperationId();
            ValidateParentIdForCreateReference();
            ValidateCurrentStereoTypeId();
            ValidateQueryInstanceContextElementName();
            ValidateFormUsageKind();
            ValidateFilteredQueryInstance();
            ValidateProcessResultAction();
            ValidateIsCreateOnReferencesControlDisabled();
            ValidateIsFormInExternalContext();
            ValidateIsCreateWithDialog();
            ValidateContextEntityFullTypeName();
            ValidateExecutesSaveUpdate();
            ValidateDialogSettings();
            ValidateCreateNewNodeFunction();
            ValidatePropertyChangedActions();
            ValidateReinitDialogOnSaveAndNew();
            ValidateTag();
            ValidateNodeView();
            ValidateIsContextEntityDiagram();
            ValidateCreatedEntityId();
        }

        void ValidateData()
        {
            string validationError = null;
            SetValidationError(nameof(Data), validationError);
        }

        void ValidateLayout()
        {
            string validationError = null;
            SetValidationError(nameof(Layout), validationError);
        }

        /// <summary>
        /// The value is always stored and validated. PropertyChanged fires only when the id moves
        /// from null to non-null, or when a non-null old id differs from the new one by
        /// EqualsIgnoreVersion. For example, replacing an id with the same entity at another
        /// version raises no event, and setting null over null raises none either.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get => _contextStereoTypeId;
            set
            {
                var oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();
                if (oldValue == null && _contextStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        void ValidateContextStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(ContextStereoTypeId), validationError);
        }

        /// <summary>
        /// Mirrors CopyFromViewData field by field. Child view models are converted back with
        /// GetViewData, and a missing child yields a null entry in the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var editFormData = (FormDialogData)viewData;
            editFormData.ContextEntityId = ContextEntityId;
            editFormData.CustomSaveServiceId = CustomSaveServiceId;
            editFormData.CustomSaveOperationId = CustomSaveOperationId;
            editFormData.InitialStereoTypeHierarchy = InitialStereoTypeHierarchy;
            editFormData.TabPositionSettings = TabPositionSettings;
            editFormData.ListViewSettings = ListViewSettings;
            editFormData.FormEntityId = FormEntityId;
            editFormData.ContextStereoTypeId = ContextStereoTypeId;
            editFormData.CustomEditServiceId = CustomEditServiceId;
            editFormData.CustomEditOperationId = CustomEditOperationId;
            editFormData.CurrentStereoTypeId = CurrentStereoTypeId;
            editFormData.QueryInstanceContextElementName = QueryInstanceContextElementName;
            editFormData.FormUsageKind = FormUsageKind;
            editFormData.IsCreateOnReferencesControlDisabled = IsCreateOnReferencesControlDisabled;
            editFormData.IsCreateWithDialog = IsCreateWithDialog;
            editFormData.ContextEntityFullTypeName = ContextEntityFullTypeName;
            editFormData.ReinitDialogOnSaveAndNew = ReinitDialogOnSaveAndNew;
            editFormData.IsContextEntityDiagram = IsContextEntityDiagram;

            editFormData.Data = Data?.GetViewData<QueryPropertiesViewData>();
            editFormData.Layout = Layout?.GetViewData<FormLayoutViewData>();
            editFormData.ChildFormReferences = _childFormReferences.GetViewDataCollection<FormReferenceViewData>();
            editFormData.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
            editFormData.NodeView = NodeView?.GetViewData<FormNodeViewData>();
            editFormData.TabPositionSettings = TabPositionSettings;
            editFormData.ListViewSettings = ListViewSettings;
        }

        /// <summary>
        /// Uses the same version-ignoring change test as ContextStereoTypeId, so a new version of
        /// the same entity stores silently.
        /// </summary>
        public EntityId ContextEntityId
        {
            get => _contextEntityId;
            set
            {
                var oldValue = _contextEntityId;
                _contextEntityId = value;
                Validate();
                if (oldValue == null && _contextEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextEntityId))
                {
                    FirePropertyChanged("ContextEntityId");
                }
            }
        }

        void ValidateContextEntityId()
        {
            string validationError = null;
            SetValidationError(nameof(ContextEntityId), validationError);
        }

        /// <summary>
        /// String comparison with != checks the text, so assigning an equal string skips validation
        /// and notification.
        /// </summary>
        public string CustomSaveServiceId
        {
            get => _customSaveServiceId;
            set
            {
                if (_customSaveServiceId != value)
                {
                    _customSaveServiceId = value;
                    Validate();
                    FirePropertyChanged("CustomSaveServiceId");
                }
            }
        }

        public string CustomSaveOperationId
        {
            get => _customSaveOperationId;
            set
            {
                if (_customSaveOperationId != value)
                {
                    _customSaveOperationId = value;
                    Validate();
                    FirePropertyChanged("CustomSaveOperationId");
                }
            }
        }

        void ValidateCustomSaveServiceId()
        {
            string validationError = null;
            SetValidationError(nameof(CustomSaveServiceId), validationError);
        }

        void ValidateCustomSaveOperationId()
        {
            string validationError = null;
            SetValidationError(nameof(CustomSaveOperationId), validationError);
        }

        /// <summary>
        /// Plain auto property: no validation run and no change notification.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }

        void ValidateLastOpenedDiagram()
        {
            string validationError = null;
            SetValidationError(nameof(LastOpenedDiagram), validationError);
        }

        /// <summary>
        /// Computes the same result as IsValid. A null Layout counts as valid, so only the base
        /// state decides in that case.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return base.IsValid && AllControlsAreValid(Layout);
            }
        }

        /// <summary>
        /// Extends the base validity with the layout control tree. A single invalid control or
        /// invalid control property set anywhere in the tree makes the whole dialog invalid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return base.IsValid && AllControlsAreValid(Layout);
            }
        }

        /// <summary>
        /// Lists the base errors first, then the errors found in the layout tree in depth-first
        /// order.
        /// </summary>
        public override IEnumerable<string> GetValidationErrors()
        {
            List<string> validationErrors = base.GetValidationErrors().ToList();

            CollectAllControlValidationErrors(Layout, validationErrors);

            return validationErrors;
        }

        /// <summary>
        /// Depth-first walk. A control adds its own errors when it is invalid, then its Properties'
        /// errors when those are invalid, then descends into a panel's controls or into each tab
        /// page's controls. Other control types end the branch. For a tab control with two pages
        /// each holding one invalid text box, page one's errors come before page two's.
        /// </summary>
        private void CollectAllControlValidationErrors(FormControlViewModel control, List<string> validationErrors)
        {
            if (control == null)
            {
                return;
            }

            if (!control.IsValid)
            {
                validationErrors.AddRange(control.GetValidationErrors());
            }

            if (control.Properties != null && !control.Properties.IsValid())
            {
                validationErrors.AddRange(control.Properties.GetValidationErrors());
            }

            if (control is FormControlPanelViewModel)
            {
                foreach (var subControl in (control as FormControlPanelViewModel).Controls)
                {
                    CollectAllControlValidationErrors(subControl, validationErrors);
                }
            }
            else if (control is FormControlTabControlViewModel)
            {
                foreach (FormControlTabPageViewModel tabPage in (control as FormControlTabControlViewModel).TabPages)
                    foreach (FormControlViewModel subControl in tabPage.Controls)
                        CollectAllControlValidationErrors(subControl, validationErrors);
            }
        }

        /// <summary>
        /// Same walk as CollectAllControlValidationErrors, but it stops at the first failure
        /// because Any short-circuits. Both walks descend through the same container types. If one
        /// learns a new container, the other needs it too, or IsValid and the error list disagree.
        /// </summary>
        private bool AllControlsAreValid(FormControlViewModel control)
        {
            if (control == null)
            {
                return true;
            }

            if (!control.IsValid)
            {
                return false;
            }

            if (control.Properties != null && !control.Properties.IsValid())
            {
                return false;
            }

            if (control is FormControlPanelViewModel)
            {
                if ((control as FormControlPanelViewModel).Controls.Any(subControl => !AllControlsAreValid(subControl)))
                {
                    return false;
                }
            }
            else if (control is FormControlTabControlViewModel)
            {
                foreach (FormControlTabPageViewModel tabPage in (control as FormControlTabControlViewModel).TabPages)
                    if (tabPage.Controls.Any(subControl => !AllControlsAreValid(subControl)))
                        return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike most setters, this one does not run Validate. Its name is also excluded from the
        /// dirty flag.
        /// </summary>
        public bool IsWorking
        {
            get => _isWorking;
            set
            {
                if (_isWorking != value)
                {
                    _isWorking = value;
                    FirePropertyChanged("IsWorking");
                }
            }
        }

        void ValidateIsWorking()
        {
            string validationError = null;
            SetValidationError(nameof(IsWorking), validationError);
        }

        public string InitialStereoTypeHierarchy
        {
            get => _initialStereoTypeHierarchy;
            set
            {
                if (_initialStereoTypeHierarchy != value)
                {
                    _initialStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("InitialStereoTypeHierarchy");
                }
            }
        }

        void ValidateInitialStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError(nameof(InitialStereoTypeHierarchy), validationError);
        }

        /// <summary>
        /// Each reference and referring-elements control is matched by control name to a
        /// ChildReference entry, and the first match wins. Controls with no matching entry have
        /// their columns cleared. Every change re-syncs all controls, not only the affected one.
        /// Nothing is synced while no layout is assigned.
        /// </summary>
        void ChildFormReferences_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_childFormReferences == null || Layout == null)
            {
                return;
            }

            var referenceControls = Layout.TryFindChildByType<FormControlReferencesViewModel>();
            var referringControls = Layout.TryFindChildByType<FormControlReferringElementsViewModel>();

            foreach (FormControlReferencesViewModel referenceControl in referenceControls)
            {
                // Only references of kind Selection are used. A reference whose control name
                // matches but whose kind differs leaves the control with cleared columns.
                FormReferenceViewModel reference = ChildFormReferences.FirstOrDefault(formRef => formRef.ControlName == referenceControl.Name && formRef.ReferenceKind == FormReferenceKind.Selection);

                if (reference != null)
                {
                    referenceControl.SetQueryColumns(reference.QueryProperties);
                }
                else
                {
                    referenceControl.ClearQueryColumns();
                }
            }

            foreach (FormControlReferringElementsViewModel referringControl in referringControls)
            {
                FormReferenceViewModel reference = ChildFormReferences.FirstOrDefault(formRef => formRef.ControlName == referringControl.Name && formRef.ReferenceKind == FormReferenceKind.Selection);

                if (reference != null)
                {
                    referringControl.SetQueryColumns(reference.QueryProperties);
                }
                else
                {
                    referringControl.ClearQueryColumns();
                }
            }
        }

        /// <summary>
        /// The stored value is also copied back to the view data in CopyToViewData. Its name is
        /// excluded from the dirty flag.
        /// </summary>
        public string TabPositionSettings
        {
            get => _tabPositionSettings;
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        void ValidateTabPositionSettings()
        {
            string validationError = null;
            SetValidationError(nameof(TabPositionSettings), validationError);
        }

        /// <summary>
        /// No Validate here. The flag blocks focusing the name text box and forces
        /// IsSaveAndNewChecked to false.
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }

        public string ListViewSettings
        {
            get => _listViewSettings;
            set
            {
                if (_listViewSettings != value)
                {
                    _listViewSettings = value;
                    Validate();
                    FirePropertyChanged("ListViewSettings");
                }
            }
        }

        void ValidateListViewSettings()
        {
            string validationError = null;
            SetValidationError(nameof(ListViewSettings), validationError);
        }

        /// <summary>
        /// The requested value only sticks when Data is absent or created with form context, the
        /// dialog is not read-only and the layout allows save-and-new. For example, asking for true
        /// on a read-only dialog stores false. The &amp;&amp; chain reads Layout only when the
        /// first two conditions pass. Validation and notification run on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public bool IsSaveAndNewChecked
        {
            get
            {
                return _isSaveAndNewChecked;
            }
            set
            {
                _isSaveAndNewChecked = (Data == null || Data.IsCreateWithFormContext) && !(IsReadOnly) && Layout.AllowSaveAndNew && value;
                Validate();
                FirePropertyChanged("IsSaveAndNewChecked");
            }
        }

        /// <summary>
        /// Returns false when no data view model is set.
        /// </summary>
        public bool IsCreateWithFormContext
        {
            get
            {
                if (Data == null)
                {
                    return false;
                }
                return Data.IsCreateWithFormContext;
            }
        }

        /// <summary>
        /// The setter keeps the reference only when its target is currently a ViewModel. A
        /// reference whose target has already been collected, or that points at something else, is
        /// stored as null.
        /// </summary>
        public WeakReference OwnerViewModel
        {
            get { return _ownerViewModel; }
            set { _ownerViewModel = value.Target is ViewModel ? value : null; }
        }

        void ValidateIsSaveAndNewChecked()
        {
            string validationError = null;
            SetValidationError(nameof(IsSaveAndNewChecked), validationError);
        }

        public bool IsDialogClosing { get; set; }

        void ValidateOwnerViewModel()
        {
            string validationError = null;
            SetValidationError(nameof(OwnerViewModel), validationError);
        }

        public ReadOnlyObservableCollection<FormReferenceViewModel> ChildFormReferences { get; private set; }

        void ValidateIsDialogClosing()
        {
            string validationError = null;
            SetValidationError(nameof(IsDialogClosing), validationError);
        }

        /// <summary>
        /// With local initialization, a new reference is initialized against this dialog's EntityId
        /// and parent. Otherwise the view model service builds it with an argument of 0. Either
        /// way, adding it raises CollectionChanged, so the reference controls re-sync immediately.
        /// </summary>
        public FormReferenceViewModel CreateItemInChildFormReferences(bool localInitialization)
        {
            FormReferenceViewModel instance;
            if (localInitialization)
            {
                instance = new FormReferenceViewModel();
                instance.InitNew(EntityId, this);
            }
            else
            {
                instance = ViewModelService.InitViewModel<FormReferenceViewModel>(this, 0);
            }
            _childFormReferences.Add(this, instance);

            return instance;
        }

        /// <summary>
        /// The removal re-syncs the controls too. A control that loses its only matching Selection
        /// reference has its columns cleared.
        /// </summary>
        public void RemoveItemFromChildFormReferences(FormReferenceViewModel item)
        {
            _childFormReferences.Remove(item);
        }

        /// <summary>
        /// Uses the same version-ignoring change test as the other id properties.
        /// VerifyFormExternalContext reads its ContextId.
        /// </summary>
        public EntityId FormEntityId
        {
            get => _formEntityId;
            set
            {
                var oldValue = _formEntityId;
                _formEntityId = value;
                Validate();
                if (oldValue == null && _formEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_formEntityId))
                {
                    FirePropertyChanged("FormEntityId");
                }
            }
        }

        void ValidateChildFormReferences()
        {
            string validationError = null;
            SetValidationError(nameof(ChildFormReferences), validationError);
        }

        void ValidateFormEntityId()
        {
            string validationError = null;
            SetValidationError(nameof(FormEntityId), validationError);
        }

        /// <summary>
        /// Three-state result read by callers: true, false or null when unset. It raises no
        /// notification.
        /// </summary>
        public bool? DialogResult { get; set; }

        void ValidateDialogResult()
        {
            string validationError = null;
            SetValidationError(nameof(DialogResult), validationError);
        }

        /// <summary>
        /// Reads the layout's "Title" property. The result is null when there is no layout, no
        /// property set, no such entry, or a value that is not a string.
        /// </summary>
        public string Name
        {
            get
            {
                if (Layout == null || Layout.Properties == null)
                {
                    return null;
                }

                PropertySourceValueViewModel titleProperty = Layout.Properties["Title"];
                return titleProperty == null ? null : titleProperty.Value as string;
            }
        }

        public string CustomEditServiceId
        {
            get => _customEditServiceId;
            set
            {
                if (_customEditServiceId != value)
                {
                    _customEditServiceId = value;
                    Validate();
                    FirePropertyChanged("CustomEditServiceId");
                }
            }
        }

        public string CustomEditOperationId
        {
            get => _customEditOperationId;
            set
            {
                if (_customEditOperationId != value)
                {
                    _customEditOperationId = value;
                    Validate();
                    FirePropertyChanged("CustomEditOperationId");
                }
            }
        }

        /// <summary>
        /// True only for a layout whose container type is DocumentPane; false without a layout.
        /// </summary>
        public bool IsDocumentPane => Layout != null && Layout.ContainerType == FormLayoutContainerKind.DocumentPane;

        /// <summary>
        /// Returns the container type boxed as object, or null when no layout is assigned.
        /// </summary>
        public object ContainerKind => Layout == null ? null : Layout.ContainerType;

        /// <summary>
        /// Forwards to Data. The as-cast acts only as a null check because Data already has that
        /// type. Without Data, the getter returns null and the setter drops the value. This class
        /// raises no notification for it.
        /// </summary>
        public EntityId ParentIdForCreateReference
        {
            get
            {
                var queryPropertiesViewModel = Data as QueryPropertiesViewModel;
                return queryPropertiesViewModel?.ParentIdForCreateReference;
            }
            set
            {
                var queryPropertiesViewModel = Data as QueryPropertiesViewModel;
                if (queryPropertiesViewModel == null)
                {
                    return;
                }
                queryPropertiesViewModel.ParentIdForCreateReference = value;
            }
        }

        void ValidateCustomEditServiceId()
        {
            string validationError = null;
            SetValidationError(nameof(CustomEditServiceId), validationError);
        }

        void ValidateCustomEditOperationId()
        {
            string validationError = null;
            SetValidationError(nameof(CustomEditOperationId), validationError);
        }

        void ValidateParentIdForCreateReference()
        {
            string validationError = null;
            SetValidationError(nameof(ParentIdForCreateReference), validationError);
        }

        /// <summary>
        /// Left null by the view data, it is filled from ContextStereoTypeId in
        /// InitFormFromViewData.
        /// </summary>
        public EntityId CurrentStereoTypeId
        {
            get => _currentStereoTypeId;
            set
            {
                var oldValue = _currentStereoTypeId;
                _currentStereoTypeId = value;
                Validate();
                if (oldValue == null && _currentStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStereoTypeId))
                {
                    FirePropertyChanged("CurrentStereoTypeId");
                }
            }
        }

        void ValidateCurrentStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(CurrentStereoTypeId), validationError);
        }

        public string QueryInstanceContextElementName
        {
            get => _queryInstanceContextElementName;
            set
            {
                if (_queryInstanceContextElementName != value)
                {
                    _queryInstanceContextElementName = value;
                    Validate();
                    FirePropertyChanged("QueryInstanceContextElementName");
                }
            }
        }

        /// <summary>
        /// Enum comparison, so reassigning the same kind neither validates nor notifies.
        /// </summary>
        public FormUsageKind FormUsageKind
        {
            get => _formUsageKind;
            set
            {
                if (_formUsageKind != value)
                {
                    _formUsageKind = value;
                    Validate();
                    FirePropertyChanged("FormUsageKind");
                }
            }
        }

        void ValidateQueryInstanceContextElementName()
        {
            string validationError = null;
            SetValidationError(nameof(QueryInstanceContextElementName), validationError);
        }

        void ValidateFormUsageKind()
        {
            string validationError = null;
            SetValidationError(nameof(FormUsageKind), validationError);
        }

        /// <summary>
        /// Compared by reference, like the other child-style properties.
        /// </summary>
        public QueryGridViewModel FilteredQueryInstance
        {
            get
            {
                return _filteredQueryInstance;
            }
            set
            {
                if (_filteredQueryInstance != value)
                {
                    _filteredQueryInstance = value;
                    Validate();
                    FirePropertyChanged("FilteredQueryInstance");
                }
            }
        }
       
        void ValidateFilteredQueryInstance()
        {
            string validationError = null;
            SetValidationError(nameof(FilteredQueryInstance), validationError);
        }

        void ValidateProcessResultAction()
        {
            string validationError = null;
            SetValidationError(nameof(ProcessResultAction), validationError);
        }

        /// <summary>
        /// Hands out the set itself, so callers add ids directly. Until RemoveActions runs, those
        /// ids persist across save-and-new.
        /// </summary>
        public HashSet<long> Actions
        {
            get
            {
                return _actions;
            }
        }

        public void RemoveActions()
        {
            Actions.Clear();
        }

        public bool IsCreateOnReferencesControlDisabled
        {
            get => _isCreateOnReferencesControlDisabled;
            set
            {
                if (_isCreateOnReferencesControlDisabled != value)
                {
                    _isCreateOnReferencesControlDisabled = value;
                    Validate();
                    FirePropertyChanged("IsCreateOnReferencesControlDisabled");
                }
            }
        }

        void ValidateIsCreateOnReferencesControlDisabled()
        {
            string validationError = null;
            SetValidationError(nameof(IsCreateOnReferencesControlDisabled), validationError);
        }

        /// <summary>
        /// No Validate here. VerifyFormExternalContext is the code in this class that sets it.
        /// </summary>
        public bool IsFormInExternalContext
        {
            get => _isFormInExternalContext;
            set
            {
                if (_isFormInExternalContext == value)
                {
                    return;
                }
                _isFormInExternalContext = value;
                FirePropertyChanged("IsFormInExternalContext");
            }
        }

        /// <summary>
        /// The form counts as external when no context is active (0) or when the active id differs
        /// from the form's ContextId. For example, active 5 with form context 5 gives false. Active
        /// 5 with no FormEntityId gives true, because comparing 5 with a null long? is unequal.
        /// Active 0 always gives true.
        /// </summary>
        internal void VerifyFormExternalContext()
        {
            long activeContextId = WorkspaceService.Instance.GetActiveContextId();
            IsFormInExternalContext = activeContextId == 0L || activeContextId != FormEntityId?.ContextId;
        }

        void ValidateIsFormInExternalContext()
        {
            string validationError = null;
            SetValidationError(nameof(IsFormInExternalContext), validationError);
        }

        public bool IsCreateWithDialog
        {
            get => _isCreateWithDialog;
            set
            {
                if (_isCreateWithDialog != value)
                {
                    _isCreateWithDialog = value;
                    Validate();
                    FirePropertyChanged("IsCreateWithDialog");
                }
            }
        }

        void ValidateIsCreateWithDialog()
        {
            string validationError = null;
            SetValidationError(nameof(IsCreateWithDialog), validationError);
        }

        public string ContextEntityFullTypeName
        {
            get => _contextEntityFullTypeName;
            set
            {
                if (_contextEntityFullTypeName != value)
                {
                    _contextEntityFullTypeName = value;
                    Validate();
                    FirePropertyChanged("ContextEntityFullTypeName");
                }
            }
        }

        void ValidateContextEntityFullTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(ContextEntityFullTypeName), validationError);
        }

        public string Tag { get; set; }

        /// <summary>
        /// While ExecutesSaveUpdate is set, nothing is forwarded, so values written during that
        /// phase are not recorded as modifications. Otherwise the change is reported to Data with
        /// the context entity's full type name. Without Data, the call does nothing.
        /// </summary>
        public void DataPropertyChanged(string key, object oldValue = null, object value = null)
        {
            if (ExecutesSaveUpdate)
            {
                return;
            }
            Data?.NotifyModifiedProperty(ContextEntityFullTypeName, key, oldValue, value);
        }

        /// <summary>
        /// Returns null when no data view model is set; otherwise Data resolves the name.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            return Data?.GetPropertyValue(propertyName);
        }

        /// <summary>
        /// Read by DataPropertyChanged to suppress modification tracking while it is true.
        /// </summary>
        public bool ExecutesSaveUpdate { get; set; }

        void ValidateExecutesSaveUpdate()
        {
            string validationError = null;
            SetValidationError(nameof(ExecutesSaveUpdate), validationError);
        }

        /// <summary>
        /// Same reference-compare, reparent, validate, notify pattern as Data.
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get => _dialogSettings;
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    _dialogSettings?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        void ValidateDialogSettings()
        {
            string validationError = null;
            SetValidationError(nameof(DialogSettings), validationError);
        }

        /// <summary>
        /// Stored factory that maps an entity id to a graph node view model. This class only keeps
        /// it and lists it in validation.
        /// </summary>
        public Func<EntityId, IGraphNodeElementViewModel> CreateNewNodeFunction { get; set; }

        /// <summary>
        /// Multicast delegate built up by the Add methods below. Each registration appends one
        /// hook, and SetPropertyChangedActions runs them in registration order.
        /// </summary>
        Action<IGraphNodeElementViewModel> PropertyChangedActions { get; set; }
        
        
        /// <summary>
        /// Runs every registered hook for the given node. The hooks look up Data's properties when
        /// they run here, not when they were registered. Data must therefore be set by then
        /// whenever any hook is registered.
        /// </summary>
        public void SetPropertyChangedActions(IGraphNodeElementViewModel node)
        {
            if (PropertyChangedActions == null)
            {
                return;
            }

            PropertyChangedActions(node);
        }

        /// <summary>
        /// A null or empty property name, or a null action, is ignored without error. Registration
        /// only queues the hook; nothing reads Data until SetPropertyChangedActions runs.
        /// </summary>
        public void AddPropertyChangedAction<T>(string propertyName, Action<T, IGraphNodeElementViewModel> action, T defaultValue)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            if (action == null)
            {
                return;
            }

            PropertyChangedActions += (node) =>
            {
                SetPropertyChangedAction(propertyName, action, defaultValue, node);
            };
        }

        /// <summary>
        /// Same as AddPropertyChangedAction but for enum properties, whose values reach the action
        /// as strings.
        /// </summary>
        public void AddEnumPropertyChangedAction(string propertyName, Action<string, IGraphNodeElementViewModel> action, string defaultValue)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            if (action == null)
            {
                return;
            }

            PropertyChangedActions += (node) =>
            {
                SetEnumPropertyChangedAction(propertyName, action, defaultValue, node);
            };

        }

        /// <summary>
        /// Takes the first data property whose key matches exactly. If none matches, the action
        /// runs once at once with the default value. Otherwise nothing runs now, and the action
        /// fires on each later change of Value.
        /// </summary>
        void SetPropertyChangedAction<T>(string propertyName, Action<T, IGraphNodeElementViewModel> action, T defaultValue, IGraphNodeElementViewModel node)
        {
            QueryPropertyViewModel property = Data.Properties.FirstOrDefault(p => string.Equals(p.Key, propertyName));
            if (property == null)
            {
                action(defaultValue, node);
                return;
            }

            property.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != "Value")
                {
                    return;
                }

                QueryPropertyViewModel prop = sender as QueryPropertyViewModel;
                if (prop == null)
                {
                    return;
                }

                // This is an unboxing cast, so the stored value's runtime type must match T
                // exactly. For example, a boxed int with T int works, but a boxed long with T int
                // throws InvalidCastException.
                action((T)prop.Value, node);
            };
        }

        /// <summary>
        /// Enum counterpart of SetPropertyChangedAction. It reacts to SelectedValue changes and
        /// passes the selected value's Value string, or calls the action once with the default when
        /// no enum property matches.
        /// </summary>
        void SetEnumPropertyChangedAction(string propertyName, Action<string, IGraphNodeElementViewModel> action, string defaultValue, IGraphNodeElementViewModel node)
        {
            QueryEnumPropertyViewModel property = Data.EnumProperties.FirstOrDefault(p => string.Equals(p.Key, propertyName));
            if (property == null)
            {
                action(defaultValue, node);
                return;
            }

            property.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != "SelectedValue")
                {
                    return;
                }

                QueryEnumPropertyViewModel prop = sender as QueryEnumPropertyViewModel;

                if (prop == null)
                {
                    return;
                }
                action(prop.SelectedValue.Value, node);
            };
        }

        /// <summary>
        /// Copies position, size and z-order from the temporary node and sets the diagram and
        /// container ids on the one NodeView instance, then returns that instance. Each call
        /// overwrites the previous call's values. The result is null when there is no node view.
        /// </summary>
        public IFormNodeView GetFormNodeView(IGraphNodeElementViewModel tmpNode, EntityId diagramEntityId, EntityId containingRegionOrLaneEntityId)
        {
            if (NodeView == null)
            {
                return null;
            }

            NodeView.X = tmpNode.X;
            NodeView.Y = tmpNode.Y;
            NodeView.Width = tmpNode.Width;
            NodeView.Height = tmpNode.Height;
            NodeView.ZIndex = tmpNode.ZIndex;
            NodeView.ContainerEntityId = containingRegionOrLaneEntityId;
            NodeView.DiagramEntityId = diagramEntityId;

            return NodeView;
        }

        void ValidateCreateNewNodeFunction()
        {
            string validationError = null;
            SetValidationError(nameof(CreateNewNodeFunction), validationError);
        }

        void ValidatePropertyChangedActions()
        {
            string validationError = null;
            SetValidationError(nameof(PropertyChangedActions), validationError);
        }

        /// <summary>
        /// Plain flag carried between view data and model; it changes nothing in this class.
        /// </summary>
        public bool ReinitDialogOnSaveAndNew
        {
            get => _reinitDialogOnSaveAndNew;
            set
            {
                if (_reinitDialogOnSaveAndNew != value)
                {
                    _reinitDialogOnSaveAndNew = value;
                    Validate();
                    FirePropertyChanged("ReinitDialogOnSaveAndNew");
                }
            }
        }

        void ValidateReinitDialogOnSaveAndNew()
        {
            string validationError = null;
            SetValidationError(nameof(ReinitDialogOnSaveAndNew), validationError);
        }

        /// <summary>
        /// Same reference-compare, reparent, validate, notify pattern as Data. GetFormNodeView
        /// returns this instance.
        /// </summary>
        public FormNodeViewModel NodeView
        {
            get => _nodeView;
            set
            {
                if (_nodeView != value)
                {
                    _nodeView = value;
                    _nodeView?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("NodeView");
                }
            }
        }

        void ValidateTag()
        {
            string validationError = null;
            SetValidationError(nameof(Tag), validationError);
        }

        void ValidateNodeView()
        {
            string validationError = null;
            SetValidationError(nameof(NodeView), validationError);
        }

        public bool IsContextEntityDiagram
        {
            get => _isContextEntityDiagram;
            set
            {
                if (_isContextEntityDiagram != value)
                {
                    _isContextEntityDiagram = value;
                    Validate();
                    FirePropertyChanged("IsContextEntityDiagram");
                }
            }
        }

        void ValidateIsContextEntityDiagram()
        {
            string validationError = null;
            SetValidationError(nameof(IsContextEntityDiagram), validationError);
        }

        /// <summary>
        /// Plain setter with no validation and no change notification.
        /// </summary>
        public EntityId CreatedEntityId
        {
            get => _createdEntityId;
            set{_createdEntityId = value;}
        }

        void ValidateCreatedEntityId()
        {
            string validationError = null;
            SetValidationError(nameof(CreatedEntityId), validationError);
        }

        /// <summary>
        /// Runs last in CopyFromViewData. A null Data yields false through the ?? fallback, so no
        /// snapshot is kept. The stored snapshot is the incoming view data object itself; no copy
        /// is made.
        /// </summary>
        private void InitFormFromViewData(FormDialogData formDialogData)
        {
            if (CurrentStereoTypeId == null)
            {
                 CurrentStereoTypeId = ContextStereoTypeId;
            }

            if (Data?.IsCreateWithFormContext ?? false)
            {
                _dataCopyForSaveAndNew = formDialogData.Data;
            }

            // Needs both Layout and Data from the preceding child creation. The external-context
            // check follows so it sees the FormEntityId just loaded.
            QueriedPropertiesService.InsertQueriedProperties(Layout, Data, true);
            VerifyFormExternalContext(); 
        }

        /// <summary>
        /// Does nothing when no layout is assigned.
        /// </summary>
        public void ForceModalFormLayout()
        {
            if (Layout != null)
            {
                Layout.ForceModalFormLayout();
            }
        }

        /// <summary>
        /// Explicit interface member that exposes the base class's InstanceId to IFormDialogModel
        /// callers.
        /// </summary>
        long IFormDialogModel.InstanceId => InstanceId;
    }
}
