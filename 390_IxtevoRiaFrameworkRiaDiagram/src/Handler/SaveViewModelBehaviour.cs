namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
    /// <summary>
    /// Result depths the diagram handlers pass when they save a new element: AutoEvaluation
    /// returns the saved element itself (depth 0); its children follow through the refresh of
    /// the observing view models.
    /// </summary>
    public static class SaveViewModelBehaviour
    {
        public const int AutoEvaluation = 0;
    }
}
