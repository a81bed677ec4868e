using System;
using System.IO;
using System.Text;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoHtml;
using Xunit;

public class PreviewConverterTests
{
    [Fact]
    public void TextGetsAnHtmlPageAndImagesAnSvgPage()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        try
        {
            PreviewConverter.Convert(new MemoryStream(Encoding.UTF8.GetBytes("a < b")), ".TXT", folder, "t", 1000, 1);
            Assert.Contains("<pre>a &lt; b</pre>", File.ReadAllText(Path.Combine(folder, "t.html")));

            Assert.True(PreviewConverter.IsSupportedImage(".png"));
            PreviewConverter.Convert(new MemoryStream(new byte[] { 1, 2 }), "png", folder, "i", 500, 1);
            Assert.Contains("data:image/png;base64,AQI=", File.ReadAllText(Path.Combine(folder, "i.svg")));

            Assert.Throws<NotSupportedException>(() => PreviewConverter.Convert(new MemoryStream(), ".exe", folder, "x", 1000, 1));
        }
        finally
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
