/*
 * Answers one operation, QueryFileContainerToCompare, by building a view data that holds two file
 * products for one merge conflict, ready to show side by side. The conflict's UUID comes from the
 * first input view data, and the session must hold an ActiveXmiConflictInformation entry, an
 * ActiveExportImport entry, or both. When the XMI compare context is present it wins: the conflict
 * is found in that import, mapped to a file product by UUID, and each side is resolved to a
 * revision or the current entity. Otherwise the export-import context is used, which yields
 * entities only for delta imports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    public class ConflictBrowserFileProductCompareService : IModelService
    {
        /// <summary>
        /// Holds the two sides of a conflict; either may be null, but the query rejects a container
        /// where both are null.
        /// </summary>
        private class ConflictBrowserEntityContainer
        {
            public object EntityOriginal { get; set; }
            public object EntityToCompare { get; set; }
        }

        /// <summary>
        /// Carries whichever session contexts were found; when both are set, the XMI compare path
        /// is taken.
        /// </summary>
        private class ConflictBrowserInfo
        {
            public EntitiesExportImport EntitiesExportImport { get; set; }
            public ActiveXmiConflictInformation XmiCompareImportContext { get; set; }

            public bool IsXmiCompare => XmiCompareImportContext != null;

            public bool isExportImport => EntitiesExportImport != null;
        }
        #region Implementation of IModelService

        /// <summary>
        /// Dispatches on the operation id string; any id other than QueryFileContainerToCompare
        /// throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;
            if (operationId == "QueryFileContainerToCompare")
            {
                viewData = QueryFileContainerToCompare(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }
            return viewData;
        }

        public ViewData QueryFileContainerToCompare(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is considered; if it is not a ConflictEntityViewData,
            // the query returns null instead of throwing.
            ConflictEntityViewData conflictEntityViewData = inputViewDatas.FirstOrDefault() as ConflictEntityViewData;
            if (conflictEntityViewData == null)
            {
                return null;
            }
            ConflictBrowserInfo conflictBrowserInfo = GetExtendedConflictBrowserInfo(session);
            ConflictBrowserEntityContainer entityContainer =
                GetEntityContainerFromExtendedInfo(session, conflictBrowserInfo, conflictEntityViewData);

            // Two cases are treated as a missing context. One is a null container, when the
            // conflict UUID, the revision or the file product is not found. The other is a
            // container with both sides null, which a non-delta import produces.
            if (entityContainer == null || (entityContainer.EntityOriginal == null && entityContainer.EntityToCompare == null))
            {
                throw new ArgumentException("ActiveXmiConflictInformation is not set.");
            }

            return InitFileContainerViewData(session, contextEntity, entityContainer);
        }

        #endregion

        /// <summary>
        /// Reads both optional session entries and throws only when neither is present; a found
        /// entry is kept even if the other one is absent.
        /// </summary>
        private static ConflictBrowserInfo GetExtendedConflictBrowserInfo(RiaSession session)
        {
            ActiveXmiConflictInformation activeXmiConflictInformation;
            bool inXmiMode = session.TryGetExtendedSessionData("ActiveXmiConflictInformation", out activeXmiConflictInformation);

            EntitiesExportImport entitiesExportImport;

            if (!session.TryGetExtendedSessionData("ActiveExportImport", out entitiesExportImport) && !inXmiMode)
            {
                throw new ArgumentException("ActiveXmiConflictInformation is not set.");
            }
            return new ConflictBrowserInfo
            {
                EntitiesExportImport = entitiesExportImport,
                XmiCompareImportContext = activeXmiConflictInformation
            };
        }

        /// <summary>
        /// Queries the file products view data for the context entity, then appends the compare
        /// side before the original. In FileProducts, the compare entity therefore precedes the
        /// original.
        /// </summary>
        private static ViewData InitFileContainerViewData(RiaSession session, object contextEntity, ConflictBrowserEntityContainer entityContainer)
        {
            GetFileProductsViewData getFileProductsViewData = ViewDataServiceFactory.QueryViewData<GetFileProductsViewData>(session, contextEntity);
            getFileProductsViewData.FileProducts.Add(ViewDataServiceFactory.QueryViewData<GetFileProductViewData>(session, entityContainer.EntityToCompare));
            getFileProductsViewData.FileProducts.Add(ViewDataServiceFactory.QueryViewData<GetFileProductViewData>(session, entityContainer.EntityOriginal));
            return getFileProductsViewData;
        }

        private static ConflictBrowserEntityContainer GetEntityContainerFromExtendedInfo(RiaSession session, ConflictBrowserInfo extendedConflictBrowserInfo, ConflictEntityViewData conflictEntityViewData)
        {
            ConflictBrowserEntityContainer entityContainer = null;
            // The XMI compare context takes precedence when both contexts are in the session.
            if (extendedConflictBrowserInfo.IsXmiCompare)
            {
                entityContainer = GetFileProductsAndRevisionToCompare(session, conflictEntityViewData, extendedConflictBrowserInfo);
            }
            else if (extendedConflictBrowserInfo.isExportImport)
            {
                entityContainer = GetFileProductsForVariantToCompare(session, conflictEntityViewData, extendedConflictBrowserInfo);
            }

            return entityContainer;
        }

        /// <summary>
        /// Finds the conflict in the export-import's EntitiesToMerge by UUID and returns null when
        /// it is absent. For non-delta imports it returns an empty container, which the caller
        /// rejects.
        /// </summary>
        private static ConflictBrowserEntityContainer GetFileProductsForVariantToCompare(RiaSession session, ConflictEntityViewData conflictEntityViewData, ConflictBrowserInfo extendedConflictBrowserInfo)
        {
            EntitiesExportImport entitiesExportImport = extendedConflictBrowserInfo.EntitiesExportImport;
            ConflictInformation conflictInformation = entitiesExportImport.ImportContext.EntitiesToMerge
                .FirstOrDefault(ci => ci.ConflictInformationUuid == conflictEntityViewData.ConflictInfoUuid);
            if (conflictInformation == null)
            {
                return null;
            }

            var result = new ConflictBrowserEntityContainer();
            // This can only happen in delta import.
            // If you merge two elements that are in the same local database. When both elements changed an ConflictInformation is generated.
            // There is no filed EntityId to the original entity.
            if (entitiesExportImport.ImportContext.Configuration.ImportType == ImportType.Delta)
            {
                result.EntityOriginal = EntityService.QueryEntity<FileProduct>(session, (long)conflictInformation.EntityId);
                // The compare entity's id is the XmiId text after the first underscore: an XmiId
                // of "x_42" yields 42. Without an underscore, IndexOf gives -1 and the whole XmiId
                // is parsed; non-numeric text makes long.Parse throw.
                result.EntityToCompare = EntityService.QueryEntity<FileProduct>(session, long.Parse(conflictInformation.XmiId.Substring(conflictInformation.XmiId.IndexOf('_') + 1)));
            }
            return result;
        }

        /// <summary>
        /// Looks the conflict up by UUID in the XMI import's EntitiesToMerge and keeps it only if
        /// it is an XmiConflictInformation. Its RevisionXmiId is resolved through the revision
        /// dictionary to a UUID, and the file product is loaded by that UUID. Any failed step
        /// returns null.
        /// </summary>
        private static ConflictBrowserEntityContainer GetFileProductsAndRevisionToCompare(RiaSession session, ConflictEntityViewData conflictEntityViewData, ConflictBrowserInfo extendedConflictBrowserInfo)
        {
            ActiveXmiConflictInformation context = extendedConflictBrowserInfo.XmiCompareImportContext;

            XmiConflictInformation xmiConflictInformation =
                context.Import.ImportContext.EntitiesToMerge.FirstOrDefault(
                    ci => ci.ConflictInformationUuid == conflictEntityViewData.ConflictInfoUuid) as
                    XmiConflictInformation;

            if (xmiConflictInformation == null)
            {
                return null;
            }

            XmiEntityInformation xmiEntityInformation;
            if (!context.XmiDictionaryOfRevision.TryGetEntityByXmiId(xmiConflictInformation.RevisionXmiId, out xmiEntityInformation))
            {
                return null;
            }

            FileProduct fileProduct = LocateElementsServices.GetEntityByUuid<FileProduct>(session, xmiEntityInformation.Uuid);
            if (fileProduct == null)
            {
                return null;
            }

            // The same file product is resolved twice: at RevisionRevisionPointId for the compare
            // side and at RevisionOrOriginalRevisionPointId for the original side.
            return new ConflictBrowserEntityContainer
            {
                EntityToCompare =
                    GetFileProductRevisionOrOriginal(session, fileProduct, context.RevisionRevisionPointId),
                EntityOriginal =
                    GetFileProductRevisionOrOriginal(session, fileProduct, context.RevisionOrOriginalRevisionPointId)
            };

        }

        /// <summary>
        /// Returns the file product itself when the revision point id is null or 0. For example,
        /// null gives the current entity, while 17 gives whatever GetRevisionByRevisionPointId
        /// returns for point 17.
        /// </summary>
        private static object GetFileProductRevisionOrOriginal(RiaSession session, FileProduct fileProduct, long? revisionPointId)
        {
            object entity = fileProduct;
            if (revisionPointId.HasValue && revisionPointId.Value != 0)
            {
                entity = fileProduct.GetRevisionByRevisionPointId(session, revisionPointId.Value);
            }

            return entity;
        }
    }
}
