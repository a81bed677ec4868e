/*
 * Decrypts an exported XMI file and reads it with a forward-only XmlReader into an entity map.
 * Each element with an id, uuid and type becomes an entity, and its children are the qualifying
 * elements nested in it, read recursively through subtree readers. Each entity's type is resolved
 * through the comparison context as it is read.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    internal static class XmiFileInterpreter
    {
        internal static XmiEntityMap ReadXmiExportFile(ActiveXmiConflictInformation compareContext, string schemaVersion, string exportFileName)
        {
            XmiEntityMap entityStructure = null;
            using (var exportDecryptedStream = new ExportImportEncryptedStream(exportFileName, ExportImportEncryptedStream.TransformType.Decryption))
            {
                entityStructure = EntireXmiToDictionary(compareContext, exportDecryptedStream);
            }

            return entityStructure;
        }

        private static XmiEntityMap EntireXmiToDictionary(ActiveXmiConflictInformation compareContext, ExportImportEncryptedStream stream)
        {
            var xmiEntityMap = new XmiEntityMap();
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings()))
            {
                while (reader.Read())
                {
                    // Every element other than XMI and ExportInfo reached at this level is tried
                    // as a root with no parent. An entity's nested elements never reach this loop,
                    // because ReadElement consumes them and leaves the reader on the entity's end
                    // tag.
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName != "XMI" && reader.LocalName != "ExportInfo")
                    {
                        ReadElement(reader, compareContext, null, xmiEntityMap);
                    }
                }
            }

            stream.Seek(0, SeekOrigin.Begin);
            return xmiEntityMap;
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private static XmiEntityInformation ReadElement(XmlReader xmlReader, ActiveXmiConflictInformation compareContext, XmiEntityInformation parentInformation, XmiEntityMap xmiEntityMap)
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                return null;
            }

            var attributes = GetAttributes(xmlReader);
            var xmiId = XmiAttributeHelper.GetXmiId(attributes);
            var uuid = XmiAttributeHelper.GetXmiUuid(attributes);
            var ouid = XmiAttributeHelper.GetXmiUuid(attributes);
            var xmiType = XmiAttributeHelper.GetXmiType(attributes);
            // Elements missing any of id, uuid or type are dropped. Inside an element their whole
            // subtree is passed over unread, leaving the reader on the end tag; a top-level one
            // (such as XMI.content) is a wrapper whose children the caller reads as roots.
            if (string.IsNullOrWhiteSpace(xmiId) || string.IsNullOrWhiteSpace(uuid) || string.IsNullOrWhiteSpace(ouid) || string.IsNullOrWhiteSpace(xmiType))
            {
                if (parentInformation != null && !xmlReader.IsEmptyElement)
                {
                    using (xmlReader.ReadSubtree())
                    {
                    }
                }

                return null;
            }

            // The hierarchy id is the chain of ancestor xmi ids, each followed by a comma; for
            // example, root "a1" and child "b2" give "a1,b2,".
            var xmiEntityInformation = new XmiEntityInformation(parentInformation, xmiId, uuid, ouid, xmiType)
            {
                Attributes = attributes,
                HierarchicalEntityId = (parentInformation == null ? string.Empty : parentInformation.HierarchicalEntityId) + xmiId + ","
            };

            // Throws if the type has no importer, which stops reading the whole file.
            xmiEntityInformation.EntityType = compareContext.GetTypeType(xmiEntityInformation.Type);
            xmiEntityMap.AddEntity(xmiEntityInformation);
            if (xmlReader.IsEmptyElement)
            {
                return xmiEntityInformation;
            }

            using (var subtreeReader = xmlReader.ReadSubtree())
            {
                // The first Read puts the subtree reader on this entity's own start tag, so the
                // loop only sees its content.
                subtreeReader.Read();
                while (subtreeReader.Read())
                {
                    var childInfo = ReadElement(subtreeReader, compareContext, xmiEntityInformation, xmiEntityMap);
                    if (childInfo != null)
                    {
                        // After the child's recursive read, the reader sits on that child's end
                        // tag (or on the element itself if it is empty), so LocalName is the
                        // child's element name and serves as the collection name. Grandchildren
                        // were consumed by the recursion and attached to the child, not here.
                        xmiEntityInformation.AddChild(subtreeReader.LocalName, childInfo.XmiId);
                    }
                }
            }

            return xmiEntityInformation;
        }

        internal static Dictionary<string, string> GetAttributes(XmlReader xmlReader)
        {
            var attributes = new Dictionary<string, string>();
            while (xmlReader.MoveToNextAttribute())
            {
                // Keys are qualified names as written, prefix included. MoveToElement afterwards
                // returns the reader to the element so IsEmptyElement and ReadSubtree work on it.
                attributes.Add(xmlReader.Name, xmlReader.Value);
            }

            xmlReader.MoveToElement();

            return attributes;
        }
    }
}
