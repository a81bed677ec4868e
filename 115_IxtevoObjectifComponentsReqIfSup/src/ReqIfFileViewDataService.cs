/*
 * Builds view data for a ReqIF file and for three kinds of type it holds. ReqIfFileViewDataService
 * fills five collections on the file view data, namely spec object types, specification types,
 * spec relation types, relation group types and enumerations, each through ViewDataServiceFactory
 * with the session, depth and filter it received. Three of those element types,
 * SpecObjectTypeViewData, SpecificationTypeViewData and SpecRelationTypeViewData, are the ones the
 * services below produce. Those three services share one shape: each fills only
 * AttributeDefinitions, as AttributeDefinitionViewData, in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfFileViewDataService : EntityViewDataServiceBase<ReqIfFileViewData, Object>
    {
        /// <summary>
        /// Each of the five assignments replaces its property outright, so collections set on
        /// resultViewData before this call do not survive it.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ReqIfFileViewData resultViewData, Object parentEntity, Object sourceEntity, 
            Type entityType, Int32 depth, IEnumerable<Filter> filter) {
            Int32 childDepth = Math.Max(0, depth - 1);
            IEnumerable<Object> parentEntitySpecObjectTypes = new List<Object>();
            IEnumerable<Object> parent_SpecificationTypes = new List<Object>();
            IEnumerable<Object> parent_SpecRelationTypes = new List<Object>();
            IEnumerable<Object> parent_RelationGroupTypes = new List<Object>();
            IEnumerable<Object> parent_Enumerations = new List<Object>();
            // Collections get the incoming depth, not the decremented childDepth; in the import
            // dialog services only single nested views are queried one level down.
            resultViewData.SpecObjectTypes = ViewDataServiceFactory.QueryViewDataCollection<SpecObjectTypeViewData>(session, parentEntitySpecObjectTypes, depth, filter);
            resultViewData.SpecificationTypes = ViewDataServiceFactory.QueryViewDataCollection<SpecificationTypeViewData>(session, parent_SpecificationTypes, depth, filter);
            resultViewData.SpecRelationTypes = ViewDataServiceFactory.QueryViewDataCollection<SpecRelationTypeViewData>(session, parent_SpecRelationTypes, depth, filter);
            resultViewData.RelationGroupTypes = ViewDataServiceFactory.QueryViewDataCollection<RelationGroupTypeViewData>(session, parent_RelationGroupTypes, depth, filter);
            // Enumerations use DatatypeDefinitionEnumerationData as their element type, the only
            // one of the five without the ViewData suffix.
            resultViewData.Enumerations = ViewDataServiceFactory.QueryViewDataCollection<DatatypeDefinitionEnumerationData>(session, parent_Enumerations, depth, filter);
        }
    }

    /// <summary>
    /// Builds view data for a spec object type; the same body appears in the two services that
    /// follow, so a change to how attribute definitions are gathered has to be made in all three.
    /// </summary>
    public class SpecObjectTypeViewDataService : EntityViewDataServiceBase<SpecObjectTypeViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, SpecObjectTypeViewData resultViewData, Object parentEntity, Object sourceEntity, 
            Type entityType, Int32 depth, IEnumerable<Filter> filter) {
            Int32 childDepth = Math.Max(0, depth - 1);
            IEnumerable<Object> sourceEntityAttributeDefinitionsToQuery = new List<Object>();
            // The caller's filter and depth pass through unchanged to the attribute-definition
            // query.
            resultViewData.AttributeDefinitions = ViewDataServiceFactory.QueryViewDataCollection<AttributeDefinitionViewData>(session, sourceEntityAttributeDefinitionsToQuery, depth, filter);
        }
    }

    public class SpecificationTypeViewDataService : EntityViewDataServiceBase<SpecificationTypeViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, SpecificationTypeViewData resultViewData, Object parentEntity, Object sourceEntity, 
            Type entityType, Int32 depth, IEnumerable<Filter> filter) {
            Int32 childDepth = Math.Max(0, depth - 1);
            IEnumerable<Object> sourceEntityAttributeDefinitionsToQuery = new List<Object>();
            resultViewData.AttributeDefinitions = ViewDataServiceFactory.QueryViewDataCollection<AttributeDefinitionViewData>(session, sourceEntityAttributeDefinitionsToQuery, depth, filter);
        }
    }

    public class SpecRelationTypeViewDataService : EntityViewDataServiceBase<SpecRelationTypeViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, SpecRelationTypeViewData resultViewData, Object parentEntity, Object sourceEntity, 
            Type entityType, Int32 depth, IEnumerable<Filter> filter) {
            Int32 childDepth = Math.Max(0, depth - 1);
            IEnumerable<Object> sourceEntityAttributeDefinitionsToQuery = new List<Object>();
            resultViewData.AttributeDefinitions = ViewDataServiceFactory.QueryViewDataCollection<AttributeDefinitionViewData>(session, sourceEntityAttributeDefinitionsToQuery, depth, filter);
        }
    }
}
