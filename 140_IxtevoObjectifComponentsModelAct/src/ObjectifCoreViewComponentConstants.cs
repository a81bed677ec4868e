namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// Ids of the core component's server services the commands call.
    /// </summary>
    public static class ObjectifCoreViewComponentConstants
    {
        public const string BrowserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
    }
}
