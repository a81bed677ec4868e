/*
 * Exposes a block interface operation's name, stereotype name, stereotype id and stereotype
 * hierarchy. Code outside this assembly can read these values but cannot set them. Each internal
 * setter raises a change event only when its value changes. CopyFromViewData fills the values from
 * BlockInterfaceOperationViewData; the class does no validation and writes nothing back.
 * GetObservedEntityIds reports the model's own entity and its stereotype's entity.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModel(typeof(BlockInterfaceOperationViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class BlockInterfaceOperationViewModel : ViewModel
  {
    public string Name
    {
      get
      {
        return _name;
      }
      internal set
      {
        if ( _name != value )
        {
          _name = value;
          FirePropertyChanged( "Name" );
        }
      }
    }

    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      internal set
      {
        if ( _stereoTypeName != value )
        {
          _stereoTypeName = value;
          FirePropertyChanged( "StereoTypeName" );
        }
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        // Always stores the new id, but fires "StereoTypeId" only when it goes from null to a
        // value or when EqualsIgnoreVersion says the old and new ids differ.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if ( ((oldValue == null) && (_stereoTypeId != null)) ||
             ((oldValue != null) && (!oldValue.EqualsIgnoreVersion(_stereoTypeId))) )
          FirePropertyChanged( "StereoTypeId" );
      }
    }

    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      internal set
      {
        if ( _stereoTypeHierarchy != value )
        {
          _stereoTypeHierarchy = value;
          FirePropertyChanged( "StereoTypeHierarchy" );
        }
      }
    }

    public BlockInterfaceOperationViewModel()
    {
    }

    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    override protected void CopyFromViewData(ViewData viewData)
    {
      // Each assignment goes through its internal setter, so only values that actually changed
      // raise events.
      BlockInterfaceOperationViewData typedViewData = (BlockInterfaceOperationViewData)viewData;
      Name = typedViewData.Name;
      StereoTypeName = typedViewData.StereoTypeName;
      StereoTypeId = typedViewData.StereoTypeId;
      StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
    }

    override protected IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Both ids are skipped when null, so the sequence may be empty.
      if (EntityId != null) yield return EntityId;
      if (StereoTypeId != null) yield return StereoTypeId;
    }
  }
}
