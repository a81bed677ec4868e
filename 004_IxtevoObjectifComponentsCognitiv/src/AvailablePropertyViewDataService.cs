/*
 * Read-only view data services that fill option lists and type lookups; none of them override
 * writing or creation. The services for available properties and available owner properties expect
 * the source object to already be view data of the same type, and they copy its fields across. The
 * property service gives each item an enum value collection queried from an empty source, and the
 * enum value service copies nothing. The artifact parent type service takes an
 * ArtifactParentTypeInfo and queries its root stereotypes as ArtifactParentRootStereoTypeData, the
 * type that ArtifactParentRootStereoTypeDataService fills with the stereotype hierarchy and an
 * owner id.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class AvailablePropertyViewDataService : EntityViewDataServiceBase<AvailablePropertyViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, AvailablePropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The source must already be an AvailablePropertyViewData. Only the name, large-text
            // flag, localized name and localization key are copied, and any other source leaves
            // the result untouched.
            if (sourceEntity is AvailablePropertyViewData availableProperty)
            {
                resultViewData.Name = availableProperty.Name;
                resultViewData.IsLargeText = availableProperty.IsLargeText;
                resultViewData.LocalizedName = availableProperty.LocalizedName;
                resultViewData.LocalizationKey = availableProperty.LocalizationKey;
            }
        }
    }


    public class AiAssistantItemElementPropertyViewDataService : EntityViewDataServiceBase<AiAssistantItemElementPropertyViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, AiAssistantItemElementPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<object> contributorEntities = new List<object>();
            // AvailableEnumValues is queried from an empty list at the incoming depth, so the
            // source entity plays no part in it.
            resultViewData.AvailableEnumValues = ViewDataServiceFactory.QueryViewDataCollection<EnumPropertyValueViewData>(session, contributorEntities, depth, filter);
        }

    }

    public class EnumPropertyValueViewDataService : EntityViewDataServiceBase<EnumPropertyValueViewData, object>
    {
        /// <summary>
        /// Nothing is copied from the source.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, EnumPropertyValueViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
       
    }

    public class AvailableOwnerPropertyViewDataService : EntityViewDataServiceBase<AvailableOwnerPropertyViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, AvailableOwnerPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The same pattern as AvailablePropertyViewDataService: only a source that is already
            // an AvailableOwnerPropertyViewData contributes its name, stereotype hierarchy and
            // localization key.
            if (sourceEntity is AvailableOwnerPropertyViewData availableOwnerProperty)
            {
                resultViewData.Name = availableOwnerProperty.Name;
                resultViewData.OwnerElementStereoTypeHierarchy = availableOwnerProperty.OwnerElementStereoTypeHierarchy;
                resultViewData.LocalizationKey = availableOwnerProperty.LocalizationKey;
            }
        }

    }
    
    public class ArtifactParentRootStereoTypeDataService : EntityViewDataServiceBase<ArtifactParentRootStereoTypeData, IStereoType>
    {
        protected override void CopyFromEntity(RiaSession session, ArtifactParentRootStereoTypeData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // For a real stereotype, the hierarchical super-stereotype id and the full hierarchy
            // are read, with the session passed in for the hierarchy lookup.
            if (sourceEntity != null)
            {
                resultViewData.HierarchicalStereoTypeId = sourceEntity.HierarchicalSuperStereotypeId;
                resultViewData.StereoTypeHierarchy = sourceEntity.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                // The owner prefers the organization and falls back to the project. If the
                // stereotype has neither, OwnerEntityId is left unset; a missing stereotype uses
                // the parent entity instead.
                if (sourceEntity.ParentAsOrganization != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
                }
                else 
                {
                    if (sourceEntity.ParentAsProject != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
                    }
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

        }

    }

    public class ArtifactParentTypeDataService : EntityViewDataServiceBase<ArtifactParentTypeData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ArtifactParentTypeData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            IEnumerable<IStereoType> contributorEntities = new List<IStereoType>();
            // From an ArtifactParentTypeInfo, the type name becomes ParentType and its
            // RootStereoTypes become the sources for the nested collection.
            if(sourceEntity is ArtifactParentTypeInfo parentType)
            {
                resultViewData.ParentType = parentType.TypeName;
                contributorEntities = parentType.RootStereoTypes;
            }
            // With any other source, the query gets the empty list. The incoming depth is passed
            // unchanged.
            resultViewData.ArtifactParentRootStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<ArtifactParentRootStereoTypeData>(session, contributorEntities, depth, filter);
        }
    }
}
