/*
 * Supplies the filter base class with the facts about a pattern element under configuration, read
 * from a PatternElementConfigurationViewModel. The available parent types and artifact root
 * stereotypes are fetched once in the constructor and served from fields. The element id and
 * stereotype values are read from the context on each access.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services
{
    internal class ConfigurePatternFilterService : PatternFilterServiceBase
    {
        private readonly PatternElementConfigurationViewModel _filterContext;
        private readonly IList<string> _availableParentTypes;
        private readonly IList<string> _availableArtefactRootStereoTypes;

        public ConfigurePatternFilterService(PatternElementConfigurationViewModel filterContext, DefaultTargetRestrictionTypeInfo defaultTargetRestrictionTypeInfo) : base(defaultTargetRestrictionTypeInfo)
        {
            _filterContext = filterContext;
            _availableParentTypes = filterContext.GetAvailableParentTypes();
            _availableArtefactRootStereoTypes = filterContext.GetArtifactParentRootStereoTypes();
        }

        protected override EntityId ContextElementEntityId
        {
            get
            {
                // The configured element is identified by PatternElementId, which also selects the
                // entity-type branch in the base class's parent stereotype filter.
                return _filterContext.PatternElementId;
            }
        }

        protected override bool IsArtifact
        {
            get
            {
                // Exact type id match; for artifacts the base class does not add IPackage to the
                // allowed parent types.
                return _filterContext.PatternElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";
            }
        }

        protected override bool IsPlaceholderElement
        {
            get
            {
                // Fixed to false, so this service never takes the base class's placeholder
                // branches and always builds the stereotype and parent type filters.
                return false;
            }
        }

        protected override string HierarchicalStereoTypeId
        {
            get
            {
                return _filterContext.HierarchicalStereoTypeId;
            }
        }

        protected override string StereoTypeName
        {
            get
            {
                return _filterContext.StereoTypeName;
            }
        }

        protected override IList<string> AvailableParentTypes
        {
            get
            {
                return _availableParentTypes;
            }
        }

        protected override IList<string> AvailableArtefactRootStereoTypes
        {
            get
            {
                return _availableArtefactRootStereoTypes;
            }
        }
    }
}
