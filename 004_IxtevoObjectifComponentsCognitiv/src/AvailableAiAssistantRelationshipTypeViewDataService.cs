/*
 * Fills a relationship-type view data from an AiAssistantRelationshipTypeInfo. It copies the
 * relationship's type name and its stereotype id, name and hierarchy, plus the type names and
 * stereotype hierarchies of the source and target ends.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class AvailableAiAssistantRelationshipTypeViewDataService : EntityViewDataServiceBase<AvailableAiAssistantRelationshipTypeViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, AvailableAiAssistantRelationshipTypeViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var relationshipTypeInfo = sourceEntity as AiAssistantRelationshipTypeInfo;
            // Any other source object, including null, leaves the view data exactly as it came in.
            if (relationshipTypeInfo == null)
            {
                return;
            }

            resultViewData.RelationshipEntityOrWrapperTypeFullName = relationshipTypeInfo.Relationship.Type.FullName;
            resultViewData.RelationshipStereoTypeId = session.GetEntityId(relationshipTypeInfo.Relationship.StereoType);
            resultViewData.RelationshipStereoTypeName = relationshipTypeInfo.Relationship.StereoType.Name;
            resultViewData.RelationshipStereoTypeHierarchy = relationshipTypeInfo.Relationship.StereoType.GetStereoTypeHierarchy(session);
            resultViewData.SourceEntityTypeOrWrapperFullName = relationshipTypeInfo.Context.Type.FullName;
            resultViewData.TargetEntityTypeOrWrapperFullName = relationshipTypeInfo.Target.Type.FullName;
            // The relationship stereotype's own source stereotype wins, and the context element's
            // stereotype is used only when that is null; a relationship stereotype without
            // RshipSourceStereoType therefore takes its source hierarchy from
            // relationshipTypeInfo.Context.StereoType.
            var relationshipSourceStereotype = (relationshipTypeInfo.Relationship.StereoType.RshipSourceStereoType ?? relationshipTypeInfo.Context.StereoType);
            resultViewData.SourceEntityTypeOrWrapperStereoTypeHierarchy = relationshipSourceStereotype.GetStereoTypeHierarchy(session);
            // Same fallback for the target end: RshipTargetStereotype if set, otherwise the
            // target's own stereotype.
            var relationshipTargetStereotype = (relationshipTypeInfo.Relationship.StereoType.RshipTargetStereotype ?? relationshipTypeInfo.Target.StereoType);
            resultViewData.TargetEntityTypeOrWrapperStereoTypeHierarchy = relationshipTargetStereotype.GetStereoTypeHierarchy(session);
        }
    }
}
