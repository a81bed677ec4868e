using System;
using System.IO;
using System.Text;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Xunit;

public class RtfConverterTests
{
    private static readonly string NL = Environment.NewLine;

    [Fact]
    public void PlainTextSurvivesTheRoundTrip()
    {
        string text = "Braces {a} and \\back" + NL + "Caf\u00e9 \u2013 \u65e5\u672c\tend";
        string rtf = RtfConverter.ConvertFromPlainText(text, "Arial", 16);

        Assert.True(RtfConverter.IsRTF(rtf));
        Assert.Contains(@"\fs24", rtf);
        Assert.Equal(text, RtfConverter.ConvertToText(rtf));
        Assert.Equal("no rtf", RtfConverter.ConvertToText("no rtf"));
    }

    [Fact]
    public void TextLeavesOutTablesAndDecodesEscapes()
    {
        string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\colortbl;\red0\green0\blue0;}{\*\generator x;}\f0 Caf\'e9\par \uc1\u8364?5\par}";
        Assert.Equal("Caf\u00e9" + NL + "\u20ac5", RtfConverter.ConvertToText(rtf));
    }

    [Fact]
    public void HtmlBecomesFormattedParagraphs()
    {
        string rtf = RtfConverter.ConvertFromHtml("<p>One &amp; <b>two</b></p><p>three<br/>four</p><ol><li>x</li><li>y</li></ol>", "Arial", 12);

        Assert.Contains(@"{\b two}", rtf);
        Assert.Equal("One & two" + NL + "three" + NL + "four" + NL + "1.\tx" + NL + "2.\ty", RtfConverter.ConvertToText(rtf));
        Assert.Contains("two", RtfConverter.ConvertToHtml(rtf));
    }

    [Fact]
    public void RebuildReadsFromTheStartAndRepairsDanglingLists()
    {
        Assert.Equal("line", RtfConverter.ConvertToText(Rebuild("line", false)));

        string listRtf = @"{\rtf1{\fonttbl{\f0 Arial;}}\pard\ls1\ilvl0{\listtext \'95\tab}item\par}";
        string repaired = Rebuild(listRtf, true);
        Assert.DoesNotContain(@"\ls1", repaired);
        Assert.Contains("item", repaired);

        string intact = @"{\rtf1{\fonttbl{\f0 Arial;}}\pard plain\par}";
        Assert.Equal(intact, Rebuild(intact, true));
    }

    private static string Rebuild(string content, bool onlyLists)
    {
        using (var stream = new MemoryStream())
        {
            var writer = new StreamWriter(stream);
            writer.Write(content);
            writer.Flush();
            using (var reader = new StreamReader(RtfConverter.RebuildRtf(stream, "Arial", 12, onlyLists)))
                return reader.ReadToEnd();
        }
    }
}
