/*
 * Presents a burnup chart instance with its stereotype's name, id and hierarchy, all taken from
 * view data through internal setters. There is no override for copying values back, so the model
 * is filled here but not written out. It observes its own id and, when present, the stereotype id.
 * Each setter notifies only on an actual change, and the stereotype id is compared ignoring
 * version.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
  [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceViewData))]
  [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
  public class BurnupChartInstanceViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel {
    private string _name;
    private string _stereoTypeName;
    private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;
    protected override void CopyFromViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      // The cast throws InvalidCastException for any other view data type.
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceViewData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceViewData)(viewData));
      Name = castedViewData.Name;
      StereoTypeName = castedViewData.StereoTypeName;
      // None of these setters reads another property, so the order of the four assignments carries
      // no dependency.
      StereoTypeId = castedViewData.StereoTypeId;
      StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
    }
    /// <summary>
    /// Yields zero, one or two ids depending on which are non-null.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
      if ((EntityId != null)) {
        yield return EntityId;
      }
      if ((StereoTypeId != null)) {
        yield return StereoTypeId;
      }
    }
    /// <summary>
    /// The name of the burnup chart instance.
    /// </summary>
    public string Name {
      get {
        return _name;
      }
      internal set {
        if ((_name != value)) {
          _name = value;
          FirePropertyChanged("Name");
        }
      }
    }
    /// <summary>
    /// The name of the StereoType.
    /// </summary>
    public string StereoTypeName {
      get {
        return _stereoTypeName;
      }
      internal set {
        if ((_stereoTypeName != value)) {
          _stereoTypeName = value;
          FirePropertyChanged("StereoTypeName");
        }
      }
    }
    /// <summary>
    /// The Id of the StereoType.
    /// </summary>
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {
      get {
        return _stereoTypeId;
      }
      internal set {
        Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _stereoTypeId;
        // The new id is stored even when no notification follows, so a newer version of the same
        // stereotype replaces the old object silently.
        _stereoTypeId = value;
        
        if (((oldValue == null)
                    && (_stereoTypeId != null))
              ||
              ((oldValue != null)
                    && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
          FirePropertyChanged("StereoTypeId");
        }
        
      }
    }
    /// <summary>
    /// The Hierarchy of the StereoType.
    /// </summary>
    public string StereoTypeHierarchy {
      get {
        return _stereoTypeHierarchy;
      }
      internal set {
        if ((_stereoTypeHierarchy != value)) {
          _stereoTypeHierarchy = value;
          FirePropertyChanged("StereoTypeHierarchy");
        }
      }
    }
  }
}
