namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// The query depth a dialog's view data is initialised with, by what the dialog edits. Create: a new
    /// element, with the element view nested in the dialog data (one level).
    /// </summary>
    public enum ModelQueryEditModes
    {
        Create = 1,
    }
}
