/*
 * Builds a ReqIF XML document from the selected entities and can read just the header back from a
 * ReqIF file. Export first runs the mapping through a ReqIfImporter to get datatype definitions
 * and spec types, then stores these and the chosen mappings in the export context. A ReqIfExporter
 * then writes header, datatypes, spec types, spec objects, relations, specifications and relation
 * groups in that fixed order. While it writes, its ElementExporting event calls back into this
 * class, which uses the context to drop attribute definitions and datatypes that no enabled
 * mapping uses. Raw tool-extension XML saved on a based-on exchange is then copied in just before
 * the root element closes.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Xml;
using Specification = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification;
using RelationGroup = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup;
#endregion

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    /// <summary>
    /// Handles the ReqIF specific export import.
    /// </summary>
    internal partial class ReqIfExportImport
    {    
        /// <summary>
        /// Gets all conflict informations which are child to the source conflicts.
        /// </summary>
        /// <param name="sourceConflicts">The source conflicts.</param>
        /// <param name="availableConflicts">All available conflicts.</param>
        /// <returns>The child conflicts.</returns>
        private IEnumerable<ConflictInformation> GetChildConflictsRecursive(IEnumerable<ConflictInformation> sourceConflicts, IEnumerable<ConflictInformation> availableConflicts)
        {
            // A null source yields nothing. Each source conflict yields all of its direct children
            // first and then, depth first, their descendants. For example, if A has children B and
            // C and B has child D, source A yields B, C, D.
            if (sourceConflicts != null)
            {
                foreach (var curConflict in sourceConflicts)
                {
                    // The Where is deferred, so the recursive call below evaluates the same filter
                    // over availableConflicts again.
                    var childConflicts = availableConflicts.Where(cur => cur.ParentConflictId == curConflict.ConflictInformationUuid);

                    foreach (var curChildConflict in childConflicts)
                    {
                        yield return curChildConflict;
                    }

                    foreach (var curChild in GetChildConflictsRecursive(childConflicts, availableConflicts))
                    {
                        yield return curChild;
                    }
                }
            }
        }

        /// <summary>
        /// Only the header is wanted. The handler sets Cancel as soon as a ReqIFHeader element
        /// arrives, and the method returns the first imported header, or null if there is none.
        /// </summary>
        internal ReqIFHeader ReadReqIfHeader(string reqIfFilePath)
        {
            var importer = new ReqIfImporter();
            importer.InitHeader();
            importer.ElementImported += delegate (ElementImportedArgs args)
            {
                if (args.Element is ReqIFHeader)
                {
                    args.Cancel = true;
                }
            };

            importer.Import(reqIfFilePath);

            return importer.GetImportedObjects<ReqIFHeader>().FirstOrDefault();
        }

        /// <summary>
        /// Exports the requirements to the ReqIF-XML-File.
        /// </summary>
        /// <param name="outputStream">The stream the ReqIF content is written to.</param>
        /// <remarks>
        /// Order of export is important due to readonly hints.
        /// </remarks>
        internal void Export(RiaSession session, Stream outputStream, ReqIfExportDialogMappingViewData exportMappingView, ReqIfMapping mapping, ReqIfExchange reqIfExchange, ReqIfExchange basedOnReqIfExchange, ReqIfExportContext context)
        {
            // An empty selection throws before anything is written to the output stream.
            if (!context.EntitiesToExport.Any())
            {
                throw new ArgumentException("_MESSAGE_|EntitiesExportImport_Exceptions_NoEntitiesSelectedForExport");
            }

            //now create ReqIF-Model from scratch

            #region the datatype definitions

            var importer = new ReqIfImporter();

            importer.InitSpecType();

            // These mappings are used for two things: filtering spec types here, and the enabled
            // checks that the export handler runs later.
            var usedMappings = exportMappingView.SelectedSpecTypeMappings.Items;

            // Turns the mapping into ReqIF model objects, so the datatype and spec type
            // definitions come from the mapping and not from the entities.
            importer.Import(mapping);

            // Datatypes are kept unfiltered here. Exporter_ElementExporting drops unused ones
            // later, while they are being written.
            var datatypeDefinitions = importer.GetImportedObjects<DatatypeDefinition>().ToList();

            // Only spec types whose identifier appears in at least one selected mapping are kept.
            var specTypes = importer.GetImportedObjects<SpecType>().Where(cur => usedMappings.Any(curM => curM.SpecTypeIdentifier == cur.Identifier)).ToList();

            // The context must be filled before any Export call, because Exporter_ElementExporting
            // and IsDataTypeDefinitionInUse read Mappings and SpecTypes from it.
            context.ReqIfExchange = reqIfExchange;
            context.Mappings = usedMappings;
            context.Datatypes = datatypeDefinitions;
            context.SpecTypes = specTypes;

            #endregion

            var exporter = new ReqIfExporter();
            // The handler is attached before InitAll and before any element is written, so every
            // exported element passes the filter.
            exporter.ElementExporting += delegate (ExportingReqIfElementEventArgs e)
            {
                Exporter_ElementExporting(e, context);
            };

            exporter.InitAll();

            var xmlWriterConfiguration = new XmlWriterSettings
            {
                Indent = true
            };

            // Disposing the writer at the end of the block flushes everything written. With
            // default settings, XmlWriter leaves outputStream open for the caller.
            using (var writer = XmlWriter.Create(outputStream, xmlWriterConfiguration))
            {
                writer.WriteStartDocument();

                //<REQ-IF 
                //  xmlns="http://www.omg.org/spec/ReqIF/20110401/reqif.xsd">
                writer.WriteStartElement("REQ-IF", "http://www.omg.org/spec/ReqIF/20110401/reqif.xsd");

                //  <THE-HEADER>
                writer.WriteStartElement("THE-HEADER");

                // The header is built from the current exchange, the optional based-on exchange
                // and the title and comment entered in the export dialog.
                var reqIfHeader = ReqIfEntityConverter.ToHeader(reqIfExchange, basedOnReqIfExchange, exportMappingView.ReqIfFileExportDataView.Title, exportMappingView.ReqIfFileExportDataView.Comment);

                exporter.Export(writer, reqIfHeader);

                // </THE-HEADER>
                writer.WriteEndElement();

                //  <CORE-CONTENT>
                writer.WriteStartElement("CORE-CONTENT");

                //    <REQ-IF-CONTENT>
                writer.WriteStartElement("REQ-IF-CONTENT");

                //      <DATATYPES>
                writer.WriteStartElement("DATATYPES");
                foreach (var curDatatypeDefinition in context.Datatypes)
                {
                    exporter.Export(writer, curDatatypeDefinition);
                }

                //     </DATATYPES>
                writer.WriteEndElement();

                //      <SPEC-TYPES>
                writer.WriteStartElement("SPEC-TYPES");
                foreach (var curSpecType in context.SpecTypes)
                {
                    exporter.Export(writer, curSpecType);
                }

                //      </SPEC-TYPES>
                writer.WriteEndElement();

                // Exchange references are only created when there is an exchange to point to.
                // Relations below pass false, so they never get a reference.
                var createRef = context.ReqIfExchange != null;

                //      <SPEC-OBJECTS>
                WriteElements<Requirement>(
                    session,
                    writer,
                    "SPEC-OBJECTS",
                    (s, x, y) => ReqIfEntityConverter.ToSpecObject(s, x, y),
                    context,
                    exporter,
                    createRef);

                //      <SPEC-RELATIONS>
                WriteElements<IDomainDependency>(
                    session,
                    Constants.ValidIxteVoReqIfRelationshipFullTypeNames,
                    writer,
                    "SPEC-RELATIONS",
                    (s, x, y) => ReqIfEntityConverter.ToSpecRelation(s, x, y),
                    context,
                    exporter,
                    false);

                //      <SPECIFICATIONS>
                WriteElements<Specification>(
                    session,
                    writer,
                    "SPECIFICATIONS",
                    (s, x, y) => ReqIfEntityConverter.ToSpecification(s, x, y),
                    context,
                    exporter,
                    createRef);

                //      <SPEC-RELATION-GROUPS>
                WriteElements<RelationGroup>(
                    session,
                    writer,
                    "SPEC-RELATION-GROUPS",
                    (s, x, y) => ReqIfEntityConverter.ToRelationGroup(s, x, y),
                    context,
                    exporter,
                    createRef);

                //    </REQ-IF-CONTENT>
                writer.WriteEndElement();

                //   </CORE-CONTENT>
                writer.WriteEndElement();

                #region write back the "not happy-to-write" content

                // Tool extensions kept from an earlier exchange are written back verbatim after
                // CORE-CONTENT and inside REQ-IF.
                if (basedOnReqIfExchange != null)
                {
                    IDomainElementProperty rawExtProperties = basedOnReqIfExchange.GetReqIFToolExtensionsProperty(false);
                    if (rawExtProperties != null && rawExtProperties.ExistValueAsFileStreamFileStream())
                    {
                        using (var stream = rawExtProperties.GetFileStream(
                            "ValueAsFileStream", false, FileAccess.Read))
                        {
                            // Zero-length content is skipped, so no reader is created over an
                            // empty stream.
                            if (stream.Length > 0)
                            {
                                using (var xmlReader = XmlReader.Create(stream))
                                {
                                    // Moves past the XML declaration and whitespace to the first
                                    // content node, so WriteNode copies the stored element itself.
                                    // Passing false leaves out default attributes.
                                    xmlReader.MoveToContent();
                                    writer.WriteNode(xmlReader, false);
                                }
                            }
                        }
                    }
                }

                #endregion


                // </REQ-IF>
                writer.WriteEndElement();

                // Closes any element still open and ends the document before the writer is
                // disposed.
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// An attribute definition is cancelled when no enabled, unmerged mapping has its
        /// identifier. A datatype is cancelled when no enabled attribute of an enabled spec type
        /// uses it. All other element kinds are left alone.
        /// </summary>
        private void Exporter_ElementExporting(ExportingReqIfElementEventArgs args, ReqIfExportContext context)
        {
            if (args.Element is AttributeDefinition)
            {
                var attributeDefinition = (Identifiable)args.Element;

                if (!this.IsMappingEnabled(attributeDefinition.Identifier, context))
                {
                    args.Cancel = true;
                }
            }
            else if (args.Element is DatatypeDefinition)
            {
                if (!this.IsDataTypeDefinitionInUse((DatatypeDefinition)args.Element, context))
                {
                    args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Each datatype subclass sets a pair of functions: one picks the matching
        /// attribute-definition kind, the other reads that attribute's Type. The loop then looks
        /// for any enabled attribute whose Type == the given datatype.
        /// </summary>
        private bool IsDataTypeDefinitionInUse(DatatypeDefinition datatypeDefinition, ReqIfExportContext context)
        {
            Func<IEnumerable<AttributeDefinition>, IEnumerable<AttributeDefinition>> itemSelectionFunc = null;
            Func<AttributeDefinition, DatatypeDefinition> typeFetcherFunc = null;

            if (datatypeDefinition is DatatypeDefinitionBoolean)
            {
                itemSelectionFunc = items => items.OfType<AttributeDefinitionBoolean>();
                typeFetcherFunc = item => ((AttributeDefinitionBoolean)item).Type;
            }
            else if (datatypeDefinition is DatatypeDefinitionDate)
            {
                itemSelectionFunc = items => items.OfType<AttributeDefinitionDate>();
                typeFetcherFunc = item => ((AttributeDefinitionDate)item).Type;
            }
            else if (datatypeDefinition is DatatypeDefinitionEnumeration)
            {
                itemSelectionFunc = items => items.OfType<AttributeDefinitionEnumeration>();
                typeFetcherFunc = item => ((AttributeDefinitionEnumeration)item).Type;
            }
            else if (datatypeDefinition is DatatypeDefinitionInteger)
            {
                itemSelectionFunc = items => items.OfType<AttributeDefinitionInteger>();
                typeFetcherFunc = item => ((AttributeDefinitionInteger)item).Type;
            }
            else if (datatypeDefinition is DatatypeDefinitionReal)
            {
                itemSelectionFunc = items => items.OfType<AttributeDefinitionReal>();
                typeFetcherFunc = item => ((AttributeDefinitionReal)item).Type;
            }
            else if (datatypeDefinition is DatatypeDefinitionString)
            {
                itemSelectionFunc = items => items.OfType<AttributeDefinitionString>();
                typeFetcherFunc = item => ((AttributeDefinitionString)item).Type;
            }
            else if (datatypeDefinition is DatatypeDefinitionXHTML)
            {
                // NOTE: ReqIF does not respect the type of attribute XHTML, 
                //       instead it renders the content as string.
                itemSelectionFunc = items => items.Where(i => i is AttributeDefinitionXHTML || i is AttributeDefinitionString);
                typeFetcherFunc = (item) =>
                {
                    if (item is AttributeDefinitionXHTML)
                    {
                        return ((AttributeDefinitionXHTML)item).Type;
                    }

                    return ((AttributeDefinitionString)item).Type;
                };
            }

            // Returns true at the first match. An attribute only counts if both its spec type and
            // the attribute itself are enabled, so an enabled attribute under a disabled spec type
            // does not keep the datatype alive.
            foreach (var curType in context.SpecTypes)
            {
                if (this.IsMappingEnabled(curType.Identifier, context))
                {
                    foreach (var curAttributeDefinition in itemSelectionFunc(curType.SpecAttributes))
                    {
                        if (this.IsMappingEnabled(curAttributeDefinition.Identifier, context) &&
                            typeFetcherFunc(curAttributeDefinition) == datatypeDefinition)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The identifier is checked against spec-type identifiers and attribute-definition
        /// identifiers in every mapping. Entries marked WasMerged never count. For example, if a
        /// spec-type mapping matches and is enabled but WasMerged is true, the search goes on to
        /// its attribute mappings and to the other mappings, and returns false if nothing else
        /// matches.
        /// </summary>
        private bool IsMappingEnabled(string reqIfIdentifier, ReqIfExportContext context)
        {
            foreach (var curSpecTypeMapping in context.Mappings)
            {
                if (curSpecTypeMapping.SpecTypeIdentifier == reqIfIdentifier &&
                    curSpecTypeMapping.IsMappingEnabled && !curSpecTypeMapping.WasMerged)
                {
                    return true;
                }

                foreach (var curAttributeDefinitionMapping in curSpecTypeMapping.AttributeDefinitionMappings.Items)
                {
                    if (curAttributeDefinitionMapping.AttributeDefinitionIdentifier == reqIfIdentifier &&
                        curAttributeDefinitionMapping.IsMappingEnabled && !curAttributeDefinitionMapping.WasMerged)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes one container element holding the converted entities whose EntityTypeId is in
        /// validEntityTypeNames. The container is left out when no ids match. Ids whose entity
        /// cannot be loaded, and entities that convert to null, are skipped without writing
        /// anything.
        /// </summary>
        private void WriteElements<T>(
            RiaSession session,
            IEnumerable<string> validEntityTypeNames,
            XmlWriter writer,
            string xmlContainerElement,
            Func<RiaSession, T, ReqIfExportContext, object> convertElementFunc,
            ReqIfExportContext context,
            ReqIfExporter exporter,
            bool createReqIfExchangeRef) where T : class
        {
            // GetIds returns a list, so Any and the foreach below do not run the filter twice.
            var availableExportIds = GetIds(validEntityTypeNames, context.EntitiesToExport);
            if (availableExportIds.Any())
            {
                writer.WriteStartElement(xmlContainerElement);

                foreach (var cur in availableExportIds)
                {
                    var entity = EntityService.QueryEntity<T>(session, cur);

                    if (entity != null)
                    {
                        // A single selected entity without read access stops the whole export with
                        // an exception, while the XML is only partly written.
                        if (!EntityService.GetEntityId(session, entity).HasReadAccessKind())
                        {
                            throw new Exception("ReqIfSupportComponent_Exceptions_NotEnoughAccesRights");
                        }

                        var element = convertElementFunc(session, entity, context);
                        if (element != null)
                        {
                            exporter.Export(writer, element);
                            // The exchange reference is created only after the element has been
                            // written, and never for entities whose conversion gave null.
                            if (createReqIfExchangeRef)
                            {
                                this.CreateReqIfExchangeReference(session, context.ReqIfExchange, entity);
                            }
                        }
                    }
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Keeps the ids whose EntityTypeId exactly matches one of the given names, and keeps their
        /// original order.
        /// </summary>
        private IEnumerable<EntityId> GetIds(IEnumerable<string> entityTypeNames, IEnumerable<EntityId> availableEntityIds)
        {
            return availableEntityIds.Where(cur => entityTypeNames.Contains(cur.EntityTypeId)).ToList();
        }

        private void WriteElements<T>(
            RiaSession session,
            XmlWriter writer,
            string xmlContainerElement,
            Func<RiaSession, T, ReqIfExportContext, object> convertElementFunc,
            ReqIfExportContext context,
            ReqIfExporter exporter,
            bool createReqIfExchangeRef) where T : class
        {
            // The only allowed type name is T's full name. For WriteElements<Requirement>, that
            // means only ids whose EntityTypeId equals typeof(Requirement).FullName are exported.
            this.WriteElements<T>(session, new[] { typeof(T).FullName }, writer, xmlContainerElement, convertElementFunc, context, exporter, createReqIfExchangeRef);
        }

        /// <summary>
        /// Filters ids to those whose EntityTypeId equals T's full type name, exactly like GetIds
        /// with a single name.
        /// </summary>
        private IEnumerable<EntityId> GetIds<T>(IEnumerable<EntityId> ids)
        {
            var typeName = typeof(T).FullName;

            return ids.Where(cur => cur.EntityTypeId == typeName).ToList();
        }
    }
}
