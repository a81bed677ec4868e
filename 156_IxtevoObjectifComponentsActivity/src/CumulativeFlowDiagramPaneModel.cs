/*
 * Turns cumulative flow diagram pane view data into bindable properties and a collection of data
 * point child models. CopyFromViewData copies the stored values and the data points, then works
 * out the display-only Header, UnitString and UnitStringLabel from localized strings, and puts in
 * a default Name when none is set. Setters raise PropertyChanged only when the value really
 * changes. The data point collection is exposed only as a read-only view, and it takes part in the
 * framework's child handling through GetChildren and AddChild.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(CumulativeFlowDiagramPaneData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class CumulativeFlowDiagramPaneModel : ViewModel
    {
        /// <summary>
        /// Backing list for DataPoints. It can be changed only through CreateItemInDataPoints,
        /// RemoveItemFromDataPoints, AddChild and CopyFromViewDataCollection.
        /// </summary>
        private readonly ViewModelCollection<CumulativeFlowDiagramPaneDataPointModel> _dataPoints = new ViewModelCollection<CumulativeFlowDiagramPaneDataPointModel>();

        /// <summary>
        /// Header does not come from view data; CopyFromViewData builds it from the activity,
        /// package or session context name.
        /// </summary>
        private string _header;
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                if (_header != value)
                {
                    _header = value;
                    FirePropertyChanged("Header");
                }
            }
        }

        /// <summary>
        /// UnitString and UnitStringLabel are also derived in CopyFromViewData, from
        /// DisplayRequirementCount.
        /// </summary>
        private string _unitString;
        public string UnitString
        {
            get
            {
                return _unitString;
            }
            set
            {
                if (_unitString != value)
                {
                    _unitString = value;
                    FirePropertyChanged("UnitString");
                }
            }
        }

        private string _unitStringLabel;
        public string UnitStringLabel
        {
            get
            {
                return _unitStringLabel;
            }
            set
            {
                if (_unitStringLabel != value)
                {
                    _unitStringLabel = value;
                    FirePropertyChanged("UnitStringLabel");
                }
            }
        }

        private bool _displayRequirementCount;
        public bool DisplayRequirementCount
        {
            get
            {
                return _displayRequirementCount;
            }
            internal set
            {
                if (_displayRequirementCount != value)
                {
                    _displayRequirementCount = value;
                    FirePropertyChanged("DisplayRequirementCount");
                }
            }
        }

        private string _contextActivityName;
        public string ContextActivityName
        {
            get
            {
                return _contextActivityName;
            }
            internal set
            {
                if (_contextActivityName != value)
                {
                    _contextActivityName = value;
                    FirePropertyChanged("ContextActivityName");
                }
            }
        }

        private string _contextPackageName;
        public string ContextPackageName
        {
            get
            {
                return _contextPackageName;
            }
            internal set
            {
                if (_contextPackageName != value)
                {
                    _contextPackageName = value;
                    FirePropertyChanged("ContextPackageName");
                }
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        private EntityId _contextActivityId;
        public EntityId ContextActivityId
        {
            get
            {
                return _contextActivityId;
            }
            internal set
            {
                var oldValue = _contextActivityId;
                _contextActivityId = value;
                // Null to null raises nothing, and null to an id raises a notification. From a
                // non-null id, a notification is raised only when EqualsIgnoreVersion reports a
                // difference, so the same entity with a newer version stays silent.
                if (oldValue == null && _contextActivityId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_contextActivityId))
                {
                    FirePropertyChanged("ContextActivityId");
                }
            }
        }

        private EntityId _contextPackageId;
        public EntityId ContextPackageId
        {
            get
            {
                return _contextPackageId;
            }
            internal set
            {
                var oldValue = _contextPackageId;
                _contextPackageId = value;
                // Same change rule as ContextActivityId: ids that differ only in version raise no
                // notification.
                if (oldValue == null && _contextPackageId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_contextPackageId))
                {
                    FirePropertyChanged("ContextPackageId");
                }
            }
        }

        /// <summary>
        /// Taken as is from the view data; it is not recomputed from DataPoints here.
        /// </summary>
        private double _maxValue;
        public double MaxValue
        {
            get
            {
                return _maxValue;
            }
            internal set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    FirePropertyChanged("MaxValue");
                }
            }
        }

        /// <summary>
        /// Assigned once in the constructor as a wrapper over _dataPoints, so bound views see every
        /// change made to the backing list.
        /// </summary>
        public ReadOnlyObservableCollection<CumulativeFlowDiagramPaneDataPointModel> DataPoints { get; private set; }

        /// <summary>
        /// With local initialization the item is built here and initialized with this pane's
        /// EntityId and this pane as parent. Otherwise ViewModelService creates it. In both cases
        /// it is added with this pane as owner and returned.
        /// </summary>
        public CumulativeFlowDiagramPaneDataPointModel CreateItemInDataPoints(bool localInitialization)
        {
            CumulativeFlowDiagramPaneDataPointModel newModel;
            if (localInitialization)
            {
                newModel = new CumulativeFlowDiagramPaneDataPointModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<CumulativeFlowDiagramPaneDataPointModel>(this, 0, null);
            }
            _dataPoints.Add(this, newModel);
            return newModel;
        }

        public void RemoveItemFromDataPoints(CumulativeFlowDiagramPaneDataPointModel item)
        {
            _dataPoints.Remove(item);
        }

        public CumulativeFlowDiagramPaneModel()
        {
            // Created before any view data is copied, so DataPoints is never null for bindings.
            DataPoints = new ReadOnlyObservableCollection<CumulativeFlowDiagramPaneDataPointModel>(_dataPoints);
        }

        /// <summary>
        /// Adds the data points to the base children, matching the "DataPoints" case that AddChild
        /// accepts.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_dataPoints.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Children for "DataPoints" go into the collection and any other property name goes to the
        /// base class. The parent link is set for every child, whichever branch ran.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "DataPoints":
                    _dataPoints.Add((CumulativeFlowDiagramPaneDataPointModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (CumulativeFlowDiagramPaneData)viewData;

            DisplayRequirementCount = typedViewData.DisplayRequirementCount;
            ContextActivityName = typedViewData.ContextActivityName;
            ContextPackageName = typedViewData.ContextPackageName;
            Name = typedViewData.Name;
            ContextActivityId = typedViewData.ContextActivityId;
            ContextPackageId = typedViewData.ContextPackageId;
            MaxValue = typedViewData.MaxValue;

            // The data points are synchronized before the derived texts are worked out, and those
            // texts do not depend on the points.
            _dataPoints.CopyFromViewDataCollection(this, typedViewData.DataPoints);

            // Header priority is activity name, then package name, then the session context name.
            // For example, with activity "A" and package "P" both set, the header uses "A". If the
            // session info is not an ObjectifSessionInfo, Header keeps its previous value.
            if (!string.IsNullOrEmpty(ContextActivityName))
            {
                Header = string.Format(LocalizationService.Localize("CumulativeFlowDiagramPane_Header"), ContextActivityName);
            }
            else if (!string.IsNullOrEmpty(ContextPackageName))
            {
                Header = string.Format(LocalizationService.Localize("CumulativeFlowDiagramPane_Header"), ContextPackageName);
            }
            else
            {
                var sessionInfo = ViewModelService.SessionInfo as ObjectifSessionInfo;
                if (sessionInfo != null)
                {
                    Header = string.Format(LocalizationService.Localize("CumulativeFlowDiagramPane_Header"), sessionInfo.ContextName);
                }
            }

            // True shows requirement counts; false shows the workload, in person days.
            if (DisplayRequirementCount)
            {
                UnitString = LocalizationService.Localize("CumulativeFlowDiagramPane_Requirements");
                UnitStringLabel = LocalizationService.Localize("CumulativeFlowDiagramPane_Label_ShowRequirementCount");
            }
            else
            {
                UnitString = LocalizationService.Localize("CumulativeFlowDiagramPane_PersonDays");
                UnitStringLabel = LocalizationService.Localize("CumulativeFlowDiagramPane_Label_ShowRequirementWorkload");
            }

            // This runs after Name has been copied, so a null or empty name from the view data is
            // replaced by the localized default title.
            if (string.IsNullOrEmpty(Name))
            {
                Name = LocalizationService.Localize("CumulativeFlowDiagramPane_Title");
            }
        }

        /// <summary>
        /// Yields this pane's own id and any context activity and package ids, skipping nulls, so
        /// updates to any of them refresh the pane.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextActivityId != null)
            {
                yield return ContextActivityId;
            }
            if (ContextPackageId != null)
            {
                yield return ContextPackageId;
            }
        }
    }
}
