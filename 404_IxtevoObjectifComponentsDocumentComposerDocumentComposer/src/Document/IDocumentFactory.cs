using System.IO;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// Loads Word documents; the documentation service takes it to create documents from templates.
    /// </summary>
    public interface IDocumentFactory
    {
        ITextDocument LoadTextDocument(Stream stream);
    }
}
