/*
 * Two view models hold the data of an organization road map and its milestone activities for
 * display. OrganizationRoadMapViewModel copies its scalar fields from OrganizationRoadMapViewData
 * and fills child collections for milestones, chart settings and extra rows. It keeps its own
 * scroll scale and position and mirrors them into the chart settings child. On a client it also
 * shifts milestone end dates so that, in sorted order, each is later than the one before, and it
 * repeats this when a milestone's EndDate changes. RoadMapActivityViewModel does the same copying
 * for one milestone and its ports. Both expose a string indexer that checks AdditionalValues first
 * and then fixed property names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Root view model for a road map. Its children are the milestones, one chart settings view
    /// model and any additional rows.
    /// </summary>
    [ViewModel( typeof( OrganizationRoadMapViewData ) )]
    public class OrganizationRoadMapViewModel : ViewModel, ISettingsView
    {
        /// <summary>
        /// Backing store for Milestones. All adds and removes go through this collection, and the
        /// read-only wrapper shows them.
        /// </summary>
        readonly ViewModelCollection<RoadMapActivityViewModel> _milestones = new ViewModelCollection<RoadMapActivityViewModel>( );

        public OrganizationRoadMapViewModel( )
        {
            // The wrapper is built once over _milestones, so Milestones always shows the current
            // contents and keeps the same instance.
            Milestones = new ReadOnlyObservableCollection<RoadMapActivityViewModel>( _milestones );
        }

        public ReadOnlyObservableCollection<RoadMapActivityViewModel> Milestones { get; private set; }

        /// <summary>
        /// With localInitialization the item is built here and initialised with this road map's
        /// EntityId and this as parent; otherwise ViewModelService builds it. In both cases it is
        /// added to _milestones with this as owner and then returned.
        /// </summary>
        public RoadMapActivityViewModel CreateItemInMilestones( bool localInitialization )
        {
            RoadMapActivityViewModel item;
            if ( localInitialization )
            {
                item = new RoadMapActivityViewModel( );
                item.InitNew( EntityId, this );
            }
            else
                item = ViewModelService.InitViewModel<RoadMapActivityViewModel>( this );

            _milestones.Add( this, item );

            return item;
        }

        public void RemoveItemFromMilestones( RoadMapActivityViewModel item )
        {
            _milestones.Remove( item );
        }

        /// <summary>
        /// Extra named values from the view data, read by the string indexer before its fixed
        /// names.
        /// </summary>
        Dictionary<string, object> _additionalValues;

        /// <summary>
        /// The setter compares references, so assigning the same dictionary instance raises nothing
        /// even if its contents changed. A new instance raises both AdditionalValues and Item[] so
        /// that indexer bindings refresh.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                if ( _additionalValues != value )
                {
                    _additionalValues = value;
                    FirePropertyChanged( "AdditionalValues" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        /// <summary>
        /// Keys in AdditionalValues win over the fixed names: if it holds "Name", that value is
        /// returned instead of the Name property. The fixed names are matched as exact,
        /// case-sensitive strings, and any other key gives null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if ( _additionalValues != null && _additionalValues.ContainsKey( index ) )
                    return _additionalValues[index];

                if ( index == "Name" )
                    return Name;

                if ( index == "Uuid" )
                    return Uuid;

                if ( index == "ReportMinDate" )
                    return ReportMinDate;

                if ( index == "ReportMaxDate" )
                    return ReportMaxDate;

                if ( index == "StereoTypeHierarchy" )
                    return StereoTypeHierarchy;

                if ( index == "InvalidDateNowExceedsMaxDateError" )
                    return InvalidDateNowExceedsMaxDateError;

                return null;
            }
        }

        /// <summary>
        /// Backing store for extra child view models that come from the view data.
        /// </summary>
        readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>( );

        /// <summary>
        /// Each get builds a new read-only wrapper, so two calls return different instances over
        /// the same underlying collection.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                return new ReadOnlyObservableCollection<ViewModel>( _additionalChildRows );
            }
        }

        /// <summary>
        /// Rows for a tree grid: milestones first, then the additional rows. Unlike GetChildren,
        /// chart settings are left out.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var rows = new List<ViewModel>( );
            rows.AddRange( _milestones.Cast<ViewModel>( ) );
            rows.AddRange( _additionalChildRows.Cast<ViewModel>( ) );
            return rows;
        }

        /// <summary>
        /// Extends the base children in this order: milestones, then the chart settings, then the
        /// additional rows.
        /// </summary>
        protected override List<ViewModel> GetChildren( )
        {
            var children = base.GetChildren( );
            children.AddRange( _milestones.Cast<ViewModel>( ) );

            children.Add( this._chartSettings );
            children.AddRange( _additionalChildRows.Cast<ViewModel>( ) );
            return children;
        }

        /// <summary>
        /// Routes a child by the name of the property it belongs to. The casts throw
        /// InvalidCastException if a child of the wrong type arrives under "Milestones" or
        /// "ChartSettings".
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            switch ( propertyName )
            {
                case "Milestones":
                    _milestones.Add( (RoadMapActivityViewModel)childViewModel );
                    break;

                case "ChartSettings":
                    // Writes the field directly, so unlike the ChartSettings setter no
                    // PropertyChanged is raised here. The parent is still set below.
                    this._chartSettings = (OrganizationRoadMapChartInstanceSettingsViewModel)childViewModel;
                    break;

                case "AdditionalChildRows":
                    _additionalChildRows.Add( childViewModel );
                    break;

                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }

            // Every child gets this as parent, including those passed to the base implementation.
            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Local copy of the scroll scale. It survives while ChartSettings is null and is pushed
        /// into new chart settings on later copies from view data.
        /// </summary>
        double scrollScale;
        /// <summary>
        /// When the value changes, it is stored, forwarded to ChartSettings if present, and
        /// announced. Setting an equal value does nothing.
        /// </summary>
        public double ScrollScale
        {
            get
            {
                return scrollScale;
            }
            set
            {
                if (scrollScale == value)
                {
                    return;
                }
                scrollScale = value;
                if (ChartSettings != null)
                {
                    ChartSettings.ScrollScale = scrollScale;
                }
                FirePropertyChanged( nameof(ScrollScale) );
            }
        }

        /// <summary>
        /// Local copy of the scroll position, kept the same way as scrollScale.
        /// </summary>
        double scrollPosition;
        /// <summary>
        /// Same pattern as ScrollScale: an equal value returns early; otherwise the value is
        /// forwarded to ChartSettings when it is set, and a notification is raised.
        /// </summary>
        public double ScrollPosition
        {
            get
            {
                return scrollPosition;
            }
            set
            {
                if (scrollPosition == value)
                {
                    return;
                }
                scrollPosition = value;
                if (ChartSettings!= null)
                {
                    ChartSettings.ScrollPosition = scrollPosition ;
                }
                FirePropertyChanged( nameof(ScrollPosition) );
            }
        }

        /// <summary>
        /// False until the first CopyFromViewData finishes. It decides which way scroll values flow
        /// between this object and ChartSettings.
        /// </summary>
        bool isLoaded;
        /// <summary>
        /// Copies scalars through their setters, so only changed values raise notifications. It
        /// then syncs the child collections, replaces ChartSettings and AdditionalValues,
        /// reconciles scroll state and, on a client, adjusts milestone end dates.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
            var realViewData = (OrganizationRoadMapViewData)viewData;

            Name = realViewData.Name;
            Uuid = realViewData.Uuid;
            ReportMinDate = realViewData.ReportMinDate;
            ReportMaxDate = realViewData.ReportMaxDate;
            StereoTypeHierarchy = realViewData.StereoTypeHierarchy;
            InvalidDateNowExceedsMaxDateError = realViewData.InvalidDateNowExceedsMaxDateError;
            // The milestone collection is brought in line with the view data collection, with this
            // as owner.
            _milestones.CopyFromViewDataCollection(this, realViewData.Milestones);
            // With no chart settings in the view data, ChartSettings becomes null. Otherwise the
            // factory returns a view model for that data, and the setter gives it this as parent.
            ChartSettings = realViewData.ChartSettings != null ? ViewModelFactory.GetOrCreate<OrganizationRoadMapChartInstanceSettingsViewModel>(this, realViewData.ChartSettings) : null;
            _additionalChildRows.CopyFromViewDataCollection(this, realViewData.AdditionalChildRows);
            AdditionalValues = realViewData.AdditionalValues;

            if (ChartSettings != null)
            {
                // On the first load the scroll values are taken from the chart settings. The
                // fields are written directly, so no ScrollScale or ScrollPosition notification is
                // raised.
                if (!isLoaded)
                {
                    scrollScale = ChartSettings.ScrollScale;
                    scrollPosition = ChartSettings.ScrollPosition;
                }
                else
                {
                    // On later loads the current scroll values are written into the settings, so
                    // values set through ScrollScale and ScrollPosition win over those in the new
                    // view data.
                    ChartSettings.ScrollScale = ScrollScale;
                    ChartSettings.ScrollPosition = ScrollPosition;
                }
            }

            // This is set even when ChartSettings was null. If the first copy had no settings,
            // both fields stay 0, and a later copy with settings writes those zeros into them.
            isLoaded = true;

            // End dates are adjusted and observed only when the connection reports a client kind
            // of Client.
            if (RiaServiceConnection.ClientKind == ClientKind.Client)
            {
                ManipulateMilestoneEndDates();
                // Registers OnEndDateChanged against the milestones' "EndDate" property, so any
                // end date change re-runs the adjustment.
                _milestones.Observe(this, OnEndDateChanged, "EndDate");
            }
        }

        /// <summary>
        /// Re-runs the end date adjustment after a milestone's EndDate changes.
        /// </summary>
        void OnEndDateChanged(object sender, EventArgs eventArgs)
        {
            ManipulateMilestoneEndDates();
        }

        /// <summary>
        /// Re-entry guard. SetEndDate inside the loop changes EndDate, which reaches
        /// OnEndDateChanged, and this flag makes that nested call return at once.
        /// </summary>
        private bool isUpdatingDates;
        /// <summary>
        /// Makes milestone end dates strictly increasing in sorted order by moving each tie or
        /// earlier value to one second after the previous one. Example: 10:00:00, 10:00:00 and
        /// 10:00:01 become 10:00:00, 10:00:01 and 10:00:02. The third is not later than the new
        /// 10:00:01, so it is moved too.
        /// </summary>
        private void ManipulateMilestoneEndDates()
        {
            if (isUpdatingDates) return;

            isUpdatingDates = true;

            // new DateTime() is DateTime.MinValue, so the first milestone with any later EndDate
            // just sets the baseline. A milestone whose EndDate equals MinValue is moved to
            // MinValue plus one second.
            var lastEndDate = new DateTime();

            // OrderBy buffers and sorts the sequence when the loop starts, so end dates changed
            // inside the loop do not reorder the remaining items.
            foreach (var milestone in this._milestones.OrderBy(vm => vm.EndDate))
            {
                if (milestone.EndDate > lastEndDate)
                {
                    lastEndDate = milestone.EndDate;
                    continue;
                }

                lastEndDate = lastEndDate.AddSeconds(1);
                milestone.SetEndDate(lastEndDate);
            }

            isUpdatingDates = false;
        }

        /// <summary>
        /// Only this road map's own entity id is observed, and nothing is yielded while EntityId is
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() 
        {
            if ( EntityId != null )
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Backing field for ChartSettings. AddChild also writes it directly.
        /// </summary>
        OrganizationRoadMapChartInstanceSettingsViewModel _chartSettings;

        /// <summary>
        /// Null is accepted. A new non-null value gets this as parent. Scroll values are not copied
        /// here; CopyFromViewData handles that.
        /// </summary>
        public OrganizationRoadMapChartInstanceSettingsViewModel ChartSettings
        {
            get
            {
                return _chartSettings;
            }
            set
            {
                if ( _chartSettings != value )
                {
                    _chartSettings = value;

                    if ( _chartSettings != null )
                    {
                        _chartSettings.SetParentViewModel( this );
                    }

                    FirePropertyChanged( "ChartSettings" );
                }
            }
        }

        #region Generated value properties for class "OrganizationRoadMap" extended from "Organization"

        string _name;

        /// <summary>
        /// Like the other value properties, a change raises its own name and "Item[]", because the
        /// string indexer also returns this value.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if ( _name != value )
                {
                    _name = value;
                    FirePropertyChanged( "Name" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region Generated value properties for class "WorkspaceElement" extended from "Element"

        Guid _uuid;

        /// <summary>
        /// Raises "Item[]" along with "Uuid", since the indexer serves "Uuid".
        /// </summary>
        public Guid Uuid
        {
            get
            {
                return _uuid;
            }
            internal set
            {
                if ( _uuid != value )
                {
                    _uuid = value;
                    FirePropertyChanged( "Uuid" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        /// <summary>
        /// Yields zero or one item: the chart settings when present.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            if (ChartSettings != null)
            {
                yield return ChartSettings;
            }
        }

        #endregion

        #region Generated value properties for class "OrganizationRoadMap" extended from "Organization"

        DateTime _reportMinDate;

        /// <summary>
        /// Lower date bound copied from the view data. Changes are also announced through "Item[]"
        /// for indexer bindings.
        /// </summary>
        public DateTime ReportMinDate
        {
            get
            {
                return _reportMinDate;
            }
            internal set
            {
                if ( _reportMinDate != value )
                {
                    _reportMinDate = value;
                    FirePropertyChanged( "ReportMinDate" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        DateTime _reportMaxDate;

        /// <summary>
        /// Upper date bound copied from the view data. The same notification pattern applies.
        /// </summary>
        public DateTime ReportMaxDate
        {
            get
            {
                return _reportMaxDate;
            }
            internal set
            {
                if ( _reportMaxDate != value )
                {
                    _reportMaxDate = value;
                    FirePropertyChanged( "ReportMaxDate" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        string _stereoTypeHierarchy;

        /// <summary>
        /// Copied from the view data and also reachable through the indexer key
        /// "StereoTypeHierarchy".
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        string _invalidDateNowExceedsMaxDateError;

        /// <summary>
        /// Message text copied from the view data and exposed by property and by indexer. This
        /// class does not decide when to show it.
        /// </summary>
        public string InvalidDateNowExceedsMaxDateError
        {
            get
            {
                return _invalidDateNowExceedsMaxDateError;
            }
            internal set
            {
                if (_invalidDateNowExceedsMaxDateError != value)
                {
                    _invalidDateNowExceedsMaxDateError = value;
                    FirePropertyChanged("InvalidDateNowExceedsMaxDateError");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    }

    /// <summary>
    /// View model for one milestone activity, with its ports and extra rows as children.
    /// </summary>
    [ViewModel( typeof( RoadMapActivityViewData ) )]
    public class RoadMapActivityViewModel : ViewModel
    {
        /// <summary>
        /// Backing store for ActivityPorts. Its count decides HasDetails.
        /// </summary>
        readonly ViewModelCollection<RoadMapActivityPortViewModel> _activityPorts = new ViewModelCollection<RoadMapActivityPortViewModel>( );

        public RoadMapActivityViewModel( )
        {
            ActivityPorts = new ReadOnlyObservableCollection<RoadMapActivityPortViewModel>(
                                _activityPorts );
        }

        Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Reference comparison as on the road map: only a different dictionary instance raises
        /// AdditionalValues and "Item[]".
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                if ( _additionalValues != value )
                {
                    _additionalValues = value;
                    FirePropertyChanged( "AdditionalValues" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        /// <summary>
        /// Checks AdditionalValues first, then the exact fixed names below, and returns null for
        /// any other key. Entity ids come back as EntityId objects, and the project kind and status
        /// as enum values.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if ( _additionalValues != null && _additionalValues.ContainsKey( index ) )
                    return _additionalValues[index];

                if ( index == "StartDate" )
                    return StartDate;

                if ( index == "EndDate" )
                    return EndDate;

                if ( index == "ProjectName" )
                    return ProjectName;

                if ( index == "Name" )
                    return Name;

                if ( index == "StereoTypeName" )
                    return StereoTypeName;

                if ( index == "ProjectId" )
                    return ProjectId;

                if ( index == "StereoTypeId" )
                    return StereoTypeId;

                if ( index == "ParentOrganizationName" )
                    return ParentOrganizationName;

                if ( index == "ParentOrganizationId" )
                    return ParentOrganizationId;

                if ( index == "ProjectKind" )
                    return ProjectKind;

                if ( index == "ProjectStatus" )
                    return ProjectStatus;

                return null;
            }
        }

        readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>( );

        /// <summary>
        /// Each get returns a new wrapper over the same _additionalChildRows.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                return new ReadOnlyObservableCollection<ViewModel>( _additionalChildRows );
            }
        }

        /// <summary>
        /// Rows for a tree grid under this milestone: ports first, then the additional rows.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var rows = new List<ViewModel>( );
            rows.AddRange( _activityPorts.Cast<ViewModel>( ) );
            rows.AddRange( _additionalChildRows.Cast<ViewModel>( ) );
            return rows;
        }

        /// <summary>
        /// Adds the ports and then the additional rows after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren( )
        {
            var children = base.GetChildren( );
            children.AddRange( _activityPorts.Cast<ViewModel>( ) );
            children.AddRange( _additionalChildRows.Cast<ViewModel>( ) );
            return children;
        }

        /// <summary>
        /// Routes a child by property name. A non-port child under "ActivityPorts" throws
        /// InvalidCastException, and every child gets this as parent.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            switch ( propertyName )
            {
                case "ActivityPorts":
                    _activityPorts.Add( (RoadMapActivityPortViewModel)childViewModel );
                    break;

                case "AdditionalChildRows":
                    _additionalChildRows.Add( childViewModel );
                    break;

                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }

            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Copies the scalar fields through their setters, so changes are announced, then syncs
        /// ports and extra rows and replaces AdditionalValues.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
            var realViewData = (RoadMapActivityViewData)viewData;

            StartDate = realViewData.StartDate;
            EndDate = realViewData.EndDate;
            ProjectName = realViewData.ProjectName;
            Name = realViewData.Name;
            StereoTypeName = realViewData.StereoTypeName;
            ProjectId = realViewData.ProjectId;
            StereoTypeId = realViewData.StereoTypeId;
            ParentOrganizationName = realViewData.ParentOrganizationName;
            ParentOrganizationId = realViewData.ParentOrganizationId;
            ProjectKind = realViewData.ProjectKind;
            ProjectStatus = realViewData.ProjectStatus;
            _activityPorts.CopyFromViewDataCollection( this, realViewData.ActivityPorts );
            _additionalChildRows.CopyFromViewDataCollection( this, realViewData.AdditionalChildRows );
            AdditionalValues = realViewData.AdditionalValues;
            // This must follow the port copy: zero ports gives false, and any port gives true.
            HasDetails = ActivityPorts.Count > 0;
        }

        /// <summary>
        /// Yields in order the non-null ids of this entity, the project, the stereotype and the
        /// parent organization, so zero to four ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if ( EntityId != null )
            {
                yield return EntityId;
            }

            if (ProjectId != null )
            {
                yield return ProjectId;
            }

            if (StereoTypeId != null )
            {
                yield return StereoTypeId;
            }

            if (ParentOrganizationId != null)
            {
                yield return ParentOrganizationId;
            }
        }

        #region Generated value properties for class "RoadMapActivity"

        DateTime _startDate;

        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            internal set
            {
                if ( _startDate != value )
                {
                    _startDate = value;
                    FirePropertyChanged( "StartDate" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        DateTime _endDate;

        /// <summary>
        /// When the road map adjusts end dates on a client, a change here feeds back into its
        /// adjustment through the observed "EndDate" property.
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            internal set
            {
                if ( _endDate != value )
                {
                    _endDate = value;
                    FirePropertyChanged( "EndDate" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        bool _hasDetails;

        /// <summary>
        /// Derived only in CopyFromViewData from the port count; nothing else sets it.
        /// </summary>
        public bool HasDetails
        {
            get
            {
                return _hasDetails;
            }
            private set
            {
                if ( _hasDetails != value )
                {
                    _hasDetails = value;
                    FirePropertyChanged( "HasDetails" );
                }
            }
        }

        /// <summary>
        /// Public way to set EndDate, whose setter is internal. The road map uses it to move tied
        /// end dates. An equal date raises no notification.
        /// </summary>
        public void SetEndDate(DateTime endDate)
        {
            EndDate = endDate;
        }

        string _projectName;

        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            internal set
            {
                if ( _projectName != value )
                {
                    _projectName = value;
                    FirePropertyChanged( "ProjectName" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region Generated value properties for class "RoadMapActivity" extended from "EntityWithStereotype"

        string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if ( _name != value )
                {
                    _name = value;
                    FirePropertyChanged( "Name" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        string _stereoTypeName;

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if ( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged( "StereoTypeName" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        /// <summary>
        /// Read-only wrapper built once in the constructor over _activityPorts.
        /// </summary>
        public ReadOnlyObservableCollection<RoadMapActivityPortViewModel> ActivityPorts { get; private set; }

        #region Generated relation properties for class "RoadMapActivity" extended from "EntityWithStereotype"

        EntityId _projectId;

        /// <summary>
        /// The new id is always stored. "ProjectId" is raised when it goes from null to non-null or
        /// differs from the old id other than by version. "Item[]" is raised on every set, even an
        /// unchanged one.
        /// </summary>
        public EntityId ProjectId
        {
            get
            {
                return _projectId;
            }
            internal set
            {
                var lastValue = _projectId;
                _projectId = value;
                if ( ( lastValue == null && _projectId != null ) ||
                     ( lastValue != null && !lastValue.EqualsIgnoreVersion( _projectId ) ) )
                {
                    FirePropertyChanged( "ProjectId" );
                }
                FirePropertyChanged( "Item[]" );
            }
        }

        #endregion

        EntityId _stereoTypeId;

        /// <summary>
        /// Same pattern as ProjectId: a change in version only is stored silently apart from the
        /// "Item[]" notification.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                var lastValue = _stereoTypeId;
                _stereoTypeId = value;
                if ( ( lastValue == null && _stereoTypeId != null ) ||
                     ( lastValue != null && !lastValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
                {
                    FirePropertyChanged( "StereoTypeId" );
                }
                FirePropertyChanged( "Item[]" );
            }
        }

        #region Generated value properties for class "RoadMapActivity" extended from "EntityWithStereotype"

        string _parentOrganizationName;

        public string ParentOrganizationName
        {
            get
            {
                return _parentOrganizationName;
            }
            internal set
            {
                if ( _parentOrganizationName != value )
                {
                    _parentOrganizationName = value;
                    FirePropertyChanged( "ParentOrganizationName" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        EntityId _parentOrganizationId;

        /// <summary>
        /// Same pattern as ProjectId, applied to the parent organization id.
        /// </summary>
        public EntityId ParentOrganizationId
        {
            get
            {
                return _parentOrganizationId;
            }
            internal set
            {
                var lastValue = _parentOrganizationId;
                _parentOrganizationId = value;
                if ( ( lastValue == null && _parentOrganizationId != null ) ||
                     ( lastValue != null && !lastValue.EqualsIgnoreVersion( _parentOrganizationId ) ) )
                {
                    FirePropertyChanged( "ParentOrganizationId" );
                }
                FirePropertyChanged( "Item[]" );
            }
        }

        #endregion

        #region Generated value properties for class "RoadMapActivity" extended from "EntityWithStereotype"

        ProjectKind _projectKind;

        /// <summary>
        /// Enum copied from the view data. A change raises "ProjectKind" and "Item[]".
        /// </summary>
        public ProjectKind ProjectKind
        {
            get
            {
                return _projectKind;
            }
            internal set
            {
                if ( _projectKind != value )
                {
                    _projectKind = value;
                    FirePropertyChanged( "ProjectKind" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        ProjectStatusKind _projectStatus;

        /// <summary>
        /// Enum copied from the view data and exposed through the indexer key "ProjectStatus".
        /// </summary>
        public ProjectStatusKind ProjectStatus
        {
            get
            {
                return _projectStatus;
            }
            internal set
            {
                if ( _projectStatus != value )
                {
                    _projectStatus = value;
                    FirePropertyChanged( "ProjectStatus" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion
    }
}
