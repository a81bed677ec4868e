namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System;
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

  /// <summary>
  /// One velocity point of an agile earned value chart, read-only and filled from
  /// AgileEarnedValueVelocityDataPointData.
  /// </summary>
  [ViewModelAttribute(typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AgileEarnedValueVelocityDataPointData))]
  public class AgileEarnedValueVelocityDataPointModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
  {
    #region Properties

    private global::System.DateTime _date;
    private double _velocity;
    
    /// <summary>
    /// Gets or sets the date.
    /// </summary>
    public global::System.DateTime Date
    {
      get
      {
        return _date;
      }
      internal set
      {
        if (_date != value)
        {
          var oldValue = _date;
          _date = value;
          FirePropertyChanged(nameof(this.Date));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the velocity.
    /// </summary>
    public double Velocity
    {
      get
      {
        return _velocity;
      }
      internal set
      {
        // Notifies only on a real change, so repeated loads of the same data do not redraw the
        // chart. Exact double comparison is used, so any difference counts.
        if (_velocity != value)
        {
          var oldValue = _velocity;
          _velocity = value;
          FirePropertyChanged(nameof(this.Velocity));
        }
      }
    }
    #endregion
    #region CopyFromViewData

    /// <summary>
    /// Copies all properties in this model from a given view data.
    /// </summary>
    /// <param name="viewData">
    /// The view data to be copied from.
    /// </param>
    protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    { 
      var data = (global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AgileEarnedValueVelocityDataPointData)(viewData);
      this.Date = data.Date;
      this.Velocity = data.Velocity;
    }
    #endregion

    #region EntityIdMethods

    /// <summary>
    /// Gets the EntityIds of child view models which are used by this ViewModel (e.g. IconEntityIds).
    /// </summary>
    protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
      // A velocity point observes only its own id.
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
    }
    #endregion
  }
}
