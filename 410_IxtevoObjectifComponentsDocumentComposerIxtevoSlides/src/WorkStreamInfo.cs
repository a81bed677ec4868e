namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides
{
    /// <summary>A work stream shown on a slide of its own: name, description (plain text) and the icon of its current state.</summary>
    public class WorkStreamInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public byte[] CurrentStateIcon { get; set; }
    }
}
