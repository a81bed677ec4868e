namespace Ixtevo.RiaFramework.RiaViewModel
{
  /// <summary>
  /// How a query treats a view of the context that may be open already.
  /// </summary>
  public enum QueryExistingViewOption
  {
    /// <summary>
    /// A distinct view model is queried for the context on every call.
    /// </summary>
    AlwaysAskForDistinctView,
    /// <summary>
    /// A further view shows the view model already held for the context; only without one is it queried.
    /// </summary>
    AskForOpeningFurtherView
  }
}
