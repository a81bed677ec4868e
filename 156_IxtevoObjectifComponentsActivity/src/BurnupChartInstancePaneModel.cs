/*
 * Models the burnup chart pane: the pane header, the activity and chart names, the largest
 * completed-stories value and a collection of child data point view models. CopyFromViewData fills
 * the scalar values, rebuilds the data points from the view data's collection, then builds the
 * header from a localized template and supplies a localized default title when no name came in.
 * Data points enter through CreateItemInDataPoints, through AddChild when children are attached by
 * property name, or through that collection copy. GetChildren reports them next to the base
 * children, and outside code sees them only through the read-only DataPoints wrapper.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
  [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstancePaneData))]
  public class BurnupChartInstancePaneModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel {
    private string _header;
    private string _activityName;
    private string _name;
    private double _maxValueStoriesCompleted;
    /// <summary>
    /// Header of the pane and identifies the pane when it is docked.
    /// </summary>
    public string Header {
      get {
        return _header;
      }
      set {
        if ((_header != value)) {
          _header = value;
          FirePropertyChanged("Header");
        }
      }
    }
    /// <summary>
    /// Name of the context activity.
    /// </summary>
    public string ActivityName {
      get {
        return _activityName;
      }
      internal set {
        if ((_activityName != value)) {
          _activityName = value;
          FirePropertyChanged("ActivityName");
        }
      }
    }
    /// <summary>
    /// Name of the burnup chart instance.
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
    /// The only mutable store of data points; every addition and removal goes through it, and
    /// DataPoints just wraps it.
    /// </summary>
    private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<BurnupChartInstanceDataPointViewModel> _dataPoints = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<BurnupChartInstanceDataPointViewModel>();
    public BurnupChartInstancePaneModel() {
      // ReadOnlyObservableCollection is a live view over _dataPoints, so its contents and change
      // events follow the private collection without the property ever being reassigned.
      DataPoints = new System.Collections.ObjectModel.ReadOnlyObservableCollection<BurnupChartInstanceDataPointViewModel>(_dataPoints);
    }
    public System.Collections.ObjectModel.ReadOnlyObservableCollection<BurnupChartInstanceDataPointViewModel> DataPoints {
      get;
      private set;
    }

    /// <summary>
    /// With localInitialization the point is built here and initialised with the pane's own
    /// EntityId and this pane as parent; otherwise ViewModelService creates it. Either way it is
    /// appended to _dataPoints and returned so the caller can set it up further.
    /// </summary>
    public BurnupChartInstanceDataPointViewModel CreateItemInDataPoints(bool localInitialization) {
      BurnupChartInstanceDataPointViewModel viewModel;
      if (localInitialization) {
        viewModel = new BurnupChartInstanceDataPointViewModel();
        viewModel.InitNew(EntityId, this);
      } else {
        viewModel = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<BurnupChartInstanceDataPointViewModel>(this);
      }
      _dataPoints.Add(this, viewModel);
      return viewModel;
    }

    public void RemoveItemFromDataPoints(BurnupChartInstanceDataPointViewModel item) {
      _dataPoints.Remove(item);
    }

    /// <summary>
    /// The returned list holds the base children followed by each data point in collection order.
    /// </summary>
    protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren() {
      var children = base.GetChildren();
      children.AddRange(_dataPoints.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
      return children;
    }

    /// <summary>
    /// Only the "DataPoints" property name is handled here; any other name goes to the base class.
    /// In both cases the child gets this pane as its parent afterwards.
    /// </summary>
    protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName) {
      switch (propertyName) {
        case "DataPoints":
          _dataPoints.Add(((BurnupChartInstanceDataPointViewModel)(childViewModel)));
          break;
        default:
          base.AddChild(childViewModel, propertyName);break;
      }
      childViewModel.SetParentViewModel(this);
    }
    protected override void CopyFromViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstancePaneData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstancePaneData)(viewData));
      ActivityName = castedViewData.ActivityName;
      Name = castedViewData.Name;
      // This setter also runs Validate when the value changes.
      MaxValueStoriesCompleted = castedViewData.MaxValueStoriesCompleted;
      _dataPoints.CopyFromViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDataPointViewData>(this, castedViewData.DataPoints);
      // Raised explicitly after the collection copy, because the DataPoints property keeps the
      // same wrapper instance and would otherwise announce nothing.
      FirePropertyChanged("DataPoints");
      // ActivityName was assigned above, so the template's placeholder receives the new name; if
      // the localized template holds no {0}, the name does not appear in the header.
      Header = string.Format(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("BurnupChartInstancePane_Header"), ActivityName);
      // A null or empty incoming name is replaced by the localized title, so after a copy Name
      // holds either the incoming text or that title.
      if ((string.IsNullOrEmpty(Name))){
        Name = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("BurnupChartInstancePane_Title");
      }
    }
    /// <summary>
    /// Only the pane's own id is observed; each data point yields its own id in its own model.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
      if ((EntityId != null)) {
        yield return EntityId;
      }
    }
    /// <summary>
    /// The maximum stories completed value of the chart.
    /// </summary>
    public double MaxValueStoriesCompleted {
      get {
        return _maxValueStoriesCompleted;
      }
      set {
        if ((_maxValueStoriesCompleted != value)) {
          _maxValueStoriesCompleted = value;
          Validate();
          FirePropertyChanged("MaxValueStoriesCompleted");
        }
      }
    }
    /// <summary>
    /// All five checks set a null error, so this pane reports no validation error from here.
    /// </summary>
    protected override void Validate() {
      ValidateActivityName();
      ValidateName();
      ValidateDataPoints();
      ValidateMaxValueStoriesCompleted();
      ValidateHeader();
    }
    private void ValidateActivityName() {
      string validationError = null;
      SetValidationError("ActivityName", validationError);
    }
    private void ValidateName() {
      string validationError = null;
      SetValidationError("Name", validationError);
    }
    private void ValidateDataPoints() {
      string validationError = null;
      SetValidationError("DataPoints", validationError);
    }
    private void ValidateMaxValueStoriesCompleted() {
      string validationError = null;
      SetValidationError("MaxValueStoriesCompleted", validationError);
    }
    protected override void CopyToViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstancePaneData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstancePaneData)(viewData));
    }
    private void ValidateHeader() {
      string validationError = null;
      SetValidationError("Header", validationError);
    }
  }
}
