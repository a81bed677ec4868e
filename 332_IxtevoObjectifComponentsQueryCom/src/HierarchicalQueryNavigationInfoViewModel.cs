/*
 * Backs one navigation entry of a hierarchical query tree and is mapped to
 * HierarchicalQueryNavigationInfoViewData through CopyFromViewData and CopyToViewData. Each entry
 * points at a TargetQuery. When that query's ParentViewModel differs from this entry's
 * ParentViewModel, the target counts as a reference, and color and filter values are kept on this
 * entry. Otherwise, reads and writes of the color and filter properties are forwarded to the
 * target. The entry listens to the target's PropertyChanged and re-raises its own derived
 * properties, so bindings refresh when either side changes.
 */
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.ComponentModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// The attribute pairs this view model with the view data type that both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(HierarchicalQueryNavigationInfoViewData))]
    public class HierarchicalQueryNavigationInfoViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Path to follow until specified relation is found. A dot as delimiter is used.
        /// </summary>
        public string NavigationPath
        {
            get
            {
                return _navigationPath;
            }
            set
            {
                // Setters here share one pattern: only a real change is stored, then Validate
                // runs, then the change is raised, so listeners see refreshed validation state.
                if (_navigationPath != value)
                {
                    string navigationPathOld = this._navigationPath;
                    this._navigationPath = value;
                    Validate();
                    FirePropertyChanged("NavigationPath");
                }
            }
        }

        private string _navigationPath;

        /// <summary>
        /// SelectedColor, IsCustomColorSet and DisplayColor read this value only when
        /// IsReferenceTargetQuery is true; otherwise those properties defer to the target.
        /// CopyToViewData always writes it out.
        /// </summary>
        private long? _color;

        /// <summary>
        /// Defines color of effort this is overwritten by StereoTypeCustomColor, if query is used by StereoTypeParticipation
        /// </summary>
        public long? Color
        {
            get
            {
                return _color;
            }
            set
            {
                var prevValue = this._color;
                if (prevValue != value)
                {
                    long? colorOld = this._color;
                    this._color = value;
                    Validate();
                    FirePropertyChanged("Color");
                }
            }
        }
        /// <summary>
        /// Resolved in order: no target gives DefaultColor; a reference target with a local Color
        /// gives that color; anything else, including a reference target with no local Color, gives
        /// the target's SelectedColor. For example, a reference entry with Color 7 returns 7
        /// whatever the target holds.
        /// </summary>
        public long SelectedColor
        {
            get
            {
                if (TargetQuery == null)
                {
                    return DefaultColor;
                }
                else if (IsReferenceTargetQuery && Color != null)
                {
                    return Color.Value;
                }
                else
                {
                    return TargetQuery.SelectedColor;
                }
            }
            // For a reference target the value is stored locally and also remembered in
            // PrevSelectedColor, so switching the custom color off and on again restores it.
            // Without a target the write is dropped and nothing is raised.
            set
            {
                if (TargetQuery == null)
                {
                    return;
                }
                if (!IsReferenceTargetQuery)
                {
                    TargetQuery.SelectedColor = value;
                }
                else
                {
                    PrevSelectedColor = value;
                    Color = value;
                }
                FirePropertyChanged(nameof(DisplayColor));
                FirePropertyChanged(nameof(SelectedColor));
                FirePropertyChanged(nameof(IsCustomColorSet));
            }
        }
        /// <summary>
        /// A reference entry has a custom color exactly when its local Color is non-null; a
        /// non-reference entry reports the target's flag.
        /// </summary>
        public bool IsCustomColorSet
        {
            get
            {
                if (TargetQuery == null)
                {
                    return false;
                }
                if (IsReferenceTargetQuery)
                {
                    return Color != null;
                }
                else
                {
                    return TargetQuery.IsCustomColorSet;
                }
            }
            set
            {
                if (TargetQuery == null)
                {
                    return;
                }
                if (!IsReferenceTargetQuery)
                {
                    TargetQuery.IsCustomColorSet = value;
                }
                else
                {
                    // Turning the flag on reuses the remembered color, else the current effective
                    // one. For example, with PrevSelectedColor null and a target SelectedColor of
                    // 5, Color becomes 5. Turning it off sets Color to null but leaves
                    // PrevSelectedColor, so the next switch-on gets the last chosen color back.
                    Color = value ? (PrevSelectedColor ?? SelectedColor) : null;
                }
                FirePropertyChanged("DisplayColor");
                FirePropertyChanged("SelectedColor");
                FirePropertyChanged("IsCustomColorSet");
            }
        }
        /// <summary>
        /// Fallback chain: the target's own Color when this is a reference, then the stereotype
        /// color from the target, then the query-wide default from
        /// HierarchicalQueryConfigurationViewModel. With no target, both earlier checks fail, so
        /// the static default is used.
        /// </summary>
        public long DefaultColor
        {
            get
            {
                if(TargetQuery != null && IsReferenceTargetQuery && TargetQuery.Color != null)
                {
                    return TargetQuery.Color.Value;
                }
                else if (StereoTypeCustomColor != null)
                {
                    return StereoTypeCustomColor ?? 0;
                }
                else
                {
                    return HierarchicalQueryConfigurationViewModel.GetQueryDefaultColor();
                }
            }
        }

        /// <summary>
        /// The locally chosen color is shown only for a reference entry with a custom color;
        /// otherwise display follows the target, and it is null without a target.
        /// </summary>
        public long? DisplayColor
        {
            get
            {
                if(TargetQuery == null)
                {
                    return null;
                }
                if (IsReferenceTargetQuery && this.IsCustomColorSet)
                {
                    return this.SelectedColor;
                }
                else
                {
                    return TargetQuery.DisplayColor;
                }
            }
        }

        /// <summary>
        /// Compares the target's ParentViewModel with this entry's own ParentViewModel; a target
        /// that is missing is never a reference.
        /// </summary>
        public bool IsReferenceTargetQuery
        {
            get
            {
                return TargetQuery != null && TargetQuery.ParentViewModel != this.ParentViewModel;
            }
        }
        /// <summary>
        /// Passes the target's stereotype color through; with no target it is null, which lets
        /// DefaultColor skip to the static default.
        /// </summary>
        public long? StereoTypeCustomColor
        {
            get
            {
                if(TargetQuery == null)
                {
                    return null;
                }
                return TargetQuery.StereoTypeCustomColor;
            }
        }


        public HierarchicalQueryConfigurationViewModel TargetQuery
        {
            get
            {
                return _targetQuery;
            }
            // Replacing the target changes the result of every derived color, row and filter
            // property, so all of them are raised before the subscription swap and Validate.
            set
            {
                if (_targetQuery != value)
                {
                    var oldQuery = _targetQuery;
                    _targetQuery = value;
                    // Setting the target to null keeps the previous QueryIdentifier.
                    if (_targetQuery != null)
                    {
                        QueryIdentifier = TargetQuery.QueryIdentifier; // must use value for copy from view data to work
                    }
                    FirePropertyChanged("QueryNavigationInfos");

                    FirePropertyChanged(nameof(Color));
                    FirePropertyChanged(nameof(DisplayColor));
                    FirePropertyChanged(nameof(SelectedColor));
                    FirePropertyChanged("IsRow");
                    FirePropertyChanged(nameof(IsCustomColorSet));
                    FirePropertyChanged(nameof(StereoTypeCustomColor));
                    FirePropertyChanged(nameof(IsReferenceTargetQuery));

                    NotifyFilterChanged();

                    // The handler is detached from the old target so its later changes no longer
                    // raise notifications on this entry.
                    if (oldQuery != null)
                    {
                        oldQuery.PropertyChanged -= TargetQuery_PropertyChanged;
                    }
                    if (_targetQuery != null)
                    {
                        _targetQuery.PropertyChanged += TargetQuery_PropertyChanged;
                    }
                    Validate();
                    FirePropertyChanged("TargetQuery");
                }
            }
        }
        /// <summary>
        /// Mirrors the target's row flag, which is false when there is no target.
        /// </summary>
        public bool IsRow
        {
            get
            {
                if(TargetQuery == null)
                {
                    return false;
                }
                return TargetQuery.IsRow;
            }
        }
        /// <summary>
        /// Maps target property names to this entry's properties. A color change on the target
        /// refreshes the three color properties, and a filter change refreshes both filter
        /// properties. Any other name is ignored.
        /// </summary>
        private void TargetQuery_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Color) || e.PropertyName == nameof(SelectedColor))
            {
                FirePropertyChanged(nameof(DisplayColor));
                FirePropertyChanged(nameof(SelectedColor));
                FirePropertyChanged(nameof(IsCustomColorSet));
            }
            else if (e.PropertyName == nameof(StereoTypeCustomColor))
            {
                FirePropertyChanged(nameof(StereoTypeCustomColor));
            }
            else if (e.PropertyName == nameof(IsRow))
            {
                FirePropertyChanged(nameof(IsRow));
            }
            else if (e.PropertyName == nameof(WhereConditions) || e.PropertyName == nameof(FilterWhereConditions))
            {
                NotifyFilterChanged();
            }
        }

        public ReadOnlyObservableCollection<HierarchicalQueryNavigationInfoViewModel> QueryNavigationInfos
        {
            get
            {

                // Children are shown only when the target is one of the parent configuration's
                // SubQueries; in that case the target's own navigation infos are returned.
                if(TargetQuery != null && this.ParentViewModel is HierarchicalQueryConfigurationViewModel && ((HierarchicalQueryConfigurationViewModel)ParentViewModel).SubQueries.Any(q => q == TargetQuery))
                {
                    return TargetQuery.QueryNavigationInfos;
                }

                // A new empty collection is built on every read, so callers cannot add to it or
                // keep a shared instance.
                return new ReadOnlyObservableCollection<HierarchicalQueryNavigationInfoViewModel>(new ObservableCollection<HierarchicalQueryNavigationInfoViewModel>());
            }
        }
        
        public string LocalizedNavigationPath
        {
            get
            {
                // If the lookup gives an empty string or the key itself back, the raw
                // NavigationPath is shown instead. For example, an untranslated key falls back to
                // the dotted path.
                var localized = LocalizationManager.Instance.LocalizeString(this.LocalizationKey);
                if (!string.IsNullOrEmpty(localized) && !localized.Equals(LocalizationKey))
                    return localized;

                return NavigationPath;
            }
        }

        /// <summary>
        /// Is Graph query marked expanded.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    bool isExpandedOld = this._isExpanded;
                    this._isExpanded = value;
                    Validate();
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        private bool _isExpanded;

        /// <summary>
        /// Path to artifact that is used when targetQuery is filtered. Name is relative to targetQuery or one of its parents
        /// </summary>
        public string SourceArtifactPropertyName
        {
            get
            {
                return _sourceArtifactPropertyName;
            }
            set
            {
                if (_sourceArtifactPropertyName != value)
                {
                    string sourceArtifactPropertyNameOld = this._sourceArtifactPropertyName;
                    this._sourceArtifactPropertyName = value;
                    Validate();
                    FirePropertyChanged("SourceArtifactPropertyName");
                }
            }
        }

        private string _sourceArtifactPropertyName;

        /// <summary>
        /// ResetKey for user interface label that should be used. If no localization key is found, NavigationPath is used.
        /// </summary>
        public string LocalizationKey
        {
            get
            {
                return _localizationKey;
            }
            set
            {
                if (_localizationKey != value)
                {
                    string localizationKeyOld = this._localizationKey;
                    this._localizationKey = value;
                    Validate();
                    FirePropertyChanged("LocalizationKey");
                }
            }
        }

        private string _localizationKey;

        /// <summary>
        /// Defines which HierarchicalQueryConfiguration should be used.
        /// </summary>
        public string QueryIdentifier
        {
            get
            {
                return _queryIdentifier;
            }
            set
            {
                if (_queryIdentifier != value)
                {
                    string queryIdentifierOld = this._queryIdentifier;
                    this._queryIdentifier = value;
                    Validate();
                    FirePropertyChanged("QueryIdentifier");
                }
            }
        }

        private string _queryIdentifier;

        public HierarchicalQueryNavigationInfoViewModel() : base()
        {
        }

        /// <summary>
        /// Runs one helper per property; each helper passes a null message to SetValidationError
        /// under that property's name.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateNavigationPath();
            this.ValidateSourceArtifactPropertyName();
            this.ValidateLocalizationKey();
            this.ValidateQueryIdentifier();
            this.ValidateTargetQuery();
            this.ValidateIsExpanded();
            this.ValidateIsSelected();
            this.ValidateColor();
            this.ValidateSelectedColor();
            this.ValidateIsCustomColorSet();
            this.ValidatePrevSelectedColor();
            this.ValidateWhereConditions();
            this.ValidateFilterWhereConditions();
        }

        private void ValidateNavigationPath()
        {
            string errorMessage = null;
            SetValidationError("NavigationPath", errorMessage);
        }

        private void ValidateSourceArtifactPropertyName()
        {
            string errorMessage = null;
            SetValidationError("SourceArtifactPropertyName", errorMessage);
        }

        private void ValidateLocalizationKey()
        {
            string errorMessage = null;
            SetValidationError("LocalizationKey", errorMessage);
        }

        private void ValidateQueryIdentifier()
        {
            string errorMessage = null;
            SetValidationError("QueryIdentifier", errorMessage);
        }

        /// <summary>
        /// Loads the stored fields through their setters, so each one validates and raises its own
        /// change. The derived color properties are then raised explicitly, because they are not
        /// raised by the setters above.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            HierarchicalQueryNavigationInfoViewData theViewData = (HierarchicalQueryNavigationInfoViewData)viewData;
            this.NavigationPath = theViewData.NavigationPath;
            this.SourceArtifactPropertyName = theViewData.SourceArtifactPropertyName;
            this.LocalizationKey = theViewData.LocalizationKey;
            this.QueryIdentifier = theViewData.QueryIdentifier;
            this.Color = theViewData.Color;
            this.WhereConditions = theViewData.WhereConditions;
            // Color has to be loaded first so that the remembered restore color equals the loaded
            // one, which may be null.
            this.PrevSelectedColor = Color;
            FirePropertyChanged(nameof(SelectedColor));
            FirePropertyChanged(nameof(DisplayColor));
            FirePropertyChanged(nameof(this.IsCustomColorSet));
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            HierarchicalQueryNavigationInfoViewData theViewData = (HierarchicalQueryNavigationInfoViewData)viewData;
            theViewData.NavigationPath = this.NavigationPath;
            theViewData.SourceArtifactPropertyName = this.SourceArtifactPropertyName;
            theViewData.Color = Color;
            theViewData.WhereConditions = WhereConditions;
            // A linked target's identifier wins over the stored one, so the saved data follows the
            // query actually linked.
            theViewData.QueryIdentifier = TargetQuery != null ? TargetQuery.QueryIdentifier : QueryIdentifier;
        }
        /// <summary>
        /// Yields this entry's EntityId when one is set, and an empty sequence otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    FirePropertyChanged("IsSelected");
                    // Only selection is reported, to the nearest HierarchicalQueryDialogModel
                    // found on this entry or its parents. Deselecting raises the change but
                    // informs no dialog.
                    if (_isSelected)
                    {
                        var model = GetThisOrParentViewModelOfType<HierarchicalQueryDialogModel>();
                        if (model != null)
                        {
                            model.SetSelectedTreeViewItem(this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The last color picked for a reference entry, used by IsCustomColorSet to restore it. It
        /// is a plain property that raises no change.
        /// </summary>
        public long? PrevSelectedColor { get; set; }

        private void ValidateTargetQuery()
        {
            string errorMessage = null;
            SetValidationError("TargetQuery", errorMessage);
        }

        private void ValidateIsExpanded()
        {
            string errorMessage = null;
            SetValidationError("IsExpanded", errorMessage);
        }

        private void ValidateIsSelected()
        {
            string errorMessage = null;
            SetValidationError("IsSelected", errorMessage);
        }
        private void ValidateColor()
        {
            string errorMessage = null;
            SetValidationError("Color", errorMessage);
        }
        private void ValidateSelectedColor()
        {
            string errorMessage = null;
            SetValidationError("SelectedColor", errorMessage);
        }

        private void ValidateIsCustomColorSet()
        {
            string errorMessage = null;
            SetValidationError("IsCustomColorSet", errorMessage);
        }
        private void ValidatePrevSelectedColor()
        {
            string errorMessage = null;
            SetValidationError("PrevSelectedColor", errorMessage);
        }

        public string WhereConditions
        {
            get
            {
                return _whereConditions;
            }
            set
            {
                if (_whereConditions != value)
                {
                    string whereOld = this._whereConditions;
                    this._whereConditions = value;
                    // FilterWhereConditions returns this value for reference targets, so its
                    // change is raised along with the stored one.
                    FirePropertyChanged(nameof(FilterWhereConditions));
                    Validate();
                    FirePropertyChanged("WhereConditions");
                }
            }
        }

        private string _whereConditions;
        private HierarchicalQueryConfigurationViewModel _targetQuery;

        private void ValidateWhereConditions()
        {
            string errorMessage = null;
            SetValidationError("WhereConditions", errorMessage);
        }

        /// <summary>
        /// Like the color properties: null with no target, the local WhereConditions for a
        /// reference target, and the target's filter otherwise.
        /// </summary>
        public string FilterWhereConditions
        {
            get
            {
                if (TargetQuery == null)
                {
                    return null;
                }
                else if (IsReferenceTargetQuery)
                {
                    return WhereConditions;
                }
                else
                {
                    return TargetQuery.FilterWhereConditions;
                }
            }
            // A write without a target is ignored. A write to a non-reference target comes back
            // through TargetQuery_PropertyChanged, which calls NotifyFilterChanged.
            set
            {
                if (TargetQuery == null)
                {
                    return;
                }
                else if (IsReferenceTargetQuery)
                {
                    WhereConditions = value;
                }
                else
                {
                    TargetQuery.FilterWhereConditions = value;
                }
            }
        }
        /// <summary>
        /// Public so that the target's filter changes and target swaps can refresh both filter
        /// bindings together.
        /// </summary>
        public void NotifyFilterChanged()
        {
            FirePropertyChanged(nameof(WhereConditions));
            FirePropertyChanged(nameof(FilterWhereConditions));
        }

        /// <summary>
        /// Same shape as the other helpers: a null message under the property's name.
        /// </summary>
        private void ValidateFilterWhereConditions()
        {
            string errorMessage = null;
            SetValidationError("FilterWhereConditions", errorMessage);
        }
    }
}
