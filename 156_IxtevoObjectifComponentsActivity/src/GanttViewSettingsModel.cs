/*
 * Holds the saved settings of one Gantt view as bindable properties and copies them to and from a
 * GanttViewSettingsData. Each tracked setter ignores assignments of an equal value; otherwise it
 * stores the value, reruns the whole Validate pass and then raises its change event. The due-date
 * filter exists twice: once as the FilterDueDateConfig string and once as the FilterDueDate child
 * model. InitFilterDueDateConfig parses the string into the child on construction and on load.
 * CopyToViewData turns the child back into a formatted string when saving.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// CopyFromViewData and CopyToViewData both cast their argument to GanttViewSettingsData, the
	/// type named in this attribute.
	/// </summary>
	[ViewModel(typeof(GanttViewSettingsData))]
	public class GanttViewSettingsModel : ValidatingViewModel
	{
		public GanttViewSettingsModel() : base()
		{
			// Runs with null, so the filter child exists from the start with its fallback values:
			// CurrentDate, a shift of 14 Day units, and Date set to the current local time.
			InitFilterDueDateConfig(null);
		}

		#region ViewUuid

		string _viewUuid;
		public string ViewUuid
		{
			get { return _viewUuid; }
			set
			{
				// An equal value returns early, so re-assigning the same uuid neither revalidates
				// nor notifies; string != compares by content.
				if (_viewUuid != value)
				{
					var oldValue = _viewUuid;
					_viewUuid = value;
					// Validate reruns every validator in the class, not just this property's,
					// before the change event is raised.
					Validate();
					FirePropertyChanged(nameof(ViewUuid));
				}
			}
		}

		#endregion

		#region MinorScaleType

		long _minorScaleType;
		public long MinorScaleType
		{
			get { return _minorScaleType; }
			set
			{
				if (_minorScaleType != value)
				{
					var oldValue = _minorScaleType;
					_minorScaleType = value;
					Validate();
					FirePropertyChanged(nameof(MinorScaleType));
				}
			}
		}

		#endregion

		#region FilterDueDate

		/// <summary>
		/// Child filter model whose inner changes are re-raised as a change of FilterDueDate.
		/// </summary>
		private FilterDateTimeViewModel _filterDueDate;
		public FilterDateTimeViewModel FilterDueDate
		{
			get { return _filterDueDate; }
			set
			{
				// The old instance is unsubscribed before the new one is subscribed, so a replaced
				// filter stops forwarding; there is no equality check, so even the same instance
				// re-raises FilterDueDate.
				if (_filterDueDate != null)
				{
					_filterDueDate.PropertyChanged -= FilterDueDate_PropertyChanged;
				}
				_filterDueDate = value;
				if (_filterDueDate != null)
				{
					_filterDueDate.PropertyChanged += FilterDueDate_PropertyChanged;
				}
				FirePropertyChanged(nameof(FilterDueDate));
			}
		}

		/// <summary>
		/// Every inner property change is re-raised under the single name FilterDueDate, so
		/// bindings on the whole filter refresh; the inner property name is dropped.
		/// </summary>
		private void FilterDueDate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			FirePropertyChanged(nameof(FilterDueDate));
		}

		#endregion

		#region VisibleTimeRangeStart

		DateTime? _visibleTimeRangeStart;
		public DateTime? VisibleTimeRangeStart
		{
			get { return _visibleTimeRangeStart; }
			set
			{
				if (_visibleTimeRangeStart != value)
				{
					var oldValue = _visibleTimeRangeStart;
					_visibleTimeRangeStart = value;
					Validate();
					FirePropertyChanged(nameof(VisibleTimeRangeStart));
				}
			}
		}

		#endregion

		#region SelectedTimeRangeStart

		DateTime? _selectedTimeRangeStart;
		public DateTime? SelectedTimeRangeStart
		{
			get { return _selectedTimeRangeStart; }
			set
			{
				if (_selectedTimeRangeStart != value)
				{
					var oldValue = _selectedTimeRangeStart;
					_selectedTimeRangeStart = value;
					Validate();
					FirePropertyChanged(nameof(SelectedTimeRangeStart));
				}
			}
		}

		#endregion

		#region SelectedTimeRangeEnd

		DateTime? _selectedTimeRangeEnd;
		public DateTime? SelectedTimeRangeEnd
		{
			get { return _selectedTimeRangeEnd; }
			set
			{
				if (_selectedTimeRangeEnd != value)
				{
					var oldValue = _selectedTimeRangeEnd;
					_selectedTimeRangeEnd = value;
					Validate();
					FirePropertyChanged(nameof(SelectedTimeRangeEnd));
				}
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Called from every tracked setter; each step records a null error for its own property,
		/// so a pass leaves no property with an error set.
		/// </summary>
		protected override void Validate()
		{
			ValidateViewUuid();
			ValidateMinorScaleType();
			ValidateVisibleTimeRangeStart();
			ValidateSelectedTimeRangeStart();
			ValidateSelectedTimeRangeEnd();
			ValidateHourWidth();
			ValidateIsFloatingLabelsEnabled();
			ValidateExpandedActivitiesSettings();
			ValidateIsExpandedSettingsApplied();
			ValidateIsGanttAreaHidden();
			ValidateFilterDueDateConfig();
			ValidateFilterDueDate();
			ValidateIsInputOutputVisible();
		}

		private void ValidateViewUuid()
		{
			const string propertyName = nameof(ViewUuid);
			string error = null;
			SetValidationError(propertyName, error);
		}

		private void ValidateMinorScaleType()
		{
			const string propertyName = nameof(MinorScaleType);
			string error = null;
			SetValidationError(propertyName, error);
		}

		private void ValidateVisibleTimeRangeStart()
		{
			const string propertyName = nameof(VisibleTimeRangeStart);
			string error = null;
			SetValidationError(propertyName, error);
		}

		private void ValidateSelectedTimeRangeStart()
		{
			const string propertyName = nameof(SelectedTimeRangeStart);
			string error = null;
			SetValidationError(propertyName, error);
		}

		private void ValidateSelectedTimeRangeEnd()
		{
			const string propertyName = nameof(SelectedTimeRangeEnd);
			string error = null;
			SetValidationError(propertyName, error);
		}

		#endregion

		/// <summary>
		/// The cast throws InvalidCastException for any other ViewData type. Values go through the
		/// setters, so only differing values revalidate and notify. InitFilterDueDateConfig must
		/// run last because it reads the FilterDueDateConfig just assigned. The filter child
		/// already exists from the constructor, so it is reused and only its fields are
		/// overwritten. IsExpandedSettingsApplied is not read from the data.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var GanttViewSettingsData = (GanttViewSettingsData)viewData;
			ViewUuid = GanttViewSettingsData.ViewUuid;
			MinorScaleType = GanttViewSettingsData.MinorScaleType;
			VisibleTimeRangeStart = GanttViewSettingsData.VisibleTimeRangeStart;
			SelectedTimeRangeStart = GanttViewSettingsData.SelectedTimeRangeStart;
			SelectedTimeRangeEnd = GanttViewSettingsData.SelectedTimeRangeEnd;
			HourWidth = GanttViewSettingsData.HourWidth;
			IsFloatingLabelsEnabled = GanttViewSettingsData.IsFloatingLabelsEnabled;
			ExpandedActivitiesSettings = GanttViewSettingsData.ExpandedActivitiesSettings;
			IsGanttAreaHidden = GanttViewSettingsData.IsGanttAreaHidden;
			FilterDueDateConfig = GanttViewSettingsData.FilterDueDateConfig;
			IsInputOutputVisible = GanttViewSettingsData.IsInputOutputVisible;
			InitFilterDueDateConfig(FilterDueDateConfig);
		}

		/// <summary>
		/// FilterDueDateConfig is first copied as stored, then replaced below by a string rebuilt
		/// from the live FilterDueDate, so edits made in the filter child take precedence over the
		/// old string.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var GanttViewSettingsData = (GanttViewSettingsData)viewData;
			GanttViewSettingsData.ViewUuid = ViewUuid;
			GanttViewSettingsData.MinorScaleType = MinorScaleType;
			GanttViewSettingsData.VisibleTimeRangeStart = VisibleTimeRangeStart;
			GanttViewSettingsData.SelectedTimeRangeStart = SelectedTimeRangeStart;
			GanttViewSettingsData.SelectedTimeRangeEnd = SelectedTimeRangeEnd;
			GanttViewSettingsData.HourWidth = HourWidth;
			GanttViewSettingsData.IsFloatingLabelsEnabled = IsFloatingLabelsEnabled;
			GanttViewSettingsData.ExpandedActivitiesSettings = ExpandedActivitiesSettings;
			GanttViewSettingsData.IsGanttAreaHidden = IsGanttAreaHidden;
			GanttViewSettingsData.FilterDueDateConfig = FilterDueDateConfig;
			GanttViewSettingsData.IsInputOutputVisible = IsInputOutputVisible;
			// Skipped only when FilterDueDate has been set to null; in that case the raw
			// FilterDueDateConfig copied above is what gets saved.
			if (FilterDueDate != null)
				GanttViewSettingsData.FilterDueDateConfig = DateTimeExtensions.GetFormattedDate(FilterDueDate.FilterDateRestrictionKind, FilterDueDate.Date, FilterDueDate.DateShift, FilterDueDate.DateShiftKind);
		}

		/// <summary>
		/// Yields this model's own EntityId when it is set; otherwise the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#region HourWidth

		double _hourWidth;
		public double HourWidth
		{
			get { return _hourWidth; }
			set
			{
				if (_hourWidth != value)
				{
					var oldValue = _hourWidth;
					_hourWidth = value;
					Validate();
					FirePropertyChanged(nameof(HourWidth));
				}
			}
		}

		private void ValidateHourWidth()
		{
			const string propertyName = nameof(HourWidth);
			string error = null;
			SetValidationError(propertyName, error);
		}

		#endregion

		#region IsFloatingLabelsEnabled

		bool _isFloatingLabelsEnabled;
		public bool IsFloatingLabelsEnabled
		{
			get { return _isFloatingLabelsEnabled; }
			set
			{
				if (_isFloatingLabelsEnabled != value)
				{
					var oldValue = _isFloatingLabelsEnabled;
					_isFloatingLabelsEnabled = value;
					Validate();
					FirePropertyChanged(nameof(IsFloatingLabelsEnabled));
				}
			}
		}

		private void ValidateIsFloatingLabelsEnabled()
		{
			const string propertyName = nameof(IsFloatingLabelsEnabled);
			string error = null;
			SetValidationError(propertyName, error);
		}

		#endregion

		#region ExpandedActivitiesSettings

		string _expandedActivitiesSettings;
		public string ExpandedActivitiesSettings
		{
			get { return _expandedActivitiesSettings; }
			set
			{
				if (_expandedActivitiesSettings != value)
				{
					var oldValue = _expandedActivitiesSettings;
					_expandedActivitiesSettings = value;
					Validate();
					FirePropertyChanged(nameof(ExpandedActivitiesSettings));
				}
			}
		}

		private void ValidateExpandedActivitiesSettings()
		{
			const string propertyName = nameof(ExpandedActivitiesSettings);
			string error = null;
			SetValidationError(propertyName, error);
		}

		#endregion

		#region IsExpandedSettingsApplied

		/// <summary>
		/// Plain auto-property: setting it raises no change event and does not revalidate, and
		/// neither copy method transfers it, so it lives only in this model instance.
		/// </summary>
		public bool IsExpandedSettingsApplied { get; set; }

		private void ValidateIsExpandedSettingsApplied()
		{
			const string propertyName = nameof(IsExpandedSettingsApplied);
			string error = null;
			SetValidationError(propertyName, error);
		}
		#endregion

		#region IsGanttAreaHidden

		bool _isGanttAreaHidden;
		public bool IsGanttAreaHidden
		{
			get { return _isGanttAreaHidden; }
			set
			{
				if (_isGanttAreaHidden != value)
				{
					var oldValue = _isGanttAreaHidden;
					_isGanttAreaHidden = value;
					Validate();
					FirePropertyChanged(nameof(IsGanttAreaHidden));
				}
			}
		}

		private void ValidateIsGanttAreaHidden()
		{
			const string propertyName = nameof(IsGanttAreaHidden);
			string error = null;
			SetValidationError(propertyName, error);
		}

		#endregion

		#region FilterDueDateConfig

		string _filterDueDateConfig;
		public string FilterDueDateConfig
		{
			get { return _filterDueDateConfig; }
			set
			{
				if (_filterDueDateConfig != value)
				{
					var oldValue = _filterDueDateConfig;
					_filterDueDateConfig = value;
					Validate();
					FirePropertyChanged(nameof(FilterDueDateConfig));
				}
			}
		}

		private void ValidateFilterDueDateConfig()
		{
			const string propertyName = nameof(FilterDueDateConfig);
			string error = null;
			SetValidationError(propertyName, error);
		}

		/// <summary>
		/// Creates the filter child if absent, then fills it from the config string. If the string
		/// is blank or cannot be parsed, the fallbacks are CurrentDate, Day and 14, and Date is
		/// left as it was. Example: a string parsing to CurrentDate with shift 0 ends with Date =
		/// now, kind Day and shift 14. A string parsing to NoDate with shift 0 ends with kind Day
		/// and shift still 0.
		/// </summary>
		private void InitFilterDueDateConfig(string filterDueDateConfig)
		{
			if (FilterDueDate == null)
				FilterDueDate = new FilterDateTimeViewModel
				{
					GroupName = "FilterDueDateGroup"
				};

			if (!string.IsNullOrWhiteSpace(filterDueDateConfig) && DateTimeExtensions.TryGetDateTimeObject(filterDueDateConfig, false, false, out var dateTimeObject))
			{
				FilterDueDate.FilterDateRestrictionKind = dateTimeObject.FilterDateRestrictionKind;
				FilterDueDate.Date = dateTimeObject.DateTime;
				FilterDueDate.DateShift = dateTimeObject.Shift;
				FilterDueDate.DateShiftKind = dateTimeObject.ShiftKind;
			}
			else
			{
				FilterDueDate.FilterDateRestrictionKind = FilterDateRestrictionKind.CurrentDate;
				FilterDueDate.DateShiftKind = DateTimeShiftKind.Day;
				FilterDueDate.DateShift = 14;
			}

			// Only the Date restriction keeps a parsed date; every other kind overwrites it with
			// the local current time.
			if (FilterDueDate.FilterDateRestrictionKind != FilterDateRestrictionKind.Date)
			{
				FilterDueDate.Date = DateTime.Now;
			}

			// A zero shift is normalised to Day units and raised to 14, except under NoDate, where
			// it stays 0.
			if (FilterDueDate.DateShift == 0)
			{
				FilterDueDate.DateShiftKind = DateTimeShiftKind.Day;
				if (FilterDueDate.FilterDateRestrictionKind != FilterDateRestrictionKind.NoDate)
				{
					FilterDueDate.DateShift = 14;
				}
			}
		}

		/// <summary>
		/// Validates the filter child as a whole under the FilterDueDate name, separately from the
		/// FilterDueDateConfig string.
		/// </summary>
		private void ValidateFilterDueDate()
		{
			const string propertyName = nameof(FilterDueDate);
			string error = null;
			SetValidationError(propertyName, error);
		}
		#endregion

		#region IsInputOutputVisible

		bool _isInputOutputVisible;
		public bool IsInputOutputVisible
		{
			get => _isInputOutputVisible;
			set
			{
				if (_isInputOutputVisible != value)
				{
					var oldValue = _isInputOutputVisible;
					_isInputOutputVisible = value;
					Validate();
					FirePropertyChanged(nameof(IsInputOutputVisible));
				}
			}
		}

		private void ValidateIsInputOutputVisible()
		{
			const string propertyName = nameof(IsInputOutputVisible);
			string error = null;
			SetValidationError(propertyName, error);
		}
		#endregion
	}
}
