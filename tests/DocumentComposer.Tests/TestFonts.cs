/*
 * Serves fonts to PDFsharp in tests. Install registers one shared resolver, which maps every
 * family to a regular or bold face name, and GetFont reads that face's .ttf from under
 * /usr/share/fonts.
 */
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

// PDFsharp finds no system fonts off Windows: every family is served from a DejaVu file here.
internal class TestFonts : IFontResolver
{
    private static readonly object Lock = new object();

    public static void Install()
    {
        // The lock ensures concurrent tests register the resolver only once. On Windows no
        // resolver is set.
        lock (Lock)
            if (GlobalFontSettings.FontResolver == null && System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
                GlobalFontSettings.FontResolver = new TestFonts();
    }

    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
    }

    public byte[] GetFont(string faceName)
    {
        string file = Directory.GetFiles("/usr/share/fonts", faceName + ".ttf", SearchOption.AllDirectories).First();
        return File.ReadAllBytes(file);
    }
}
