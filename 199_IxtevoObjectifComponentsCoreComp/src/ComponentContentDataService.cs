/*
 * Fills a ComponentContentData view object with four child collections: text files, binary files,
 * projects and code files. Each is built by ViewDataServiceFactory.QueryViewDataCollection from a
 * local list, using the same session and filter and the caller's depth unchanged, so the
 * collections are requested at the same depth as the parent.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ComponentContentDataService : EntityViewDataServiceBase<ComponentContentData, Object>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, ComponentContentData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            Int32 depthForGrandChilds = Math.Max(0, depth - 1);
            // Collections are passed the full depth, not depthForGrandChilds, and each assignment
            // replaces whatever the property held before.
            IEnumerable<Object> textFileCollection = new List<Object>();
            resultViewData.TextFileInfos = ViewDataServiceFactory.QueryViewDataCollection<TextFileInfoData>(session, textFileCollection, depth, filter);
            IEnumerable<Object> binaryFileCollection = new List<Object>();
            resultViewData.BinaryFileInfos = ViewDataServiceFactory.QueryViewDataCollection<BinaryFileInfoData>(session, binaryFileCollection, depth, filter);
            IEnumerable<Object> projectInfoCollection = new List<Object>();
            resultViewData.ProjectInfos = ViewDataServiceFactory.QueryViewDataCollection<ProjectInfoData>(session, projectInfoCollection, depth, filter);
            IEnumerable<Object> codeFileCollection = new List<Object>();
            // Code files come last, and they are built as CodeFileInfoData items with the same
            // depth and filter as the three lists above.
            resultViewData.CodeFileInfos = ViewDataServiceFactory.QueryViewDataCollection<CodeFileInfoData>(session, codeFileCollection, depth, filter);
        }
        #endregion

    }
}
