/*
 * Fills a ProductInfoData view object through the CopyFromEntity override, and it is the widest
 * view object in this set. It mixes two kinds of step. Collections (components, dev templates, SQL
 * scripts, patching snapshots, system template update files, consumed variations and user
 * properties) are built by QueryViewDataCollection at the caller's depth. Single references
 * (PreviousSnapshotInfo, CurrentSnapshotInfo, LicenseFile, SignCertificate, LicenseFileEN,
 * WixDialogBackground and WixTopBanner) are built by QueryViewData one level down, and only when
 * their entity is non-null. Each step writes its own property, and none reads another's result.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ProductInfoDataService : EntityViewDataServiceBase<ProductInfoData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, ProductInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Used only by the single-reference calls below; for depth 2 they get 1, and for depth
            // 0 they get 0.
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            IEnumerable<Object> componentInfoCollection = new List<Object>();
            resultViewData.ComponentInfos = ViewDataServiceFactory.QueryViewDataCollection<ComponentInfoData>(session, componentInfoCollection, depth, filter);
            IEnumerable<Object> devTemplateInfoCollection = new List<Object>();
            resultViewData.DevTemplateInfos = ViewDataServiceFactory.QueryViewDataCollection<DevTemplateInfoData>(session, devTemplateInfoCollection, depth, filter);
            IEnumerable<Object> sqlScriptFileInfosCollection = new List<Object>();
            // SQL script files are built as TextFileInfoData, the same view type used for text
            // file lists elsewhere in this namespace.
            resultViewData.SqlScriptFileInfos = ViewDataServiceFactory.QueryViewDataCollection<TextFileInfoData>(session, sqlScriptFileInfosCollection, depth, filter);
            IEnumerable<Object> patchingSnapshotInfosCollection = new List<Object>();
            // Patching snapshots share the ProductionSnapshotInfoData type with
            // PreviousSnapshotInfo and CurrentSnapshotInfo below.
            resultViewData.PatchingSnapshotInfos = ViewDataServiceFactory.QueryViewDataCollection<ProductionSnapshotInfoData>(session, patchingSnapshotInfosCollection, depth, filter);
            Object previousSnapshotInfoEntity = null;
            // Each single reference is queried only when its entity is non-null; otherwise its
            // property on resultViewData is left as it was.
            if (previousSnapshotInfoEntity != null)
            {
                resultViewData.PreviousSnapshotInfo = ViewDataServiceFactory.QueryViewData<ProductionSnapshotInfoData>(session, previousSnapshotInfoEntity, depthForGrandChilds, filter);
            }
            Object currentSnapshotInfoEntity = null;
            if (currentSnapshotInfoEntity != null)
            {
                resultViewData.CurrentSnapshotInfo = ViewDataServiceFactory.QueryViewData<ProductionSnapshotInfoData>(session, currentSnapshotInfoEntity, depthForGrandChilds, filter);
            }
            // LicenseFile, SignCertificate, LicenseFileEN, WixDialogBackground and WixTopBanner
            // are all built as BinaryFileInfoData, each behind its own independent null check.
            Object licenseFileEntity = null;
            if (licenseFileEntity != null)
            {
                resultViewData.LicenseFile = ViewDataServiceFactory.QueryViewData<BinaryFileInfoData>(session, licenseFileEntity, depthForGrandChilds, filter);
            }
            IEnumerable<Object> systemTemplateUpdateFileCollection = new List<Object>();
            // Unlike the single binary references, this collection keeps the full depth.
            resultViewData.SystemTemplateUpdateFileInfos = ViewDataServiceFactory.QueryViewDataCollection<BinaryFileInfoData>(session, systemTemplateUpdateFileCollection, depth, filter);
            IEnumerable<Object> consumedVariationCollection = new List<Object>();
            // Uses the same VariationConfigurationInfoData type that ComponentInfoDataService uses
            // for its consumed variations.
            resultViewData.ConsumedVariations = ViewDataServiceFactory.QueryViewDataCollection<VariationConfigurationInfoData>(session, consumedVariationCollection, depth, filter);
            Object signCertificateEntity = null;
            if (signCertificateEntity != null)
            {
                resultViewData.SignCertificate = ViewDataServiceFactory.QueryViewData<BinaryFileInfoData>(session, signCertificateEntity, depthForGrandChilds, filter);
            }
            Object licenseFileENEntity = null;
            if (licenseFileENEntity != null)
            {
                resultViewData.LicenseFileEN = ViewDataServiceFactory.QueryViewData<BinaryFileInfoData>(session, licenseFileENEntity, depthForGrandChilds, filter);
            }
            Object wixDialogBackgroundEntity = null;
            if (wixDialogBackgroundEntity != null)
            {
                resultViewData.WixDialogBackground = ViewDataServiceFactory.QueryViewData<BinaryFileInfoData>(session, wixDialogBackgroundEntity, depthForGrandChilds, filter);
            }
            Object wixTopBannerEntity = null;
            if (wixTopBannerEntity != null)
            {
                resultViewData.WixTopBanner = ViewDataServiceFactory.QueryViewData<BinaryFileInfoData>(session, wixTopBannerEntity, depthForGrandChilds, filter);
            }
            IEnumerable<Object> userPropertiesCollection = new List<Object>();
            // This is the last step: user properties are built as ProductUserPropertyInfoData at
            // the full depth.
            resultViewData.UserProperties = ViewDataServiceFactory.QueryViewDataCollection<ProductUserPropertyInfoData>(session, userPropertiesCollection, depth, filter);
        }
        #endregion

    }
}
