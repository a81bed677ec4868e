/*
 * Holds the name of a dynamic context-menu command for binding. CopyFromViewData casts the
 * incoming view data to its paired type and copies Name through the internal setter, which raises
 * a change notification only when the value differs. GetObservedEntityIds reports the model's own
 * entity id when one is set.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  using System.Collections.Generic;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;

  [ViewModel(typeof(ContextMenuConfigurationDynamicCommandViewData))]
  public class ContextMenuConfigurationDynamicCommandViewModel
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
        // Skipping equal values means reloading identical view data raises no "Name" change event.
        if (this._name != value)
        {
          this._name = value;
          this.FirePropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public ContextMenuConfigurationDynamicCommandViewModel()
    {
    }

    /// <summary>
    /// ContextMenuConfigurationDynamicCommand implementieren: CopyFromViewData.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // The direct cast throws InvalidCastException if view data of a type other than the one
      // named in the ViewModel attribute is passed in.
      ContextMenuConfigurationDynamicCommandViewData contextMenuConfigurationDynamicCommandViewData = (ContextMenuConfigurationDynamicCommandViewData)viewData;
      Name = contextMenuConfigurationDynamicCommandViewData.Name;
    }

    /// <summary>
    /// ContextMenuConfigurationDynamicCommand implementieren: GetObservedEntityIds.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields nothing when EntityId is null, otherwise exactly one id.
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
  }
}
