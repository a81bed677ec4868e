/*
 * A view model for a yearly-holidays import dialog that keeps its working days in one private
 * collection. The view reaches that collection two ways: a property that hands out copies, and a
 * composite list that wraps the collection itself. The constructor subscribes to the collection's
 * changes, so each working day added afterwards has its property changes forwarded as a change of
 * the whole collection property. Data moves in and out only through CopyFromViewData and
 * CopyToViewData, which map the collection to and from WorkingDayViewData.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;

  /// <summary>
  /// This is the model for the yearly holidays import dialog.
  /// </summary>
  [ViewModel(typeof(YearlyHolidaysImportDialogData))]
  public class YearlyHolidaysImportDialogModel : ValidatingViewModel
  {
    public YearlyHolidaysImportDialogModel()
    {
      // This runs before any item can be added, so every working day that enters the collection
      // later gets a PropertyChanged handler.
      _allICalImportWorkingDays.CollectionChanged += AllICalImportWorkingDays_CollectionChanged;

      InitSubElements();
    }

    #region Other

    #region properties

    private readonly ViewModelCollection<WorkingDayViewModel> _allICalImportWorkingDays =
      new ViewModelCollection<WorkingDayViewModel>();

    public ObservableCollection<WorkingDayViewModel> AllICalImportWorkingDays
    {
      get
      {
        // Each read builds a new ObservableCollection snapshot, so adding to or removing from the
        // returned object leaves the backing collection unchanged.
        return new ObservableCollection<WorkingDayViewModel>(_allICalImportWorkingDays);
      }

      set
      {
        if (_allICalImportWorkingDays != value)
        {
          // Any observable collection of working days is accepted. Items are appended to the
          // existing ones, not used to replace them.
          foreach (var item in value)
          {
            _allICalImportWorkingDays.Add(item);
          }
        }
      }
    }

    private ObservableCompositeList _subElements;

    public ObservableCompositeList SubElements
    {
      get { return _subElements; }
    }

    private void InitSubElements()
    {
      _subElements = new ObservableCompositeList();
      // The composite list holds the backing collection itself rather than a snapshot, so bindings
      // to SubElements follow later additions and removals.
      _subElements.AddList(_allICalImportWorkingDays);
    }

    #endregion properties

    #region methods

    void AllICalImportWorkingDays_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // New items are hooked and old items unhooked, so a removed working day stops raising
      // notifications here; an event carrying neither list touches no handler.
      if (e.NewItems != null)
      {
        foreach (System.ComponentModel.INotifyPropertyChanged item in e.NewItems)
          item.PropertyChanged += new PropertyChangedEventHandler(ItemPropertyChanged);
      }

      if (e.OldItems != null)
      {
        foreach (System.ComponentModel.INotifyPropertyChanged item in e.OldItems)
          item.PropertyChanged -= new PropertyChangedEventHandler(ItemPropertyChanged);
      }
    }

    void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Any property change on any working day is reported as a change of
      // AllICalImportWorkingDays, so bindings read the getter again and receive a fresh snapshot.
      FirePropertyChanged("AllICalImportWorkingDays");
    }

    private object _selectYearsCommand;
    public object SelectYearsCommand
    {
      get { return _selectYearsCommand; }
    }

    private object _deSelectYearsCommand;
    public object DeSelectYearsCommand
    {
      get { return _deSelectYearsCommand; }
    }

    #endregion methods

    #region voewmodel_copy

    protected override void Validate()
    {
      ValidateAllICalImportWorkingDays();
    }

    /// <summary>Copies viewdata into viewmodel.</summary>
    /// <param name="viewData">The viewdata.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      YearlyHolidaysImportDialogData data =
          (YearlyHolidaysImportDialogData)viewData;
      this._allICalImportWorkingDays.CopyFromViewDataCollection(this, data.AllICalImportWorkingDays);
    }

    /// <summary>Copies viewmodel into viewdata.</summary>
    /// <param name="viewData">The viewdata.</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      YearlyHolidaysImportDialogData data =
          (YearlyHolidaysImportDialogData)viewData;
      // The data's collection is replaced with one built from the current working-day view models.
      data.AllICalImportWorkingDays = this._allICalImportWorkingDays.GetViewDataCollection<WorkingDayViewData>();
    }

    /// <summary>Returns all BaseIds  observed by this.</summary>
    /// <returns>All BaseIds observed by this.</returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        // Only this model's own entity id is observed; nothing is yielded when EntityId is null.
        yield return EntityId;
      }
    }

    #endregion voewmodel_copy

    #region validation

    private void ValidateAllICalImportWorkingDays()
    {
      string error = null;
      // The error stays null, so this never records a validation error for the working days.
      SetValidationError("AllICalImportWorkingDays", error);
    }

    #endregion validation
  }
  #endregion Other
}
