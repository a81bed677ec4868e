/*
 * Copies a BoundaryEntityConfiguration, the prepared settings for one pattern element, into the
 * view data shown in the pattern dialog. Every scalar value is copied one to one, without lookups
 * of its own. The configuration's available artifact types become nested
 * PatternElementConfigurationArtifactParentTypeData through ViewDataServiceFactory, and that
 * service in turn builds root stereotype view data for each type. The base class separates entity
 * sources from revision sources; for a revision, only the parent type list is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class PatternElementConfigurationViewDataService : EntityAndRevisionViewDataServiceBase<PatternElementConfigurationViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, PatternElementConfigurationViewData resultViewData, object parentEntity, object sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);

            IEnumerable<object> parentTypes = new List<object>();

            var elementConfiguration = sourceEntity as BoundaryEntityConfiguration;
            
            // A source that is not a BoundaryEntityConfiguration, including null, throws instead
            // of leaving the view data empty, so callers must pass configuration objects only.
            if (elementConfiguration == null)
            {
                throw new ArgumentException("Entity is not valid", "sourceEntity");
            }

            parentTypes = elementConfiguration.ArtifactAvailableTypes;
            
            // The values are taken as already computed on the configuration, including the
            // stereotype hierarchies and the default target and restriction details. Changing how
            // they are derived therefore means changing the code that builds the configuration.
            resultViewData.AvailableParents = elementConfiguration.AvailableParents;
            resultViewData.ConfigurationId = elementConfiguration.PatternElementConfigurationEntityId;
            resultViewData.PatternElementId = elementConfiguration.PatternElementId;
            resultViewData.Position = elementConfiguration.Position;
            resultViewData.Label = elementConfiguration.Label;
            resultViewData.Description = elementConfiguration.Description;
            resultViewData.Name = elementConfiguration.Name;
            resultViewData.StereoTypeHierarchy = elementConfiguration.StereoTypeHierarchy;
            resultViewData.IsPatternContextElement = elementConfiguration.IsPatternContextElement;
            resultViewData.IsPlaceholder = elementConfiguration.IsPlaceholder;
            resultViewData.IsDefaultTargetSelectionAllowedForEntity = elementConfiguration.IsDefaultTargetSelectionAllowedForEntity;
            resultViewData.ClientElementName = elementConfiguration.ClientElementName;
            resultViewData.ServerElementName = elementConfiguration.ServerElementName;
            resultViewData.CanExcludeElementOnApplyPattern = elementConfiguration.CanExcludeElementOnApplyPattern;
            resultViewData.ExcludeElementOnApplyPattern = elementConfiguration.ExcludeElementOnApplyPattern;
            resultViewData.DefaultTargetElementId = elementConfiguration.DefaultTargetElementId;
            resultViewData.DefaultTargetElementName = elementConfiguration.DefaultTargetElementName;
            resultViewData.DefaultTargetElementStereoTypeHierarchy = elementConfiguration.DefaultTargetElementStereoTypeHierarchy;
            resultViewData.RestrictionEntityType = elementConfiguration.RestrictionEntityType;
            resultViewData.RestrictionStereotypeHierarchicalId = elementConfiguration.RestrictionStereotypeHierarchicalId;
            resultViewData.RestrictionStereoTypeHierarchy = elementConfiguration.RestrictionStereoTypeHierarchy;
            resultViewData.RestrictionStereoTypeId = elementConfiguration.RestrictionStereoTypeId;
            resultViewData.RestrictionStereoTypeName = elementConfiguration.RestrictionStereoTypeName;

            // The same depth and filter are passed down, so nested parent types and their root
            // stereotypes are built with the caller's settings.
            resultViewData.ArtifactAvailableParentTypes = ViewDataServiceFactory.QueryViewDataCollection<PatternElementConfigurationArtifactParentTypeData>(
                    session, parentTypes, depth, filter);
        }

        /// <summary>
        /// No field of a revision source is read. The view data receives only
        /// ArtifactAvailableParentTypes, built from a list that holds no items.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PatternElementConfigurationViewData resultViewData, object parentEntity, object sourceEntity,
            int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);

            IEnumerable<object> parentTypes = new List<object>();
           
            resultViewData.ArtifactAvailableParentTypes = ViewDataServiceFactory.QueryViewDataCollection<PatternElementConfigurationArtifactParentTypeData>(
                    session, parentTypes, depth, filter);
        }
    }
}
