namespace Ixtevo.RiaFramework.RiaViewModel
{
  /// <summary>
  /// How ViewModelService.QueryViewModel obtains the view model for a context.
  /// </summary>
  public enum QueryBehaviour
  {
    /// <summary>
    /// A fresh view model is queried from the server for the context on every call.
    /// </summary>
    CreateNew,
    /// <summary>
    /// A view model of the type for the context's entity that the cache holds is taken; only
    /// without one is it queried.
    /// </summary>
    PreferCache
  }
}
