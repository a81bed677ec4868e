/*
 * Holds the target requirement child and supplies the entity ids used as context for deviance
 * commands: the target's id when a target is set, otherwise an empty list.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  public partial class RequirementDialogDerivedFromViewModel
  {
    private ReqDialogRequirementViewModel _targetRequirement;
    [ViewModelSetProperty(nameof(RequirementDialogDerivedFromViewData.TargetRequirement))]
    public ReqDialogRequirementViewModel TargetRequirement
    {
      get
      {
        return _targetRequirement;
      }
      set
      {
        // Comparison is by reference, so reassigning the same instance does nothing. A new
        // instance is parented to this view model, then validated and announced; setting null
        // skips the parenting.
        if (_targetRequirement != value)
        {
          _targetRequirement = value;
          if( _targetRequirement != null )
          {
            _targetRequirement.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged(nameof(TargetRequirement));
        }
      }
    }
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {

      if (TargetRequirement != null)
      {
        return new List<EntityId> { TargetRequirement.EntityId };
      }
      else
      {
        return new List<EntityId> { };
      }

    }
  }
}
