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
    CreateNew
  }
}
