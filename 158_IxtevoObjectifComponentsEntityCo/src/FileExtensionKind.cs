/*
 * Output file kinds: DOCX (0, the default) or PDF.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum FileExtensionKind
    {
        DOCX,
        PDF
    }
}
