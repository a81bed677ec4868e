namespace Ixtevo.Objectif.Components.VariationComponent.VariationXaml.Dialogs
{
    /// <summary>
    /// Category and check ids of the ReSharper inspections that the dialogs suppress.
    /// </summary>
    internal static class ReSharper
    {
        internal static class Prefix
        {
            public const string Naming = "ReSharper";
        }

        internal static class Id
        {
            public const string ParameterNaming = "InconsistentNaming";
        }
    }

    /// <summary>
    /// Reasons given with suppressed code analysis messages.
    /// </summary>
    internal static class Justification
    {
        public const string Resource = "Event handler named by the XAML resource.";
    }
}
