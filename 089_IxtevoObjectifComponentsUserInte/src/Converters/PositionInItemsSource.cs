namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    ///     Position in items source
    /// </summary>
    public enum PositionInItemsSource
    {
        /// <summary>
        ///     The first item in items source
        /// </summary>
        First,

        /// <summary>
        ///     The last item in items source
        /// </summary>
        Last,

        /// <summary>
        ///     Any except first
        /// </summary>
        NotFirst,

        /// <summary>
        ///     Any except last
        /// </summary>
        NotLast
    }
}
