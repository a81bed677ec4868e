using System.IO;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;
using Xunit;

namespace EntitiesExportImport.Tests
{
    public class RevisionExportTests
    {
        [Fact]
        public void AGlossaryEntryWithoutADescriptionIsWrittenWithoutTheDescriptionAttribute()
        {
            var context = new RevisionExportContext();
            typeof(RevisionExportContext).GetProperty("IElementRevisionExportInstance").SetValue(context, new IElementRevisionExport());
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("GlossaryEntry");
                new GlossaryEntryRevisionExport().WriteXmiValueAttributes(new GlossaryEntryRevision(), writer, context);
                writer.WriteEndElement();
            }

            Assert.DoesNotContain("GlossaryEntryDescription", text.ToString());
        }
    }
}
