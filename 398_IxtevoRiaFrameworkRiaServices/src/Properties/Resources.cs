namespace Ixtevo.RiaFramework.RiaServices.Properties
{
    /// <summary>
    /// The message keys this part's services report to the client (as "_MESSAGE_|key").
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The element chosen as target cannot hold the elements to be created.
        /// </summary>
        public static string SelectedTargetElementIsNotValidForCreatingElements
        {
            get { return "The selected target element is not valid for creating elements."; }
        }
    }
}
