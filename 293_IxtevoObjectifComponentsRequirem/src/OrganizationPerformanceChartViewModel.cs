/*
 * Presents a performance chart for display: name, data point interval, maximum Y axis value, a
 * stereotype hierarchy text, and a set of OrganizationPerformanceChartDataPointViewModel children.
 * The scalar properties have internal setters that notify only on change. The points live in a
 * private ViewModelCollection that is exposed as a read-only observable wrapper. Points enter
 * through CreateItemInChartDataPoints, through AddChild with the ChartDataPoints property name, or
 * through CopyFromViewData, which synchronises the collection from the view data. GetChildren
 * lists them among this model's children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// The view model for 'OrganizationPerformanceChart elements'.
	/// </summary>
	[ViewModel(typeof(OrganizationPerformanceChartViewData))]
	public class OrganizationPerformanceChartViewModel : ViewModel
	{
		#region Fields

		private string _name;
		private long _dataPointInterval;
		/// <summary>
		/// Writable backing list; all adds and removes go through this class, while outside code
		/// sees the points only through ChartDataPoints.
		/// </summary>
		private readonly ViewModelCollection<OrganizationPerformanceChartDataPointViewModel> _chartDataPoints = new ViewModelCollection<OrganizationPerformanceChartDataPointViewModel>();
		private long _maxYAxisValue;
		private string _stereoTypeHierarchy;

		#endregion //Fields

		#region Construction

		/// <summary>
		/// Creates a new instance of the OrganizationPerformanceChartViewModel class.
		/// </summary>
		public OrganizationPerformanceChartViewModel()
		{
			// ReadOnlyObservableCollection wraps the same list instead of copying it, so items
			// added to _chartDataPoints appear here and raise collection change events.
			ChartDataPoints = new ReadOnlyObservableCollection<OrganizationPerformanceChartDataPointViewModel>(_chartDataPoints);
		}

		#endregion //Construction

		#region Public properties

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

		public long DataPointInterval
		{
			get
			{
				return _dataPointInterval;
			}
			internal set
			{
				if (_dataPointInterval != value)
				{
					_dataPointInterval = value;
					FirePropertyChanged("DataPointInterval");
				}
			}
		}

		public long MaxYAxisValue
		{
			get
			{
				return _maxYAxisValue;
			}
			internal set
			{
				if (_maxYAxisValue != value)
				{
					_maxYAxisValue = value;
					FirePropertyChanged("MaxYAxisValue");
				}
			}
		}


		public ReadOnlyObservableCollection<OrganizationPerformanceChartDataPointViewModel> ChartDataPoints { get; private set; }
		public OrganizationPerformanceChartDataPointViewModel CreateItemInChartDataPoints(bool localInitialization)
		{
			OrganizationPerformanceChartDataPointViewModel result;
			// With localInitialization the point is built here and bound to this chart's EntityId
			// with this chart as parent; otherwise ViewModelService creates it. In both cases it
			// is appended through the two-argument Add before it is returned.
			if (localInitialization)
			{
				result = new OrganizationPerformanceChartDataPointViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<OrganizationPerformanceChartDataPointViewModel>(this, 0, null);
			}

			_chartDataPoints.Add(this, result);
			return result;
		}
		public void RemoveItemFromChartDataPoints(OrganizationPerformanceChartDataPointViewModel item)
		{
			_chartDataPoints.Remove(item);
		}



		#endregion //Public properties

		#region ViewModel

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// Appends every data point to the base list, so callers of GetChildren see the points
			// as children of this chart.
			children.AddRange(_chartDataPoints.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Only the ChartDataPoints property name is handled here, and other names go to the
			// base; the child's parent is set in both cases.
			if (propertyName == "ChartDataPoints")
			{
				_chartDataPoints.Add((OrganizationPerformanceChartDataPointViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (OrganizationPerformanceChartViewData)viewData;
			Name = data.Name;
			DataPointInterval = data.DataPointInterval;
			MaxYAxisValue = data.MaxYAxisValue;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			// The scalar properties are set first, and then the collection helper synchronises the
			// points from data.ChartDataPoints.
			_chartDataPoints.CopyFromViewDataCollection<OrganizationPerformanceChartDataPointViewData>(this, data.ChartDataPoints);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion ViewModel

		#region Public methods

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
				}
			}
		}
		#endregion //Public methods
	}
}
