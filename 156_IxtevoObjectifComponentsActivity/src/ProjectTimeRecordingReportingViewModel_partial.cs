using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Microsoft.VisualBasic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Globalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// View model class for <see cref="ProjectTimeRecordingReportingViewData" /> view data.
	/// </summary>
	[ViewModel(typeof(ProjectTimeRecordingReportingViewData))]
	[IsRefreshContextData]
	public class
		ProjectTimeRecordingReportingViewModel : ValidatingViewModel
	{
		#region Backward indexer
		/// <summary>
		/// Gets or sets indexed values by index key without update server.
		/// </summary>
		/// <returns>Indexed value.</returns>
		/// <param name="index">Key for indexed values.</param>
		public object this[string index]
		{
			get
			{
				// Nothing to do, if there is no dictionary.
				if (AdditionalValues != null)
				{
					// Try to find and return the value, if it is found in the dictionary.
					if (AdditionalValues.ContainsKey(index))
					{
						// Stored values take priority. A "TimeScaleUnit" entry in the dictionary
						// hides the property on reads but not on writes.
						return AdditionalValues[index];
					}
				}

				// Handle special keys.
				if (index == "TimeScaleUnit")
				{
					// Return the correct time unit for display.
					return this.TimeScaleUnit;
				}

				// Return null.
				return null;
			}
			set
			{
				// Handle special keys.
				if (index == "TimeScaleUnit")
				{
					// Set the correct time unit for display.
					this.TimeScaleUnit = (TimeScaleUnit)value;

					// Return to avoid the missed backward indexer change event, if
					// the time unit from value is same with the current selected time unit.
					return;
				}
				// add to indexed values dictionary at first
				this.AdditionalValues[index] = value;

				// Raise the event for backward indexer changed.
				this.FirePropertyChanged("Item[]");
			}
		}

		#endregion

		#region Column viewmodel list
		/// <summary>
		/// Gets the columns for the report.
		/// </summary>
		/// <value>An enumeration of <see cref="GridColumnViewModel"/> objects.</value>
		public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
		{
			get
			{
				// A new read-only wrapper is created on every get, so bindings should not depend
				// on the returned instance staying the same.
				return new ReadOnlyObservableCollection<GridColumnViewModel>(this._gridColumns);
			}
		}
		#endregion //Column viewmodel list

		#region Identity
		/// <summary>
		/// The name of this instance.
		/// </summary>
		private string _name;

		/// <summary>
		/// Gets a name of this instance.
		/// </summary>
		/// <value>A <see cref="System.String"/> value.</value>
		public string Name
		{
			get { return this._name; }
			private set
			{
				if (this._name != value)
				{
					string oldValue = this._name;
					this._name = value;

					this.Validate();
					this.FirePropertyChanged("Name");
				}
			}
		}
		#endregion  //Identity

		#region EventHandler
		/// <summary>
		/// Occurred, when the child viewmodels are changed.
		/// </summary>
		public event EventHandler<EventArgs> ChildViewModelsChanged;

		/// <summary>
		/// Invokes the child viewmodels changed event.
		/// </summary>
		/// <param name="e">The event data.</param>
		public void InvokeChildViewModelsChanged(EventArgs e)
		{
			if (this.ChildViewModelsChanged != null)
			{
				this.ChildViewModelsChanged(this, e);
			}
		}

		#region Check for unsaved data (CheckForChangesInGrid)
		/// <summary>
		/// Gets the child rows.
		/// </summary>
		/// <returns>The project user view models.</returns>
		public List<ViewModel> GetTreeGridChildRows()
		{
			var result = new List<ViewModel>();

			result.AddRange(this._projectUsers.Cast<ViewModel>());

			return result;
		}
		#endregion // Check for unsaved data (CheckForChangesInGrid)
		#endregion // Eventhandler

		#region Private fields.
		private readonly ViewModelCollection<ProjectTimeRecordingReportingProjectUserTreeViewModel> _projectUsers = new ViewModelCollection<ProjectTimeRecordingReportingProjectUserTreeViewModel>();

		private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectTimeRecordingReportingViewModel" /> class.
		/// </summary>
		public ProjectTimeRecordingReportingViewModel()
		{
			// Initialize the public projections for the owned view models.
			this.ProjectUsers = new ReadOnlyObservableCollection<ProjectTimeRecordingReportingProjectUserTreeViewModel>(_projectUsers);

            this.InitSubElements();
			// Observer owned view models.
			this.ObserveChildren(_projectUsers);
		}

		#endregion
		#region Children
		/// <summary>
		/// Validates this instance.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateTimeScaleUnit();
			this.ValidateScaledCostSettings();
			this.ValidateSettings();
			this.ValidateProjectUsers();
			this.ValidateAdditionalValues();
			this.ValidateName();
			this.ValidateToolTipCurrentTimeRange();			
			this.ValidateIntervalStartDate();
			this.ValidateIntervalEndDate();
			this.ValidateResettingIntervalSettings();
		}

		private void ValidateTimeScaleUnit()
		{
			string errorMessage = null;

			this.SetValidationError("TimeScaleUnit", errorMessage);
		}
		private void ValidateScaledCostSettings()
		{
			string errorMessage = null;

			this.SetValidationError("ScaledCostSettings", errorMessage);
		}
		private void ValidateSettings()
		{
			string errorMessage = null;

			this.SetValidationError("Settings", errorMessage);
		}
		private void ValidateProjectUsers()
		{
			string errorMessage = null;

			this.SetValidationError("ProjectUsers", errorMessage);
		}
		private void ValidateAdditionalValues()
		{
			string errorMessage = null;

			this.SetValidationError("AdditionalValues", errorMessage);
		}
		private void ValidateName()
		{
			string errorMessage = null;

			this.SetValidationError("Name", errorMessage);
		}
		#endregion
		#region ViewModel-ViewData Binding
		/// <summary>
		/// Gets the child view models.
		/// </summary>
		/// <returns>GetChildren.</returns>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();

			result.Add(this._scaledCostSettings);
			result.Add(this._settings);
			result.AddRange(this._projectUsers.Cast<ViewModel>());
			result.AddRange(this._gridColumns.Cast<ViewModel>());

			return result;
		}

		/// <summary>
		/// Adds a child viewmodel.
		/// </summary>
		/// <param name="childViewModel">ViewModel passed in.</param>
		/// <param name="propertyName">The property name.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "ScaledCostSettings")
			{
				this._scaledCostSettings = (ScaledCostSettingsViewModel)childViewModel;
			}
			else if (propertyName == "Settings")
			{
				this._settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
			}
			else if (propertyName == "ProjectUsers")
			{
				// ProjectUsers and GridColumns children are accumulated, while ScaledCostSettings
				// and Settings are replaced. Every child is parented to this view model, whatever
				// branch it takes.
				this._projectUsers.Add((ProjectTimeRecordingReportingProjectUserTreeViewModel)childViewModel);
			}
			else if (propertyName == "GridColumns")
			{
				this._gridColumns.Add((GridColumnViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}
		/// <summary>
		/// Copy from view data to this viewmodel.
		/// </summary>
		/// <param name="viewData">The view data, that contains the data to copy.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ProjectTimeRecordingReportingViewData projectTimeRecordingReportingViewData = (ProjectTimeRecordingReportingViewData)viewData;

			this.TimeScaleUnit = projectTimeRecordingReportingViewData.TimeScaleUnit;
			this.ScaledCostSettings = projectTimeRecordingReportingViewData.ScaledCostSettings != null ? this.GetOrCreate<ScaledCostSettingsViewModel>(projectTimeRecordingReportingViewData.ScaledCostSettings) : null;
			this.Settings =
				projectTimeRecordingReportingViewData.Settings != null
					? this.GetOrCreate<CustomizedViewTypeSettingsViewModel>(
						projectTimeRecordingReportingViewData.Settings)
					: null;
			this._projectUsers.CopyFromViewDataCollection(this, projectTimeRecordingReportingViewData.ProjectUsers);
			this._gridColumns.CopyFromViewDataCollection(this, projectTimeRecordingReportingViewData.GridColumns);
			this.Name = projectTimeRecordingReportingViewData.Name;
			this.AdditionalValues = projectTimeRecordingReportingViewData.AdditionalValues;

			#region update values only for today and back button
			// This region runs after the scalar copies, so the interval and unit taken from
			// ScaledCostSettings override the TimeScaleUnit copied from the view data.
			DateTime firstDaye;
			if (ScaledCostSettings != null)
			{
				// Update time units dependant fields
				TimeScaleUnit = (TimeScaleUnit)ScaledCostSettings.TimeScaleUnit;
				// A missing start or end date falls back to today.
				IntervalStartDate = ScaledCostSettings.IntervalStartDate ?? DateTime.Today.Date;
				IntervalEndDate = ScaledCostSettings.IntervalEndDate ?? DateTime.Today.Date;
			}
			else
			{
				//Update time unit
				TimeScaleUnit = TimeScaleUnit.Month;

				//Update Interval
				firstDaye = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

				// The default view is Month over two whole months, from the first day of last
				// month to the last day of this month. For example, on 15 May this gives 1 April
				// to 31 May.
				this.IntervalStartDate = firstDaye.AddMonths(-1);
				this.IntervalEndDate = IntervalStartDate.AddMonths(2).AddDays(-1);
			}
			// The current interval and unit are recorded as the baseline, so Update() only
			// refreshes after a real change and ResetIntervalChange() returns to the loaded state.
			this._oldIntervalStartDate = this._intervalStartDate;
			this._oldIntervalEndDate = this._intervalEndDate;
			this._oldTimeScaleUnit = this._timeScaleUnit;
			this.SetToolTipCurrentTimeRange();

			#endregion // update values only for today and back button

			#region update grid columns
			//Update Gridcolumns
			this._gridColumns.Clear();

			// The Name column is forced to index 0 when there are no columns or when the first key
			// contains "|" past its first character. An existing Name entry is moved rather than
			// duplicated, and a missing one is built as a read-only built-in string column.
			GridColumnViewData firstViewData = projectTimeRecordingReportingViewData.GridColumns.Items.FirstOrDefault();
			if (firstViewData == null || firstViewData.Key.IndexOf("|") > 0)
			{
				GridColumnViewData firstColumn = projectTimeRecordingReportingViewData.GridColumns.Items.FirstOrDefault(i => i.Key == "Name");

                if (firstColumn == null)
                {
                    firstColumn = new GridColumnViewData
                    {
                        Key = "Name",
                        DisplayName = "Name",
                        IsBuiltInProperty = true,
                        IsReadOnly = true,
                        IsUserDefinedProperty = false,
                        SortOrder = SortOrderKind.None,
                        DateTimeFormat = DateTimeFormat.None,
                        FullTypeName = typeof(string).FullName,
                        TreeQueryPropertyTypeKind = TreeQueryPropertyTypeKind.Text
                    };
                }
                else
                {
                    projectTimeRecordingReportingViewData.GridColumns.Items.Remove(firstColumn);
                }

                // insert the name column in the beginning
                projectTimeRecordingReportingViewData.GridColumns.Items.Insert(0, firstColumn);
			}

			// Columns are built into a temporary collection so that the saved grid settings are
			// applied before any column reaches the bound collection. The columns copied a few
			// lines earlier were cleared above and are replaced by these.
			ViewModelCollection<GridColumnViewModel> tmpGridColumns = new ViewModelCollection<GridColumnViewModel>();
			tmpGridColumns.CopyFromViewDataCollection(this, projectTimeRecordingReportingViewData.GridColumns);

			Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils.GridSettingsHandler.ApplySettings(tmpGridColumns, this.Settings);

			foreach (var item in tmpGridColumns)
			{
				this._gridColumns.Add(item);
			}
			#endregion // update grid columns
			this.FirePropertyChanged("Reloaded");
		}

		/// <summary>
		/// Copy this viewmodel to view data.
		/// </summary>
		/// <param name="viewData">The view data to copy to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			ProjectTimeRecordingReportingViewData projectTimeRecordingReportingViewData = (ProjectTimeRecordingReportingViewData)viewData;

			projectTimeRecordingReportingViewData.ScaledCostSettings = ScaledCostSettings != null ? this.ScaledCostSettings.GetViewData<ScaledCostSettingsViewData>() : null;
			projectTimeRecordingReportingViewData.Settings = Settings != null ? this.Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;
			projectTimeRecordingReportingViewData.ProjectUsers = this._projectUsers.GetViewDataCollection<ProjectTimeRecordingReportingProjectUserTreeViewData>();
			projectTimeRecordingReportingViewData.AdditionalValues = AdditionalValues;


			// These assignments are made only when ScaledCostSettings is non-null. With a null
			// ScaledCostSettings the view data property is null at this point.
			if (projectTimeRecordingReportingViewData.ScaledCostSettings != null)
			{
				projectTimeRecordingReportingViewData.ScaledCostSettings.TimeScaleUnit = (long)this.TimeScaleUnit;
				projectTimeRecordingReportingViewData.ScaledCostSettings.IntervalStartDate = IntervalStartDate;
				projectTimeRecordingReportingViewData.ScaledCostSettings.IntervalEndDate = IntervalEndDate;
			}

			ViewDataCollection<GridColumnViewData> gridColumns = new ViewDataCollection<GridColumnViewData>();
			foreach (GridColumnViewModel gridColumn in this._gridColumns)
			{
				// Only key, display name, visibility, property kind and entity id are written
				// back. Every other column attribute is carried through Settings below.
				gridColumns.Add(new GridColumnViewData { Key = gridColumn.Key, DisplayName = gridColumn.DisplayName, IsHidden = gridColumn.IsHidden, TreeQueryPropertyTypeKind = gridColumn.TreeQueryPropertyTypeKind, EntityId = gridColumn.EntityId });
			}

			projectTimeRecordingReportingViewData.GridColumns = gridColumns;

			// Grid layout is read into Settings first, and Settings is then serialized a second
			// time so that the saved view data holds the layout as of this moment.
			GridSettingsHandler.GetSettings(this, this.GridColumns, this.Settings);
			projectTimeRecordingReportingViewData.Settings = Settings != null ? this.Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;

		}

		/// <summary>
		/// Gets the observed EntityIds.
		/// </summary>
		/// <returns>The observed EntityIds.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion

		#region ViewModel specific logic.
		/// <summary>
		/// Localizes day group header texts for ProjectTimeRecordingReporting grid
		/// </summary>
		/// <param name="headerText">source value</param>
		/// <param name="cultureInfo">current culture info</param>
		/// <returns>day string in the format of the given culture</returns>
		public string LocalizeDayGroupHeader(string headerText, CultureInfo cultureInfo)
		{
			CultureInfo germanCulture = new CultureInfo(1031);
			DateTime dateTimeResult;
			// Header keys are parsed as German-format dates and rewritten as short dates in the
			// target culture. A null culture, a blank text or text that does not parse is returned
			// unchanged.
			if (cultureInfo != null && !String.IsNullOrWhiteSpace(headerText) && DateTime.TryParse(headerText, germanCulture.DateTimeFormat, DateTimeStyles.None, out dateTimeResult))
			{
				return dateTimeResult.ToString("d", cultureInfo);
			}
			else
			{
				return headerText;
			}
		}

		/// <summary>
		/// Localizes week group header texts for ProjectTimeRecordingReporting grid
		/// </summary>
		/// <param name="headerText">source value</param>
		/// <returns>Week string with calendar weeh abbreviation</returns>
		public string LocalizeWeekGroupHeader(string headerText)
		{
			if (!String.IsNullOrWhiteSpace(headerText))
			{
				//localization of the calendar week abbreviation
				string calendarWeekAbb = LocalizationManager.Instance.LocalizeString("ProjectPlanGanttChartView_CalendarWeek_Abbreviation", true, false, false);
				// The localized calendar-week abbreviation is added directly in front of the week
				// text with no separator.
				return String.Format("{0}{1}", calendarWeekAbb, headerText);
			}
			else
			{
				return headerText;
			}
		}

		/// <summary>
		/// Localizes month group header texts for ProjectTimeRecordingReporting grid.
		/// (internal key is formatted as "M/MM yyyy", so leading zerors are removed)
		/// </summary>
		/// <param name="headerText">source value</param>
		/// <returns>localized header text</returns>
		public string LocalizeMonthGroupHeader(string headerText)
		{
			if (String.IsNullOrWhiteSpace(headerText))
			{
				return headerText;
			}

			// A month header is expected as "MM yyyy". Any other shape, including a month without
			// its leading zero, is returned unchanged.
			string[] parts = headerText.ToString().Split(' ');

			// 2 parts expected (month and year); return original text if unexpected format
			if (parts.Length != 2)
			{
				return headerText;
			}

			// expected month part is MM (2 chars); extracting month localization key
			string localizationKey;
			switch (parts[0].ToString())
			{
				case "01":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Jan", true, false, false);
					break;
				case "02":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Feb", true, false, false);
					break;
				case "03":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Mar", true, false, false);
					break;
				case "04":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Apr", true, false, false);
					break;
				case "05":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_May", true, false, false);
					break;
				case "06":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Jun", true, false, false);
					break;
				case "07":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Jul", true, false, false);
					break;
				case "08":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Aug", true, false, false);
					break;
				case "09":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Sep", true, false, false);
					break;
				case "10":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Oct", true, false, false);
					break;
				case "11":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Nov", true, false, false);
					break;
				case "12":
					localizationKey = LocalizationManager.Instance.LocalizeString("Date_Short_Dec", true, false, false);
					break;
				default:
					return headerText;
			}

			// localizing text; assuming year part is already localized, if needed
			return String.Format("{0} {1}", localizationKey, parts[1]);
		}

		/// <summary>
		/// Localizes quarter group header texts for ProjectTimeRecordingReporting grid
		/// </summary>
		/// <param name="headerText">source value</param>
		/// <returns>original header text; year part is localized automatically</returns>
		public string LocalizeQuarterGroupHeader(string headerText)
		{
			return headerText;
		}

		/// <summary>
		/// Localizes year group header texts for ProjectTimeRecordingReporting grid
		/// </summary>
		/// <param name="headerText">source value</param>
		/// <returns>original header text; year part is localized automatically</returns>
		public string LocalizeYearGroupHeader(string headerText)
		{
			return headerText;
		}

		/// <summary>
		/// Localizes "Complete" group header text for ProjectTimeRecordingReporting grid
		/// </summary>
		/// <returns>Localized text</returns>
		public string LocalizeCompleteGroupHeader()
		{
			return LocalizationService.Localize("TimeScaleUnit_Complete");
		}

		private void SetToolTipCurrentTimeRange()
		{
			switch (this._timeScaleUnit)
			{
				case TimeScaleUnit.Day:
					this.ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToToday");
					break;
				case TimeScaleUnit.Week:
					this.ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrentWeek");
					break;
				case TimeScaleUnit.Month:
					this.ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrentMonth");
					break;
				case TimeScaleUnit.Quarter:
					this.ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrentQuarter");
					break;
				case TimeScaleUnit.Year:
					this.ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrentYear");
					break;
				case TimeScaleUnit.Complete:
					this.ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToComplete");
					break;
				default:
					this.ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrent");
					break;
			}
		}

		#endregion

		/// <summary>
		/// Localized tool tip for navigating to the current time range.
		/// </summary>
		private string _toolTipCurrentTimeRange;
		public string ToolTipCurrentTimeRange
		{
			get { return this._toolTipCurrentTimeRange; }
			set
			{
				if (_toolTipCurrentTimeRange != value)
				{
					_toolTipCurrentTimeRange = value;
					FirePropertyChanged("ToolTipCurrentTimeRange");
				}
			}
		}

		#region IntervalSettings

		/// <summary>
		/// Minimum displayed date of the interval.
		/// </summary>
		private DateTime _intervalStartDate;
		public DateTime IntervalStartDate
		{
			get
			{
				return _intervalStartDate;
			}
			set
			{
				if (_intervalStartDate != value)
				{
					DateTime oldValue = _intervalStartDate;
					_intervalStartDate = value;

					// The value is stored as a date only. Because the comparison above uses the
					// raw value, two values on the same day with different times still pass the
					// inequality check.
					_intervalStartDate = value.Date;

					//To avoid empty display, if startdate jumps over the end date via a button click for example.
					if (_intervalEndDate < _intervalStartDate)
					{
						DateTime firstDayOfEndDate, lastDayOfEndDate;

						TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(_intervalStartDate, this._timeScaleUnit, out firstDayOfEndDate, out lastDayOfEndDate, new CultureInfo(1031));

						if (lastDayOfEndDate == DateTime.MaxValue)
						{
							// This assignment reenters the IntervalEndDate setter. Since start is
							// not after end at that point, the setter does not bounce back to this
							// one.
							IntervalEndDate = _intervalStartDate;
						}
						else
						{
							IntervalEndDate = lastDayOfEndDate;
						}

						this.FirePropertyChanged("IntervalEndDate");
					}

					this.FirePropertyChanged("IntervalStartDate");
				}
			}
		}

		/// <summary>
		/// Maximum displayed date of the interval.
		/// </summary>
		private DateTime _intervalEndDate;
		public DateTime IntervalEndDate
		{
			get
			{
				return _intervalEndDate;
			}
			set
			{
				if (_intervalEndDate != value)
				{
					DateTime oldValue = _intervalEndDate;
					_intervalEndDate = value;

					_intervalEndDate = value.Date;

					//To avoid empty display, if endate jumps over the startdate via a button click for example.
					if (_intervalEndDate < _intervalStartDate)
					{
						DateTime firstDayOfStartDate, lastDayOfStartDate;

						TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(_intervalEndDate, this._timeScaleUnit, out firstDayOfStartDate, out lastDayOfStartDate, new CultureInfo(1031));

						if (firstDayOfStartDate == DateTime.MinValue)
						{
							IntervalStartDate = _intervalEndDate;
						}
						else
						{
							IntervalStartDate = firstDayOfStartDate;
						}

						this.FirePropertyChanged("IntervalStartDate");
					}

					this.FirePropertyChanged("IntervalEndDate");
				}
			}
		}

		private ObservableCollection<ProjectTimeRecordingReportingProjectUserTreeViewModel> _subElements;
		private void InitSubElements()
		{
			this._subElements = new ObservableCollection<ProjectTimeRecordingReportingProjectUserTreeViewModel>();
			// SubElements is the same collection as _projectUsers, so any change to project users
			// shows up there as well.
			this._subElements = this._projectUsers;
		}
        public ObservableCollection<ProjectTimeRecordingReportingProjectUserTreeViewModel> SubElements
        {
            get 
            { 
				return this._subElements; 
			}
        }
		#region Update
		/// <summary>
		/// The old interval start date
		/// </summary>
		private DateTime _oldIntervalStartDate;
		/// <summary>
		/// The old interval end date
		/// </summary>
		private DateTime _oldIntervalEndDate;
		/// <summary>
		/// The old time scale unit
		/// </summary>
		private TimeScaleUnit _oldTimeScaleUnit;

		public bool ResettingIntervalSettings { get; private set; }

		/// <summary>
		/// Performs the update such as for dates changed.
		/// </summary>
		public void Update()
		{
			// The view is refreshed only when the interval or unit differs from the last refreshed
			// state, and the baseline moves only after the refresh returns. If the refresh throws,
			// the baseline stays the same.
			if (_oldIntervalStartDate != _intervalStartDate ||
				_oldIntervalEndDate != _intervalEndDate ||
				_oldTimeScaleUnit != _timeScaleUnit)
			{
				this.RefreshViewModel();

				_oldIntervalStartDate = _intervalStartDate;
				_oldIntervalEndDate = _intervalEndDate;
				_oldTimeScaleUnit = _timeScaleUnit;
			}
		}

		/// <summary>
		/// Resets the interval and time scale unit changes.
		/// </summary>
		public void ResetIntervalChange()
		{
			// While this flag is true, observers can tell that the dates and unit are being
			// restored and are not being changed by the user. The order here is start, end, then
			// unit, and each setter may adjust the others.
			ResettingIntervalSettings = true;
			IntervalStartDate = _oldIntervalStartDate;
			IntervalEndDate = _oldIntervalEndDate;
			TimeScaleUnit = _oldTimeScaleUnit;
			ResettingIntervalSettings = false;
		}

		/// <summary>
		/// Updates the date interval after the time unit was changed.
		/// </summary>
		public void UpdateDateIntervalAfterTimeUnitChanged()
		{
			// Widening only happens when moving to a coarser unit, for example Week to Month,
			// which is assumed to be a larger enum value. Going to a finer unit or to Complete
			// keeps the dates unchanged.
			if (TimeScaleUnit <= _oldTimeScaleUnit || TimeScaleUnit == TimeScaleUnit.Complete)
			{
				return;
			}

			DateTime firstDayOfIntervalStartDate, lastDayOfIntervalStartDate;
			// The start is set first. If it then passes the old end, the start setter moves the
			// end on its own, and the end is still aligned to its period right after.
			TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(_intervalStartDate, this._timeScaleUnit, out firstDayOfIntervalStartDate, out lastDayOfIntervalStartDate, new CultureInfo(1031));
			IntervalStartDate = firstDayOfIntervalStartDate;

			DateTime firstDayOfIntervalEndDate, lastDayOfIntervalEndDate;
			TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(_intervalEndDate, this._timeScaleUnit, out firstDayOfIntervalEndDate, out lastDayOfIntervalEndDate, new CultureInfo(1031));
			IntervalEndDate = lastDayOfIntervalEndDate;
		}

		/// <summary>
		/// Returns true, if the calculation for a custom interval could be expensive and will last long
		/// </summary>
		/// <returns>True, if the calculation will consume much time</returns>
		public bool IsExpensiveCalculation()
		{
			if (this._timeScaleUnit == TimeScaleUnit.Day)
			{
				// Crossing 100 or more units of the active scale counts as expensive. For example,
				// Day covering 1 January to 10 April is 100 days.
				return DateAndTime.DateDiff(DateInterval.Day, this._intervalStartDate, this._intervalEndDate) >= 100;
			}
			else if (this._timeScaleUnit == TimeScaleUnit.Week)
			{
				// In Visual Basic's DateDiff, DateInterval.Weekday counts whole weeks, so this
				// checks for 100 or more weeks.
				return DateAndTime.DateDiff(DateInterval.Weekday, this._intervalStartDate, this._intervalEndDate) >= 100;
			}
			else if (this._timeScaleUnit == TimeScaleUnit.Month)
			{
				return DateAndTime.DateDiff(DateInterval.Month, this._intervalStartDate, this._intervalEndDate) >= 100;
			}
			else if (this._timeScaleUnit == TimeScaleUnit.Quarter)
			{
				return DateAndTime.DateDiff(DateInterval.Quarter, this._intervalStartDate, this._intervalEndDate) >= 100;
			}
			else if (this._timeScaleUnit == TimeScaleUnit.Year)
			{
				return DateAndTime.DateDiff(DateInterval.Year, this._intervalStartDate, this._intervalEndDate) >= 100;
			}

			// In the Complete case, the times are calculated in the complete case.
			// As the dates (most negativ and max DateTime) due to possible performance dreadful consequenes, the complete case will always receive a full data calculation.
			return false;
		}

		public enum UpdateKind
		{
			Backward,
			Current,
			Forward
		}
		/// <summary>
		/// Updates this view. This method is used, when the buttons were pressed.
		/// </summary>
		/// <param name="updateKind">The update kind, that specifies the navigation.</param>
		public void Update(UpdateKind updateKind)
		{
			DateTime firstDayOfNewInterval;
			DateTime lastDayOfNewInterval;

			switch (updateKind)
			{
				// Compute the interval for going a block backward.
				case UpdateKind.Backward:
					// All period arithmetic uses German culture (LCID 1031) for week and period
					// boundaries, whatever the UI culture is.
					TimeScaleCalculator.ShiftInterval(this._intervalStartDate, this._intervalEndDate, this._timeScaleUnit, false, out firstDayOfNewInterval, out lastDayOfNewInterval, new CultureInfo(1031));
					break;

				// Compute the interval for current interval.
				case UpdateKind.Current:
					TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(DateTime.Now.Date, this._timeScaleUnit,
							out firstDayOfNewInterval, out lastDayOfNewInterval, new CultureInfo(1031));
					break;

				// Compute the interval for going a block forward.
				case UpdateKind.Forward:
					TimeScaleCalculator.ShiftInterval(this._intervalStartDate, this._intervalEndDate, this._timeScaleUnit, true, out firstDayOfNewInterval, out lastDayOfNewInterval, new CultureInfo(1031));
					break;

				// An unknown kind leaves the interval alone and does not trigger a refresh.
				default:
					return;
			}

			// The start is set before the end. If the new start lies after the old end, the start
			// setter first pulls the end forward, and the line after then sets the exact end.
			this.IntervalStartDate = firstDayOfNewInterval;
			this.IntervalEndDate = lastDayOfNewInterval;

			this.Update();
		}

		private void RefreshViewModel()
		{
			// The cursor override is always reset in the finally block, even when the refresh
			// throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, this.GetType());
			try
			{
				ViewModelService.RefreshViewModel(this, Int32.MaxValue, false);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		#endregion

		private void ValidateToolTipCurrentTimeRange()
		{
			string errorMessage = null;

			this.SetValidationError("ToolTipCurrentTimeRange", errorMessage);
		}

		private void ValidateIntervalStartDate()
		{
			string errorMessage = null;

			this.SetValidationError("IntervalStartDate", errorMessage);
		}
		private void ValidateIntervalEndDate()
		{
			string errorMessage = null;

			this.SetValidationError("IntervalEndDate", errorMessage);
		}
		private void ValidateResettingIntervalSettings()
		{
			string errorMessage = null;

			this.SetValidationError("ResettingIntervalSettings", errorMessage);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the time scale unit.
		/// </summary>
		/// <value>The time scale unit.</value>
		private TimeScaleUnit _timeScaleUnit;
		public TimeScaleUnit TimeScaleUnit
		{
			get
			{
				return this._timeScaleUnit;
			}
			set
			{
				if (this._timeScaleUnit != value)
				{
					this._timeScaleUnit = value;

					this.Validate();
					this.FirePropertyChanged("TimeScaleUnit");
					this.FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Gets or sets the scaled cost settings.
		/// </summary>
		/// <value>The scaled cost settings.</value>
		private ScaledCostSettingsViewModel _scaledCostSettings;
		public ScaledCostSettingsViewModel ScaledCostSettings
		{
			get
			{
				return this._scaledCostSettings;
			}
			set
			{
				if (this._scaledCostSettings != value)
				{
					this._scaledCostSettings = value;
					if (this._scaledCostSettings != null)
					{
						this._scaledCostSettings.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("ScaledCostSettings");
				}
			}
		}

		/// <summary>
		/// Gets or sets the settings.
		/// </summary>
		/// <value>The settings.</value>
		private CustomizedViewTypeSettingsViewModel _settings;
		public CustomizedViewTypeSettingsViewModel Settings
		{
			get
			{
				return this._settings;
			}
			set
			{
				if (this._settings != value)
				{
					this._settings = value;
					if (this._settings != null)
					{
						this._settings.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("Settings");
				}
			}
		}

		/// <summary>
		/// Gets the project users.
		/// </summary>
		/// <value>The project users.</value>
		public ReadOnlyObservableCollection<ProjectTimeRecordingReportingProjectUserTreeViewModel> ProjectUsers { get; private set; }

		/// <summary>
		/// Creates a new item in the project users.
		/// </summary>
		/// <param name="localInitialization">A value indicating whether this initialization is a local initialization on client side or not.</param>
		/// <returns>The created item.</returns>
		public ProjectTimeRecordingReportingProjectUserTreeViewModel CreateItemInProjectUsers(bool localInitialization)
		{
			ProjectTimeRecordingReportingProjectUserTreeViewModel createdItem;

			if (localInitialization)
			{
				createdItem = new ProjectTimeRecordingReportingProjectUserTreeViewModel();
				createdItem.InitNew(this.EntityId, this);
			}
			else
			{
				createdItem = ViewModelService.InitViewModel<ProjectTimeRecordingReportingProjectUserTreeViewModel>(this);
			}

			// The item is added after it has been initialized, so observers never see a
			// half-initialized user.
			this._projectUsers.Add(this, createdItem);

			return createdItem;
		}

		/// <summary>
		/// Removes a item from the project users.
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		public void RemoveItemFromProjectUsers(ProjectTimeRecordingReportingProjectUserTreeViewModel item)
		{
			this._projectUsers.Remove(item);
		}

		/// <summary>
		/// Gets or sets additional values.
		/// </summary>
		/// <value>Additional values.</value>
		private System.Collections.Generic.Dictionary<string, object> _additionalValues;

		public System.Collections.Generic.Dictionary<string, object> AdditionalValues
		{
			get
			{
				return this._additionalValues;
			}
			private set
			{
				if (this._additionalValues != value)
				{
					this._additionalValues = value;

					this.Validate();
					this.FirePropertyChanged("AdditionalValues");
					this.FirePropertyChanged("Item[]");
				}
			}
		}
		#endregion // Properties
	}
}
