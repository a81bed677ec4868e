/*
 * Supplies the filter base class with the facts about a pattern element that is being applied,
 * read from a PatternElementViewModel. The available parent types and artifact root stereotypes
 * are fetched once in the constructor and then served from fields. The entity id, placeholder flag
 * and stereotype values are read from the context on every access, so the filters reflect the
 * context at the moment they are built.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services
{
    internal class ApplyPatternFilterService : PatternFilterServiceBase
    {
        private readonly PatternElementViewModel _filterContext;
        private readonly IList<string> _availableParentTypes;
        private readonly IList<string> _availableArtefactRootStereoTypes;

        public ApplyPatternFilterService(PatternElementViewModel filterContext, DefaultTargetRestrictionTypeInfo defaultTargetRestrictionTypeInfo) : base(defaultTargetRestrictionTypeInfo)
        {
            _filterContext = filterContext;
            // Each of these getters is called once, here; later reads of the two list properties
            // return the values stored in these fields.
            _availableParentTypes = filterContext.GetAvailableParentTypes();
            _availableArtefactRootStereoTypes = filterContext.GetArtifactParentRootStereoTypes();
        }

        protected override EntityId ContextElementEntityId
        {
            get
            {
                return _filterContext.EntityId;
            }
        }

        protected override bool IsPlaceholderElement
        {
            get
            {
                // Taken from the context, so a placeholder element sends the base class to its
                // placeholder branches.
                return _filterContext.IsPlaceholderElement;
            }
        }

        protected override bool IsArtifact
        {
            get
            {
                // Matches the exact type id string; only this value makes the base class treat the
                // element as an artifact and leave IPackage out of its parent types.
                return _filterContext.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";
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
