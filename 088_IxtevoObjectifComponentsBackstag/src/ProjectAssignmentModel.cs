/*
 * Holds the name and stereotype hierarchy of one project assignment as a view model filled from
 * ProjectAssignmentData. The framework pushes data in through CopyFromViewData, whose assignments
 * go through internal setters that raise change notifications only on actual changes.
 * GetObservedEntityIds reports the model's own entity id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [RiaFramework.RiaViewModel.ViewModel( typeof( ProjectAssignmentData ) )]
  public class ProjectAssignmentModel
    : RiaFramework.RiaViewModel.ViewModel
  {
    #region Public Properties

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
          // Raised only when the value differs, so reloading identical data produces no
          // notification.
          FirePropertyChanged( "Name" );
        }
      }
    }

    public ProjectAssignmentModel()
    {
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

    #region Protected Methods

    protected override void CopyFromViewData( RiaFramework.RiaViewData.ViewData viewData )
    {
      // A view data of any other type makes this cast throw InvalidCastException.
      ProjectAssignmentData typedViewData = (ProjectAssignmentData)viewData;
      Name = typedViewData.Name;
      StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
    }

    /// <summary>
    /// Yields nothing when EntityId is null, otherwise exactly that one id.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
      {
        yield return EntityId;
      }
    }

    #endregion Protected Methods

    #region Private Fields

    private string _name;

    #endregion Private Fields


    #region Private Fields

    private string _stereoTypeHierarchy;

    #endregion Private Fields
  }
}
