namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Kinds of the FormControlReferenceNavigationKind types.
    /// </summary>
    public enum FormControlReferenceNavigationKind
    {
        /// <summary>
        /// Navigate to the definition of the selected item.
        /// </summary>
        GoToDefinition,
        /// <summary>
        /// Navigate to the search query that is the basis of this search query.
        /// </summary>
        Open,
        /// <summary>
        ///  Navigate to the definition of the element in the Visual Studio Code.
        /// </summary>
        OpenInVisualStudioCode
    }
}
