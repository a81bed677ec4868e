namespace DocumentComposer.Tests
{
    using System.IO;
    using System.Linq;

    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;

    using Xunit;

    /// <summary>
    /// The Word document model the server's documentation services load documents with.
    /// </summary>
    public class TextDocumentTests
    {
        [Fact]
        public void TheVariablesOfASavedDocumentAreReadWhenItIsLoaded()
        {
            var written = new Aspose.Words.Document();
            written.Variables.Add("ObjectifBookmark_1", "<Property>Name</Property>");
            written.Variables.Add("Other", "x");
            var content = new MemoryStream();
            written.Save(content);

            content.Position = 0;
            var loaded = new DocumentFactory().LoadTextDocument(content);

            Assert.Equal(new[] { "ObjectifBookmark_1", "Other" }, loaded.GetVariables().Select(v => v.Key));
            Assert.Equal("<Property>Name</Property>", loaded.GetVariables().First().Value);
        }
    }
}
