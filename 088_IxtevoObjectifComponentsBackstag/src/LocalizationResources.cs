namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Localization keys of the shared output messages, named for nameof lookups.
    /// </summary>
    internal static class LocalizationResources
    {
        public const string OutputProvider_Failed = nameof(OutputProvider_Failed);
    }
}
