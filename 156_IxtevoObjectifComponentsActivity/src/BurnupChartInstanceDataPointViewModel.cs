/*
 * Holds one point of a burnup chart: a date with a completed and a planned story workload, filled
 * from its view data. There is no override here for copying values back. When the values are
 * copied in, the point is flagged as a future placeholder if its calendar day lies after today.
 * Each workload and date setter calls FirePropertyChanged only when the stored value actually
 * differs from the new one.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
  [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDataPointViewData))]
  public class BurnupChartInstanceDataPointViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel {
    private double _storiesCompletedWorkload;
    private System.DateTime _date;
    private double _storiesPlannedWorkload;
    protected override void CopyFromViewData(
                Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
      // The cast throws InvalidCastException if any other view data type is passed in.
      Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDataPointViewData castedViewData = ((Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.BurnupChartInstanceDataPointViewData)(viewData));
      StoriesCompletedWorkload = castedViewData.StoriesCompletedWorkload;
      Date = castedViewData.Date;
      StoriesPlannedWorkload = castedViewData.StoriesPlannedWorkload;
      // Must come after the Date assignment because it reads Date. Only the day part is compared
      // with the local current day, so a point stamped tomorrow at 00:01 is a placeholder and one
      // stamped today at 23:59 is not.
      IsFutureDataPlaceHolder = Date.Date > System.DateTime.Today;
    }
    protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
      if ((EntityId != null)) {
        yield return EntityId;
      }
    }
    /// <summary>
    /// Set only in CopyFromViewData, and as an auto property it raises no change notification of
    /// its own.
    /// </summary>
    public bool IsFutureDataPlaceHolder {
      get;
      private set;
    }

    /// <summary>
    /// The StoriesCompletedValue which is shown as a line on the
    /// BurnupChartInstance.
    /// </summary>
    public double StoriesCompletedWorkload {
      get {
        return _storiesCompletedWorkload;
      }
      internal set {
        // With double's != a NaN never equals itself, so assigning NaN fires the notification on
        // every assignment.
        if ((_storiesCompletedWorkload != value)) {
          _storiesCompletedWorkload = value;
          FirePropertyChanged("StoriesCompletedWorkload");
        }
      }
    }
    /// <summary>
    /// The date of the burnupchart data point.
    /// </summary>
    public System.DateTime Date {
      get {
        return _date;
      }
      internal set {
        if ((_date != value)) {
          _date = value;
          FirePropertyChanged("Date");
        }
      }
    }
    /// <summary>
    /// The StoriesPlannedValue which is shown as a line on the
    /// BurnupChartInstance.
    /// </summary>
    public double StoriesPlannedWorkload {
      get {
        return _storiesPlannedWorkload;
      }
      internal set {
        if ((_storiesPlannedWorkload != value)) {
          _storiesPlannedWorkload = value;
          FirePropertyChanged("StoriesPlannedWorkload");
        }
      }
    }
  }
}
