/*
 * Fills a ProjectInfoData view object with five collections (code files, reference infos, text
 * files, binary files and assigned variations) plus one single BuildFileInfo reference. The
 * collections are built by QueryViewDataCollection at the caller's depth. BuildFileInfo is built
 * by QueryViewData at depthForGrandChilds, and only when its entity is non-null. The steps write
 * separate properties, and none reads another's result.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ProjectInfoDataService : EntityViewDataServiceBase<ProjectInfoData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, ProjectInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Depth 1 gives 0 for BuildFileInfo, while the collections still receive 1.
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            IEnumerable<Object> codeFileInfoCollection = new List<Object>();
            resultViewData.CodeFileInfos = ViewDataServiceFactory.QueryViewDataCollection<CodeFileInfoData>(session, codeFileInfoCollection, depth, filter);
            Object buildFileInfoEntity = null;
            // Only this single reference sits behind a null check; the collections are requested
            // unconditionally.
            if (buildFileInfoEntity != null)
            {
                resultViewData.BuildFileInfo = ViewDataServiceFactory.QueryViewData<BuildFileInfoData>(session, buildFileInfoEntity, depthForGrandChilds, filter);
            }
            IEnumerable<Object> referenceInfoCollection = new List<Object>();
            resultViewData.ReferenceInfos = ViewDataServiceFactory.QueryViewDataCollection<ReferenceInfoData>(session, referenceInfoCollection, depth, filter);
            IEnumerable<Object> textFileInfoCollection = new List<Object>();
            resultViewData.TextFileInfos = ViewDataServiceFactory.QueryViewDataCollection<TextFileInfoData>(session, textFileInfoCollection, depth, filter);
            IEnumerable<Object> binaryFileInfoCollection = new List<Object>();
            resultViewData.BinaryFileInfos = ViewDataServiceFactory.QueryViewDataCollection<BinaryFileInfoData>(session, binaryFileInfoCollection, depth, filter);
            IEnumerable<Object> assignedVariationCollection = new List<Object>();
            // AssignedVariations uses VariationInfoData, the same type ComponentInfoDataService
            // uses for its assigned variations.
            resultViewData.AssignedVariations = ViewDataServiceFactory.QueryViewDataCollection<VariationInfoData>(session, assignedVariationCollection, depth, filter);
        }
        #endregion

    }
}
