/*
 * Thin facade over the DocumentComposerComponent IxtevoRtf converter that turns RTF into and out
 * of HTML, plain text and PDF. Only ConvertFromHtml changes the result; the other methods pass
 * arguments and results through unchanged.
 */
using System.IO;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    public static class RtfConverter
    {
        public static string ConvertFromHtml(string html, string defaultFontFamily, double defaultFontSizeInPx)
        {
            var rtf = Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf.RtfConverter.ConvertFromHtml(html, defaultFontFamily, defaultFontSizeInPx);

            // Turns the "&ampx;" sequence in the converted output into "&".
            return rtf.Replace("&ampx;", "&");
        }

        public static string ConvertToHtml(string rtf)
        {
            return Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf.RtfConverter.ConvertToHtml(rtf);
        }

        public static string ConvertFromPlainText(string plainText, string defaultFontFamily, double defaultFontSizeInPx)
        {
            return Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf.RtfConverter.ConvertFromPlainText(plainText, defaultFontFamily, defaultFontSizeInPx);
        }

        public static string ConvertToPlainText(string rtfText)
        {
            return Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf.RtfConverter.ConvertToText(rtfText);
        }

        public static Stream ConvertToPdf(string rtfText)
        {
            return Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf.RtfConverter.ConvertToPdf(rtfText);
        }
    }
}
