/*
 * Presents activities with their costs in a tree grid whose column count grows with the length of
 * a chosen time interval, cut into units from day to year or the whole project. CopyFromViewData
 * fills the view model from its view data: the root cost row, the settings, and grid columns with
 * a Name column placed first. It also takes the interval from the scaled cost settings, or uses
 * today. The interval and unit setters keep the start no later than the end and shorten the
 * interval so the grid stays within MAX_COLS columns. Update compares the interval with the one
 * last loaded and, when it differs, replaces the activity date filters and reloads through the
 * view model service. CopyToViewData writes the live interval back into the scaled cost settings,
 * and the Localize*GroupHeader methods reformat the column group headers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using TimeUnit = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit;
using TimeScaleUnit = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeScaleUnit;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{

	/// <summary>
	/// View model bound to ActivityWithCostViewData. Every public setter calls Validate, and each
	/// Validate* helper that Validate runs passes a null message, so no property here reports an
	/// error.
	/// </summary>
	[ViewModel(typeof(ActivityWithCostViewData)), IsRefreshContextData()]
	public class ActivityWithCostViewModel : ValidatingViewModel, ISettingsView
	{
    /// <summary>
    /// A separate copy of the scaled cost settings, built by CopyFromViewData on the first load
    /// with no parent view model. Later it is copied again only when the incoming settings belong
    /// to a different entity (version ignored), so it can differ from the ScaledCostSettings child.
    /// </summary>
    private ScaledCostSettingsViewModel _currentSettings;

    /// <summary>
    /// The interval and unit of the last load. Update() compares them with the live values to
    /// decide whether a reload is needed, and CopyFromViewData resets them after setting the
    /// interval.
    /// </summary>
    private DateTime _oldIntervalStartDate;
    private DateTime _oldIntervalEndDate;
    private TimeScaleUnit _oldTimeScaleUnit;
    private ScaledCostSettingsViewModel _scaledCostSettings;
    /// <summary>
    /// The column count as set from the view data, plus one when CopyFromViewData has to create the
    /// Name column. TryGetAllowedDaysToSet subtracts the static columns from it to get the columns
    /// that repeat per period.
    /// </summary>
    private long _definedColumnCount;
    private DateTime _projectEndDate;
    private DateTime _projectStartDate;
    private string _stereoTypeHierarchy;
    /// <summary>
    /// Raw message texts that AddMessage has already sent to the output provider. The set is
    /// cleared on each CopyFromViewData, so the same message can appear again after a reload.
    /// </summary>
    private HashSet<string> _messages;

    /// <summary>
    /// The top-level rows of the tree grid. CopyFromViewData keeps at most the root
    /// ActivityCostRowView in it, and the constructor hooks its CollectionChanged to RowsChanged.
    /// </summary>
    private ObservableCollection<ActivityCostRowViewModel> _subElements = new ObservableCollection<ActivityCostRowViewModel>();

    #region Properties

		public ObservableCollection<ActivityCostRowViewModel> SubElements
		{
			get
			{
				return _subElements;
			}
		}

		private readonly ObservableCollection<ActivityCostRowViewModel> _selectedItems = new ObservableCollection<ActivityCostRowViewModel>();

		/// <summary>
		/// The rows selected in the grid; the grid fills it (its SelectedItemsSource).
		/// </summary>
		public ObservableCollection<ActivityCostRowViewModel> SelectedItems
		{
			get
			{
				return _selectedItems;
			}
		}

		/// <summary>
		/// The top-level rows the grid shows: those SubElements holds.
		/// </summary>
		public int NbParentRows
		{
			get
			{
				return _subElements.Count;
			}
		}

		/// <summary>
		/// The rows below the top-level ones, at every level (each row's SubElements).
		/// </summary>
		public int NbChildRows
		{
			get
			{
				// Counts rows at every depth below the top level. For example, a root with three
				// children that have two children each gives 3 + 6 = 9.
				return _subElements.Sum(row => CountChildRows(row));
			}
		}

		private static int CountChildRows(ActivityCostRowViewModel row)
		{
			// Adds the direct children to the recursive count of all their descendants; a row
			// without children adds 0.
			return row.SubElements.Count + row.SubElements.Sum(child => CountChildRows(child));
		}

		/// <summary>
		/// Watches SubElements and the SubElements of every row below it, so the row counts are
		/// announced whenever rows are added or removed at any level, also when a row loads its
		/// children on its own.
		/// </summary>
		private void ObserveRows(IEnumerable<ActivityCostRowViewModel> rows)
		{
			foreach (var row in rows)
			{
				INotifyCollectionChanged childRows = row.SubElements;
				// Removing before adding keeps exactly one subscription per collection, so calling
				// ObserveRows again for a row already watched does not make RowsChanged run twice.
				childRows.CollectionChanged -= RowsChanged;
				childRows.CollectionChanged += RowsChanged;
				// Recursing here also watches children that are already present when the row
				// arrives, not only ones added later.
				ObserveRows(row.SubElements);
			}
		}

		/// <summary>
		/// Runs for a change in any watched collection, whether the top level or a deeper one. The
		/// counts themselves are recomputed by a full walk each time they are read.
		/// </summary>
		private void RowsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only added rows need hooking. A Reset, such as Clear, brings no NewItems, so nothing
			// is hooked then.
			if (e.NewItems != null)
			{
				ObserveRows(e.NewItems.Cast<ActivityCostRowViewModel>());
			}
			// The counts are no data of the view: announcing them leaves the dirty flag alone.
			FirePropertyChanged("NbParentRows", false);
			FirePropertyChanged("NbChildRows", false);
		}

		private readonly ButtonCommand _buttonClickedCommand = new ButtonCommand();

		/// <summary>
		/// The command every button of the view sends, with the button's name as its parameter.
		/// </summary>
		public ICommand ButtonClickedCommand
		{
			get
			{
				return _buttonClickedCommand;
			}
		}

		/// <summary>
		/// The time range buttons (TimerangeBackwardButton, TimerangeCurrentButton,
		/// TimerangeForwardButton) shift the range in their Click handlers, which call
		/// Update(UpdateKind); the command runs after them and must not shift the range a second
		/// time, so it accepts them and leaves the work to the handlers. For the footer's
		/// PreviousColumnsXamButton, NextColumnsXamButton and RemoveColumnXamButton this view model
		/// holds nothing to act on (no visible column window, no chosen column), so it cannot
		/// execute them.
		/// </summary>
		private sealed class ButtonCommand : ICommand
		{
			/// <summary>
			/// Add and remove keep no handler, so this event is never raised. That matches
			/// CanExecute, whose answer depends only on the parameter and cannot change.
			/// </summary>
			public event EventHandler CanExecuteChanged
			{
				add { }
				remove { }
			}

			/// <summary>
			/// Only the three time range button names are accepted. Any other value, including null
			/// or a parameter that is not a string, returns false.
			/// </summary>
			public bool CanExecute(object parameter)
			{
				switch (parameter as string)
				{
					case "TimerangeBackwardButton":
					case "TimerangeCurrentButton":
					case "TimerangeForwardButton":
						return true;
					default:
						return false;
				}
			}

			public void Execute(object parameter)
			{
			}
		}

		/// <summary>
		/// Die in der Datenbank gespeicherten Einstellungen
		/// </summary>
		public ScaledCostSettingsViewModel CurrentSettings
		{
			get
			{
				return _currentSettings;
			}
		}

		/// <summary>
		/// The unit of one column period. Changing it may shorten the interval and selects the
		/// tooltip of the go-to-current button.
		/// </summary>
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
          TimeScaleUnit _ = this._timeScaleUnit;
          this._timeScaleUnit = value;

          // A new unit changes how many columns the interval needs, so the start is kept and the
          // end is pulled in when the budget is exceeded. For example, switching to Day with 6
          // per-period columns and 390 free slots puts the end 65 days after the start.
          long daysToSet;
          if (TryGetAllowedDaysToSet(out daysToSet))
          {
						// The field is written directly so the end setter's own clamping does not
						// run, and the change is announced by hand instead.
						_intervalEndDate = _intervalStartDate.AddDays(daysToSet);
						FirePropertyChanged("IntervalEndDate");
					}

					// Called after the unit is stored, because the tooltip text is chosen from
					// _timeScaleUnit.
					SetToolTipCurrentTimeRange();
          Validate();
          this.FirePropertyChanged("TimeScaleUnit");
        }
      }
		}

		/// <summary>
		/// Chooses the localized tooltip key for the go-to-current button from the unit; a unit not
		/// listed falls back to the generic key.
		/// </summary>
		private void SetToolTipCurrentTimeRange()
		{
			switch (_timeScaleUnit)
			{
				case TimeScaleUnit.Day:
					ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToToday");
					break;
				case TimeScaleUnit.Week:
					ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrentWeek");
					break;
				case TimeScaleUnit.Month:
					ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrentMonth");
					break;
				case TimeScaleUnit.Quarter:
					ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrentQuarter");
					break;
				case TimeScaleUnit.Year:
					ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrentYear");
					break;
				case TimeScaleUnit.Complete:
					ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToComplete");
					break;
				default:
					ToolTipCurrentTimeRange = LocalizationService.Localize("ActivityCostView_ToolTip_GoToCurrent");
					break;
			}
		}

		private string _toolTipCurrentTimeRange;

    public string ToolTipCurrentTimeRange
    {
      get
      {
        return this._toolTipCurrentTimeRange;
      }
      set
      {
        if (this._toolTipCurrentTimeRange != value)
        {
          this._toolTipCurrentTimeRange = value;
          this.FirePropertyChanged("ToolTipCurrentTimeRange");
        }
      }
			}
		/// <summary>
		/// Holds the date without time of day; the start and end setters together keep it no later
		/// than the end date.
		/// </summary>
		private DateTime _intervalStartDate;

    public DateTime IntervalStartDate
    {
      get
      {
        return this._intervalStartDate;
      }
      set
      {
        if (this._intervalStartDate != value)
        {
          DateTime _ = this._intervalStartDate;
          this._intervalStartDate = value;

          // Keeping only the date part makes the comparison with the end date and the day count in
          // TryGetAllowedDaysToSet work on whole days.
          this._intervalStartDate = value.Date;

          // A start after the end drags the end forward. The end becomes the last day of the unit
          // period that contains the new start, or the start itself when the calculator returns
          // DateTime.MaxValue as that period's end.
          if (this._intervalEndDate < this._intervalStartDate)
          {
						DateTime firstDay;
            DateTime lastDay;
						// LCID 1031 is the de-DE culture, the same one passed to every
						// TimeScaleCalculator call in this class.
						TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(this._intervalStartDate, _timeScaleUnit, out firstDay, out lastDay, new CultureInfo(1031));
            if (lastDay == DateTime.MaxValue)
            {
              // Going through the IntervalEndDate property runs its setter. Since the end is then
              // not before the start, that setter may pull the end back to fit the column budget.
              this.IntervalEndDate = this._intervalStartDate;
            }
            else
            {
              this.IntervalEndDate = lastDay;
            }

						FirePropertyChanged("IntervalEndDate");
					}
					else
					{
						// When the start stays within the end, the end is kept and the start moves
						// later if the interval needs too many columns. Moving the start therefore
						// shortens the range from the front.
						long daysToSet;
						if (TryGetAllowedDaysToSet(out daysToSet))
						{
							_intervalStartDate = _intervalEndDate.AddDays(-daysToSet);
						}
					}

					Validate();
          this.FirePropertyChanged("IntervalStartDate");
        }
      }
		}
		private DateTime _intervalEndDate;

    public DateTime IntervalEndDate
    {
      get
      {
        return this._intervalEndDate;
      }
      set
      {
        if (this._intervalEndDate != value)
        {
          DateTime _ = this._intervalEndDate;
          this._intervalEndDate = value;

          // As for the start, only the date part is kept.
          this._intervalEndDate = value.Date;

					// An end before the start drags the start back to the first day of the unit
					// period that contains the end. If the calculator returns DateTime.MinValue as
					// that period's start, the end itself is used.
					if (this._intervalEndDate < this._intervalStartDate)
          {
						DateTime firstDay;
            DateTime lastDay;
						TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(this._intervalEndDate, _timeScaleUnit, out firstDay, out lastDay, new CultureInfo(1031));
						if (firstDay == DateTime.MinValue)
            {
              // The start setter then sees the start no later than the end, and may move the start
              // later to respect the column budget.
              this.IntervalStartDate = this._intervalEndDate;
            }
            else
            {
              this.IntervalStartDate = firstDay;
            }

            this.FirePropertyChanged("IntervalStartDate");
          }
          else
          {
            // When the end is not before the start, the start stays and the end is pulled back if
            // the column budget is exceeded.
            long daysToSet;
            if (TryGetAllowedDaysToSet(out daysToSet))
            {
              this._intervalEndDate = this._intervalStartDate.AddDays(daysToSet);
            }
          }

          Validate();
          this.FirePropertyChanged("IntervalEndDate");
        }
      }
    }

		/// <summary>
		/// The upper bound on grid columns, static and per-period together, that the interval may
		/// produce.
		/// </summary>
		private const int MAX_COLS = 400;
		/// <summary>
		/// Returns true, with a shorter interval length in days, when the current interval would
		/// exceed MAX_COLS; false means the interval may stay. For example, with DefinedColumnCount
		/// 10 and 4 static columns, there are 6 per-period columns and 400 - 10 = 390 free slots. A
		/// 100-day interval on Day needs 600 &gt; 390, so allowedDays = 390 / 6 = 65.
		/// </summary>
		private bool TryGetAllowedDaysToSet(out long allowedDays)
		{
			allowedDays = 0;
			// IndexOf <= 0 matches keys with no '|', or with '|' only as the first character.
			// These count as static columns, and every other key counts as per-period.
			int stat = _gridColumns.Where(c => ((c.Key.IndexOf("|") <= 0))).Count();
			long dynamic = DefinedColumnCount - stat;
			// With no per-period columns the interval costs no columns, so no limit applies;
			// returning here also avoids dividing by zero below.
			if (dynamic <= 0)
			{
				return false;
			}
			// This equals MAX_COLS minus DefinedColumnCount: the slots left after one set of
			// columns.
			long remaining = MAX_COLS - (dynamic + stat);

			TimeSpan days = _intervalEndDate.Subtract(_intervalStartDate);
			// days.Days counts whole days between the dates, so an interval whose start equals its
			// end counts 0 and never reaches the limit.
			long numberOfDynamicCols = days.Days * dynamic;
			switch (_timeScaleUnit)
			{
				case TimeScaleUnit.Day:
					if (numberOfDynamicCols > remaining)
					{
						allowedDays = remaining / dynamic;
						return true;
					}
					break;
				case TimeScaleUnit.Week:
					// Longer units are approximated by fixed lengths of 7, 30, 90 and 365 days.
					// The day-based count is divided by that length, and the allowed days are a
					// whole number of such periods. For example, on Week with 6 per-period columns
					// and 390 free slots, 500 days give 3000 / 7 = 428 > 390, so allowedDays = 65
					// * 7 = 455.
					if ((numberOfDynamicCols / 7) > remaining)
					{
						allowedDays = (remaining / dynamic) * 7;
						return true;
					}
					break;
				case TimeScaleUnit.Month:
					if ((numberOfDynamicCols / 30) > remaining)
					{
						allowedDays = (remaining / dynamic) * 30;
						return true;
					}
					break;
				case TimeScaleUnit.Quarter:
					if ((numberOfDynamicCols / 90) > remaining)
					{
						allowedDays = (remaining / dynamic) * 90;
						return true;
					}
					break;
				case TimeScaleUnit.Year:
					if ((numberOfDynamicCols / 365) > remaining)
					{
						allowedDays = (remaining / dynamic) * 365;
						return true;
					}
					break;
				// Complete never limits the interval, and neither does a unit not listed in this
				// switch.
				case TimeScaleUnit.Complete:
					return false;
			}
			return false;
		}

		private TimeUnit _durationUnit;

    public TimeUnit DurationUnit
    {
      get
      {
        return this._durationUnit;
      }
      set
      {
        if (this._durationUnit != value)
        {
          TimeUnit _ = this._durationUnit;
          this._durationUnit = value;

          this.FirePropertyChanged("DurationUnit");
        }
      }
    }

    private ActivityCostRowViewModel _activityCostRowView;

    /// <summary>
    /// The root cost row. The setter makes this view model its parent, and CopyFromViewData places
    /// the row in SubElements.
    /// </summary>
    public ActivityCostRowViewModel ActivityCostRowView
    {
      get
      {
        return this._activityCostRowView;
      }
      set
      {
        if (!object.ReferenceEquals(this._activityCostRowView, value))
        {
          this._activityCostRowView = value;
          if (this._activityCostRowView != null)
          {
            this._activityCostRowView.SetParentViewModel(this);
          }

          Validate();
          this.FirePropertyChanged("ActivityCostRowView");
        }
      }
    }

    private CustomizedViewTypeSettingsViewModel _settings;

    /// <summary>
    /// The customized view type settings. GridSettingsHandler applies them to the columns on load
    /// and reads them again in GetSettings and CopyToViewData.
    /// </summary>
    public CustomizedViewTypeSettingsViewModel Settings
    {
      get
      {
        return this._settings;
      }
      set
      {
        if (!object.ReferenceEquals(this._settings, value))
        {
          this._settings = value;
          if (this._settings != null)
          {
            this._settings.SetParentViewModel(this);
          }

          Validate();
          this.FirePropertyChanged("Settings");
        }
      }
    }

    /// <summary>
    /// Collects this view's settings view models: the scaled cost settings when present, then
    /// whatever GridSettingsHandler derives from the columns and Settings.
    /// </summary>
    public IEnumerable<ViewModel> GetSettings()
    {
			List<ViewModel> settings = new List<ViewModel>();

			if (this.ScaledCostSettings != null)
				settings.Add(this.ScaledCostSettings);

			IEnumerable<ViewModel> gridSettings = GridSettingsHandler.GetSettings(this, GridColumns, Settings);
			settings.AddRange(gridSettings);

      return settings;
    }

    private Dictionary<string, object> _additionalValues;

    public Dictionary<string, object> AdditionalValues
    {
      get
      {
        return this._additionalValues;
      }
      private set
      {
        if (!object.ReferenceEquals(this._additionalValues, value))
        {
          Dictionary<string, object> _ = this._additionalValues;
          this._additionalValues = value;

          Validate();
          this.FirePropertyChanged("AdditionalValues");
          // 'Item[]' tells bindings on the indexer to read again, because indexer values come from
          // this dictionary.
          this.FirePropertyChanged("Item[]");
        }
      }
    }

    /// <summary>
    /// Reading checks AdditionalValues first, then the four named properties, and otherwise returns
    /// null. A dictionary entry with one of those four names therefore shadows the property on
    /// read, while a write with that name always goes to the property.
    /// </summary>
    public object this[string index]
    {
      get
      {
        if (_additionalValues != null && _additionalValues.ContainsKey(index))
        {
          return _additionalValues[index];
        }
        if (index == "DefinedColumnCount")
        {
          return DefinedColumnCount;
        }
        if (index == "ProjectEndDate")
        {
          return ProjectEndDate;
        }
        if (index == "ProjectStartDate")
        {
          return ProjectStartDate;
        }
        if (index == "StereoTypeHierarchy")
        {
          return StereoTypeHierarchy;
        }
        return null;
      }
      set
      {
        if (index == "DefinedColumnCount")
        {
          // The casts unbox exactly, so DefinedColumnCount needs a boxed long; a boxed int throws
          // InvalidCastException.
          DefinedColumnCount = (long)value;
          return;
        }
        if (index == "ProjectEndDate")
        {
          ProjectEndDate = (DateTime)value;
          return;
        }
        if (index == "ProjectStartDate")
        {
          ProjectStartDate = (DateTime)value;
          return;
        }
        if (index == "StereoTypeHierarchy")
        {
          StereoTypeHierarchy = (string)value;
          return;
        }
        // Any other key is stored in the same dictionary object that CopyFromViewData took from
        // the view data, and the change is announced through 'Item[]'.
        _additionalValues[index] = value;
        FirePropertyChanged("Item[]");
      }
    }

    private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

    public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
    {
      get
      {
        // Each read wraps the collection in a new read-only view. Changes still show through, but
        // every read returns a different object.
        return new ReadOnlyObservableCollection<GridColumnViewModel>(this._gridColumns);
      }
    }

    private string _name;

    public string Name
    {
      get
      {
        return this._name;
      }
      private set
      {
        if (this._name != value)
        {
          string _ = this._name;
          this._name = value;

          Validate();
          this.FirePropertyChanged("Name");
        }
      }
    }

    public event EventHandler<EventArgs> ChildViewModelsChanged;
    /// <summary>
    /// Raises ChildViewModelsChanged with this view model as sender; without subscribers nothing
    /// happens.
    /// </summary>
    public void InvokeChildViewModelsChanged(EventArgs e)
    {
      if (this.ChildViewModelsChanged != null)
      {
        this.ChildViewModelsChanged(this, e);
      }
    }

    /// <summary>
    /// The tree grid's root list, holding just the root cost row, which may be null.
    /// </summary>
    public List<ViewModel> GetTreeGridChildRows()
    {
      return new List<ViewModel> { this._activityCostRowView };
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Only the top-level collection is hooked here; RowsChanged calls ObserveRows to hook deeper
    /// levels as rows arrive.
    /// </summary>
    public ActivityWithCostViewModel()
    {
      this._messages = new HashSet<string>();
      this._subElements.CollectionChanged += RowsChanged;
    }

    #endregion

    #region ViewModel members

    /// <summary>
    /// Adds the root row, both settings objects and every grid column to the base class's children.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();

      children.Add(_activityCostRowView);
      children.Add(_settings);
			children.Add(_scaledCostSettings);
			children.AddRange(_gridColumns.Cast<ViewModel>());

      return children;
    }

    /// <summary>
    /// Routes a child by the property it belongs to and writes the field directly, bypassing the
    /// setters, so no Validate or property notice runs. Every child, whether routed here or handed
    /// to the base, gets this view model as its parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "ActivityCostRowView")
      {
        _activityCostRowView = (ActivityCostRowViewModel)childViewModel;
      }
      else if (propertyName == "Settings")
			{
				_settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
			}
			else if (propertyName == "ScaledCostSettings")
			{
				_scaledCostSettings = (ScaledCostSettingsViewModel)childViewModel;
			}
			else if (propertyName == "GridColumns")
			{
				_gridColumns.Add((GridColumnViewModel)childViewModel);
			}
			else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Order matters here. DefinedColumnCount and the grid columns are set before the interval,
    /// because the interval setters call TryGetAllowedDaysToSet, which reads both.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ActivityWithCostViewData v = (ActivityWithCostViewData)viewData;

			DefinedColumnCount = v.DefinedColumnCount;
			ProjectEndDate = v.ProjectEndDate;
			ProjectStartDate = v.ProjectStartDate;
			StereoTypeHierarchy = v.StereoTypeHierarchy;
			ActivityCostRowView = (v.ActivityCostRowView != null) ? ViewModelFactory.GetOrCreate<ActivityCostRowViewModel>(this, v.ActivityCostRowView) : null;
      Settings = (v.Settings != null) ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, v.Settings) : null;
      ScaledCostSettings = (v.ScaledCostSettings != null) ? ViewModelFactory.GetOrCreate<ScaledCostSettingsViewModel>(this, v.ScaledCostSettings) : null;
			_gridColumns.CopyFromViewDataCollection(this, v.GridColumns);
			Name = v.Name;

			AdditionalValues = v.AdditionalValues;

			_messages.Clear();

			if (this.ScaledCostSettings != null)
			{
				// The unit is set before the dates so the start and end setters clamp against it.
				// Missing dates fall back to today, which makes the start equal the end.
				TimeScaleUnit = (TimeScaleUnit)ScaledCostSettings.TimeScaleUnit;

				IntervalStartDate = ScaledCostSettings.IntervalStartDate.HasValue ? ScaledCostSettings.IntervalStartDate.Value : DateTime.Today.Date;
				IntervalEndDate = ScaledCostSettings.IntervalEndDate.HasValue ? ScaledCostSettings.IntervalEndDate.Value : DateTime.Today.Date;
			}
			else
			{
				// Without saved settings the view opens on months, with today as both start and
				// end.
				TimeScaleUnit = TimeScaleUnit.Month;

				IntervalStartDate = DateTime.Today.Date;
				IntervalEndDate = DateTime.Today.Date;
			}

			// The loaded interval becomes the baseline, so a later Update() with no change does
			// not reload.
			_oldIntervalStartDate = _intervalStartDate;
			_oldIntervalEndDate = _intervalEndDate;
			_oldTimeScaleUnit = _timeScaleUnit;
			SetToolTipCurrentTimeRange();

			// The columns copied above are discarded and rebuilt below, after the Name column
			// check.
			_gridColumns.Clear();
			GridColumnViewData firstCol = v.GridColumns.Items.FirstOrDefault();
			// When there is no column, or the first one is per-period (a key with '|' after its
			// first character), a Name column is made the first column. This edits
			// v.GridColumns.Items itself.
			if ((firstCol == null) || (firstCol.Key.IndexOf("|") > 0))
			{
				var name = v.GridColumns.Items.FirstOrDefault(i => (i.Key == "Name"));
				if (name == null)
				{
					name = new GridColumnViewData
					{
						Key = "Name",
						DisplayName = "Name",
						IsBuiltInProperty = true,
						IsReadOnly = true,
						IsUserDefinedProperty = false,
						SortOrder = EntityEnums.SortOrderKind.None,
						DateTimeFormat = EntityEnums.DateTimeFormat.Date,
						FullTypeName = typeof(string).FullName,
						TreeQueryPropertyTypeKind = TreeQueryPropertyTypeKind.Text
					};
					// The created column is counted, so DefinedColumnCount rises by one.
					++DefinedColumnCount;
				}
				else
				{
					// The existing column is removed first, so the Insert below moves it to the
					// front instead of duplicating it.
					v.GridColumns.Items.Remove(name);
				}

				v.GridColumns.Items.Insert(0, name);
			}
			// The columns are built in a separate collection so GridSettingsHandler can apply the
			// saved settings before any column reaches _gridColumns.
			var gc = new ViewModelCollection<GridColumnViewModel>();
			gc.CopyFromViewDataCollection(this, v.GridColumns);
			GridSettingsHandler.ApplySettings(gc, Settings);

			foreach (var grid in gc)
			{
				_gridColumns.Add(grid);
			}

			// _currentSettings is created on the first load only. Later loads copy into it when
			// the settings entity differs, ignoring the version, and leave it alone for the same
			// entity.
			if (v.ScaledCostSettings != null)
			{
				if (_currentSettings == null)
				{
					_currentSettings = ViewModelFactory.CreateViewModel<ScaledCostSettingsViewModel>(null, v.ScaledCostSettings);
					this.FirePropertyChanged("CurrentSettings");
				}
				else if (!EntityId.AreEqualIgnoreVersion(_currentSettings.EntityId, v.ScaledCostSettings.EntityId))
				{
					_currentSettings.InternalCopyFromViewData(v.ScaledCostSettings);
				}
			}

			// Keeps SubElements in step with the root row: it is emptied when there is no root and
			// given the root when it is empty. A non-empty list is left as it is while a root
			// exists.
			if ((ActivityCostRowView == null) && (_subElements.Count > 0))
			{
				_subElements.Clear();
			}

			if ((_subElements.Count == 0) && (ActivityCostRowView != null))
			{
				_subElements.Add(ActivityCostRowView);
			}
			FirePropertyChanged("SubElements");

			// The rows are sorted by the helper against GridColumns, and 'Reloaded' is raised
			// last, after the rows are in place.
			TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
			FirePropertyChanged("Reloaded");
		}

    /// <summary>
    /// alten Filter löschen, neuen setzen, Activities zusätzlich holen 
    /// für den dargestellten Zeitraum
    /// </summary>
    public void Update()
    {
      // Reloads only when the interval or unit differs from the last load, then records the new
      // baseline, so two calls in a row load once. If RefreshViewModel throws, the baseline stays
      // and the next call tries again.
      if (_oldIntervalStartDate != _intervalStartDate || _oldIntervalEndDate != _intervalEndDate || _oldTimeScaleUnit != _timeScaleUnit)
      {
        RefreshViewModel(_intervalStartDate, _intervalEndDate);
				_oldIntervalStartDate = _intervalStartDate;
				_oldIntervalEndDate = _intervalEndDate;
				_oldTimeScaleUnit = _timeScaleUnit;
			}
		}

		/// <summary>
		/// neue Zeitraum berechnen ( je nach UpdateKind), neue Daten laden
		/// </summary>
		/// <param name="updateKind">Rückwärts, Zurücksetzen, Vorwärts</param>
		public void Update(UpdateKind updateKind)
		{
			DateTime newStart;
			DateTime newEnd;

			// Backward and Forward shift the current interval by the unit. Current takes the unit
			// period around today, and replaces a DateTime.MinValue start or DateTime.MaxValue end
			// with the project start or end date.
			switch (updateKind)
			{
				case UpdateKind.Backward:
					TimeScaleCalculator.ShiftInterval(this._intervalStartDate, this._intervalEndDate, this._timeScaleUnit, false, out newStart, out newEnd, new CultureInfo(1031));
					break;
				case UpdateKind.Current:
					TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(DateTime.Now.Date, this._timeScaleUnit, out newStart, out newEnd, new CultureInfo(1031));
					if (newStart == DateTime.MinValue)
					{
						newStart = ProjectStartDate;
					}
					if (newEnd == DateTime.MaxValue)
					{
						newEnd = ProjectEndDate;
					}
					break;
				case UpdateKind.Forward:
					TimeScaleCalculator.ShiftInterval(this._intervalStartDate, this._intervalEndDate, this._timeScaleUnit, true, out newStart, out newEnd, new CultureInfo(1031));
					break;
				default:
					// An UpdateKind value outside the three members changes nothing.
					return;
			}

			// The start is set before the end. If the new start lies past the old end, the start
			// setter first moves the end, and the end setter then applies newEnd. Either setter
			// may shorten the range to the column budget.
			this.IntervalStartDate = newStart;
			this.IntervalEndDate = newEnd;

			// Reloads only if the clamped interval differs from the last load.
			Update();
		}

    /// <summary>
    /// Replaces all filters with two on the activities: StartDate before the day after intervalEnd,
    /// and EndDate on or after intervalStart. Together they select every activity that overlaps the
    /// interval, end day included. Dates are passed as invariant-culture strings.
    /// </summary>
    private void RefreshViewModel(DateTime intervalStart, DateTime intervalEnd)
    {
      this.ClearFilter();
      var condition = new QueryCondition
      {
				NavigationPath = "Activity",
				PropertyKind = EntityEnums.ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
				PropertyName = "StartDate",
				PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
				SqlOperator = "<",
				Param = intervalEnd.Date.AddDays(1).ToString(CultureInfo.InvariantCulture),
				CombinationOperatorToPreviousCondition = Operator.AND
			};

      var filter = new Filter
      {
				ContextType = typeof(ActivityTimeRecordingViewData).FullName,
				Condition = condition,
				CollectionName = "*"
			};
      this.AddFilter(filter);

      condition = new QueryCondition
      {
				NavigationPath = "Activity",
				PropertyKind = EntityEnums.ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
				PropertyName = "EndDate",
				PropertyTypeKind = TreeQueryPropertyTypeKind.DateTime.ToString(),
				SqlOperator = ">=",
				Param = intervalStart.Date.ToString(CultureInfo.InvariantCulture),
				CombinationOperatorToPreviousCondition = Operator.AND
			};
      filter = new Filter
			{
				ContextType = typeof(ActivityTimeRecordingViewData).FullName,
				Condition = condition,
				CollectionName = "*"
      };
      this.AddFilter(filter);

			// The wait cursor is reset in the finally block, also when the refresh throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, this.GetType());
			try
			{
				ViewModelService.RefreshViewModel(this, int.MaxValue, false);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public enum UpdateKind
		{
			Backward,
			Current,
			Forward
		}

		#endregion

    /// <summary>
    /// Watches only this view model's own entity, and nothing when it has no EntityId.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

		/// <summary>
		/// Die Einstellungen für die Skalierung und Ansicht der Timeline
		/// </summary>
		public ScaledCostSettingsViewModel ScaledCostSettings
		{
			get
			{
				return this._scaledCostSettings;
			}
			set
			{
				if (!object.ReferenceEquals(this._scaledCostSettings, value))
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
		/// Headers arrive in de-DE format. One that parses as a de-DE date is rewritten in the
		/// short date pattern ('d') of cultureInfo. Blank or unparsable text, or a null culture,
		/// returns the header unchanged.
		/// </summary>
		public string LocalizeDayGroupHeader(string headerText, CultureInfo cultureInfo)
		{
			// here the native culture ("de-DE") of the uiLocalization
			var cultureDE = new CultureInfo(1031);

			DateTime result;
			if (cultureInfo != null && !string.IsNullOrWhiteSpace(headerText) && DateTime.TryParse(headerText, cultureDE.DateTimeFormat, DateTimeStyles.None, out result))
			{
				return result.ToString("d", cultureInfo);
			}

			return headerText;
		}

		/// <summary>
		/// Prefixes the localized calendar week abbreviation with no separator; blank headers come
		/// back unchanged.
		/// </summary>
		public string LocalizeWeekGroupHeader(string headerText)
		{
			if (string.IsNullOrWhiteSpace(headerText))
			{
				return headerText;
			}

			var abbr = LocalizationManager.Instance.LocalizeString("ProjectPlanGanttChartView_CalendarWeek_Abbreviation");
			return $"{abbr}{headerText}";
		}

		/// <summary>
		/// Expects a month and year split by one space, the month as '01' to '12'. The month
		/// becomes its localized short name, followed by a space and the second part; for example,
		/// '03' plus a year becomes the March abbreviation and that year. Any other shape or month
		/// text is returned as given.
		/// </summary>
		public string LocalizeMonthGroupHeader(string headerText)
		{
			if (string.IsNullOrWhiteSpace(headerText))
			{
				return headerText;
			}

			var parts = headerText.ToString().Split(' ');
			if (parts.Length != 2)
			{
				// a distiction between "MonthName" (whole timescaleunit is month) and "MonthYear" (timescaleunit > month) isn't possible yet. see BackstageService!
				return headerText;
			}

			string month;
			switch (parts[0].ToString()) // format (day) MM yyyy
			{
				case "01":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Jan");
					break;
				case "02":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Feb");
					break;
				case "03":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Mar");
					break;
				case "04":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Apr");
					break;
				case "05":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_May");
					break;
				case "06":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Jun");
					break;
				case "07":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Jul");
					break;
				case "08":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Aug");
					break;
				case "09":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Sep");
					break;
				case "10":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Oct");
					break;
				case "11":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Nov");
					break;
				case "12":
					month = LocalizationManager.Instance.LocalizeString("Date_Short_Dec");
					break;
				default:
					return headerText;
			}

			return $"{month} {parts[1]}";
		}

		/// <summary>
		/// Quarter headers, like year headers below, are shown exactly as delivered.
		/// </summary>
		public string LocalizeQuarterGroupHeader(string headerText)
		{
			return headerText;
		}

		public string LocalizeYearGroupHeader(string headerText)
		{
			return headerText;
		}

		/// <summary>
		/// Ignores headerText when a culture is given, and shows the whole current interval as
		/// 'start - end' in that culture's short date pattern.
		/// </summary>
		public string LocalizeCompleteGroupHeader(string headerText, CultureInfo cultureInfo)
		{
			if (cultureInfo != null)
			{
				return $"{_intervalStartDate.ToString("d", cultureInfo)} - {_intervalEndDate.ToString("d", cultureInfo)}";
			}

			return headerText;
		}

		protected override void Validate()
    {
      ValidateActivityCostRowView();
      ValidateSettings();
      ValidateAdditionalValues();
      ValidateName();
			ValidateScaledCostSettings();
			ValidateDurationUnit();
			ValidateTimeScaleUnit();
			ValidateIntervalStartDate();
			ValidateIntervalEndDate();
			ValidateDefinedColumnCount();
			ValidateToolTipCurrentTimeRange();
			ValidateProjectEndDate();
			ValidateProjectStartDate();
			ValidateStereoTypeHierarchy();
		}

    private void ValidateActivityCostRowView()
    {
      string errorMessage = null;

      this.SetValidationError("ActivityCostRowView", errorMessage);
    }

    private void ValidateSettings()
    {
      string errorMessage = null;

      this.SetValidationError("Settings", errorMessage);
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
		
		/// <summary>
		/// Validierung der Eigenschaft ScaledCostSettings 
		/// (abgeänderte Template-Version)
		/// </summary>
		private void ValidateScaledCostSettings()
		{
			string errorMessage = null;

			this.SetValidationError("ScaledCostSettings", errorMessage);
		}

		private void ValidateTimeScaleUnit_()
		{
			string errorMessage = null;

			this.SetValidationError("TimeScaleUnit_", errorMessage);
		}

		private void ValidateIntervalStartDate_()
		{
			string errorMessage = null;

			this.SetValidationError("IntervalStartDate_", errorMessage);
		}

		private void ValidateIntervalEndDate_()
		{
			string errorMessage = null;

			this.SetValidationError("IntervalEndDate_", errorMessage);
		}

		/// <summary>
		/// Writes back the root row, the settings and the additional values. When scaled cost
		/// settings exist, their interval is overwritten with the live unit, start and end; without
		/// them the interval is not saved. Name, the grid columns and the four indexer properties
		/// are not written here.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
    {
      ActivityWithCostViewData v = (ActivityWithCostViewData)viewData;

      v.ActivityCostRowView = (ActivityCostRowView != null) ? ActivityCostRowView.GetViewData<ActivityCostRowViewData>() : null;
      v.Settings = (Settings != null) ? Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;
			v.ScaledCostSettings = (ScaledCostSettings != null) ? ScaledCostSettings.GetViewData<ScaledCostSettingsViewData>() : null;
			v.AdditionalValues = AdditionalValues;

			if (v.ScaledCostSettings != null)
			{
				v.ScaledCostSettings.TimeScaleUnit = (long)TimeScaleUnit;
				v.ScaledCostSettings.IntervalStartDate = IntervalStartDate;
				v.ScaledCostSettings.IntervalEndDate = IntervalEndDate;
			}

			// v.Settings is read again after GridSettingsHandler.GetSettings, replacing the read
			// made above; the list that call returns is not used.
			GridSettingsHandler.GetSettings(this, GridColumns, Settings);
			v.Settings = (Settings != null) ? Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;
		}

    private void ValidateDurationUnit()
    {
      string errorMessage = null;

      this.SetValidationError("DurationUnit", errorMessage);
    }

    /// <summary>
    /// Also reachable through the indexer, hence the 'Item[]' notice; TryGetAllowedDaysToSet reads
    /// it for the column budget.
    /// </summary>
    public long DefinedColumnCount
    {
      get
      {
        return this._definedColumnCount;
      }
      set
      {
        if (this._definedColumnCount != value)
        {
          long _ = this._definedColumnCount;
          this._definedColumnCount = value;

          Validate();
          this.FirePropertyChanged("DefinedColumnCount");
          this.FirePropertyChanged("Item[]");
        }
      }
    }

    private void ValidateTimeScaleUnit()
    {
      string errorMessage = null;

      this.SetValidationError("TimeScaleUnit", errorMessage);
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

    private void ValidateDefinedColumnCount()
    {
      string errorMessage = null;

      this.SetValidationError("DefinedColumnCount", errorMessage);
    }

    private void ValidateToolTipCurrentTimeRange()
    {
      string errorMessage = null;

      this.SetValidationError("ToolTipCurrentTimeRange", errorMessage);
    }

    /// <summary>
    /// ProjectEndDate and ProjectStartDate serve as fallback bounds in Update(UpdateKind.Current)
    /// and are also exposed through the indexer.
    /// </summary>
    public DateTime ProjectEndDate
    {
      get
      {
        return this._projectEndDate;
      }
      set
      {
        if (this._projectEndDate != value)
        {
          DateTime _ = this._projectEndDate;
          this._projectEndDate = value;

          Validate();
          this.FirePropertyChanged("ProjectEndDate");
          this.FirePropertyChanged("Item[]");
        }
      }
    }

    public DateTime ProjectStartDate
    {
      get
      {
        return this._projectStartDate;
      }
      set
      {
        if (this._projectStartDate != value)
        {
          DateTime _ = this._projectStartDate;
          this._projectStartDate = value;

          Validate();
          this.FirePropertyChanged("ProjectStartDate");
          this.FirePropertyChanged("Item[]");
        }
      }
    }

    private void ValidateProjectEndDate()
    {
      string errorMessage = null;

      this.SetValidationError("ProjectEndDate", errorMessage);
    }

    private void ValidateProjectStartDate()
    {
      string errorMessage = null;

      this.SetValidationError("ProjectStartDate", errorMessage);
    }

    public string StereoTypeHierarchy
    {
      get
      {
        return this._stereoTypeHierarchy;
      }
      set
      {
        if (this._stereoTypeHierarchy != value)
        {
          string _ = this._stereoTypeHierarchy;
          this._stereoTypeHierarchy = value;

          Validate();
          this.FirePropertyChanged("StereoTypeHierarchy");
          this.FirePropertyChanged("Item[]");
        }
      }
    }

    private void ValidateStereoTypeHierarchy()
    {
      string errorMessage = null;

      this.SetValidationError("StereoTypeHierarchy", errorMessage);
    }

    /// <summary>
    /// A prefix 'E|', 'W|', 'I|' or 'D|' selects error, warning, info or debug and is stripped
    /// before localization; text without a prefix is localized whole as info. The raw message,
    /// prefix included, is the duplicate key, so a repeat is not sent to the output again, yet the
    /// method still returns true. Blank input returns false.
    /// </summary>
    public bool AddMessage(string message)
    {
      if (!string.IsNullOrWhiteSpace(message))
      {
        MessageType messageType;
        string localizedMessage;

        if (message.StartsWith("E|"))
        {
          messageType = MessageType.Error;
          // TrimStart removes every leading occurrence, so 'E||Key' is localized as 'Key' too.
          localizedMessage = LocalizationService.Localize(message.TrimStart('E').TrimStart('|'));
        }
        else if (message.StartsWith("W|"))
        {
          messageType = MessageType.Warning;
          localizedMessage = LocalizationService.Localize(message.TrimStart('W').TrimStart('|'));
        }
        else if (message.StartsWith("I|"))
        {
          messageType = MessageType.Info;
          localizedMessage = LocalizationService.Localize(message.TrimStart('I').TrimStart('|'));
        }
        else if (message.StartsWith("D|"))
        {
          messageType = MessageType.Debug;
          localizedMessage = LocalizationService.Localize(message.TrimStart('D').TrimStart('|'));
        }
        else
        {
          messageType = MessageType.Info;
          localizedMessage = LocalizationService.Localize(message);
        }

        if (!_messages.Contains(message))
        {
          OutputProvider.Instance.AddMessage(messageType, localizedMessage);
          _messages.Add(message);
        }
        return true;
      }

      return false;
    }
  }
}
