/*
 * Holds the source requirement child and supplies the entity ids used as context for deviance
 * commands: the source's id when a source is set, otherwise an empty list.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  public partial class RequirementDialogDerivingViewModel
  {
    private ReqDialogRequirementViewModel _sourceRequirement;
    [ViewModelSetProperty(nameof(RequirementDialogDerivingViewData.SourceRequirement))]
    public ReqDialogRequirementViewModel SourceRequirement
    {
      get { return _sourceRequirement; }
      set
      {
        // Comparison is by reference, so reassigning the same instance does nothing. A new
        // instance is parented to this view model, then validated and announced; setting null
        // skips the parenting.
        if (_sourceRequirement != value)
        {
          _sourceRequirement = value;
          if( _sourceRequirement != null )
          {
            _sourceRequirement.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged(nameof(SourceRequirement));
        }
      }
    }
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {

      if (SourceRequirement != null)
      {
        return new List<EntityId> { SourceRequirement.EntityId };
      }
      else
      {
        return new List<EntityId> { };
      }

    }
  }
}
