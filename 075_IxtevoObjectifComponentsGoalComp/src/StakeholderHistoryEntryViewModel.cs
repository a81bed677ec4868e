/*
 * Holds the ElementHistoryEntryViewModel for one stakeholder history entry, the item type of
 * StakeholderHistoryDialogModel's HistoryEntries. CopyFromViewData asks ViewModelFactory for that
 * child from the nested view data, or sets null when there is none; the private setter links a
 * non-null child back to this parent and notifies. AddChild fills the same field directly when the
 * framework restores children, and GetChildren reports it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
  [ViewModel(typeof (StakeholderHistoryEntryViewData))]
  [ViewModelCommandSettings(0, (SupportedExtendedViewModelCommandKind) 8)]
  public class StakeholderHistoryEntryViewModel : ViewModel
  {
    private ElementHistoryEntryViewModel _elementHistoryEntryView;

    public StakeholderHistoryEntryViewModel()
    {
    }

    public ElementHistoryEntryViewModel ElementHistoryEntryView
    {
      get
      {
        return this._elementHistoryEntryView;
      }
      private set
      {
        // Reference equality: setting the same instance again does nothing, so the child is not
        // re-parented and listeners hear nothing.
        if (this._elementHistoryEntryView == value)
          return;
        this._elementHistoryEntryView = value;
        if (this._elementHistoryEntryView != null)
          this._elementHistoryEntryView.SetParentViewModel(this);
        this.FirePropertyChanged("ElementHistoryEntryView");
      }
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      // The element history child is appended to the base children.
      children.Add(_elementHistoryEntryView);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "ElementHistoryEntryView")
        this._elementHistoryEntryView = (ElementHistoryEntryViewModel) childViewModel;
      else
        base.AddChild(childViewModel, propertyName);
      // The ElementHistoryEntryView branch bypasses the setter, so the parent link is set here
      // instead, for that branch and the base one alike.
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      StakeholderHistoryEntryViewData historyEntryViewData = (StakeholderHistoryEntryViewData) viewData;
      // GetOrCreate is passed this as parent; a missing nested view data clears the child.
      this.ElementHistoryEntryView = historyEntryViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, historyEntryViewData.ElementHistoryEntryView) : null;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }
  }
}
