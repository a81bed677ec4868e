/*
 * Backs a project's working-days tab. It holds a calendar child view model, a list of working-day
 * child view models and several scalar settings, and moves them to and from a
 * ProjectWorkingDaysViewData. CopyFromViewData fills the scalars, gets or creates the calendar
 * child through ViewModelFactory, and syncs the working-day list. It then derives IsReadOnly and
 * ProjectName. CopyToViewData writes back only the two child parts. Children arrive through
 * AddChild, which routes them by property name, or through CreateItemInWorkingDays, and Validate
 * runs one check per listed property, each of which passes a null error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  /// <summary>
  /// Bound to ProjectWorkingDaysViewData through the ViewModel attribute; both Copy methods cast
  /// their ViewData argument to that type, so any other ViewData type throws InvalidCastException.
  /// </summary>
  [ViewModel(typeof (ProjectWorkingDaysViewData))]
  public class ProjectWorkingDaysViewModel : ValidatingViewModel
  {
    private ProjectCalendarsViewModel _projectCalendarsView;
    private string _name;
    private bool _isReadOnly;
    private DateTime _selectedStartDate;
    private DateTime _selectedEndDate;
    private bool _isTimeIntervalChanging;
    private bool _onDelete;
    private string _projectName;
    /// <summary>
    /// The owned, mutable list of working-day children. Outside code sees it only through
    /// WorkingDays and changes it through CreateItemInWorkingDays and RemoveItemFromWorkingDays.
    /// </summary>
    private readonly ViewModelCollection<WorkingDayViewModel> _workingDays = new ViewModelCollection<WorkingDayViewModel>();

    public ProjectWorkingDaysViewModel()
    {
      // The read-only wrapper views _workingDays rather than copying it, so later adds and removes
      // show through WorkingDays without the property being reassigned.
      WorkingDays = new ReadOnlyObservableCollection<WorkingDayViewModel>(_workingDays);
      ObserveChildren(_workingDays);
    }

    public ProjectCalendarsViewModel ProjectCalendarsView
    {
      get => _projectCalendarsView;
      set
      {
        // Assigning the same reference returns early, with no re-parenting, validation or event;
        // null is accepted and skips SetParentViewModel through the null-conditional call.
        if (_projectCalendarsView == value)
          return;
        _projectCalendarsView = value;
        _projectCalendarsView?.SetParentViewModel(this);
        Validate();
        FirePropertyChanged(nameof (ProjectCalendarsView));
      }
    }

    public ReadOnlyObservableCollection<WorkingDayViewModel> WorkingDays { get; private set; }

    /// <summary>
    /// With localInitialization true, the child is built here and initialised with this view
    /// model's EntityId; otherwise ViewModelService builds it. Either way it is appended to
    /// _workingDays and returned, so the caller gets the live item.
    /// </summary>
    public WorkingDayViewModel CreateItemInWorkingDays(bool localInitialization)
    {
      WorkingDayViewModel viewModel;
      if (localInitialization)
      {
        viewModel = new WorkingDayViewModel();
        viewModel.InitNew(EntityId, this);
      }
      else
      {
        viewModel = ViewModelService.InitViewModel<WorkingDayViewModel>(this, 0, null);
      }
      _workingDays.Add(this, viewModel);
      return viewModel;
    }

    public void RemoveItemFromWorkingDays(WorkingDayViewModel item)
    {
      _workingDays.Remove(item);
    }

    protected override void Validate()
    {
      ValidateProjectCalendarsView();
      ValidateWorkingDays();
      ValidateName();
      ValidateIsReadOnly();
      ValidateSelectedStartDate();
      ValidateSelectedEndDate();
      ValidateIsTimeIntervalChanging();
      ValidateOnDelete();
      ValidateProjectName();
    }

    private void ValidateProjectCalendarsView()
    {
      string error = null;
      SetValidationError("ProjectCalendarsView", error);
    }

    protected override List<ViewModel> GetChildren()
    {
      // Resulting order: base children, then the calendar child, then each working day in
      // collection order.
      List<ViewModel> children = base.GetChildren();
      children.Add(_projectCalendarsView);
      children.AddRange(_workingDays);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Direct field assignment bypasses the ProjectCalendarsView setter, so a calendar added here
      // raises no PropertyChanged and runs no Validate.
      if (propertyName == "ProjectCalendarsView")
        _projectCalendarsView = (ProjectCalendarsViewModel) childViewModel;
      else if (propertyName == "WorkingDays")
        _workingDays.Add((WorkingDayViewModel) childViewModel);
      else
        base.AddChild(childViewModel, propertyName);
      // Runs for every route, including names handed on to the base class.
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      ProjectWorkingDaysViewData data = (ProjectWorkingDaysViewData) viewData;
      Name = data.Name;
      SelectedStartDate = data.SelectedStartDate;
      SelectedEndDate = data.SelectedEndDate;
      IsTimeIntervalChanging = data.IsTimeIntervalChanging;
      OnDelete = data.OnDelete;
      // A null calendar in the data clears the property; otherwise the factory supplies an
      // existing or new calendar view model for that data.
      ProjectCalendarsView = data.ProjectCalendarsView != null ? ViewModelFactory.GetOrCreate<ProjectCalendarsViewModel>(this, data.ProjectCalendarsView) : null;
      _workingDays.CopyFromViewDataCollection<WorkingDayViewData>(this, data.WorkingDays);
      // Read-only is the inverse of write access: without HasWriteAccessKind the tab is read-only.
      IsReadOnly = !HasWriteAccessKind;
      // Order matters: ProjectName captures the name from the data before the next line replaces
      // Name with the localized tab header. For example, data.Name "Alpha" ends with ProjectName
      // "Alpha" and Name set to the header text.
      ProjectName = Name;
      Name = LocalizationService.Localize("ProjectCalendarsView_CalendarHeadline_TabHeader");
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // Only the calendar child and the working-day list are written back; this method does not
      // copy Name, the dates or the flags into the view data.
      ProjectWorkingDaysViewData workingDaysViewData = (ProjectWorkingDaysViewData) viewData;
      workingDaysViewData.ProjectCalendarsView = ProjectCalendarsView != null ? ProjectCalendarsView.GetViewData<ProjectCalendarsViewData>() : null;
      workingDaysViewData.WorkingDays = _workingDays.GetViewDataCollection<WorkingDayViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields nothing while this view model has no EntityId.
      if (EntityId != null)
        yield return EntityId;
    }

    private void ValidateSelectedWorkingDay()
    {
      string error = null;
      SetValidationError("SelectedWorkingDay", error);
    }

    public string Name
    {
      get
      {
        return _name;
      }
      internal set
      {
        // Returns early when the strings are equal by value; unlike the date and flag setters,
        // this internal setter runs no Validate.
        if (!(_name != value))
          return;
        _name = value;
        FirePropertyChanged(nameof (Name));
      }
    }

    private void ValidateName()
    {
      string error = null;
      SetValidationError("Name", error);
    }

    private void ValidateWorkingDays()
    {
      string error = null;
      SetValidationError("WorkingDays", error);
    }

    public bool IsReadOnly
    {
      get => _isReadOnly;
      set
      {
        if (_isReadOnly == value)
          return;
        _isReadOnly = value;
        FirePropertyChanged(nameof (IsReadOnly));
      }
    }

    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError("IsReadOnly", error);
    }

    public DateTime SelectedStartDate
    {
      get
      {
        return _selectedStartDate;
      }
      set
      {
        // Each real change re-runs the full Validate before PropertyChanged fires, so validation
        // happens before listeners are notified.
        if (_selectedStartDate == value)
          return;
        _selectedStartDate = value;
        Validate();
        FirePropertyChanged(nameof (SelectedStartDate));
      }
    }

    public DateTime SelectedEndDate
    {
      get
      {
        return _selectedEndDate;
      }
      set
      {
        if (_selectedEndDate == value)
          return;
        _selectedEndDate = value;
        Validate();
        FirePropertyChanged(nameof (SelectedEndDate));
      }
    }

    private void ValidateSelectedStartDate()
    {
      string error = null;
      SetValidationError("SelectedStartDate", error);
    }

    private void ValidateSelectedEndDate()
    {
      string error = null;
      SetValidationError("SelectedEndDate", error);
    }

    public bool IsTimeIntervalChanging
    {
      get
      {
        return _isTimeIntervalChanging;
      }
      set
      {
        if (_isTimeIntervalChanging == value)
          return;
        _isTimeIntervalChanging = value;
        Validate();
        FirePropertyChanged(nameof (IsTimeIntervalChanging));
      }
    }

    private void ValidateIsTimeIntervalChanging()
    {
      string error = null;
      SetValidationError("IsTimeIntervalChanging", error);
    }

    public bool OnDelete
    {
      get
      {
        return _onDelete;
      }
      set
      {
        if (_onDelete == value)
          return;
        _onDelete = value;
        Validate();
        FirePropertyChanged(nameof (OnDelete));
      }
    }

    private void ValidateOnDelete()
    {
      string error = null;
      SetValidationError("OnDelete", error);
    }

    public string ProjectName
    {
      get
      {
        return _projectName;
      }
      internal set
      {
        // Set internally from CopyFromViewData; equal values return early, and no validation runs.
        if (!(_projectName != value))
          return;
        _projectName = value;
        FirePropertyChanged(nameof (ProjectName));
      }
    }

    private void ValidateProjectName()
    {
      string error = null;
      SetValidationError("ProjectName", error);
    }
  }
}
