/*
 * Copies the first TOOL-EXTENSIONS element of a ReqIF XML file, with its whole subtree, into an
 * output stream.
 */
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    internal partial class ReqIfExportImport
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ReqIfExportImport));

        internal void CopyToolExtensions(string filePath, Stream targetStream)
        {
            using (FileStream file = new FileStream(filePath, FileMode.Open))
            using (XmlReader reader = XmlReader.Create(file))
            {
                // ReadToFollowing scans forward to the first element with that name at any depth;
                // if there is none, nothing is written to the target stream.
                if (reader.ReadToFollowing("TOOL-EXTENSIONS"))
                    using (XmlWriter writer = XmlWriter.Create(targetStream))
                    {
                        // WriteNode copies the current element with all its children; false means
                        // attributes defaulted by a DTD or schema are not copied. Disposing the
                        // writer flushes it, and the target stream stays open under the default
                        // settings.
                        writer.WriteNode(reader, false);
                    }
            }
        }
    }
}
