namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// The heads drawn at a link's ends, as LinkControl.EdgeHeads holds them; nothing reads their
    /// members yet.
    /// </summary>
    public class EdgeHeads
    {
    }
}
