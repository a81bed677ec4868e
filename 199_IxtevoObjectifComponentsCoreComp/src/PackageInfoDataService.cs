/*
 * Fills a PackageInfoData view object with five child collections: components, text files, binary
 * files, projects and code files. Each pair of lines builds a local list and hands it to
 * ViewDataServiceFactory.QueryViewDataCollection with the caller's session, depth and filter, then
 * stores the result on the view object. The last four collections match
 * ComponentContentDataService in order and view-data types.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class PackageInfoDataService : EntityViewDataServiceBase<PackageInfoData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, PackageInfoData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            IEnumerable<Object> componentInfoCollection = new List<Object>();
            // ComponentInfoData children get the full depth here, and ComponentInfoDataService in
            // turn passes that depth unchanged to its own variation lists.
            resultViewData.ComponentInfos = ViewDataServiceFactory.QueryViewDataCollection<ComponentInfoData>(session, componentInfoCollection, depth, filter);
            IEnumerable<Object> textFileCollection = new List<Object>();
            resultViewData.TextFileInfos = ViewDataServiceFactory.QueryViewDataCollection<TextFileInfoData>(session, textFileCollection, depth, filter);
            IEnumerable<Object> binaryFileCollection = new List<Object>();
            resultViewData.BinaryFileInfos = ViewDataServiceFactory.QueryViewDataCollection<BinaryFileInfoData>(session, binaryFileCollection, depth, filter);
            IEnumerable<Object> projectInfoCollection = new List<Object>();
            resultViewData.ProjectInfos = ViewDataServiceFactory.QueryViewDataCollection<ProjectInfoData>(session, projectInfoCollection, depth, filter);
            IEnumerable<Object> codeFileCollection = new List<Object>();
            resultViewData.CodeFileInfos = ViewDataServiceFactory.QueryViewDataCollection<CodeFileInfoData>(session, codeFileCollection, depth, filter);
        }
        #endregion

    }
}
