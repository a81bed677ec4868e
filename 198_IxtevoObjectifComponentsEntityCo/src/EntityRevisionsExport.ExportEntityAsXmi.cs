/*
 * Exports a chosen set of entity revisions to an XMI stream within one NHibernate session.
 * ExportEntityAsXmi runs ordered passes over one shared RevisionExportContext. First it resolves
 * and loads each requested entity through the exporter for its type. Next it walks element
 * revisions recursively so that their owned elements and state machine events are requested
 * through the context's RevisionExportCache. Then it marks every loaded entity and its children
 * for export, and finally it hands the context to XmiRevisionsExport, which writes the XML. The
 * private RevisionEntityExportInfo carries each loaded entity from one pass to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class EntityRevisionsExport
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(EntityRevisionsExport));

        public void ExportEntityAsXmi(ISession nHsession, object topmostRevisionId, IList<long> contextProjectsOrOrganizations, Stream outputStream, IEnumerable<Tuple<Type, object>> entityRevisions, long contextRevisionPointId, ExportType exportType, ExportContextKind exportContextKind)
        {
            // nHsession, topmostRevisionId and outputStream are checked up front. A null
            // entityRevisions is not checked and fails later at the foreach with
            // NullReferenceException.
            if (nHsession == null)
            {
                throw new ArgumentNullException("nHsession");
            }

            if (topmostRevisionId == null)
            {
                throw new ArgumentNullException("topmostRevisionId");
            }

            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }

            // Every later pass reads and fills this context. The export is fixed to
            // non-full-system mode with revisions disabled, and it carries the caller's revision
            // point, export type and context kind.
            var revisionExportContext = new RevisionExportContext()
                                            {
                                                XmlEnumConvert = new XmlEnumConvertBase(),
                                                IsFullSystemExport = false,
                                                AreRevisionsEnabled = false,
                                                EntitiesNamespace = XmiConstants.EntitiesNamespace,
                                                NHibernateSession = nHsession,
                                                ContextRevisionPointId = contextRevisionPointId,
                                                ExportType = exportType,
                                                ExportContextKind = exportContextKind
                                            };

            // These ids later decide, in XmiRevisionsExport, whether an exported project is
            // flagged IsExternal.
            revisionExportContext.AddContextProjectOrOrganizations(contextProjectsOrOrganizations);

            /* Preprocessing */
            _logger.Info("EntityRevisionsExport: preparing revisions for export");
            // All loading happens before any marking. Each entry keeps the resolved identifier,
            // its exporter and the loaded instance together, so the later passes do not look them
            // up again.
            IList<RevisionEntityExportInfo> entityExportInfos = new List<RevisionEntityExportInfo>();
            foreach (var entityRevision in entityRevisions)
            {
                var type = entityRevision.Item1;

                // DomainEntityWrapper is not persisted, we need to load revision for wrapped entity.
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(type))
                {
                    var attribute = DomainEntityWrapperRevisionAttribute.GetFromType(type);
                    if (attribute == null)
                    {
                        throw new ArgumentNullException("DomainEntityWrapperRevisionAttribute on EntityType '" + type.FullName + "' not found.");
                    }

                    // From here on, the wrapped entity's type replaces the wrapper type for the
                    // identifier, the exporter lookup and the load.
                    type = attribute.EntityType;
                }

                // The id arrives as an object and is parsed through its string form. For example,
                // a boxed int 42 becomes "42" and then 42L. Text that is not a whole number throws
                // FormatException, and a null id throws NullReferenceException.
                var identifier = new EntityIdentifier(type, long.Parse(entityRevision.Item2.ToString()));
                var entityExport = revisionExportContext.GetExporterInstance(type);
                var revisionedEntityInstance = entityExport.GetEntity(identifier, revisionExportContext);
                entityExportInfos.Add(new RevisionEntityExportInfo(identifier, entityExport, revisionedEntityInstance));
            }

            _logger.Info("EntityRevisionsExport: preparing revisions for export finished");

            /* Export */
            _logger.Info("EntityRevisionsExport: collecting element revisions");
            // Only loaded instances that implement IElementRevision are walked; all other entities
            // skip this pass.
            foreach (RevisionEntityExportInfo entityExportInfo in entityExportInfos)
            {
                IElementRevision elementRevision = entityExportInfo.RevisionInstance as IElementRevision;
                if (elementRevision != null)
                {
                    PreloadElementRevisionEntities(elementRevision, revisionExportContext);
                }
            }
            _logger.Info("EntityRevisionsExport: collecting element revisions finished");

            _logger.Info("EntityRevisionsExport: marking revisions for export");
            // Marking comes after all loading and preloading and before any XML is written,
            // because the writer works from the export state held in revisionExportContext.
            foreach (RevisionEntityExportInfo entityExportInfo in entityExportInfos)
            {
                entityExportInfo.Exporter.MarkForExportWithChildren(entityExportInfo.EntityIdentifier, revisionExportContext);
            }
            _logger.Info("EntityRevisionsExport: marking revisions for export finished");

            // Indent only affects layout. XmlWriterSettings leaves CloseOutput false by default,
            // so closing the writer at the end flushes it but leaves the caller's outputStream
            // open.
            var settings = new System.Xml.XmlWriterSettings { Indent = true };
            var xmlWriter = System.Xml.XmlWriter.Create(outputStream, settings);
            
            _logger.Info("EntityRevisionsExport: exporting project revision");
            // The topmost id is passed on and loaded there as an OrganizationRevision.
            XmiRevisionsExport.WriteProjectRevisionAsXmi(topmostRevisionId, xmlWriter, revisionExportContext);
            _logger.Info("EntityRevisionsExport: exporting project revision finished");
            
            xmlWriter.Close();
        }

        /// <summary>
        /// Depth-first walk over the ownership tree: the whole subtree below an owned element is
        /// visited before that element's state machine events are requested. No values are kept, so
        /// only the calls made with exportContext.RevisionExportCache have an effect here.
        /// </summary>
        private void PreloadElementRevisionEntities(IElementRevision contextRevision, RevisionExportContext exportContext)
        {
            var ownedElements = contextRevision.GetOwnedElements(exportContext.RevisionExportCache);
            foreach (var ownerdElementRevision in ownedElements)
            {
                PreloadElementRevisionEntities(ownerdElementRevision, exportContext);

                IStateMachineRevision stateMachineRevision = ownerdElementRevision as IStateMachineRevision;
                if (stateMachineRevision != null)
                {
                    // The returned events are discarded.
                    stateMachineRevision.GetEvents(exportContext.RevisionExportCache);
                }
            }
        }

        #region Internal Classes
        /// <summary>
        /// Holds one requested entity between passes, so its identifier, exporter and loaded
        /// revision are each resolved only once.
        /// </summary>
        private class RevisionEntityExportInfo
        {
            public RevisionEntityExportInfo(EntityIdentifier entityIdentifier, IEntityExport exporter, object revisionInstance)
            {
                EntityIdentifier = entityIdentifier;
                Exporter = exporter;
                RevisionInstance = revisionInstance;
            }

            public EntityIdentifier EntityIdentifier { get; set; }
            public IEntityExport Exporter { get; set; }
            public object RevisionInstance { get; set; }
        }
        #endregion
    }
}
