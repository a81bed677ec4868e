/*
 * Writes a snapshot of a connected database's full-text setup to an indented UTF-8 XML file.
 * ExportConfiguration creates the writer and hands it to WriteContent, which emits the root
 * fulltextConfiguration element with three children in fixed order: machineInfo for the local
 * computer, serverInfo for the SQL Server instance with its document filters and languages, and
 * databaseInfo with stoplists and full-text indexes. Each Write method opens one element and
 * closes it before returning, so the nesting stays balanced only while that pairing is kept. All
 * values come from the DatabaseFulltextViewModel; nothing is queried here.
 */
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.IO;
using System.Xml;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager
{
    public class ConfigurationExporter
    {
        /// <summary>
        /// Overwrites any existing file at fileName; the writer is closed inside WriteContent, not
        /// here.
        /// </summary>
        public static void ExportConfiguration(
            DatabaseFulltextViewModel connectedDatabase,
            string fileName)
        {
            // Fulltext config settings
            var configSettings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "\t",
                Encoding = System.Text.Encoding.UTF8,
                NewLineOnAttributes = false,
            };

            // Open XML writer
            var xmlWriter = XmlWriter.Create(fileName, configSettings);

            // Write content
            WriteContent(xmlWriter, connectedDatabase);
        }

        private static void WriteContent(
            XmlWriter xmlWriter,
            DatabaseFulltextViewModel connectedDatabase)
        {
            // Starting the document writes the XML declaration, whose encoding comes from the
            // UTF-8 setting given to the writer.
            xmlWriter.WriteStartDocument();

            // Start document
            xmlWriter.WriteStartElement("fulltextConfiguration");

            // Machine Information
            WriteSystemInfo(xmlWriter);

            // Sql-Server and fulltext infos
            WriteServerInfo(xmlWriter, connectedDatabase);

            // Database Information
            WriteDatabaseInfo(xmlWriter, connectedDatabase);

            // End document 
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            // Closing flushes the buffered XML to the file and releases it, which
            // ExportConfiguration depends on because it never closes the writer itself.
            xmlWriter.Close();
        }

        private static void WriteSystemInfo(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("machineInfo");
            // Local machine data, as opposed to the workstation in serverInfo, which names the
            // machine hosting the SQL Server instance.
            xmlWriter.WriteElementString("workstation", Environment.MachineName);

            // OS version (e. g. Windows 7)
            var osInfo = Environment.OSVersion;
            xmlWriter.WriteElementString("systemVersion", osInfo.VersionString);

            // Is 64-Bit Operating System?
            xmlWriter.WriteElementString("is64Bit", Environment.Is64BitOperatingSystem.ToString());
            xmlWriter.WriteEndElement();
        }

        private static void WriteServerInfo(
            XmlWriter xmlWriter,
            DatabaseFulltextViewModel connectedDatabase)
        {
            xmlWriter.WriteStartElement("serverInfo");
            xmlWriter.WriteElementString("workstation", connectedDatabase.MachineName);
            xmlWriter.WriteElementString("instance", connectedDatabase.InstanceName);

            xmlWriter.WriteElementString("edition", connectedDatabase.ServerEdition);
            xmlWriter.WriteElementString("productVersion", connectedDatabase.ProductVersion);
            xmlWriter.WriteElementString("productLevel", connectedDatabase.ProductLevel);

            xmlWriter.WriteElementString("isFulltextInstalled", connectedDatabase.IsFullTextEnabled.ToString());
            xmlWriter.WriteElementString("areOffice2007FiltersIntegrated", connectedDatabase.AreOfficeFiltersInstalled.ToString());
            xmlWriter.WriteElementString("isPdfFilterIntegrated", connectedDatabase.IsPdfFilterInstalled.ToString());

            // Filters and languages are nested inside serverInfo after the scalar values, because
            // they describe the instance rather than the database.
            WriteFulltextSearchDocumentTypes(xmlWriter, connectedDatabase);
            WriteFulltextSearchLanguages(xmlWriter, connectedDatabase);

            xmlWriter.WriteEndElement();
        }

        private static void WriteFulltextSearchDocumentTypes(XmlWriter xmlWriter, DatabaseFulltextViewModel connectedDatabase)
        {
            xmlWriter.WriteStartElement("fulltextDocumentTypes");

            // One fulltextDocumentType child per entry; an empty list yields an empty
            // fulltextDocumentTypes element.
            foreach (var fulltextDocumentType in connectedDatabase.FullTextDocumentTypes)
            {
                WriteFulltextSearchDocumentType(xmlWriter, fulltextDocumentType);
            }

            xmlWriter.WriteEndElement();
        }

        private static void WriteFulltextSearchDocumentType(XmlWriter xmlWriter, FulltextDocumentTypeInfo fulltextDocumentType)
        {
            xmlWriter.WriteStartElement("fulltextDocumentType");

            // One empty element per document type, with all filter details held in attributes:
            // type, class id, filter path, version and manufacturer.
            xmlWriter.WriteAttributeString("type", fulltextDocumentType.DocumentType);
            xmlWriter.WriteAttributeString("classId", fulltextDocumentType.FilterIdentifier);
            xmlWriter.WriteAttributeString("path", fulltextDocumentType.FilterPath);
            xmlWriter.WriteAttributeString("version", fulltextDocumentType.FilterVersion);
            xmlWriter.WriteAttributeString("manufacturer", fulltextDocumentType.FilterManufacturer);

            xmlWriter.WriteEndElement();
        }


        private static void WriteFulltextSearchLanguages(
            XmlWriter xmlWriter,
            DatabaseFulltextViewModel connectedDatabase)
        {
            xmlWriter.WriteStartElement("fulltextLanguages");

            foreach (var cultureInfo in connectedDatabase.AvailableLanguages)
            {
                xmlWriter.WriteStartElement("fulltextLanguage");
                xmlWriter.WriteAttributeString("name", cultureInfo.LanguageName);
                // The LCID is formatted with the invariant culture so the written number does not
                // depend on the exporting machine's current culture.
                xmlWriter.WriteAttributeString("lcid", cultureInfo.LanguageIdentifier.ToString(CultureInfo.InvariantCulture));
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }

        private static void WriteDatabaseInfo(
            XmlWriter xmlWriter,
            DatabaseFulltextViewModel connectedDatabase)
        {
            xmlWriter.WriteStartElement("databaseInfo");
            // The database name is an attribute of databaseInfo, and its stoplists are written
            // before its indexes.
            xmlWriter.WriteAttributeString("databaseName", connectedDatabase.DatabaseName);

            // Stoplists
            WriteStoplists(xmlWriter, connectedDatabase);

            // Fulltext info and Indexes
            WriteExistingIndexes(xmlWriter, connectedDatabase);

            xmlWriter.WriteEndElement();
        }

        private static void WriteStoplists(
            XmlWriter xmlWriter,
            DatabaseFulltextViewModel connectedDatabase)
        {
            xmlWriter.WriteStartElement("fulltextStoplists");

            // Stoplists are written by name only; an index refers to its stoplist through its own
            // stoplistId attribute.
            foreach (var stoplistInfo in connectedDatabase.CombinedStoplists)
            {
                xmlWriter.WriteStartElement("stoplist");
                xmlWriter.WriteAttributeString("name", stoplistInfo.Name);
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }

        private static void WriteExistingIndexes(
            XmlWriter xmlWriter,
            DatabaseFulltextViewModel connectedDatabase)
        {
            xmlWriter.WriteStartElement("fulltextIndexes");

            foreach (var fullTextIndex in connectedDatabase.ExistingFulltextIndexes)
            {
                // Each index element carries catalog and table details as attributes and its
                // columns as child elements.
                xmlWriter.WriteStartElement("fulltextIndex");

                xmlWriter.WriteAttributeString("catalog", fullTextIndex.CatalogName);
                xmlWriter.WriteAttributeString("isAccentSensitive", fullTextIndex.IsCatalogAccent.ToString());

                xmlWriter.WriteAttributeString("table", fullTextIndex.IndexTableName);
                xmlWriter.WriteAttributeString("isEnabled", fullTextIndex.IsIndexEnabled.ToString());
                xmlWriter.WriteAttributeString("changeTracking", fullTextIndex.IndexTrackingState);
                xmlWriter.WriteAttributeString("stoplistId", fullTextIndex.IndexStoplistId.ToString());

                WriteIndexColumns(xmlWriter, fullTextIndex);

                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }

        private static void WriteIndexColumns(
            XmlWriter xmlWriter,
            FulltextIndexDetailInfo fullTextIndex)
        {
            // Emits no wrapper element, so the column elements sit directly under fulltextIndex;
            // an index without columns becomes an empty element.
            foreach (var indexColumn in fullTextIndex.IndexColumns)
            {
                xmlWriter.WriteStartElement("fulltextIndexColumn");

                xmlWriter.WriteAttributeString("column", indexColumn.IndexColumnName);
                // typeColumn is omitted when empty or whitespace, so a reader must treat a missing
                // attribute as a column with no document type column.
                if (!string.IsNullOrWhiteSpace(indexColumn.IndexTypeColumnName))
                {
                    xmlWriter.WriteAttributeString("typeColumn", indexColumn.IndexTypeColumnName);
                }

                // Language id uses the invariant culture, matching the lcid values under
                // fulltextLanguages.
                xmlWriter.WriteAttributeString("languageId", indexColumn.IndexLanguage.ToString(CultureInfo.InvariantCulture));

                xmlWriter.WriteEndElement();
            }
        }
    }
}
