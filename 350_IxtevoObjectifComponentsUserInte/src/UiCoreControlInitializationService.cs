/*
 * Runs a small fixed RTF sample through RtfConverter.RebuildRtf once when ForceInitialize is
 * called, discarding the output and ignoring any failure.
 */
using System.IO;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls
{
    public static class UiCoreControlInitializationService
    {
        public static void ForceInitialize()
        {
            InitializeRTF();
        }

        private static void InitializeRTF()
        {
            try
            {
                // Carriage returns and line feeds are removed, so the converter receives the
                // sample as a single line.
                RebuildRtf(
string.Concat(@"{\",
"rtf1",
@"{\fonttbl{\f0 Calibri; }}
\f0\fs60 TestText
\par
}").Replace("\r", string.Empty).Replace("\n", string.Empty));
            }
            catch (System.Exception)
            {}
        }

        /// <summary>
        /// Writes the text into a memory stream through a StreamWriter with its default encoding,
        /// passes that stream to the converter, and reads the stream it returns back as a string.
        /// </summary>
        private static string RebuildRtf(string content)
        {
            string result = content;

            using (var memStream = new System.IO.MemoryStream())
            {
                using (var stringWriter = new StreamWriter(memStream))
                {
                    stringWriter.Write(content);
                    stringWriter.Flush();

                    using (var stringReader = new StreamReader(RtfConverter.RebuildRtf(memStream, null, 0d, false)))
                    {
                        result = stringReader.ReadToEnd();
                    }
                }
            }

            return result;
        }
    }
}
