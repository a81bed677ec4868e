/*
 * Holds the display state of a block node's standard port: its name and the stereotype's name, id
 * and hierarchy text, all filled from a BlockNodeStandardPortViewData when the framework calls
 * CopyFromViewData. The setters are internal and raise a change notification only when the stored
 * value really changes, so bindings refresh once per real edit. GetObservedEntityIds reports the
 * port's own entity and its stereotype entity, while GetDevianceCommandContextEntityIds reports
 * the port's entity alone.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModelAttribute(typeof(BlockNodeStandardPortViewData))]
  [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.
                                     Generic)]
  public class BlockNodeStandardPortViewModel : ViewModel
  {

    #region Properties

    #region Name...
    private string _name;
    public string Name
    {
      get
      {
        return _name;
      }
      internal set
      {
        // Strings compare by value, so assigning an equal string fires no event, and assigning
        // null over null fires nothing either.
        if (_name != value)
        {
          _name = value;
          FirePropertyChanged("Name");
        }
      }
    }
    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor, needed by framework
    /// </summary>
    public BlockNodeStandardPortViewModel()
    {
    }

    #endregion

    #region ViewModel members

    #region CopyFromViewData...
    /// <summary>
    /// Copies the data from the viewData.
    /// </summary>
    /// <param name="viewData">The view data the view model is based on.</param>
    protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    {
      // viewData must be a BlockNodeStandardPortViewData, because any other type makes the as cast
      // yield null and the next line then throws a NullReferenceException.
      BlockNodeStandardPortViewData
			blockNodeStandardPortViewData =
			viewData as BlockNodeStandardPortViewData;
      
      Name = blockNodeStandardPortViewData.Name;
      StereoTypeName = blockNodeStandardPortViewData.StereoTypeName;
      StereoTypeId = blockNodeStandardPortViewData.StereoTypeId;
      StereoTypeHierarchy =
          blockNodeStandardPortViewData.StereoTypeHierarchy;
    }
    #endregion

    #region GetObservedEntityIds...
    /// <summary>
    /// Gets the list of affected entity ids
    /// </summary>
    /// <returns>List of entity ids</returns>
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId>
    GetObservedEntityIds()
    {
      // Null ids are skipped, so a port with no stereotype yields at most its own EntityId.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
    }
    #endregion

    #endregion
    
    #region Stereotype properties...
    #region StereoTypeName...
    private string _stereoTypeName;
    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged("StereoTypeName");
        }
      }
    }
    #endregion
    #region StereoTypeId...
    private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        // The field is replaced on every assignment, but the event fires only for null to non-null
        // or for a change of identity. Assigning the same entity with a newer version updates the
        // stored id silently.
        var oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if (oldValue == null && _stereoTypeId != null ||
            oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
          FirePropertyChanged("StereoTypeId");
      }
    }
    #endregion
    #region StereoTypeHierarchy...
    private string _stereoTypeHierarchy;
    /// <summary>
    /// Stereotype name with hierarchy
    /// </summary>
    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      internal set
      {
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          FirePropertyChanged("StereoTypeHierarchy");
        }
      }
    }
    #endregion
    #endregion

    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetDevianceCommandContextEntityIds()
    {
      // The node's EntityId is yielded without a null check, so this sequence always has exactly
      // one element.
      yield return EntityId;
    }
  }
}
