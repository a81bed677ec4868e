using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  #region START Generated Code (Partial sync with = 'BlockViewModels/PortViewModelGenerated.g.cs')
  /// <summary>
  /// Represents a port within the object structure component.
  /// </summary>
  [ViewModel(typeof(PortViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
  public partial class PortViewModel : ViewModel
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
    /// Gets the Name refreshable property.
    /// Represents the attribute "Name". Refreshable.
    /// </summary>
    public string Name
    {
      // Reads the cached value only; it changes when CopyFromViewData runs during a refresh.
      get { return _name; }
      internal set
      {
        // Uses string value equality, so setting an equal string raises no change notification and
        // bindings do not re-render.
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
        // The old value is kept before the field is overwritten so the two can be compared after
        // the assignment.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        // Notifies only when the id actually changes, ignoring its version. Going from null to an
        // id notifies. Going from an id to null is passed to EqualsIgnoreVersion with null, so the
        // outcome depends on that method. A new version of the same entity raises no notification.
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    } // End of property 'StereoTypeId' ------------------------------

    /// <summary>
    /// This method is called to copy default values from viewData to the view model.
    /// </summary>
    /// <param name="viewData">The view data from which to copy the data. Must be of type PortViewData.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // Direct cast: any other view data type throws InvalidCastException instead of being
      // ignored.
      PortViewData specificViewData = (PortViewData)viewData;

      // from refreshable properties
      StereoTypeHierarchy = specificViewData.StereoTypeHierarchy;
      // Each assignment goes through a setter that skips unchanged values, so a refresh only
      // raises notifications for fields that differ.
      TypeName = specificViewData.TypeName;
      Name = specificViewData.Name;
      StereoTypeName = specificViewData.StereoTypeName;
      TypeId = specificViewData.TypeId;
      StereoTypeId = specificViewData.StereoTypeId;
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
        // The port's own entity is watched first, so a change to the port itself triggers a
        // refresh.
        yield return EntityId;
      }
      // The type is watched as well, so renaming the port's type refreshes the TypeName shown
      // here.
      if (TypeId != null)
      {
        yield return TypeId;
      }
      // Null ids are skipped so the refresh logic never receives null entries.
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
    } // End of method 'GetObservedEntityIds' ------------------------------
  }

  #endregion END Generated Code (Partial sync with = 'BlockViewModels/PortViewModelGenerated.g.cs')
#pragma warning disable RIA018
#pragma warning disable RIA020
#pragma warning disable RIA007
#pragma warning disable RIA008
#pragma warning disable RIA218
#pragma warning disable RIA212
#pragma warning disable 402

  #region START Generated Code (Partial sync with = 'BlockViewModels/PortViewModelGenerated.g.cs')
  public partial class PortViewModel : ViewModel
  {
    /// <summary>
    /// This field holds the deferred data of the TypeName refreshable property.
    /// </summary>
    private string _typeName;

    /// <summary>
    /// This field holds the deferred data of the TypeId refreshable property.
    /// </summary>
    private EntityId _typeId;

    /// <summary>
    /// This field holds the deferred data of the StereoTypeHierarchy refreshable property.
    /// </summary>
    private string _stereoTypeHierarchy;

    /// <summary>
    /// Gets the TypeName refreshable property.
    /// Represents the attribute "TypeName". Refreshable.
    /// </summary>
    public string TypeName
    {
      get { return _typeName; }
      internal set
      {
        if (_typeName != value)
        {
          _typeName = value;
          FirePropertyChanged(nameof(TypeName));
        }
      }
    } // End of property 'TypeName' ------------------------------

    /// <summary>
    /// Gets the TypeId refreshable property.
    /// Represents the attribute "TypeId". Refreshable.
    /// </summary>
    public EntityId TypeId
    {
      get { return _typeId; }
      internal set
      {
        EntityId oldValue = _typeId;
        _typeId = value;
        // Same rule as StereoTypeId: the comparison ignores the version, so a version bump alone
        // sends no notification.
        if ((oldValue == null && _typeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId)))
        {
          FirePropertyChanged(nameof(TypeId));
        }
      }
    } // End of property 'TypeId' ------------------------------

    /// <summary>
    /// Gets the StereoTypeHierarchy refreshable property.
    /// Represents the attribute "StereoTypeHierarchy". Refreshable.
    /// </summary>
    public string StereoTypeHierarchy
    {
      get { return _stereoTypeHierarchy; }
      internal set
      {
        // Ordinal string comparison, so a difference in case alone counts as a change.
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          FirePropertyChanged(nameof(StereoTypeHierarchy));
        }
      }
    } // End of property 'StereoTypeHierarchy' ------------------------------
  } // End of class 'PortViewModel'

  #endregion END Generated Code (Partial sync with = 'BlockViewModels/PortViewModelGenerated.g.cs')
}
