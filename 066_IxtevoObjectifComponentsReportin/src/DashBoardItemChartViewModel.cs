/*
 * Holds the editable state of one dashboard chart item and moves it to and from its
 * DashBoardItemChartViewData. CopyFromViewData fills the properties, rebuilds the data-point
 * children and the calculation child, derives ChartUnit from the chart configuration XML, and
 * marks the item Failed when an error message arrives. CopyToViewData writes the state back and
 * writes ChartUnit into the configuration XML. Most setters rerun the full Validate pass before
 * raising change notifications. The item's status changes through the three action delegates and
 * through HandleErrors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
	[ViewModel(typeof(DashBoardItemChartViewData))]
	public class DashBoardItemChartViewModel : ValidatingViewModel, IDashboardItemStatus, IDashboardItemBundlable, IDashboardItem
	{
		/// <summary>
		/// Always returns true, so listing this item needs no access-right check.
		/// </summary>
		public override bool HasAccessRightsToBeListed()
		{
			return true;
		}

		/// <summary>
		/// Always true, so manual refresh is disabled for chart items.
		/// </summary>
		public override bool IsManualRefreshDisabled
		{
			get
			{
				return true;
			}
		}

		
		public string DashBoardItemTypeName
		{
			get { return _dashBoardItemTypeName; }
			set
			{
				// Only a changed value triggers validation and a notification, so assigning the
				// same string again is silent.
				if (_dashBoardItemTypeName != value)
				{
					var oldValue = _dashBoardItemTypeName;
					_dashBoardItemTypeName = value;
					Validate();
					FirePropertyChanged("DashBoardItemTypeName");
				}
			}
		}
        
		private string _dashBoardItemTypeName;
		
		public string ContextElementName
		{
			get { return _contextElementName; }
			// The setter is internal, so code outside the assembly can only read this name. Unlike
			// most setters, it skips Validate.
			internal set
			{
				if (_contextElementName != value)
				{
					_contextElementName = value;
					FirePropertyChanged("ContextElementName");
				}
			}
		}
        
		private string _contextElementName;
		
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
        
		private string _name;
		
		/// <summary>
		/// Unlike the plain setters, this one stores and validates on every assignment. It only
		/// notifies when the identity changes ignoring version. For example, replacing X v1 with X
		/// v2 keeps v2 but raises no event.
		/// </summary>
		public EntityId ContextElementId
		{
			get { return _contextElementId; }
			set
			{
				var oldValue = _contextElementId;
				_contextElementId = value;
				Validate();
				// A null-to-value change always notifies. Otherwise EqualsIgnoreVersion decides,
				// so a version bump alone stays silent.
				if ((oldValue == null && _contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)))
				{
					FirePropertyChanged("ContextElementId");
				}
			}
		}
        
		private EntityId _contextElementId;
		
		public double MaxValue
		{
			get { return _maxValue; }
			set
			{
				if (_maxValue != value)
				{
					var oldValue = _maxValue;
					_maxValue = value;
					Validate();
					FirePropertyChanged("MaxValue");
				}
			}
		}
        
		private double _maxValue;
		
		/// <summary>
		/// A read-only view over the private collection below. Bound consumers see additions and
		/// removals, but changes only go through the create and remove methods or AddChild.
		/// </summary>
		public ReadOnlyObservableCollection<DashBoardItemChartDataPointViewModel> DashBoardItemChartDataPoints { get; private set; }
		private readonly ViewModelCollection<DashBoardItemChartDataPointViewModel> _dashBoardItemChartDataPoints = new ViewModelCollection<DashBoardItemChartDataPointViewModel>();

		/// <summary>
		/// With localInitialization, the point is built here and given this item's EntityId and
		/// this as parent. Otherwise ViewModelService.InitViewModel creates it. Either way it joins
		/// the collection through the parent-aware Add.
		/// </summary>
		public DashBoardItemChartDataPointViewModel CreateItemInDashBoardItemChartDataPoints(bool localInitialization)
		{
			DashBoardItemChartDataPointViewModel item;
			if (localInitialization)
			{
				item = new DashBoardItemChartDataPointViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<DashBoardItemChartDataPointViewModel>(this, 0, null);
			}

			_dashBoardItemChartDataPoints.Add(this, item);
			return item;
		}
        
		public void RemoveItemFromDashBoardItemChartDataPoints(DashBoardItemChartDataPointViewModel item)
		{
			_dashBoardItemChartDataPoints.Remove(item);
		}
        
		/// <summary>
		/// The wrapper is created once over the same backing collection, so it stays valid for the
		/// object's lifetime.
		/// </summary>
		public DashBoardItemChartViewModel()
		{
			DashBoardItemChartDataPoints = new ReadOnlyObservableCollection<DashBoardItemChartDataPointViewModel>(_dashBoardItemChartDataPoints);
		}
        
		/// <summary>
		/// Runs all 21 per-property checks on every call, and most setters call it. Each check
		/// passes a null error, so each call clears that property's validation error.
		/// </summary>
		protected override void Validate()
		{
			ValidateDashBoardItemTypeName();
			ValidateContextElementName();
			ValidateName();
			ValidateContextElementId();
			ValidateMaxValue();
			ValidateDashBoardItemChartDataPoints();
			ValidateAddtionalChartData();
			ValidateUnit();
			ValidateShowChartLabels();
			ValidatePosition();
			ValidateProjectName();
			ValidateChartConfiguration();
			ValidateChartUnit();
			ValidateErrorMessage();
			ValidateIsCalculating();
			ValidateItemStatus();
			ValidateCalculation();
			ValidateDevianceBundleElementId();
			ValidateGroupId();
			ValidateDashBoardItemDetailedType();
			ValidateYAxisValueUnit();
		}

		/// <summary>
		/// The error stays null, so the call clears any error recorded for the property. The other
		/// Validate methods follow the same shape.
		/// </summary>
		private void ValidateDashBoardItemTypeName()
		{
			string error = null;
			
			
			SetValidationError("DashBoardItemTypeName", error);
		}
		
		private void ValidateContextElementName()
		{
			string error = null;
			
			
			SetValidationError("ContextElementName", error);
		}
		
		private void ValidateName()
		{
			string error = null;
			
			
			SetValidationError("Name", error);
		}
		
		private void ValidateContextElementId()
		{
			string error = null;
			
			
			SetValidationError("ContextElementId", error);
		}
		
		private void ValidateMaxValue()
		{
			string error = null;
			
			
			SetValidationError("MaxValue", error);
		}
		
		private void ValidateDashBoardItemChartDataPoints()
		{
			string error = null;
			
			
			SetValidationError("DashBoardItemChartDataPoints", error);
		}
		
		/// <summary>
		/// Extends the base child list with every data point and then the calculation field, so
		/// framework-wide walks also reach these nested view models.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			
			children.AddRange(_dashBoardItemChartDataPoints.Cast<ViewModel>());
			children.Add(_calculation);
			
			return children;
		}

		/// <summary>
		/// Any child added through this public entry point is treated as a chart data point.
		/// </summary>
		public void Add(ViewModel childViewModel)
		{
			AddChild(childViewModel, "DashBoardItemChartDataPoints");
		}

		/// <summary>
		/// Routes the child by property name: data points go into the collection, Calculation
		/// replaces the field, and other names fall to the base. After any branch, the child's
		/// parent is set to this item.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "DashBoardItemChartDataPoints")
			{
				_dashBoardItemChartDataPoints.Add((DashBoardItemChartDataPointViewModel)childViewModel);
			}
			else if (propertyName == "Calculation")
			{
				_calculation = (DashBoardCalculationViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// Properties are assigned through their setters, so each one validates and notifies. The
		/// order matters later: ChartUnit parses the ChartConfiguration assigned above, and
		/// HandleErrors needs Name and ErrorMessage.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataTyped = (DashBoardItemChartViewData)viewData;
			
			
			DashBoardItemTypeName = viewDataTyped.DashBoardItemTypeName;
			ContextElementName = viewDataTyped.ContextElementName;
			Name = viewDataTyped.Name;
			ContextElementId = viewDataTyped.ContextElementId;
			MaxValue = viewDataTyped.MaxValue;
			AddtionalChartData = viewDataTyped.AddtionalChartData;
			Unit = viewDataTyped.Unit;
			ShowChartLabels = viewDataTyped.ShowChartLabels;
			Position = viewDataTyped.Position;
			ProjectName = viewDataTyped.ProjectName;
			ChartConfiguration = viewDataTyped.ChartConfiguration;
			ErrorMessage = viewDataTyped.ErrorMessage;
			DevianceBundleElementId = viewDataTyped.DevianceBundleElementId;
			GroupId = viewDataTyped.GroupId;
			DashBoardItemDetailedType = viewDataTyped.DashBoardItemDetailedType;
			YAxisValueUnit = viewDataTyped.YAxisValueUnit;
			
			
			
			// Rebuilds the data-point children from the view data collection. One notification for
			// the collection property follows after the calculation is set.
			_dashBoardItemChartDataPoints.CopyFromViewDataCollection(this, viewDataTyped.DashBoardItemChartDataPoints);
			
			
			// A null calculation in the view data clears the child. Otherwise the factory returns
			// the existing or a new view model for it.
			Calculation = viewDataTyped.Calculation != null
				? ViewModelFactory.GetOrCreate<DashBoardCalculationViewModel>(this, viewDataTyped.Calculation)
				: null;
			FirePropertyChanged("DashBoardItemChartDataPoints");
			
			// Workload is the default. Only a configuration whose ChartUnit is exactly "Count"
			// switches to Count. The comparison is ordinal and case-sensitive, so "count" leaves
			// Workload.
			ChartUnit = WorkloadOrCountContextKind.Workload;
			if (!string.IsNullOrEmpty(this.ChartConfiguration))
			{
				var chartConfiguration = ReportingViewDatas.Configuration.ChartConfiguration.FromXml(this.ChartConfiguration);

				if (!string.IsNullOrEmpty(chartConfiguration.ChartUnit))
				{
					if (string.Equals(chartConfiguration.ChartUnit, "Count"))
					{
						ChartUnit = WorkloadOrCountContextKind.Count;
					}
				}
			}

			// Runs after ErrorMessage is set. A non-empty message forces the Failed status. An
			// empty one leaves the current status untouched.
			HandleErrors();
			DevianceBundleElementId = viewDataTyped.DevianceBundleElementId;
			// Refreshes the derived label, because YAxisValueUnit may have changed during the
			// copy.
			FirePropertyChanged("LocalizedYAxisValueUnit");
		}

		/// <summary>
		/// Marks the item Failed and hands the item name and message to DashboardErrorService. It
		/// only acts when ErrorMessage is non-empty.
		/// </summary>
		private void HandleErrors()
		{
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				ItemStatus = DashBoardItemStatus.Failed;
				DashboardErrorService.WriteChartErrorMessage(Name,ErrorMessage);
			}
		}

		/// <summary>
		/// Copies only the editable and identifying values back into the view data. It then
		/// rewrites ChartConfiguration so the XML always carries the current ChartUnit.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataTyped = (DashBoardItemChartViewData)viewData;
			
			
			viewDataTyped.DashBoardItemTypeName = DashBoardItemTypeName;
			viewDataTyped.Name = Name;
			viewDataTyped.ContextElementId = ContextElementId;
			viewDataTyped.ShowChartLabels = ShowChartLabels;
			viewDataTyped.Position = Position;
			viewDataTyped.ProjectName = ProjectName;
			viewDataTyped.ChartConfiguration = ChartConfiguration;
			viewDataTyped.GroupId = GroupId;
			
			viewDataTyped.DashBoardItemChartDataPoints = _dashBoardItemChartDataPoints.GetViewDataCollection<DashBoardItemChartDataPointViewData>();
			viewDataTyped.Calculation = Calculation != null
				? Calculation.GetViewData<DashBoardCalculationViewData>()
				: null;

			// A fresh configuration is used when the item has no XML. In that case the written XML
			// holds only the unit, for example an empty string with Count becomes XML whose
			// ChartUnit is "Count".
			var configuration = new ChartConfiguration();

			if (!string.IsNullOrEmpty(viewDataTyped.ChartConfiguration))
			{
				configuration = ReportingViewDatas.Configuration.ChartConfiguration.FromXml(ChartConfiguration);
			}

			// Maps the enum back to the same strings CopyFromViewData reads, so Count round-trips
			// as "Count" and Workload as "Workload".
			switch (ChartUnit)
			{
				case WorkloadOrCountContextKind.Workload:
					configuration.ChartUnit = "Workload";
					break;
				case WorkloadOrCountContextKind.Count:
					configuration.ChartUnit = "Count";
					break;
			}
			
			viewDataTyped.ChartConfiguration = configuration.ToXml();
			viewDataTyped.MaxValue = MaxValue;
			viewDataTyped.AddtionalChartData = AddtionalChartData;
			viewDataTyped.ContextElementName = ContextElementName;
			viewDataTyped.DevianceBundleElementId = DevianceBundleElementId;
			viewDataTyped.DashBoardItemDetailedType = DashBoardItemDetailedType;
			viewDataTyped.Unit = this.Unit;
			viewDataTyped.YAxisValueUnit = this.YAxisValueUnit;
		}

		/// <summary>
		/// Yields between zero and three ids: this entity, the context element and the deviance
		/// bundle element. Null ones are skipped, so only set references are observed.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (ContextElementId != null)
			{
				yield return ContextElementId;
			}

			if (DevianceBundleElementId != null)
			{
				yield return DevianceBundleElementId;
			}
		}
		
		public Dictionary<string, object> AddtionalChartData
		{
			get { return _addtionalChartData; }
			set
			{
				// The comparison is by reference, so changing entries inside the same dictionary
				// does not notify or revalidate.
				if (_addtionalChartData != value)
				{
					var oldValue = _addtionalChartData;
					_addtionalChartData = value;
					Validate();
					FirePropertyChanged("AddtionalChartData");
				}
			}
		}
        
		private Dictionary<string, object> _addtionalChartData;
		
		void ValidateAddtionalChartData()
		{
			string error = null;
			
			
			SetValidationError("AddtionalChartData", error);
		}
		
		public EntityComponent.EntityEnums.TimeUnit Unit
		{
			get { return _unit; }
			set
			{
				if (_unit != value)
				{
					var oldValue = _unit;
					_unit = value;
					Validate();
					FirePropertyChanged("Unit");
				}
			}
		}
        
		private EntityComponent.EntityEnums.TimeUnit _unit;
		
		void ValidateUnit()
		{
			string error = null;
			
			
			SetValidationError("Unit", error);
		}
		
		public bool ShowChartLabels
		{
			get { return _showChartLabels; }
			set
			{
				if (_showChartLabels != value)
				{
					var oldValue = _showChartLabels;
					_showChartLabels = value;
					Validate();
					FirePropertyChanged("ShowChartLabels");
				}
			}
		}
        
		private bool _showChartLabels;
		
		void ValidateShowChartLabels()
		{
			string error = null;
			
			
			SetValidationError("ShowChartLabels", error);
		}
		
		public long Position
		{
			get { return _position; }
			set
			{
				if (_position != value)
				{
					var oldValue = _position;
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}
        
		private long _position;
		
		void ValidatePosition()
		{
			string error = null;
			
			
			SetValidationError("Position", error);
		}
		
		public string ProjectName
		{
			get { return _projectName; }
			set
			{
				if (_projectName != value)
				{
					var oldValue = _projectName;
					_projectName = value;
					Validate();
					FirePropertyChanged("ProjectName");
				}
			}
		}
        
		private string _projectName;
		
		void ValidateProjectName()
		{
			string error = null;
			
			
			SetValidationError("ProjectName", error);
		}
		
		public string ChartConfiguration
		{
			get { return _chartConfiguration; }
			set
			{
				if (_chartConfiguration != value)
				{
					var oldValue = _chartConfiguration;
					_chartConfiguration = value;
					Validate();
					FirePropertyChanged("ChartConfiguration");
				}
			}
		}
        
		public WorkloadOrCountContextKind ChartUnit
		{
			get { return _chartUnit; }
			set
			{
				if (_chartUnit != value)
				{
					var oldValue = _chartUnit;
					_chartUnit = value;
					Validate();
					FirePropertyChanged("ChartConfiguration");
				}
			}
		}

		private string _chartConfiguration;
		private WorkloadOrCountContextKind _chartUnit;
		
		
		void ValidateChartConfiguration()
		{
			string error = null;
			
			
			SetValidationError("ChartConfiguration", error);
		}
		
		void ValidateChartUnit()
		{
			string error = null;
			
			
			SetValidationError("ChartUnit", error);
		}
		
		public string ErrorMessage
		{
			get { return _errorMessage; }
			set
			{
				if (_errorMessage != value)
				{
					var oldValue = _errorMessage;
					_errorMessage = value;
					Validate();
					FirePropertyChanged("ErrorMessage");
				}
			}
		}
        
		private string _errorMessage;
		
		void ValidateErrorMessage()
		{
			string error = null;
			
			
			SetValidationError("ErrorMessage", error);
		}
		
		/// <summary>
		/// Only raises a notification. Unlike ItemStatus, it does not revalidate.
		/// </summary>
		public bool IsCalculating
		{
			get
			{
				return _isCalculating;
			}
			set
			{
				if (_isCalculating != value)
				{
					_isCalculating = value;
					FirePropertyChanged("IsCalculating");
				}
			}
		}
		
		private bool _isCalculating;
		
		/// <summary>
		/// Each access returns a new delegate that acts on the item passed in, not necessarily this
		/// one. It marks the item desynchronized and stores a message key as the error text.
		/// </summary>
		public Action<IDashboardItemStatus> AfterSaveAndNewAction
		{
			get
			{
				return delegate(IDashboardItemStatus item)
				{
					item.ItemStatus = DashBoardItemStatus.Desynchronized;
					item.ErrorMessage = "DashBoard_Item_Exception_Desynchronized";
				};
			}
		}

		/// <summary>
		/// Puts the given item into Loading before a calculation runs.
		/// </summary>
		public Action<IDashboardItemStatus> BeforeCalculationAction
		{
			get
			{
				return delegate(IDashboardItemStatus item)
				{
					item.ItemStatus = DashBoardItemStatus.Loading;
				};
			}
		}

		/// <summary>
		/// A non-empty error makes the item Failed. Otherwise any non-Failed status becomes Loaded.
		/// For example, Loading with no error becomes Loaded, while an item already Failed with an
		/// empty error stays Failed.
		/// </summary>
		public Action<IDashboardItemStatus> AfterCalculationAction
		{
			get
			{
				return delegate(IDashboardItemStatus item)
				{
				    if (!string.IsNullOrEmpty(item.ErrorMessage))
				    {
				        item.ItemStatus = DashBoardItemStatus.Failed;

				    }

				    if (item.ItemStatus != DashBoardItemStatus.Failed)
				    {
				        item.ItemStatus = DashBoardItemStatus.Loaded;
				    }
				};
			}
		}
		
		public DashBoardItemStatus ItemStatus { get { return _itemStatus; } 
			set {
				if(_itemStatus != value)
				{
				_itemStatus = value;
					Validate();
						FirePropertyChanged("ItemStatus");
				}
			}
		}
		
		private DashBoardItemStatus _itemStatus;
		
		void ValidateCalculation()
		{
			string error = null;
			
			
			SetValidationError("Calculation", error);
		}
		
		void ValidateIsCalculating()
		{
			string error = null;
			
			
			SetValidationError("IsCalculating", error);
		}
		
		void ValidateItemStatus()
		{
			string error = null;
			
			
			SetValidationError("ItemStatus", error);
		}
		
		/// <summary>
		/// Assigning a non-null calculation also makes this item its parent, matching what AddChild
		/// does for the Calculation property.
		/// </summary>
		public DashBoardCalculationViewModel Calculation
		{
			get { return _calculation; }
			set
			{
				if (_calculation != value)
				{
					_calculation = value;
					if (_calculation != null) _calculation.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("Calculation");
				}
			}
		}
        
		private DashBoardCalculationViewModel _calculation;
		
		/// <summary>
		/// Follows the same rule as ContextElementId: it always stores and validates, and only
		/// notifies when the id differs ignoring version.
		/// </summary>
		public EntityId DevianceBundleElementId
		{
			get { return _devianceBundleElementId; }
			set
			{
				var oldValue = _devianceBundleElementId;
				_devianceBundleElementId = value;
				Validate();
				if ((oldValue == null && _devianceBundleElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_devianceBundleElementId)))
				{
					FirePropertyChanged("DevianceBundleElementId");
				}
			}
		}
        
		private EntityId _devianceBundleElementId;
		
		void ValidateDevianceBundleElementId()
		{
			string error = null;
			
			
			SetValidationError("DevianceBundleElementId", error);
		}
		
		public string GroupId
		{
			get { return _groupId; }
			set
			{
				if (_groupId != value)
				{
					var oldValue = _groupId;
					_groupId = value;
					Validate();
					FirePropertyChanged("GroupId");
				}
			}
		}
        
		private string _groupId;
		
		void ValidateGroupId()
		{
			string error = null;
			
			
			SetValidationError("GroupId", error);
		}
		
		public DashBoardItemDetailedType DashBoardItemDetailedType
		{
			get { return _dashBoardItemDetailedType; }
			set
			{
				if (_dashBoardItemDetailedType != value)
				{
					var oldValue = _dashBoardItemDetailedType;
					_dashBoardItemDetailedType = value;
					Validate();
					FirePropertyChanged("DashBoardItemDetailedType");
				}
			}
		}
        
		private DashBoardItemDetailedType _dashBoardItemDetailedType;
		
		void ValidateDashBoardItemDetailedType()
		{
			string error = null;
			
			
			SetValidationError("DashBoardItemDetailedType", error);
		}
		
		public string YAxisValueUnit
		{
			get { return _yAxisValueUnit; }
			set
			{
				// The localized label notification fires first, so views bound to the derived text
				// refresh whenever the raw unit changes.
				if (_yAxisValueUnit != value)
				{
					var oldValue = _yAxisValueUnit;
					_yAxisValueUnit = value;
					FirePropertyChanged("LocalizedYAxisValueUnit");
					Validate();
					FirePropertyChanged("YAxisValueUnit");
				}
			}
		}
        
		/// <summary>
		/// Only values prefixed with "_LOCALIZE_" go through LocalizationManager. Null and all
		/// other strings are returned unchanged.
		/// </summary>
		public string LocalizedYAxisValueUnit
		{
			get
			{
				if (YAxisValueUnit != null && YAxisValueUnit.StartsWith("_LOCALIZE_"))
				{
					return LocalizationManager.Instance.LocalizeString(YAxisValueUnit, true, false, false);
				}
				return YAxisValueUnit;
			}
		}

		private string _yAxisValueUnit;

		void ValidateYAxisValueUnit()
		{
			string error = null;


			SetValidationError("YAxisValueUnit", error);
		}
	}
}
