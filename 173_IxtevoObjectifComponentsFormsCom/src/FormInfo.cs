/*
 * FormInfo is a plain settable implementation of IFormInfo. It carries a form's name, entity id,
 * context stereotype id, icon bytes and stereotype hierarchy, and none of these values are
 * checked.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
  public class FormInfo : IFormInfo
  {
    public string FormName { get; set; }

    public EntityId FormEntityId { get; set; }

    public EntityId FormContextStereoTypeId { get; set; }

    public byte[] FormIcon { get; set; }

    public string StereoTypeHierarchy { get; set; }
  }
}
