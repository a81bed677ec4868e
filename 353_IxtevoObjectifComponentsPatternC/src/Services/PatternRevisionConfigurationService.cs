/*
 * Builds the ordered list of boundary entity configurations for a pattern revision, one per
 * pattern element. InitPatternElementConfigurations walks the stored configuration items in
 * position order, pairs each with its element by id, and then appends the elements that had no
 * item. GetOrCreateBoundaryEntityConfiguration turns each pair into a data object. The session and
 * revision are set at construction, and the constructor throws on null for either.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
    using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
    using Ixtevo.RiaFramework.RiaServices;

    public class PatternRevisionConfigurationService
    {
        private readonly RiaSession _session;
        private readonly PatternRevision _patternRevision;

        public PatternRevisionConfigurationService(RiaSession session, PatternRevision patternRevision)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (patternRevision == null)
            {
                throw new ArgumentNullException(nameof(patternRevision));
            }

            this._session = session;
            this._patternRevision = patternRevision;
        }

        public IList<BoundaryEntityConfiguration> InitPatternElementConfigurations()
        {
            var result = new List<BoundaryEntityConfiguration>();
            var unconfiguredElements = this._patternRevision.GetPatternElements();
            // Items are ordered by their stored Position, but the positions written to the result
            // are renumbered from 1 without gaps.
            var configurationItems = this._patternRevision.PatternElementConfigurations.OrderBy(c => c.Position).ToList();
            var index = 1L;
            foreach (var configurationItem in configurationItems)
            {
                if (configurationItem.PatternElement == null)
                {
                    continue;
                }
                // An item whose element is missing, or whose element was already taken by an
                // earlier item, is skipped. Removing the match below lets each element appear only
                // once.
                var unconfiguredElement = unconfiguredElements.FirstOrDefault(e => e.Id == configurationItem.PatternElement.Id);
                if (unconfiguredElement == null)
                {
                    continue;
                }

                unconfiguredElements.Remove(unconfiguredElement);
                result.Add(this.GetOrCreateBoundaryEntityConfiguration(configurationItem, unconfiguredElement, index));
                index++;
            }

            // Elements left without an item come after the configured ones and continue the
            // numbering. For example, elements A, B, C with items at position 5 for A and position
            // 2 for B give B 1, A 2, C 3.
            foreach (var element in unconfiguredElements)
            {
                result.Add(this.GetOrCreateBoundaryEntityConfiguration(null, element, index));
                index++;
            }

            return result;
        }

        private BoundaryEntityConfiguration GetOrCreateBoundaryEntityConfiguration(PatternElementConfigurationRevision configurationItem, IElementRevision element, long index)
        {
            // An element can be marked excluded only if it allows exclusion. A null item defaults
            // to not excluded, with an empty description and label.
            var canExcludePatternElement = element.CanExcludePatternElement(this._session);
            var excludeElementOnApplyPattern = canExcludePatternElement && (configurationItem?.ExcludeElementOnApplyPattern ?? false);

            // PatternElementConfigurationEntityId stays null for elements without a stored item.
            // Position is the renumbered index, not the item's stored position.
            var result = new BoundaryEntityConfiguration()
                             {
                                 PatternElementConfigurationEntityId = configurationItem != null ? this._session.GetEntityId(configurationItem) : null,
                                 PatternElementId = this._session.GetEntityId(element),
                                 HierarchicalStereoTypeId = element.StereoType.HierarchicalSuperStereotypeId,
                                 Description = configurationItem != null ? configurationItem.Description : string.Empty,
                                 Label = configurationItem != null ? configurationItem.Label : string.Empty,

                                 Name = element.Name,
                                 ClientElementName = element.GetClientOrServerElementName(true),
                                 ServerElementName = element.GetClientOrServerElementName(false),

                                 Position = index,

                                 StereoTypeHierarchy = element.StereoType.GetStereoTypeHierarchy(this._session),
                                 StereoTypeId = this._session.GetEntityId(element.StereoType),
                                 StereoTypeName = element.StereoType.Name,

                                 CanExcludeElementOnApplyPattern = canExcludePatternElement,
                                 ExcludeElementOnApplyPattern = canExcludePatternElement && excludeElementOnApplyPattern
                             };

            // The remaining pattern-relevant properties are filled from the session, the item
            // (which may be null here) and the element.
            result.InitPatternRelevantProperties(this._session, configurationItem, element);
            return result;
        }
    }
}
