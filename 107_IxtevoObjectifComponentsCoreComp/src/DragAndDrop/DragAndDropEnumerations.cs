namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Type für einen Drag&Drop-Vorgang (Verschieben oder Kopieren).
    /// </summary>
    public enum DragDropType
    {
        /// <summary>
        /// Link creates a reference rather than moving or copying.
        /// </summary>
        Move,
        Copy,
        Link,
        OnItem,
        BetweenItems
    }

    /// <summary>
    /// Ort an dem das Drop-Target losgelassen wird. Falls der Ort am Event nicht vorhanden ist, sind alle Typen erlaubt.
    /// </summary>
    public enum DragDropLocation
    {
        Above,
        On,
        Below,
        /// <summary>
        /// None means the event carries no position; then every location is allowed.
        /// </summary>
        None,
    }

    /// <summary>
    /// Ort an dem das Drop-Target losgelassen wird im TreeView. Falls der Ort am Event nicht vorhanden ist, sind alle Typen erlaubt.
    /// </summary>
    public enum TreeViewDropLocation
    {
        Over,
        On,
        Under,
        /// <summary>
        /// None has the same meaning here as for DragDropLocation.
        /// </summary>
        None,
        OnItem
    }
}
