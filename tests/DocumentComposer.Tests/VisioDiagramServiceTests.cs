/*
 * Exercises VisioDiagramService.ExportToVisio with a three-activity network plan whose schedule is
 * calculated first: Design precedes both Build and Docs. For a .vdx target the Visio 2003 XML is
 * read back to check box positions, glued arrows and line colours. For a .pdf target the test only
 * checks that PDFsharp opens a one-page document. Each test writes to a uniquely named temp file
 * and deletes it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams;
using Xunit;

public class VisioDiagramServiceTests
{
    private static readonly XNamespace V = "http://schemas.microsoft.com/visio/2003/core";

    /// <summary>
    /// Design (3) feeds Build (5) and Docs (1), so after CalculateNetworkPlan the chain
    /// Design→Build is the longer one. The .vdx test expects only the arrow into Build to be drawn
    /// in red.
    /// </summary>
    private static NetworkPlan Plan()
    {
        var plan = new NetworkPlan();
        NetworkNode a = new NetworkNode { Id = 1, Name = "Design", Duration = 3 }, b = new NetworkNode { Id = 2, Name = "Build", Duration = 5 }, c = new NetworkNode { Id = 3, Name = "Docs", Duration = 1 };
        plan.AddNode(a);
        plan.AddNode(b);
        plan.AddNode(c);
        plan.AddEdge(new NetworkEdge { Source = a, Target = b });
        plan.AddEdge(new NetworkEdge { Source = a, Target = c });
        new NetworkCalculationService().CalculateNetworkPlan(plan, true);
        return plan;
    }

    [Fact]
    public void VdxDrawsEachActivityAsABoxJoinedByArrowsWithTheCriticalOneInRed()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vdx");
        try
        {
            VisioDiagramService.ExportToVisio(Plan(), path, false);

            XElement page = XDocument.Load(path).Descendants(V + "Page").Single();
            var shapes = page.Descendants(V + "Shape").ToList();
            // A box is found by text that begins with the activity name followed by a newline. A
            // shape without text counts as empty, and Single fails if no box or several boxes
            // match.
            XElement Box(string name) => shapes.Single(s => ((string)s.Element(V + "Text") ?? "").StartsWith(name + "\n"));
            // Parsed with the invariant culture so that a comma-decimal locale on the test machine
            // does not misread the value.
            double PinX(XElement s) => double.Parse(s.Element(V + "XForm").Element(V + "PinX").Value, System.Globalization.CultureInfo.InvariantCulture);
            XElement design = Box("Design"), build = Box("Build"), docs = Box("Docs");
            Assert.True(PinX(build) > PinX(design));
            // Build and Docs are both direct successors of Design, so they must share one column
            // to its right.
            Assert.Equal(PinX(build), PinX(docs));

            var connects = page.Descendants(V + "Connect").ToList();
            // An arrow is the shape whose end point (EndX) is glued to the box. Single fails
            // unless exactly one such arrow exists.
            XElement ArrowTo(XElement box) => shapes.Single(s => connects.Any(c => (string)c.Attribute("FromCell") == "EndX" && (string)c.Attribute("ToSheet") == (string)box.Attribute("ID")
                                                                                   && (string)c.Attribute("FromSheet") == (string)s.Attribute("ID")));
            XElement toBuild = ArrowTo(build), toDocs = ArrowTo(docs);
            // The arrow into Build must also begin (BeginX) on Design.
            Assert.Contains(connects, c => (string)c.Attribute("FromSheet") == (string)toBuild.Attribute("ID") && (string)c.Attribute("FromCell") == "BeginX" && (string)c.Attribute("ToSheet") == (string)design.Attribute("ID"));
            Assert.Equal("#C00000", toBuild.Element(V + "Line").Element(V + "LineColor").Value);
            Assert.Equal("#000000", toDocs.Element(V + "Line").Element(V + "LineColor").Value);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void AnyOtherFileNameGivesAPdf()
    {
        // PDF output needs font data, which the resolver supplies off Windows.
        TestFonts.Install();
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
        try
        {
            VisioDiagramService.ExportToVisio(Plan(), path, true);

            Assert.Equal(1, PdfSharp.Pdf.IO.PdfReader.Open(path, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).PageCount);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
