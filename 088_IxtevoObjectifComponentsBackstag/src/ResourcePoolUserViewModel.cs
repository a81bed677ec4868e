/*
 * Presents one user's membership in a resource pool. CopyFromViewData copies the pool id, pool
 * name and stereotype hierarchy from ResourcePoolUserViewData into properties with internal
 * setters that raise change notifications. GetObservedEntityIds reports both the model's own
 * entity id and the pool id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [RiaFramework.RiaViewModel.ViewModel(typeof(ResourcePoolUserViewData))]
  public class ResourcePoolUserViewModel
    : RiaFramework.RiaViewModel.ViewModel
  {
    #region Public Class Initializer

    public ResourcePoolUserViewModel()
    {
    }

    #endregion Public Class Initializer

    #region Public Properties

    public EntityId ResourcePoolId
    {
      get
      {
        return _resourcePoolId;
      }
      internal set
      {
        // The new id is always stored, but notification fires only for a real change: null to an
        // id fires, and an id to a different id fires. The same id with another version is stored
        // silently, and null to null never fires.
        EntityId oldValue = _resourcePoolId;
        _resourcePoolId = value;
        if ( ( oldValue == null && _resourcePoolId != null ) ||
            ( oldValue != null && !oldValue.EqualsIgnoreVersion( _resourcePoolId ) ) )
        {
          FirePropertyChanged( "ResourcePoolId" );
        }
      }
    }

    #endregion Public Properties

    #region Protected Methods

    protected override void CopyFromViewData( RiaFramework.RiaViewData.ViewData viewData )
    {
      // Any other view data type makes this cast throw InvalidCastException.
      ResourcePoolUserViewData typedViewData = (ResourcePoolUserViewData)viewData;
      ResourcePoolId = typedViewData.ResourcePoolId;
      ResourcePoolName = typedViewData.ResourcePoolName;
      StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields zero, one or two ids, skipping whichever of the two is null.
      if ( EntityId != null )
      {
        yield return EntityId;
      }
      if ( ResourcePoolId != null )
      {
        yield return ResourcePoolId;
      }
    }

    #endregion Protected Methods

    #region Private Fields

    private EntityId _resourcePoolId;

    #endregion Private Fields


    #region Public Properties

    public string ResourcePoolName
    {
      get
      {
        return _resourcePoolName;
      }
      internal set
      {
        if ( _resourcePoolName != value )
        {
          _resourcePoolName = value;
          FirePropertyChanged( "ResourcePoolName" );
        }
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

    #endregion Public Properties

    #region Private Fields

    private string _resourcePoolName;

    #endregion Private Fields


    #region Private Fields

    private string _stereoTypeHierarchy;

    #endregion Private Fields
  }
}
