/*
 * Exposes a single read-only stereotype hierarchy string; implementers need provide nothing else.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  public interface IBackstageProjectMenu
  {
    string StereoTypeHierarchyToLocalize { get; }
  }
}
