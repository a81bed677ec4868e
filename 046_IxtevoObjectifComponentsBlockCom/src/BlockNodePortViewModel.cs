using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  #region START Generated Code (Partial sync with = 'BlockViewModels/BlockNodePortViewModelGenerated.g.cs')
  /// <summary>
  /// Represents a port within the block diagram.
  /// </summary>
  [ViewModel(typeof(BlockNodePortViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
  public partial class BlockNodePortViewModel : ViewModel
  {
    /// <summary>
    /// This field holds the deferred data of the Name refreshable property.
    /// </summary>
    private string _name;

    /// <summary>
    /// This field holds the deferred data of the StereoTypeName refreshable property.
    /// </summary>
    private string _stereoTypeName;

    /// <summary>
    /// This field holds the deferred data of the StereoTypeId refreshable property.
    /// </summary>
    private EntityId _stereoTypeId;

    /// <summary>
    /// This field holds the deferred data of the StereoTypeHierarchy refreshable property.
    /// </summary>
    private string _stereoTypeHierarchy;

    /// <summary>
    /// Gets the Name refreshable property.
    /// Represents the attribute "Name". Refreshable.
    /// </summary>
    public string Name
    {
      get { return _name; }
      internal set
      {
        if (_name != value)
        {
          _name = value;
          FirePropertyChanged(nameof(Name));
        }
      }
    } // End of property 'Name' ------------------------------

    /// <summary>
    /// Gets the StereoTypeName refreshable property.
    /// Represents the attribute "StereoTypeName". Refreshable.
    /// </summary>
    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    } // End of property 'StereoTypeName' ------------------------------

    /// <summary>
    /// Gets the StereoTypeId refreshable property.
    /// Represents the attribute "StereoTypeId". Refreshable.
    /// </summary>
    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      internal set
      {
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    } // End of property 'StereoTypeId' ------------------------------

    /// <summary>
    /// Gets the StereoTypeHierarchy refreshable property.
    /// Represents the attribute "StereoTypeHierarchy". Refreshable.
    /// </summary>
    public string StereoTypeHierarchy
    {
      get { return _stereoTypeHierarchy; }
      internal set
      {
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          FirePropertyChanged(nameof(StereoTypeHierarchy));
        }
      }
    } // End of property 'StereoTypeHierarchy' ------------------------------

    /// <summary>
    /// This method is called to copy default values from viewData to the view model.
    /// </summary>
    /// <param name="viewData">The view data from which to copy the data. Must be of type BlockNodePortViewData.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // Direct cast: any other view data type throws InvalidCastException.
      BlockNodePortViewData specificViewData = (BlockNodePortViewData)viewData;

      // from refreshable properties
      Name = specificViewData.Name;
      // Only name and stereotype data are copied; unlike PortViewModel this model has no type
      // fields.
      StereoTypeName = specificViewData.StereoTypeName;
      StereoTypeId = specificViewData.StereoTypeId;
      StereoTypeHierarchy = specificViewData.StereoTypeHierarchy;
    } // End of method 'CopyFromViewData' ------------------------------

    /// <summary>
    /// This method returns the entity ids of all entities which are used by this view model.
    /// This method is intended to be used by the automatic refresh logic. The entity ids of the observed entities are
    /// used to determine if the switch system state processing must send an update of this view model to a client session
    /// because an observed entity has changed.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Id of view model
      if (EntityId != null)
      {
        yield return EntityId;
      }
      // Watches the port and its stereotype only. Null ids are skipped.
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
    } // End of method 'GetObservedEntityIds' ------------------------------

    /// <summary>
    /// This method returns the entity ids of all entities which are used by commands for create deviation and deviant transform of this view model.
    /// This method is intended to be used by the automatic refresh logic. The entity ids of the observed entities are
    /// used to determine if the switch system state processing must send an update of this view model to a client session
    /// because an observed entity has changed.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      // Yields EntityId even when it is null, unlike GetObservedEntityIds which filters it out.
      yield return EntityId;
    } // End of method 'GetDevianceCommandContextEntityIds' ------------------------------
  }

  #endregion END Generated Code (Partial sync with = 'BlockViewModels/BlockNodePortViewModelGenerated.g.cs')
}
