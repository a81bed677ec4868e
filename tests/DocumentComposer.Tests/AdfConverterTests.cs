/*
 * RtfToAdf returns the ADF document together with a list of the images it found, each tied to a
 * media node whose URL is set after the upload. AdfToRtf resolves media ids against a dictionary
 * of image bytes and embeds those bytes as pictures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// 413 IxtevoAdf: rich text sent to Jira Cloud as ADF, and ADF read back into rich text.
/// </summary>
public class AdfConverterTests
{
    // a 1x1 PNG
    private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    [Fact]
    public void RichTextBecomesAnAdfDocumentWithItsMarksAndImagesToUpload()
    {
        // RTF embeds picture data as lowercase hex, two digits per byte.
        string hex = string.Concat(Png.Select(b => b.ToString("x2")));
        string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Plain {\b bold}\par {\pict\pngblip\picw1\pich1 " + hex + @"}\par}";

        // The key passed here comes back as each image's SourceKey.
        var doc = AdfConverter.RtfToAdf(rtf, "description", "Content", out var media, out var messages);
        var json = JObject.Parse(JsonConvert.SerializeObject(doc));

        Assert.Equal("doc", (string)json["type"]);
        var texts = json.SelectTokens("$..content[?(@.type == 'text')]").ToList();
        // The runs are joined and trimmed because the test does not fix how text is split into
        // nodes or where spaces fall.
        Assert.Equal("Plain bold", string.Concat(texts.Select(t => (string)t["text"])).Trim());
        Assert.Equal("strong", (string)texts.Single(t => ((string)t["text"]).Contains("bold"))["marks"][0]["type"]);

        // the image waits for its upload: a media node without URL, listed with the bytes to send
        var info = Assert.Single(media);
        Assert.Equal("description", info.SourceKey);
        Assert.StartsWith(AdfConverterConstants.ImagePrefix, info.FileName);
        Assert.Equal(Png, info.Content);
        // Setting the URL on the returned node changes the serialized document, so the media list
        // holds the document's own nodes.
        info.AdfMediaNode.Attributes.Url = "https://jira.example/attachment/1";
        Assert.Contains("https://jira.example/attachment/1", JsonConvert.SerializeObject(doc));
        Assert.Empty(messages);
    }

    [Fact]
    public void AnAdfDocumentBecomesRichTextWithTheImagesOfItsMediaIds()
    {
        string adf = @"{""type"":""doc"",""version"":1,""content"":[
            {""type"":""paragraph"",""content"":[{""type"":""text"",""text"":""Hello ""},{""type"":""text"",""text"":""world"",""marks"":[{""type"":""strong""}]}]},
            {""type"":""mediaSingle"",""content"":[{""type"":""media"",""attrs"":{""id"":""m1"",""type"":""file""}}]},
            {""type"":""bulletList"",""content"":[{""type"":""listItem"",""content"":[{""type"":""paragraph"",""content"":[{""type"":""text"",""text"":""item""}]}]}]}]}";

        string rtf = AdfConverter.AdfToRtf(adf, new Dictionary<string, byte[]> { { "m1", Png } }, "Arial", 16);

        // IsRTF confirms that the output is recognised as RTF before its content is inspected.
        Assert.True(RtfConverter.IsRTF(rtf));
        Assert.Contains(@"{\b world}", rtf);
        Assert.Contains(@"\pngblip", rtf);
        Assert.Contains(string.Concat(Png.Select(b => b.ToString("x2"))), rtf);
        // In the plain-text rendering, the media paragraph gives an empty line and the list item a
        // bullet followed by a tab.
        Assert.Equal(new[] { "Hello world", "", "\u2022\titem" }, RtfConverter.ConvertToText(rtf).Split(new[] { Environment.NewLine }, StringSplitOptions.None));
    }
}
