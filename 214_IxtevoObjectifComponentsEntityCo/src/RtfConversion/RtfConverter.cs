using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion {

    /// <summary>
    /// Converts RTF text to plain text.
    /// </summary>
    public static class RtfConverter
    {
        /// <summary>
        /// Text counts as RTF only when it starts with exactly this prefix; leading whitespace or
        /// another case makes it plain.
        /// </summary>
        private const string RtfHeader = "{\\rtf";

        /// <summary>
        /// Loads rtf text into a <see cref="FlowDocument"/>, then saves it as <see cref="DataFormats.Text"/>.
        /// </summary>
        /// <param name="formattedText">The RTF string format text that must be converted to plain text.</param>
        /// <returns>The plain text version of the RTF formatted string.</returns>
        private static string ConvertRtfToPlainText(string formattedText)
        {
            try
            {
                string plainText = null;
                
                // Convert the formatted text to a document.
                FlowDocument flowDocument = new FlowDocument();

                // Actual document begins renders from Document.ContentStart to Content.End
                TextRange textRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);

                // The RTF is fed to WPF as UTF-8 bytes; characters outside ASCII are normally
                // escaped in RTF.
                using (MemoryStream formattedTextStream =
                       new MemoryStream(Encoding.UTF8.GetBytes(formattedText)))
                {
                    // Load it into the textRange as rtf formatted.
                    textRange.Load(formattedTextStream, DataFormats.Rtf);

                    // Open new stream for plain text version
                    using (MemoryStream streamAsPlainText = new MemoryStream())
                    {
                        // Save the contents of textRange to the stream
                        textRange.Save(streamAsPlainText, DataFormats.Text);

                        // Reset Stream Position before reading it into string
                        streamAsPlainText.Position = 0;

                        using (StreamReader reader = new StreamReader(streamAsPlainText))
                        {
                            plainText = reader.ReadToEnd();
                        }

                        streamAsPlainText.Close();
                    }
                }

                return plainText;
            }
            catch (OutOfMemoryException)
            {
                //Invalid Rtf was probably input. Do nothing.
            }
            catch (Exception)
            {
                // Do nothing
            }

            // Any failure, including invalid RTF, gives an empty string rather than an exception.
            return string.Empty;
        }

        internal static bool TryExtractPlainText(string rtfText, out string plainText)
        {
            plainText = null;
            try
            {
                // Uses a Windows Forms RichTextBox on the calling thread; any parse failure makes
                // this return false with a null result.
                var richTextBox = new System.Windows.Forms.RichTextBox { Rtf = rtfText };
                plainText = richTextBox.Text;
                return true;
            }
            catch (Exception)
            {
                // Do nothing
                return false;
            }
        }

        internal static bool TryRenderPlainText(string rtfText, out string plainText)
        {
            plainText = null;
            string _plainText = null;

            // Runs on the render thread; the result is handed back through the captured local
            // because Dispatch blocks until the action has finished.
            void DispatchAction() { _plainText = ConvertRtfToPlainText(rtfText); }

            try
            {
                // Exceptions from the conversion or a thread that is not running make this return
                // false.
                RtfRenderDispatcher.Dispatch(DispatchAction);

                plainText = _plainText;
                return true;
            }
            catch (Exception)
            {
                // Do nothing
                return false;
            }
        }

        /// <summary>
        /// Return the potentialRtfText as a plain text string.
        /// </summary>
        /// <param name="rtfText">An RTF text which should be plain by conversion, if it is actually RTF.</param>
        /// <param name="ignoreCheck">Ignore check for whether affected text value is RTF or not.</param>
        /// <returns>The input text, or the converted string if it was RTF text.</returns>
        public static string GetRtfAsPlainText(this string rtfText, bool ignoreCheck = false)
        {
            // Non-RTF input, including null or whitespace, is returned unchanged unless the check
            // is skipped.
            if (!ignoreCheck && !IsRtf(rtfText))
            {
                return rtfText;
            }

            if (TryExtractPlainText(rtfText, out string outPlainText))
            {
                return outPlainText;
            }

            // A failed conversion gives an empty string, never the original RTF.
            return string.Empty;
        }

        /// <summary>
        /// Analyze potential RTF text and check if it starts with the RTF header and therefore an RTF extended string.
        /// </summary>
        /// <param name="potentialRtfText">Some string we don't know for sure if it is formatted or not.</param>
        /// <returns>True if it was an RTF string, otherwise false.</returns>
        public static bool IsRtf(this string potentialRtfText) {
            if (String.IsNullOrWhiteSpace(potentialRtfText)) {
                return false;
            }

            return potentialRtfText.StartsWith(RtfHeader);
        }
    }
}
