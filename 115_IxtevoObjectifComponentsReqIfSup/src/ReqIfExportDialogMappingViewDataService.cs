/*
 * Fills the ReqIF export mapping dialog's view data once the session's ReqIF export right on the
 * source entity has been checked. Each mapping, mapping-row, stereotype and property collection is
 * produced by passing a local source sequence through
 * ViewDataServiceFactory.QueryViewDataCollection with the caller's depth and filters. The file
 * view and the export data view go through QueryViewData one level shallower, and only when their
 * source object is non-null. The service keeps no state of its own beyond the rights constant, and
 * every result is written straight into the view data object passed in.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    /// <summary>
    /// View data service for the Req-If export mapping dialog.
    /// </summary>
    public class ReqIfExportDialogMappingViewDataService : EntityViewDataServiceBase<ReqIfExportDialogMappingViewData, object>
    {
        /// <summary>
        /// The ReqIF export right is demanded, as by the export's other dialogs; the check runs
        /// before any view data is filled.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_EXPORT =
            ExportImportRights.ReqIfExport;

        /// <summary>
        /// Copies the required data from the underlying model entities and their view data.
        /// </summary>
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data object where the data will be stored.</param>
        /// <param name="parentEntity">Reference to an entity up the view data tree.</param>
        /// <param name="sourceEntity">The entity containing the information.</param>
        /// <param name="entityType">Type of the output view data type.</param>
        /// <param name="depth">Limit of depth operation.</param>
        /// <param name="filter">Collection of filters to apply to child collections.</param>
        protected override void CopyFromEntity(RiaSession session, ReqIfExportDialogMappingViewData resultViewData, object parentEntity, object sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested single views get one level less than the caller, floored at zero: depth 3
            // gives 2, and depth 0 gives 0 rather than -1.
            var computedDepth = Math.Max(0, depth - 1);
            // Each collection source starts as an empty, non-null list, so QueryViewDataCollection
            // always receives a sequence to enumerate.
            IEnumerable<object> existingSpecTypeMappings = new List<object>();
            IEnumerable<object> selectedSpecTypeMappings = new List<object>();
            IEnumerable<object> specTypeMappingRowsSpecification = new List<object>();
            IEnumerable<object> specTypeMappingRowsRelationship = new List<object>();
            IEnumerable<object> specTypeMappingRowsRequirement = new List<object>();
            IEnumerable<object> specTypeMappingRowsRelationGroup = new List<object>();
            // Stereotype sources are typed as IStereoType rather than object, matching the
            // ReqIfStereoTypeViewData collections they feed.
            IEnumerable<IStereoType> requirementStereoTypes = new List<IStereoType>();
            IEnumerable<IStereoType> specificationStereoTypes = new List<IStereoType>();
            IEnumerable<IStereoType> relationshipStereoTypes = new List<IStereoType>();
            IEnumerable<IStereoType> relationGroupStereoTypes = new List<IStereoType>();
            // Single-object sources start as null, and the null checks further down decide whether
            // ReqIfFileView and ReqIfFileExportDataView are assigned at all; otherwise those
            // properties are left untouched.
            object reqIfFileView = null;
            IEnumerable<object> specificationPropertyView = new List<object>();
            IEnumerable<object> relationshipPropertyView = new List<object>();
            IEnumerable<object> requirementPropertyView = new List<object>();
            IEnumerable<object> relationGroupPropertyView = new List<object>();
            object reqIfFileExportDataView = null;
            // The right is checked against sourceEntity rather than parentEntity, so it applies to
            // the entity the dialog is opened for.
            ExportImportRightsHelper.VerifyExportImportRights(session, sourceEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_REQIF_EXPORT);

            // Both spec type mapping collections use SpecTypeMappingViewData, and like every
            // collection here they are queried at the full depth, not at computedDepth.
            resultViewData.ExistingSpecTypeMappings = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingViewData>(session, existingSpecTypeMappings, depth, filter);
            resultViewData.SelectedSpecTypeMappings = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingViewData>(session, selectedSpecTypeMappings, depth, filter);
            // The four mapping-row collections share the row type SpecTypeMappingRowData and are
            // kept apart only by element kind: specification, relationship, requirement and
            // relation group.
            resultViewData.SpecificationMappingRows = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingRowData>(session, specTypeMappingRowsSpecification, depth, filter);
            resultViewData.RelationshipMappingRows = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingRowData>(session, specTypeMappingRowsRelationship, depth, filter);
            resultViewData.RequirementMappingRows = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingRowData>(session, specTypeMappingRowsRequirement, depth, filter);
            resultViewData.RelationGroupMappingRows = ViewDataServiceFactory.QueryViewDataCollection<SpecTypeMappingRowData>(session, specTypeMappingRowsRelationGroup, depth, filter);
            // Stereotype views repeat the same four element kinds, each in its own
            // ReqIfStereoTypeViewData collection.
            resultViewData.RequirementStereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, requirementStereoTypes, depth, filter);
            resultViewData.SpecificationStereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, specificationStereoTypes, depth, filter);
            resultViewData.RelationshipStereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, relationshipStereoTypes, depth, filter);
            resultViewData.RelationGroupStereoTypeViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereoTypeViewData>(session, relationGroupStereoTypes, depth, filter);
            // QueryViewData is called only with a non-null source object; when the source is null
            // the property keeps whatever it already held.
            if (reqIfFileView != null)
            {
                // The single file view is built at computedDepth, so with a caller depth of 2 its
                // own children are expanded only one level.
                resultViewData.ReqIfFileView = ViewDataServiceFactory.QueryViewData<ReqIfFileViewData>(session, reqIfFileView, computedDepth, filter);
            }
            // Property views follow the same four-kind split as the mapping rows and stereotypes,
            // again at the caller's full depth.
            resultViewData.SpecificationPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfDomainElementPropertyViewData>(session, specificationPropertyView, depth, filter);
            resultViewData.RelationshipPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfDomainElementPropertyViewData>(session, relationshipPropertyView, depth, filter);
            resultViewData.RequirementPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfDomainElementPropertyViewData>(session, requirementPropertyView, depth, filter);
            resultViewData.RelationGroupPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ReqIfDomainElementPropertyViewData>(session, relationGroupPropertyView, depth, filter);
            // Same null guard as for the file view, so the export data view is only replaced when
            // a source object exists.
            if (reqIfFileExportDataView != null)
            {
                // Built at computedDepth like ReqIfFileView, one level below the collection
                // queries.
                resultViewData.ReqIfFileExportDataView = ViewDataServiceFactory.QueryViewData<ReqIfFileExportDataViewData>(session, reqIfFileExportDataView, computedDepth, filter);
            }
        }
    }
}
