/*
 * Holds the name and a localized display name of a user-defined context-menu command.
 * CopyFromViewData loads only Name from the paired view data, so LocalizedDisplayName is not
 * filled there and must be set by callers through its public setter. Both setters raise a change
 * notification only on an actual change.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  using System.Collections.Generic;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;

  [ViewModel(typeof(ContextMenuConfigurationUserDefinedCommandViewData))]
  public class ContextMenuConfigurationUserDefinedCommandViewModel
    : ViewModel
  {
    private string _name;

    public string Name
    {
      get
      {
        return this._name;
      }

      internal set
      {
        if (this._name != value)
        {
          this._name = value;
          this.FirePropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// Public route to the internal setter, so callers outside the assembly change Name with the
    /// same equality check and notification.
    /// </summary>
    public void SetName(string name)
    {
      Name = name;
    }

    private string _localizedDisplayName;

    public string LocalizedDisplayName
    {
      get
      {
        return _localizedDisplayName;
      }
      set
      {
        // The early return keeps an equal assignment from raising a "LocalizedDisplayName" change
        // event.
        if (this._localizedDisplayName == value)
        {
          return;
        }
        _localizedDisplayName = value;
        FirePropertyChanged("LocalizedDisplayName");
      }
    }

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public ContextMenuConfigurationUserDefinedCommandViewModel()
    {
    }

    /// <summary>
    /// ContextMenuConfigurationUserDefinedCommand implementieren: CopyFromViewData.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws InvalidCastException for view data of any other type.
      ContextMenuConfigurationUserDefinedCommandViewData contextMenuConfigurationUserDefinedCommandViewData = (ContextMenuConfigurationUserDefinedCommandViewData)viewData;
      Name = contextMenuConfigurationUserDefinedCommandViewData.Name;
    }

    /// <summary>
    /// ContextMenuConfigurationUserDefinedCommand implementieren: GetObservedEntityIds.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
  }
}
