namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls
{
    /// <summary>
    /// A component which supports close operation e.g. by pressing the X button in the title bar.
    /// </summary>
    public interface IClosable
    {
        /// <summary>
        /// Returns true if the default close opreation is possible.
        /// </summary>
        bool CanClose();

        /// <summary>
        /// Called just prior the implementation is closed (the actual close action is usually delegated to the parent 
        /// ui component). The ui component will be relocated to container of pending objects. 
        /// </summary>
        void Close();

        /// <summary>
        /// Returns true if the element has been closed
        ///  and false if not. If true the close operation has been executed successfully.
        /// Don't call repeatedly once the component has been closed.
        /// </summary>
        bool IsClosed { get; set; }
    }
}
