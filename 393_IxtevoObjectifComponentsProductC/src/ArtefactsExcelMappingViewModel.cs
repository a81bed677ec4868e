/*
 * Holds the editable state of a dialog that maps imported spreadsheet columns to artefact
 * properties. This state includes a few scalar settings, a CSV separator, three child view model
 * collections and one stereotype property view. CopyFromViewData loads everything from
 * ArtefactsExcelMappingViewData, then localizes property display names, pairs each column with a
 * property and recomputes the configuration status. CopyToViewData writes the state back and tells
 * a parent dialog model that the configuration changed. Most setters rerun the full Validate pass,
 * in which only the default stereotype name and the invalid-configuration flag can produce an
 * error. CsvSeparator, PrevCsvSeparator and CsvSeparatorChanged together let an unsaved separator
 * edit be rolled back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using ArtefactsExcelMappingViewData = Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ArtefactsExcelMappingViewData;
using ArtefactPropertyViewData = Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ArtefactPropertyViewData;
using ArtefactPropertyToExcelColumnViewData = Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ArtefactPropertyToExcelColumnViewData;
using ExcelPropertyViewData = Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.ExcelPropertyViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Binds this view model to ArtefactsExcelMappingViewData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(ArtefactsExcelMappingViewData))]
    public class ArtefactsExcelMappingViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Always returns true, so any automatic refresh that the base class keys off this flag is
        /// switched off here; state is reloaded through CopyFromViewData instead.
        /// </summary>
        public override bool IsAutoRefreshDisabled
        {
            get { return true; }
        }
        #region IsMapped


        /// <summary>
        /// Gets or sets IsMapped
        /// </summary>
        private bool _isMapped;

        /// <summary>
        /// Decides which pairing rule LocalizeAndMapPropertiesInArtefactsExcelMappingDialog
        /// applies: match by display name against the column header when false, and by property
        /// name when true. On a real change it reruns Validate before raising the notification, so
        /// bindings read fresh errors.
        /// </summary>
        public bool IsMapped
        {
            get { return _isMapped; }
            set
            {
                if (_isMapped != value)
                {
                    _isMapped = value;
                    Validate();
                    FirePropertyChanged("IsMapped");
                }
            }
        }

        /// <summary>
        /// Always clears the error for this key, because no rule applies to the flag.
        /// </summary>
        private void ValidateIsMapped()
        {
            string error = null;
            SetValidationError("IsMapped", error);
        }

        

        #endregion IsMapped

        #region WorkloadUnit


        /// <summary>
        /// Gets or sets WorkloadUnit
        /// </summary>
        private WorkloadUnit _workloadUnit;

        /// <summary>
        /// Copied unchanged to and from the view data and not used elsewhere in this class.
        /// </summary>
        public WorkloadUnit WorkloadUnit
        {
            get { return _workloadUnit; }
            set
            {
                if (_workloadUnit != value)
                {
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged("WorkloadUnit");
                }
            }
        }

        private void ValidateWorkloadUnit()
        {
            string error = null;
            SetValidationError("WorkloadUnit", error);
        }

        

        #endregion WorkloadUnit

        #region SelectedPropertyValueToExcelValueMappingViewModel


        /// <summary>
        /// Gets or sets SelectedPropertyValueToExcelValueMappingViewModel
        /// </summary>
        private PropertyValueToExcelValueMappingViewModel _selectedPropertyValueToExcelValueMapping;

        /// <summary>
        /// Unlike the guarded setters, this one raises the notification even when the same value is
        /// assigned again, and it does not run Validate. ResetSelectedViewModels sets it to null.
        /// </summary>
        public PropertyValueToExcelValueMappingViewModel SelectedPropertyValueToExcelValueMapping
        {
            get { return _selectedPropertyValueToExcelValueMapping; }
            set
            {
                _selectedPropertyValueToExcelValueMapping = value;
                FirePropertyChanged("SelectedPropertyValueToExcelValueMapping");
            }
        }

        private void ValidateSelectedPropertyValueToExcelValueMappingViewModel()
        {
            string error = null;
            SetValidationError("SelectedPropertyValueToExcelValueMappingViewModel", error);
        }

        #endregion SelectedPropertyValueToExcelValueMappingViewModel

        #region SelectedPropertyViewModel


        /// <summary>
        /// Gets or sets SelectedPropertyViewModel
        /// </summary>
        private ArtefactPropertyViewModel _selectedPropertyViewModel;

        /// <summary>
        /// Holds a UI selection only: it is neither copied to nor from the view data, and
        /// ResetSelectedViewModels clears it.
        /// </summary>
        public ArtefactPropertyViewModel SelectedPropertyViewModel
        {
            get { return _selectedPropertyViewModel; }
            set
            {
                _selectedPropertyViewModel = value;
                FirePropertyChanged("SelectedPropertyViewModel");
            }
        }

        #endregion SelectedPropertyViewModel

        /// <summary>
        /// Gets or sets ExcelPropertyViews
        /// </summary>
        private readonly ViewModelCollection<ExcelPropertyViewModel> _excelPropertyViews = new ViewModelCollection<ExcelPropertyViewModel>();

        /// <summary>
        /// Read-only wrapper created once in the constructor over the private backing collection.
        /// Callers change the items only through CreateItemInExcelPropertyViews and
        /// RemoveItemFromExcelPropertyViews.
        /// </summary>
        public ReadOnlyObservableCollection<ExcelPropertyViewModel> ExcelPropertyViews { get; private set; }

        /// <summary>
        /// With localInitialization true the child is constructed here and initialized with this
        /// view model's EntityId and this as parent; otherwise ViewModelService builds it. In both
        /// cases it joins the backing collection, so it appears in ExcelPropertyViews and in
        /// GetChildren.
        /// </summary>
        public ExcelPropertyViewModel CreateItemInExcelPropertyViews(bool localInitialization)
        {
            ExcelPropertyViewModel result;
            if (localInitialization)
            {
                result = new ExcelPropertyViewModel();
                result.InitNew(this.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ExcelPropertyViewModel>(this);
            }
            _excelPropertyViews.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes the item from the backing list, which the read-only wrapper and GetChildren then
        /// reflect.
        /// </summary>
        public void RemoveItemFromExcelPropertyViews(ExcelPropertyViewModel item)
        {
            _excelPropertyViews.Remove(item);
        }

        private void ValidateExcelPropertyViews()
        {
            string error = null;
            SetValidationError("ExcelPropertyViews", error);
        }

        /// <summary>
        /// Gets or sets ArtefactPropertyToExcelColumnViews
        /// </summary>
        private readonly ViewModelCollection<ArtefactPropertyToExcelColumnViewModel> _artefactPropertyToExcelColumnViews = new ViewModelCollection<ArtefactPropertyToExcelColumnViewModel>();

        public ReadOnlyObservableCollection<ArtefactPropertyToExcelColumnViewModel> ArtefactPropertyToExcelColumnViews { get; private set; }

        /// <summary>
        /// Follows the same two creation paths as CreateItemInExcelPropertyViews, but for
        /// column-to-property mapping rows.
        /// </summary>
        public ArtefactPropertyToExcelColumnViewModel CreateItemInArtefactPropertyToExcelColumnViews(bool localInitialization)
        {
            ArtefactPropertyToExcelColumnViewModel result;
            if (localInitialization)
            {
                result = new ArtefactPropertyToExcelColumnViewModel();
                result.InitNew(this.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ArtefactPropertyToExcelColumnViewModel>(this);
            }
            _artefactPropertyToExcelColumnViews.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removes a mapping row. Configuration status is recomputed only on the next
        /// NotifyConfigurationChanged or load.
        /// </summary>
        public void RemoveItemFromArtefactPropertyToExcelColumnViews(ArtefactPropertyToExcelColumnViewModel item)
        {
            _artefactPropertyToExcelColumnViews.Remove(item);
        }

        private void ValidateArtefactPropertyToExcelColumnViews()
        {
            string error = null;
            SetValidationError("ArtefactPropertyToExcelColumnViews", error);
        }

        /// <summary>
        /// Gets or sets ArtefactPropertyViews
        /// </summary>
        private readonly ViewModelCollection<ArtefactPropertyViewModel> _artefactPropertyViews = new ViewModelCollection<ArtefactPropertyViewModel>();

        public ReadOnlyObservableCollection<ArtefactPropertyViewModel> ArtefactPropertyViews { get; private set; }

        /// <summary>
        /// Follows the same two creation paths as the other Create methods, for the artefact
        /// property list that the localization code walks.
        /// </summary>
        public ArtefactPropertyViewModel CreateItemInArtefactPropertyViews(bool localInitialization)
        {
            ArtefactPropertyViewModel result;
            if (localInitialization)
            {
                result = new ArtefactPropertyViewModel();
                result.InitNew(this.EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ArtefactPropertyViewModel>(this);
            }
            _artefactPropertyViews.Add(this, result);
            return result;
        }

        public void RemoveItemFromArtefactPropertyViews(ArtefactPropertyViewModel item)
        {
            _artefactPropertyViews.Remove(item);
        }

        private void ValidateArtefactPropertyViews()
        {
            string error = null;
            SetValidationError("ArtefactPropertyViews", error);
        }
        /// <summary>
        /// The three wrappers are built once over readonly backing fields, so they always see the
        /// current items; their setters are private and used only here.
        /// </summary>
        public ArtefactsExcelMappingViewModel()
        {
            ExcelPropertyViews = new ReadOnlyObservableCollection<ExcelPropertyViewModel>(_excelPropertyViews);
            ArtefactPropertyToExcelColumnViews = new ReadOnlyObservableCollection<ArtefactPropertyToExcelColumnViewModel>(_artefactPropertyToExcelColumnViews);
            ArtefactPropertyViews = new ReadOnlyObservableCollection<ArtefactPropertyViewModel>(_artefactPropertyViews);
        }

        #region Validate


        /// <summary>
        /// Runs every per-property validator in a fixed order. Most of them only clear their key;
        /// only ValidateDefaultStereoTypeForNewArtefactsName and ValidateHasInvalidConfiguration
        /// can set an error. Because most setters call this, one property change re-evaluates every
        /// rule.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsMapped();
            ValidateWorkloadUnit();
            ValidateExcelPropertyViews();
            ValidateArtefactPropertyToExcelColumnViews();
            ValidateArtefactPropertyViews();
            ValidateSelectedPropertyValueToExcelValueMapping();
            ValidateSelectedPropertyViewModel();
            ValidateSelectedPropertyToColumnMapping();
            ValidateArtefactTypeFullName();
            ValidateDefaultStereoTypeForNewArtefactsName();
            ValidateStereoTypeArtefactPropertyView();
            ValidateHasInvalidConfiguration();
            ValidateCsvSeparator();
            ValidateCsvSeparatorChanged();
            ValidatePrevCsvSeparator();
        }
        #endregion Validate

        #region View Model

        /// <summary>
        /// Extends the base child list with every item of the three collections and then the
        /// stereotype property view, so it is handed over with the other children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_excelPropertyViews.Cast<ViewModel>());
            children.AddRange(_artefactPropertyToExcelColumnViews.Cast<ViewModel>());
            children.AddRange(_artefactPropertyViews.Cast<ViewModel>());
            children.Add(_stereoTypeArtefactPropertyView);
            return children;
        }

        /// <summary>
        /// Routes a child to its collection or field by property name and lets the base handle
        /// unknown names. Every branch ends by making this view model the child's parent. The
        /// stereotype branch writes the field directly, so the property setter's Validate and
        /// notification do not run.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ExcelPropertyViews")
            {
                _excelPropertyViews.Add((ExcelPropertyViewModel)childViewModel);
            }
            else if (propertyName == "ArtefactPropertyToExcelColumnViews")
            {
                _artefactPropertyToExcelColumnViews.Add((ArtefactPropertyToExcelColumnViewModel)childViewModel);
            }
            else if (propertyName == "ArtefactPropertyViews")
            {
                _artefactPropertyViews.Add((ArtefactPropertyViewModel)childViewModel);
            }
            else if (propertyName == "StereoTypeArtefactPropertyView")
            {
                _stereoTypeArtefactPropertyView = (ArtefactPropertyViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// The order matters. Scalars come first, and the CsvSeparator assignment sets
        /// CsvSeparatorChanged to true. Collections follow, then the stereotype view. Display names
        /// must be localized before mapping, because the mapping compares ArtefactDisplayName with
        /// column headers. The status is computed after mapping, and finally the separator baseline
        /// is stored and the changed flag cleared.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataEntity = (ArtefactsExcelMappingViewData)viewData;

            IsMapped = viewDataEntity.IsMapped;
            WorkloadUnit = viewDataEntity.WorkloadUnit;
            ArtefactTypeFullName = viewDataEntity.ArtefactTypeFullName;
            DefaultStereoTypeForNewArtefactsName = viewDataEntity.DefaultStereoTypeForNewArtefactsName;
            CsvSeparator = viewDataEntity.CsvSeparator;

            _excelPropertyViews.CopyFromViewDataCollection<ExcelPropertyViewData>(this, viewDataEntity.ExcelPropertyViews);
            _artefactPropertyToExcelColumnViews.CopyFromViewDataCollection<ArtefactPropertyToExcelColumnViewData>(this, viewDataEntity.ArtefactPropertyToExcelColumnViews);
            _artefactPropertyViews.CopyFromViewDataCollection<ArtefactPropertyViewData>(this, viewDataEntity.ArtefactPropertyViews);

            // A null stereotype view in the data stays null. Otherwise the factory supplies the
            // child, and the setter makes this its parent.
            StereoTypeArtefactPropertyView = viewDataEntity.StereoTypeArtefactPropertyView != null ? ViewModelFactory.GetOrCreate<ArtefactPropertyViewModel>(this, viewDataEntity.StereoTypeArtefactPropertyView) : null;
            LocalizeProperties();
            LocalizeAndMapPropertiesInArtefactsExcelMappingDialog();
            UpdateConfigurationStatus();
            // Records the loaded separator as the value ResetSeparator restores, and clears the
            // flag set as a side effect of assigning CsvSeparator above.
            PrevCsvSeparator = CsvSeparator;
            CsvSeparatorChanged = false;
        }
        /// <summary>
        /// Mirrors CopyFromViewData field by field and rebuilds the child collections as view data.
        /// It ends by recomputing HasInvalidConfiguration and notifying a parent dialog model each
        /// time state is written out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataEntity = (ArtefactsExcelMappingViewData)viewData;
            viewDataEntity.IsMapped = IsMapped;
            viewDataEntity.WorkloadUnit = WorkloadUnit;
            viewDataEntity.ArtefactTypeFullName = ArtefactTypeFullName;
            viewDataEntity.DefaultStereoTypeForNewArtefactsName = DefaultStereoTypeForNewArtefactsName;
            viewDataEntity.CsvSeparator = CsvSeparator;
            viewDataEntity.ExcelPropertyViews = _excelPropertyViews.GetViewDataCollection<ExcelPropertyViewData>();
            viewDataEntity.ArtefactPropertyToExcelColumnViews = _artefactPropertyToExcelColumnViews.GetViewDataCollection<ArtefactPropertyToExcelColumnViewData>();
            viewDataEntity.ArtefactPropertyViews = _artefactPropertyViews.GetViewDataCollection<ArtefactPropertyViewData>();
            
            viewDataEntity.StereoTypeArtefactPropertyView = StereoTypeArtefactPropertyView != null ? StereoTypeArtefactPropertyView.GetViewData<ArtefactPropertyViewData>() : null;
            NotifyConfigurationChanged();
        }

        /// <summary>
        /// Yields EntityId only when it is non-null, so a view model without an entity observes
        /// nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        #endregion View Model

        #region Localization
        /// <summary>
        /// Builds a lookup key for each property. The sentinel name "Artefact_Uninitialized" is
        /// used as is; otherwise the type and property are combined, so type "A.B" with property
        /// "Cost" gives "ExcelImport_A.B|Cost". If that key yields null, the property's own
        /// ArtefactDisplayKey is tried, and if that also yields null the raw property name becomes
        /// the display name.
        /// </summary>
        private void LocalizeProperties()
        {
            foreach (var p in ArtefactPropertyViews)
            {
                string artefactDisplayKey;
                if (p.ArtefactPropertyName == "Artefact_Uninitialized")
                {
                    artefactDisplayKey = "Artefact_Uninitialized";
                }
                else
                {
                    artefactDisplayKey = string.Format("ExcelImport_{0}|{1}", ArtefactTypeFullName, p.ArtefactPropertyName);
                }
                var localizedName = LocalizationService.Localize(artefactDisplayKey, false);
                if (localizedName == null)
                {
                    localizedName = LocalizationService.Localize(p.ArtefactDisplayKey, false);
                }
                p.ArtefactDisplayName = localizedName == null ? p.ArtefactPropertyName : localizedName.ToString();
            }
        }

        /// <summary>
        /// Pairs every column mapping with an artefact property in one of three ways and marks each
        /// paired property as mapped. Properties are never marked unmapped here. Columns that fit
        /// neither rule are reset to the uninitialized sentinel and its localized name.
        /// </summary>
        private void LocalizeAndMapPropertiesInArtefactsExcelMappingDialog()
        {
            // Resolved once before the loop because every unmatched column receives the same
            // display name.
            var artefactUninitializedDisplayName = LocalizationService.Localize("Artefact_Uninitialized").ToString();
            foreach (var property in ArtefactPropertyToExcelColumnViews)
            {
                // Unmapped dialog: the first property whose localized display name equals the
                // column header is adopted, for example a header "Cost" matching a property
                // displayed as "Cost".
                if (!IsMapped && ArtefactPropertyViews.Any(prop => prop.ArtefactDisplayName == property.ColumnHeader))
                {
                    var newArtefactPropert = ArtefactPropertyViews.FirstOrDefault(prop => prop.ArtefactDisplayName == property.ColumnHeader);
                    property.ArtefactPropertyName = newArtefactPropert.ArtefactPropertyName;
                    property.ArtefactDisplayName = newArtefactPropert.ArtefactDisplayName;
                    // Value mapping is enforced only for properties with a list of values and no
                    // unit. For example, a property with no unit and 3 values gives true, while
                    // one with unit "h" gives false.
                    property.ValidateValueMapping = string.IsNullOrEmpty(newArtefactPropert.ArtefactPropertyUnit) && newArtefactPropert.PropertyValues.Count != 0;
                    // Each existing spreadsheet value is matched against the property's allowed
                    // values.
                    foreach (var existingValueMapping in property.ExistingValueMappings)
                    {
                        if (newArtefactPropert.PropertyValues != null && newArtefactPropert.PropertyValues.Any(val => val.Value == existingValueMapping.ExcelValue))
                        {
                            // The match is on equality, so the stored PropertyValue equals the
                            // spreadsheet value itself.
                            existingValueMapping.PropertyValue = newArtefactPropert.PropertyValues.Where(val => val.Value == existingValueMapping.ExcelValue).Select(s => s.Value).FirstOrDefault();
                        }
                        else
                        {
                            // For an unmatched value, enforced mapping leaves it empty so
                            // validation flags it; otherwise the property's default value is
                            // filled in.
                            existingValueMapping.PropertyValue = property.ValidateValueMapping ? null : newArtefactPropert.DefaultValue;
                        }
                        existingValueMapping.ValidateMapping();
                    }

                    newArtefactPropert.IsMapped = true;
                }
                else if (IsMapped && ArtefactPropertyViews.Any(prop => prop.ArtefactPropertyName == property.ArtefactPropertyName) && property.ArtefactPropertyName != "Artefact_Uninitialized")
                {
                    // Already mapped: the stored property name is kept and only its display name
                    // is refreshed. The sentinel name is excluded so it falls through to the reset
                    // branch.
                    var newArtefactPropert = ArtefactPropertyViews.FirstOrDefault(prop => prop.ArtefactPropertyName == property.ArtefactPropertyName);
                    if(newArtefactPropert != null)
                    {
                        property.ArtefactDisplayName = newArtefactPropert.ArtefactDisplayName;
                        newArtefactPropert.IsMapped = true;
                    }                   
                }
                else
                {
                    // Marks the column as not paired with any property.
                    property.ArtefactPropertyName = "Artefact_Uninitialized";
                    property.ArtefactDisplayName = artefactUninitializedDisplayName;
                }
                
            }
        }
        #endregion Localization

        /// <summary>
        /// Clears the three selection properties and rolls the separator back to the last loaded
        /// value, discarding an unsaved separator edit.
        /// </summary>
        public void ResetSelectedViewModels()
        {
            SelectedPropertyToColumnMapping = null;
            SelectedPropertyValueToExcelValueMapping = null;
            SelectedPropertyViewModel = null;
            ResetSeparator();
        }

        /// <summary>
        /// This is the validator that Validate runs for the selected value mapping; it always
        /// clears its key.
        /// </summary>
        private void ValidateSelectedPropertyValueToExcelValueMapping()
        {
            string error = null;
            SetValidationError("SelectedPropertyValueToExcelValueMapping", error);
        }

        private void ValidateSelectedArtefactPropertyViewModel()
        {
            string error = null;
            SetValidationError("SelectedArtefactPropertyViewModel", error);
        }

        private void ValidateSelectedPropertyViewModel()
        {
            string error = null;
            SetValidationError("SelectedPropertyViewModel", error);
        }

        #region Selected Excel Column Mapping View Model

        /// <summary>
        /// Gets or sets SelectedPropertyToColumnMapping
        /// </summary>
        private ArtefactPropertyToExcelColumnViewModel _selectedPropertyToColumnMapping;

        /// <summary>
        /// Holds the selected column mapping row. It raises a notification on every assignment,
        /// runs no Validate and is cleared by ResetSelectedViewModels.
        /// </summary>
        public ArtefactPropertyToExcelColumnViewModel SelectedPropertyToColumnMapping
        {
            get { return _selectedPropertyToColumnMapping; }
            set
            {
                _selectedPropertyToColumnMapping = value;
                FirePropertyChanged("SelectedPropertyToColumnMapping");
            }
        }

        private void ValidateSelectedArtefactPropertyToExcelColumnViewModel()
        {
            string error = null;
            SetValidationError("SelectedArtefactPropertyToExcelColumnViewModel", error);
        }

        /// <summary>
        /// Always clears the error for the selected column mapping key.
        /// </summary>
        private void ValidateSelectedPropertyToColumnMapping()
        {
            string error = null;
            SetValidationError("SelectedPropertyToColumnMapping", error);
        }

        #endregion Selected Excel Column Mapping View Model


        #region ArtefactTypeFullName


        /// <summary>
        /// Gets or sets ArtefactTypeFullName
        /// </summary>
        private string _artefactTypeFullName;

        /// <summary>
        /// Forms part of the localization key built in LocalizeProperties, so it must be set before
        /// that method runs, as CopyFromViewData does.
        /// </summary>
        public string ArtefactTypeFullName
        {
            get { return _artefactTypeFullName; }
            set
            {
                if (_artefactTypeFullName != value)
                {
                    _artefactTypeFullName = value;
                    Validate();
                    FirePropertyChanged("ArtefactTypeFullName");
                }
            }
        }

        private void ValidateArtefactTypeFullName()
        {
            string error = null;
            SetValidationError("ArtefactTypeFullName", error);
        }

        

        #endregion ArtefactTypeFullName

        #region DefaultStereoTypeForNewArtefactsName


        /// <summary>
        /// Gets or sets DefaultStereoTypeForNewArtefactsName
        /// </summary>
        private string _defaultStereoTypeForNewArtefactsName;

        /// <summary>
        /// Raises a change for ArtefactPropertyViews before its own notification, so bindings on
        /// the property list refresh when the default stereotype name changes.
        /// </summary>
        public string DefaultStereoTypeForNewArtefactsName
        {
            get { return _defaultStereoTypeForNewArtefactsName; }
            set
            {
                if (_defaultStereoTypeForNewArtefactsName != value)
                {
                    _defaultStereoTypeForNewArtefactsName = value;
                    FirePropertyChanged("ArtefactPropertyViews");
                    Validate();
                    FirePropertyChanged("DefaultStereoTypeForNewArtefactsName");
                }
            }
        }

        /// <summary>
        /// Only null is rejected; an empty string passes.
        /// </summary>
        private void ValidateDefaultStereoTypeForNewArtefactsName()
        {
            string error = null;
            if (_defaultStereoTypeForNewArtefactsName == null) error = "<DefaultStereoTypeForNewArtefactsName> must not be null.";
            SetValidationError("DefaultStereoTypeForNewArtefactsName", error);
        }

        

        #endregion DefaultStereoTypeForNewArtefactsName

        #region StereoTypeArtefactPropertyView


        /// <summary>
        /// Gets or sets StereoTypeArtefactPropertyView
        /// </summary>
        private ArtefactPropertyViewModel _stereoTypeArtefactPropertyView;

        /// <summary>
        /// On change, a non-null child is made to point back at this parent before Validate runs.
        /// Assigning null just drops the reference.
        /// </summary>
        public ArtefactPropertyViewModel StereoTypeArtefactPropertyView
        {
            get { return _stereoTypeArtefactPropertyView; }
            set
            {
                if (_stereoTypeArtefactPropertyView != value)
                {
                    _stereoTypeArtefactPropertyView = value;
                    if (_stereoTypeArtefactPropertyView != null)
                    {
                        _stereoTypeArtefactPropertyView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("StereoTypeArtefactPropertyView");
                }
            }
        }

        private void ValidateStereoTypeArtefactPropertyView()
        {
            string error = null;
            SetValidationError("StereoTypeArtefactPropertyView", error);
        }

        #endregion StereoTypeArtefactPropertyView

        #region HasInvalidConfiguration


        /// <summary>
        /// Gets or sets HasInvalidConfiguration
        /// </summary>
        private bool _hasInvalidConfiguration;

        /// <summary>
        /// Unlike most setters, this one does not call Validate, so the matching error is refreshed
        /// only the next time Validate runs.
        /// </summary>
        public bool HasInvalidConfiguration
        {
            get { return _hasInvalidConfiguration; }
            set
            {
                if (_hasInvalidConfiguration == value)
                    return;
                _hasInvalidConfiguration = value;
                FirePropertyChanged("HasInvalidConfiguration");
            }
        }

        /// <summary>
        /// Turns the flag into a validation error, so an invalid configuration also shows up
        /// through the error set.
        /// </summary>
        private void ValidateHasInvalidConfiguration()
        {
            string error = null;
            if (_hasInvalidConfiguration)
            {
                error = "Configuration is not valid.";
            }

            SetValidationError("HasInvalidConfiguration", error);
        }

        /// <summary>
        /// Reads the flag directly as well as the base validity, so it reports false even when
        /// Validate has not run since the flag changed. It uses base.IsValid and so skips the
        /// PropagateDialogValidation call in the override.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return (base.IsValid && !HasInvalidConfiguration);
            }
        }

        /// <summary>
        /// Calls PropagateDialogValidation before returning the base result on every read.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// True when at least one column mapping reports ArePropertyValuesNotMapped; with no
        /// mappings it is false.
        /// </summary>
        private void UpdateConfigurationStatus()
        {
            HasInvalidConfiguration = ArtefactPropertyToExcelColumnViews.Count(ap => ap.ArePropertyValuesNotMapped) > 0;
        }

        /// <summary>
        /// Recomputes the status and then forwards the notice only when the parent is an
        /// ArtefactsExcelMappingDialogModel; with any other parent, or none, the update stays
        /// local.
        /// </summary>
        public void NotifyConfigurationChanged()
        {
            UpdateConfigurationStatus();
            var ArtefactsExcelMappingDialogModel = this.ParentViewModel as ArtefactsExcelMappingDialogModel;
            if (ArtefactsExcelMappingDialogModel != null)
            {
                ArtefactsExcelMappingDialogModel.NotifyConfigurationChanged();
            }
        }

        #endregion HasInvalidConfiguration

        #region CsvSeparator

        private string _csvSeparator;
        /// <summary>
        /// The separators offered by DefaultSeparators: semicolon and comma.
        /// </summary>
        private List<string> _defaultSeparators = new List<string> { ";", ",", };

        /// <summary>
        /// Any real change marks the separator as edited, including the assignment made during
        /// CopyFromViewData.
        /// </summary>
        public string CsvSeparator
        {
            get { return _csvSeparator; }
            set
            {
                if (_csvSeparator != value)
                {
                    _csvSeparator = value;
                    CsvSeparatorChanged = true;
                    Validate();
                    FirePropertyChanged("CsvSeparator");
                }
            }
        }

        private void ValidateCsvSeparator()
        {
            string error = null;
            SetValidationError("CsvSeparator", error);
        }

        /// <summary>
        /// Returns the same list instance each time, not a copy.
        /// </summary>
        public List<string> DefaultSeparators { get { return _defaultSeparators; } }

        private bool _csvSeparatorChanged;
        /// <summary>
        /// Set to true by the CsvSeparator setter and cleared by CopyFromViewData and
        /// ResetSeparator.
        /// </summary>
        public bool CsvSeparatorChanged
        {
            get { return _csvSeparatorChanged; }
            set
            {
                if (_csvSeparatorChanged != value)
                {
                    _csvSeparatorChanged = value;
                    Validate();
                    FirePropertyChanged("CsvSeparatorChanged");
                }
            }
        }

        private string _prevCsvSeparator;
        /// <summary>
        /// The separator captured at load time, which ResetSeparator restores.
        /// </summary>
        public string PrevCsvSeparator
        {
            get { return _prevCsvSeparator; }
            set
            {
                if (_prevCsvSeparator != value)
                {
                    _prevCsvSeparator = value;
                    Validate();
                    FirePropertyChanged("PrevCsvSeparator");
                }
            }
        }

        /// <summary>
        /// Restores the baseline only when it is not null or whitespace. For example, with baseline
        /// ";" and current "," the separator becomes ";", which sets the flag to true, and the next
        /// line clears it. With a blank baseline the current separator stays and only the flag is
        /// cleared.
        /// </summary>
        internal void ResetSeparator()
        {
            if (!string.IsNullOrWhiteSpace(PrevCsvSeparator)) CsvSeparator = PrevCsvSeparator;
            CsvSeparatorChanged = false;
        }

        /// <summary>
        /// Always clears the error for the edited-flag key.
        /// </summary>
        private void ValidateCsvSeparatorChanged()
        {
            string error = null;
            SetValidationError("CsvSeparatorChanged", error);
        }

        /// <summary>
        /// Always clears the error for the baseline-separator key.
        /// </summary>
        private void ValidatePrevCsvSeparator()
        {
            string error = null;
            SetValidationError("PrevCsvSeparator", error);
        }
  
        #endregion CsvSeparator
    }
}
