namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Kinds of special default values of a binding.
    /// </summary>
    public enum BindingSpecialDefaultValueKind
    {
        /// <summary>
        /// No special default value.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// The current date and time.
        /// </summary>
        DateTimeNow = 1
    }
}
