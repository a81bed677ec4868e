/*
 * Backs a stakeholder history dialog in the same shape as the goal history dialog: a Name, status
 * values set by other code, and a list of StakeholderHistoryEntryViewModel entries. The private
 * ViewModelCollection holds the entries, and HistoryEntries is a read-only wrapper made once in
 * the constructor, so entries change only through CreateItemInHistoryEntries,
 * RemoveItemFromHistoryEntries or the framework's AddChild. CopyFromViewData reloads Name and the
 * whole entry list from StakeholderHistoryDialogData, and GetChildren reports each entry as a
 * child so the framework can walk the tree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
  [ViewModel(typeof (StakeholderHistoryDialogData))]
  public class StakeholderHistoryDialogModel : ViewModel
  {
    private bool _operationSucceeded;
    private bool _operationFailed;
    private string _operationStatus;
    private bool _isRevisionCommandWorking;
    private readonly ViewModelCollection<StakeholderHistoryEntryViewModel> _historyEntries = new ViewModelCollection<StakeholderHistoryEntryViewModel>();

    /// <summary>
    /// These plain setters notify on every assignment, so rebinding the same value still updates
    /// listeners; only IsRevisionCommandWorking filters repeats.
    /// </summary>
    public bool OperationSucceeded
    {
      get
      {
        return this._operationSucceeded;
      }
      set
      {
        this._operationSucceeded = value;
        this.FirePropertyChanged("OperationSucceeded");
      }
    }

    public bool OperationFailed
    {
      get
      {
        return this._operationFailed;
      }
      set
      {
        this._operationFailed = value;
        this.FirePropertyChanged("OperationFailed");
      }
    }

    public string OperationStatus
    {
      get
      {
        return this._operationStatus;
      }
      set
      {
        this._operationStatus = value;
        this.FirePropertyChanged("OperationStatus");
      }
    }

    public bool IsRevisionCommandWorking
    {
      get
      {
        return this._isRevisionCommandWorking;
      }
      set
      {
        // Returning early on an equal value keeps repeated on/off toggles from raising
        // notifications.
        if (this._isRevisionCommandWorking == value)
          return;
        this._isRevisionCommandWorking = value;
        this.FirePropertyChanged("IsRevisionCommandWorking");
      }
    }

    public StakeholderHistoryDialogModel()
    {
      // The wrapper tracks the wrapped collection live, so it never needs replacing when entries
      // change.
      this.HistoryEntries = new ReadOnlyObservableCollection<StakeholderHistoryEntryViewModel>(_historyEntries);
    }

    public ReadOnlyObservableCollection<StakeholderHistoryEntryViewModel> HistoryEntries { get; private set; }

    /// <summary>
    /// Local initialisation builds the entry and calls InitNew with this dialog's EntityId and this
    /// as parent; otherwise ViewModelService creates it. The new entry is appended and returned so
    /// the caller can fill it.
    /// </summary>
    public StakeholderHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
    {
      StakeholderHistoryEntryViewModel newViewModel;
      if (localInitialization)
      {
        newViewModel = new StakeholderHistoryEntryViewModel();
        newViewModel.InitNew(this.EntityId, this);
      }
      else
        newViewModel = ViewModelService.InitViewModel<StakeholderHistoryEntryViewModel>(this, 0, null);
      this._historyEntries.Add(this, newViewModel);
      return newViewModel;
    }

    public void RemoveItemFromHistoryEntries(StakeholderHistoryEntryViewModel item)
    {
      this._historyEntries.Remove(item);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> list = base.GetChildren();
      // Entries follow the base children in the returned list.
      list.AddRange(this._historyEntries.Cast<ViewModel>());
      return list;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Only the HistoryEntries property name is handled here; other names go to the base class,
      // and the parent link is set for both.
      if (propertyName == "HistoryEntries")
        this._historyEntries.Add((StakeholderHistoryEntryViewModel) childViewModel);
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      StakeholderHistoryDialogData historyDialogData = (StakeholderHistoryDialogData) viewData;
      // Name's internal setter is declared at the end of the class and skips the notification when
      // the text is unchanged.
      this.Name = historyDialogData.Name;
      this._historyEntries.CopyFromViewDataCollection<StakeholderHistoryEntryViewData>(this, historyDialogData.HistoryEntries);
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }

    private string _name;

    public string Name
    {
      get
      {
        return this._name;
      }
      internal set
      {
        if (!(this._name != value))
          return;
        this._name = value;
        this.FirePropertyChanged("Name");
      }
    }
  }
}
