/*
 * Holds the data for one configured element that a pattern can be applied to, filled in through
 * InitPatternRelevantProperties from either a live PatternElementConfiguration or a
 * PatternElementConfigurationRevision. The live overload first sets the context-element and
 * placeholder flags. For project groups and for placeholders it stops there; otherwise it also
 * fills the available parent types, the artifact stereotype aggregations, the target-element
 * stereotype restriction and the default target element. The revision overload fills only the
 * default target and the restriction data. Each private helper returns without writing anything
 * when its source is null, so those properties keep their earlier or default values.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.DataObjects;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

public class BoundaryEntityConfiguration
{
    public BoundaryEntityConfiguration()
    {
        // Starts as an empty list so callers see no types instead of null when initialization
        // returns early; the live InitPatternRelevantProperties replaces the list only on its full
        // path.
        ArtifactAvailableTypes = new List<ArtifactParentTypeInfo>();
    }

    public IList<ArtifactParentTypeInfo> ArtifactAvailableTypes { get; set; }

    public string AvailableParents { get; set; }

    public EntityId BoundContextArtifactRshipId { get; set; }

    public bool CanExcludeElementOnApplyPattern { get; set; }

    public string ClientElementName { get; set; }

    public EntityId DefaultTargetElementId { get; set; }

    public string DefaultTargetElementName { get; set; }

    public string DefaultTargetElementStereoTypeHierarchy { get; set; }

    public string Description { get; set; }

    public bool ExcludeElementOnApplyPattern { get; set; }

    public string HierarchicalStereoTypeId { get; set; }

    public bool IsDefaultTargetSelectionAllowedForEntity { get; set; }

    public bool IsPatternContextElement { get; set; }

    public bool IsPlaceholder { get; set; }

    public string Label { get; set; }

    public string Name { get; set; }

    public EntityId PatternElementConfigurationEntityId { get; set; }

    public EntityId PatternElementId { get; set; }

    public long Position { get; set; }

    public string RestrictionEntityType { get; set; }

    public string RestrictionStereotypeHierarchicalId { get; set; }

    public string RestrictionStereoTypeHierarchy { get; set; }

    public EntityId RestrictionStereoTypeId { get; set; }

    public string RestrictionStereoTypeName { get; set; }

    public string ServerElementName { get; set; }

    public string StereoTypeHierarchy { get; set; }

    public EntityId StereoTypeId { get; set; }

    public string StereoTypeName { get; set; }

    public void InitPatternRelevantProperties(RiaSession session, PatternElementConfiguration configurationItem,
        IElement configuredElement, IElement contextProjectOrOrganization)
    {
        // With a null context or a null element nothing is set, so all flags stay false and all
        // derived strings and ids keep their previous values.
        if (contextProjectOrOrganization == null)
        {
            return;
        }

        if (configuredElement == null)
        {
            return;
        }

        IsPatternContextElement = ApplyPatternUtils.IsPatternContextElement(configuredElement, contextProjectOrOrganization);
        IsPlaceholder = ApplyPatternUtils.IsPatternPlaceholderElement(configuredElement, contextProjectOrOrganization);

        // Must run before the check below, because that check reads the value it stores.
        IsDefaultTargetSelectionAllowedForEntity = GetIsDefaultTargetSelectionAllowedForEntity(configuredElement);

        // Example: a ProjectGroup element gives false here and returns, so IsPatternContextElement
        // and IsPlaceholder are set but AvailableParents, the restriction data and the default
        // target data are not.
        if (!IsDefaultTargetSelectionAllowedForEntity || IsPlaceholder)
        {
            return;
        }

        AvailableParents = ApplyPatternUtils.GetAvailableParentTypes(configuredElement, contextProjectOrOrganization);
        ArtifactAvailableTypes = (configuredElement as Artifact).GetAvailableStereoTypeAggregations();

        // These two helpers write disjoint sets of properties, so neither one overwrites the
        // other's results.
        InitStereotypeRestrictionForTargetElement(session, configurationItem);
        InitDefaultTargetElementData(session, configurationItem);
    }

    /// <summary>
    /// Unlike the live overload, this one does no context or element checks and sets neither the
    /// flags nor the available types; configuredElement is not read.
    /// </summary>
    public void InitPatternRelevantProperties(RiaSession session, PatternElementConfigurationRevision configurationItem,
        IElementRevision configuredElement)
    {
        InitDefaultTargetElementData(session, configurationItem);
        InitStereotypeRestrictionForTargetElement(session, configurationItem);
    }

    /// <summary>
    /// Returns false only for a ProjectGroup; every other element, including one of an unrelated
    /// type, allows default target selection.
    /// </summary>
    private static bool GetIsDefaultTargetSelectionAllowedForEntity(IElement contextElement)
    {
        if (contextElement is ProjectGroup)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Copies the id, name and stereotype hierarchy of the configured default target element; when
    /// the configuration or its default target is null, all three keep their current values.
    /// </summary>
    private void InitDefaultTargetElementData(RiaSession session,
        PatternElementConfiguration configurationItem)
    {
        if (configurationItem?.DefaultTargetElement == null)
        {
            return;
        }

        DefaultTargetElementId = EntityService.GetEntityId(session, configurationItem?.DefaultTargetElement);
        DefaultTargetElementName = configurationItem.DefaultTargetElement.Name;
        DefaultTargetElementStereoTypeHierarchy =
            configurationItem.DefaultTargetElement.StereoType.GetStereoTypeHierarchy(session);
    }

    /// <summary>
    /// Revision counterpart of the helper above, with the same all-or-nothing rule for the three
    /// default-target properties.
    /// </summary>
    private void InitDefaultTargetElementData(RiaSession session,
        PatternElementConfigurationRevision configurationItem)
    {
        if (configurationItem?.DefaultTargetElement == null)
        {
            return;
        }

        DefaultTargetElementId = EntityService.GetEntityId(session, configurationItem.DefaultTargetElement);
        DefaultTargetElementName = configurationItem.DefaultTargetElement.Name;
        DefaultTargetElementStereoTypeHierarchy =
            configurationItem.DefaultTargetElement.StereoType.GetStereoTypeHierarchy(session);
    }

    /// <summary>
    /// Fills the five Restriction properties from the configured stereotype restriction; with no
    /// restriction none of them are written, so the entity type, ids and names stay null or default
    /// together.
    /// </summary>
    private void InitStereotypeRestrictionForTargetElement(RiaSession session,
        PatternElementConfiguration configurationItem)
    {
        if (configurationItem?.StereotypeRestrictionForTargetElement == null)
        {
            return;
        }

        RestrictionEntityType =
            configurationItem.StereotypeRestrictionForTargetElement.GetObjectifType();
        RestrictionStereotypeHierarchicalId =
            configurationItem.StereotypeRestrictionForTargetElement.HierarchicalSuperStereotypeId;
        RestrictionStereoTypeHierarchy = configurationItem.StereotypeRestrictionForTargetElement
            .GetStereoTypeHierarchy(session);
        RestrictionStereoTypeId = EntityService.GetEntityId(session,
            configurationItem?.StereotypeRestrictionForTargetElement);
        RestrictionStereoTypeName = configurationItem.StereotypeRestrictionForTargetElement.Name;
    }

    /// <summary>
    /// Revision counterpart that fills the same five Restriction properties under the same null
    /// rule.
    /// </summary>
    private void InitStereotypeRestrictionForTargetElement(RiaSession session,
        PatternElementConfigurationRevision configurationItem)
    {
        if (configurationItem?.StereotypeRestrictionForTargetElement == null)
        {
            return;
        }

        RestrictionEntityType =
            configurationItem.StereotypeRestrictionForTargetElement.GetObjectifType();
        RestrictionStereotypeHierarchicalId =
            configurationItem.StereotypeRestrictionForTargetElement.HierarchicalSuperStereotypeId;
        RestrictionStereoTypeHierarchy = configurationItem.StereotypeRestrictionForTargetElement
            .GetStereoTypeHierarchy(session);
        RestrictionStereoTypeId = EntityService.GetEntityId(session,
            configurationItem?.StereotypeRestrictionForTargetElement);
        RestrictionStereoTypeName = configurationItem.StereotypeRestrictionForTargetElement.Name;
    }
}
