/*
 * Reads pattern flags from element revisions, selects which elements of a pattern are available
 * under its context stereotype, and applies the rules for artifact relationship contexts. The
 * flags are taken from the first boolean property with a matching name, and a missing or null
 * value counts as false. Element selection compares hierarchical stereotype ids by prefix. In an
 * artifact relationship context, it collects each element's matching relationships instead of the
 * elements themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
    public static class PatternRevisionExtensions
    {
        /// <summary>
        /// Diagrams are never context elements. Otherwise the first boolean property named
        /// "IsPatternContext" decides, and a null value or no such property yields false.
        /// </summary>
        public static bool IsPatternContextElement(this IElementRevision element, RiaSession session)
        {
            if (element is IAbstractDiagramRevision)
            {
                return false;
            }

            foreach (var property in element.AllProperties)
            {
                var propertyType = property.PropertyType;
                if (propertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY && propertyType.Name == "IsPatternContext")
                {
                    return property.ValueAsBool.HasValue && property.ValueAsBool.Value;
                }
            }

            return false;
        }

        /// <summary>
        /// A null element or one without an "IsPlaceholder" boolean property is not a placeholder,
        /// and a null value counts as false.
        /// </summary>
        public static bool IsPatternPlaceholderElement(this IElementRevision element, RiaSession session)
        {
            if(element == null) { return false; }

            foreach (var property in element.AllProperties)
            {
                var propertyType = property.PropertyType;
                if (propertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY && propertyType.Name == "IsPlaceholder")
                {
                    return property.ValueAsBool.HasValue && property.ValueAsBool.Value;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns an empty list unless the pattern's context stereotype is an artifact
        /// relationship. Otherwise it keeps the available relationships flagged as pattern context.
        /// </summary>
        public static IList<ArtifactRelationshipRevision> GetArtifactRelationshipContextElements(this PatternRevision contextPattern, RiaSession session)
        {
            if (!contextPattern.ContextStereoType.IsArtifactRelationship())
            {
                return new List<ArtifactRelationshipRevision>();
            }

            return contextPattern
                .GetAvailablePatternElements()
                .Where(pe => pe.IsPatternContextElement(session))
                .OfType<ArtifactRelationshipRevision>()
                .ToList();
        }

        public static IList<IElementRevision> GetAvailablePatternElements(this PatternRevision contextPattern)
        {
            return contextPattern.GetAvailablePatternElements(contextPattern.ContextStereoType);
        }

        /// <summary>
        /// Rejects a null stereotype. The artifact-relationship flag passed on is taken from this
        /// stereotype.
        /// </summary>
        public static IList<IElementRevision> GetAvailablePatternElements(this PatternRevision contextPattern, IStereoTypeRevision patternContextStereoType)
        {
            if (patternContextStereoType == null)
            {
                throw new ArgumentNullException(nameof(patternContextStereoType));
            }

            return contextPattern.GetAvailablePatternElements(contextPattern.ContextStereoType, patternContextStereoType.IsArtifactRelationship());
        }

        /// <summary>
        /// In a relationship context, each pattern element's matching artifact relationships are
        /// added and the element itself is not. Otherwise the element is added when its own
        /// stereotype matches. A null pattern stereotype lets everything through.
        /// </summary>
        public static IList<IElementRevision> GetAvailablePatternElements(this PatternRevision contextPattern, IStereoTypeRevision patternContextStereoType, bool isArtifactRelationshipContext)
        {
            IList<IElementRevision> availablePatternElements = new List<IElementRevision>();
            foreach (var patternElement in contextPattern.GetPatternElements())
            {
                if (isArtifactRelationshipContext)
                {
                    foreach (var patternElementRelationship in patternElement.ArtifactRelationships.Where(e => ElementSelectionPredicate(e.StereoType, patternContextStereoType)))
                    {
                        availablePatternElements.Add(patternElementRelationship);
                    }
                }
                else if (ElementSelectionPredicate(patternElement.StereoType, patternContextStereoType))
                {
                    availablePatternElements.Add(patternElement);
                }
            }

            return availablePatternElements;
        }

        /// <summary>
        /// Accepts when there is no pattern stereotype, or when the element's hierarchical id
        /// starts with the pattern's, e.g. "2.3.1" under "2.3".
        /// </summary>
        private static bool ElementSelectionPredicate(IStereoTypeRevision elementContextStereoType, IStereoTypeRevision patternContextStereoType)
        {
            return patternContextStereoType == null || elementContextStereoType.HierarchicalSuperStereotypeId.StartsWith(patternContextStereoType.HierarchicalSuperStereotypeId);
        }

        /// <summary>
        /// With no context relationship, any element is valid. The relationship itself is valid,
        /// its client and server ends are not, and any other element is valid.
        /// </summary>
        public static bool IsPatternElementValidForElementConfiguration(this IElementRevision patternElement, ArtifactRelationshipRevision contextElementAsArtifactRelationship)
        {
            if (contextElementAsArtifactRelationship == null)
            {
                return true;
            }

            if (patternElement.Id == contextElementAsArtifactRelationship.Id)
            {
                return true;
            }

            if (patternElement.Id == contextElementAsArtifactRelationship.ClientElement.Id)
            {
                return false;
            }

            if (patternElement.Id == contextElementAsArtifactRelationship.ServerElement.Id)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the element is not an artifact relationship, and an empty string when
        /// the chosen client or server end is missing, so callers can tell the two cases apart.
        /// </summary>
        public static string GetClientOrServerElementName(this IElementRevision contextElement, bool queryClientElementName)
        {
            var contextElementAsArtifactRelationship = contextElement as ArtifactRelationshipRevision;
            if (contextElementAsArtifactRelationship == null)
            {
                return null;
            }

            var clientOrServerElement = queryClientElementName
                ? contextElementAsArtifactRelationship.ClientElement
                : contextElementAsArtifactRelationship.ServerElement;
            return clientOrServerElement != null
                ? clientOrServerElement.Name
                : string.Empty;
        }
    }
}
