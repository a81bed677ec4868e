namespace Ixtevo.RiaFramework.RiaViewModel
{
  /// <summary>
  /// How ViewModelService.InitViewModel waits for the server.
  /// </summary>
  public enum ExecutionMode
  {
    /// <summary>
    /// The call returns once the server has answered, with the view model filled.
    /// </summary>
    Synchronous
  }
}
