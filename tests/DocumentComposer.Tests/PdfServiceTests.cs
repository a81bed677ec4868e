using System.IO;
using System.IO.Compression;
using System.Text;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoPdf;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

public class PdfServiceTests
{
    private static void Part(ZipArchive zip, string name, string xml)
    {
        using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), Encoding.UTF8))
            writer.Write(xml);
    }

    private static string Page(string content) =>
        "<FixedPage xmlns=\"http://schemas.microsoft.com/xps/2005/06\" Width=\"816\" Height=\"528\" xml:lang=\"en-us\">" + content + "</FixedPage>";

    private static MemoryStream Xps()
    {
        var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            Part(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                + "<Relationship Id=\"R0\" Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/FixedDocumentSequence.fdseq\"/></Relationships>");
            Part(zip, "FixedDocumentSequence.fdseq", "<FixedDocumentSequence xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><DocumentReference Source=\"Documents/1/FixedDocument.fdoc\"/></FixedDocumentSequence>");
            Part(zip, "Documents/1/FixedDocument.fdoc", "<FixedDocument xmlns=\"http://schemas.microsoft.com/xps/2005/06\"><PageContent Source=\"Pages/1.fpage\"/><PageContent Source=\"Pages/2.fpage\"/></FixedDocument>");
            Part(zip, "Documents/1/Pages/1.fpage", Page("<Canvas RenderTransform=\"1,0,0,1,10,10\"><Path Data=\"F1 M 0,0 L 100,0 100,50 0,50 z\" Fill=\"#FF3366CC\"/>"
                + "<Path Data=\"M 0,60 h 100 v 20 c 10,0 10,10 0,10 Z\" Stroke=\"sc#1,0,0.5,0\" StrokeThickness=\"2\"/>"
                + "<Glyphs OriginX=\"10\" OriginY=\"120\" FontRenderingEmSize=\"16\" UnicodeString=\"Plan\" Indices=\",60;,55;,55;,55\" Fill=\"#FF000000\"/></Canvas>"));
            Part(zip, "Documents/1/Pages/2.fpage", Page(""));
        }
        stream.Position = 0;
        return stream;
    }

    [Fact]
    public void EachFixedPageBecomesAPdfPageOfItsSizeWithItsDrawing()
    {
        TestFonts.Install();

        Stream pdf = PdfService.ConvertXpsToPdf(Xps());

        Assert.Equal(0, pdf.Position);
        PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        Assert.Equal(2, document.PageCount);
        // 816 x 528 at 96 dpi is 8.5 x 5.5 inches.
        Assert.Equal(612, document.Pages[0].Width.Point, 1);
        Assert.Equal(396, document.Pages[0].Height.Point, 1);
        string content = Encoding.ASCII.GetString(document.Pages[0].Contents.CreateSingleContent().Stream.Value);
        Assert.Contains("\nf\n", content);   // the filled rectangle
        Assert.Contains(" c\n", content);   // the curve of the stroked path
        Assert.Contains("(P) Tj", content);   // the glyph run, a character at a time
        Assert.Single(document.Pages[0].Resources.Elements.GetDictionary("/Font").Elements);
    }
}
