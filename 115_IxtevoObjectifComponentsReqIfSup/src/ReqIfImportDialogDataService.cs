/*
 * Builds the view data behind the ReqIF import dialog. ReqIfImportDialogDataService forms the
 * outer dialog data and can attach two single nested views, the import view and the mapping view,
 * each queried one depth level lower. The two nested services first pass the source entity to
 * ExportImportRightsHelper with the same required rights value and only then fill their
 * collections. The import view gets ReqIf mappings, and the mapping view gets the file view plus
 * fourteen collections of type mappings, stereotype views, property views and mapping rows. Every
 * collection is requested from ViewDataServiceFactory with the caller's session, depth and filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfImportDialogDataService : EntityViewDataServiceBase<ReqIfImportDialogData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, ReqIfImportDialogData resultViewData, Object parentEntity, Object sourceEntity, 
            Type entityType, Int32 depth, IEnumerable<Filter> filter) {
            // Clamped at zero so that nesting never asks for a negative depth: depth 3 gives 2,
            // depth 1 gives 0, and depth 0 also gives 0 rather than -1.
            Int32 childDepth = Math.Max(0, depth - 1);
            Object parentEntityStalk = null;
            Object parentEntityMapping = null;
            if (parentEntityStalk != null) {
                // Single nested views are queried with childDepth, so each level of nesting uses
                // up one level of depth.
                resultViewData.ImportView = ViewDataServiceFactory.QueryViewData<ReqIfImportDialogImportViewData>(session, parentEntityStalk, childDepth, filter);
            }
            if (parentEntityMapping != null) {
                resultViewData.MappingView = ViewDataServiceFactory.QueryViewData<ReqIfImportDialogMappingViewData>(session, parentEntityMapping, childDepth, filter);
            }
        }
    }

    /// <summary>
    /// Builds the import view of the dialog: after the rights check it fills ReqIfMappings as
    /// ReqIfMappingViewData.
    /// </summary>
    public class ReqIfImportDialogImportViewDataService : EntityViewDataServiceBase<ReqIfImportDialogImportViewData, Object>
    {
        /// <summary>
        /// The same value is declared again in the mapping view service; the two checks stay in
        /// step only while both constants match.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_IMPORT = (ExportImportRights)0x0010;

        protected override void CopyFromEntity(RiaSession session, ReqIfImportDialogImportViewData resultViewData, Object parentEntity, Object sourceEntity, 
            Type entityType, Int32 depth, IEnumerable<Filter> filter) {
            Int32 childDepth = Math.Max(0, depth - 1);
            IEnumerable<ReqIfMapping> reqIfMappings = new List<ReqIfMapping>();
            // The check is made against sourceEntity before any property of the view data is
            // assigned; what a failed check does is decided inside the helper.
            ExportImportRightsHelper.VerifyExportImportRights(session, sourceEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_IMPORT);
            resultViewData.ReqIfMappings = ViewDataServiceFactory.QueryViewDataCollection<ReqIfMappingViewData>(session, reqIfMappings, depth, filter);
        }
    }

    /// <summary>
    /// Builds the mapping view of the dialog, which carries the nested ReQIF file view and lists
    /// grouped by specification, requirement, relationship and relation group.
    /// </summary>
    public class ReqIfImportDialogMappingViewDataService : EntityViewDataServiceBase<ReqIfImportDialogMappingViewData, Object>
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_IMPORT = (ExportImportRights)0x0010;

        protected override void CopyFromEntity(RiaSession session, ReqIfImportDialogMappingViewData resultViewData, Object parentEntity, Object sourceEntity, 
            Type entityType, Int32 depth, IEnumerable<Filter> filter) {
            Int32 childDepth = Math.Max(0, depth - 1);
            Object parentEntityReqIfFileView = null;
            IEnumerable<Object> parentEntity_SpecTypeMappings = new List<Object>();
            IEnumerable<Object> parentEntity_SpecificationStereoTypeViews = new List<Object>();
            IEnumerable<Object> parentEntity_RelationshipStereoTypeViews = new List<Object>();
            IEnumerable<Object> parentEntity_RequirementStereoTypeViews = new List<Object>();
            IEnumerable<Object> parentEntity_SpecificationPropertyViews = new List<Object>();
            IEnumerable<Object> parentEntity_RequirementPropertyViews = new List<Object>();
            IEnumerable<Object> parentEntity_RelationshipPropertyViews = new List<Object>();
            IEnumerable<Object> parentEntity_AvailableSpecTypeMappings = new List<Object>();
            IEnumerable<Object> parentEntity_SpecificationMappingRows = new List<Object>();
            IEnumerable<Object> parentEntity_RequirementMappingRows = new List<Object>();
            IEnumerable<Object> parentEntity_RelationshipMappingRows = new List<Object>();
            IEnumerable<Object> parentEntity_RelationGroupMappingRows = new List<Object>();
            IEnumerable<Object> parentEntity_RelationGroupStereoTypeViews = new List<Object>();
            IEnumerable<Object> parentEntity_RelationGroupPropertyViews = new List<Object>();
            // Same rights check as the import view, again ahead of every assignment below,
            // including the nested file view.
            ExportImportRightsHelper.VerifyExportImportRights(session, sourceEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_IMPORT);
            if (parentEntityReqIfFileView != null) {
                // The file view is a single nested view and so gets childDepth, while the
                // collections below keep the full depth; with depth 2 the file view is built at 1
                // and passes 1 on to its own five collections.
                resultViewData.ReqIfFileView = ViewDataServiceFactory.QueryViewData<ReqIfFileViewData>(session, parentEntityReqIfFileView, childDepth, filter);
            }
            // Each of the fourteen assignments that follow replaces one property with a
            // factory-built collection, and the element type sets the kind of item:
            // SpecTypeMappingViewData for type mappings, ReqIfStereoTypeViewData for stereotype
            // views, ReqIfDomainElementPropertyViewData for property views, SpecTypeMappingRowData
            // for mapping rows.
            resultViewData.SpecTypeMappings = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingViewData>(session, parentEntity_SpecTypeMappings, depth, filter);
            // Specification, relationship and requirement stereotype views share
            // ReqIfStereoTypeViewData; the relation group stereotype views further down use it
            // too.
            resultViewData.SpecificationStereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, parentEntity_SpecificationStereoTypeViews, depth, filter);
            resultViewData.RelationshipStereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, parentEntity_RelationshipStereoTypeViews, depth, filter);
            resultViewData.RequirementStereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, parentEntity_RequirementStereoTypeViews, depth, filter);
            resultViewData.SpecificationPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfDomainElementPropertyViewData>(session, parentEntity_SpecificationPropertyViews, depth, filter);
            resultViewData.RequirementPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfDomainElementPropertyViewData>(session, parentEntity_RequirementPropertyViews, depth, filter);
            resultViewData.RelationshipPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfDomainElementPropertyViewData>(session, parentEntity_RelationshipPropertyViews, depth, filter);
            resultViewData.AvailableSpecTypeMappings = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingViewData>(session, parentEntity_AvailableSpecTypeMappings, depth, filter);
            // The four mapping-row lists differ only in the property they fill; all of them use
            // SpecTypeMappingRowData.
            resultViewData.SpecificationMappingRows = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingRowData>(session, parentEntity_SpecificationMappingRows, depth, filter);
            resultViewData.RequirementMappingRows = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingRowData>(session, parentEntity_RequirementMappingRows, depth, filter);
            resultViewData.RelationshipMappingRows = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingRowData>(session, parentEntity_RelationshipMappingRows, depth, filter);
            resultViewData.RelationGroupMappingRows = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingRowData>(session, parentEntity_RelationGroupMappingRows, depth, filter);
            resultViewData.RelationGroupStereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, parentEntity_RelationGroupStereoTypeViews, depth, filter);
            // Relation group property views close the list and, like the other three property-view
            // lists, use ReqIfDomainElementPropertyViewData.
            resultViewData.RelationGroupPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfDomainElementPropertyViewData>(session, parentEntity_RelationGroupPropertyViews, depth, filter);
        }
    }
}
