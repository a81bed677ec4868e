/*
 * After an import or merge, goes through the inserted and updated Document entities and renames
 * each describing document to the Uuid string of the element it describes. A document counts as
 * describing when its owner's DescribingDocument has the same Id. If it does not, the document is
 * still treated as describing when the import mapped it through a "DescribingDocument" reference.
 * In that case it is made the owner's describing document, and any previous one is removed. Those
 * mapped ids are read once per run from the import context's XMI maps, and only when first needed.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class DocumentPostImportService : PostImportServiceBase
    {
        /// <summary>
        /// Reports the service as needed for every import kind; whether it acts on a given import
        /// is decided by the two Can... checks below.
        /// </summary>
        public override bool IsNecessaryPostImportServiceForAllImportKinds
        {
            get { return true; }
        }

        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // The creation step runs only for Import and VariantInProjectMerge; every other import
            // type, such as Restore or DeliverFile, returns false.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Import:
                case ImportType.VariantInProjectMerge:
                {
                    return true;
                }

                default:
                {
                    return false;
                }
            }
        }

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // OverwriteAll is tested first, so it blocks the merge step even for import types that
            // the switch below would accept.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.OverwriteAll)
            {
                return false;
            }

            // Restore and MigrateMerge are excluded; any other type, Import included, lets the
            // merge step run.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Restore:
                case ImportType.MigrateMerge:
                {
                    return false;
                }

                default:
                {
                    return true;
                }
            }
        }

        public override void ExecutePostSystemCreationOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            // Deleted entities are not passed on; only inserted and updated documents can need a
            // new name.
            UpdateDescribingDocumentNames(session, importContextBase, insertedEntities, updatedEntities);
        }

        public override void ExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            // Uses the same rename logic as the creation step, so both paths treat describing
            // documents alike.
            UpdateDescribingDocumentNames(session, importContextBase, insertedEntities, updatedEntities);
        }

        private static void UpdateDescribingDocumentNames(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities)
        {
            // Stays null until the first document that does not describe its owner shows up, so no
            // XMI lookup happens when every document already describes its owner.
            IList<long> describingDocumentIds = null;
            // Entities are matched by their concrete type name; inserted ids are visited before
            // updated ones.
            foreach (EntityId id in insertedEntities.Concat(updatedEntities).Where(id => id.EntityTypeId == typeof(Document).FullName))
            {
                // Ids that the session can no longer resolve are skipped without any change.
                Document document = session.QueryEntity<Document>(id);
                if (document == null)
                {
                    continue;
                }

                // When this returns the owner, the rename below uses that owner's Uuid straight
                // away; otherwise the branch decides whether the document should become
                // describing.
                IElement describedElement = GetDescribedElement(document);
                if (describedElement == null)
                {
                    // The document is not a describing document of the owning element.
                    // If this describing document was created, we need to rename it.
                    if (describingDocumentIds == null)
                    {
                        // Collect all new created describing document ids
                        describingDocumentIds = InitDescribingDocumentIdCollection(importContextBase);
                    }

                    // The list holds only ids mapped from "DescribingDocument" references, so
                    // documents that arrived through other references keep their name and owner
                    // link.
                    if (!describingDocumentIds.Contains(document.Id))
                    {
                        // The document was not created and should be left unchanged. 
                        continue;
                    }

                    // The document was created as a describing document but no describing document context was used.
                    // If the owning element has a describing document, it has to be removed.
                    describedElement = document.Owner;
                    // The current describing document is captured before reassignment so it can
                    // still be removed after the owner points at the imported one.
                    if (document.Owner.DescribingDocument != document)
                    {
                        Document existingDoc = document.Owner.DescribingDocument;
                        document.Owner.DescribingDocument = document;

                        // A null here means the owner had no describing document, so nothing is
                        // removed.
                        if (existingDoc != null)
                        {
                            // Safe remove
                            existingDoc.Remove();
                        }
                    }
                }

                // Rename the document to describing uuid
                document.Name = describedElement.Uuid.ToString();
            }
        }

        /// <summary>
        /// Collect all new created describing document ids.
        /// </summary>
        /// <param name="importContextBase">The import context base to collect describing documents.</param>
        /// <returns>The id collection of describing documents.</returns>
        private static IList<long> InitDescribingDocumentIdCollection(ImportContextBase importContextBase)
        {
            // Duplicate ids are filtered below, so each document id appears at most once.
            IList<long> result = new List<long>();

            List<string> describingDocumentXmiIds;
            object describingDocumentId;
            // If the import recorded no "DescribingDocument" reference, the list stays empty and
            // no non-describing document gets renamed or attached.
            if (importContextBase.ReferencePropertyToXmiId.TryGetValue("DescribingDocument", out describingDocumentXmiIds))
            {
                foreach (string describingDocumentXmiId in describingDocumentXmiIds)
                {
                    // Only mappings that resolve to a long are kept, because the caller compares
                    // them with Document.Id.
                    if (importContextBase.XmiIdToEntityIdMapping.TryGetEntityIdByXmiId(describingDocumentXmiId, out describingDocumentId) && describingDocumentId is long)
                    {
                        long describingDocumentIdLong = (long)describingDocumentId;
                        if (!result.Contains(describingDocumentIdLong))
                        {
                            result.Add(describingDocumentIdLong);
                        }
                    }
                }
            }

            return result;
        }

        private static IElement GetDescribedElement(Document document)
        {
            // Compares by Id rather than by reference; returns the owner only when it exists and
            // its DescribingDocument carries this document's Id, otherwise null.
            return document.Owner != null && document.Owner.DescribingDocument != null && document.Owner.DescribingDocument.Id == document.Id ? document.Owner : null;
        }
    }
}
