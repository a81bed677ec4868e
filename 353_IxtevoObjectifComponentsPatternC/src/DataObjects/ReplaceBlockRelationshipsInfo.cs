using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

/// <summary>
/// Collects information for changed parts or changed associations source or target within a block.
/// This information is used to store changes and assure the part names or association roles are relevant
/// at instantiation time.
/// </summary>
internal class ReplaceBlockRelationshipsInfo
{
    public ReplaceBlockRelationshipsInfo(IElement parentBlock)
    {
        ParentBlock = parentBlock;
        CollectedRelationshipIds = new HashSet<long>();
        CollectedRelationships = new List<ReplaceBlockRelationshipInfo>();
    }

    /// <summary>
    /// This set contains the set of ids for <see cref="IAggregation"/> or <see cref="IAssociation"/> instances
    /// contained within the <see cref="CollectedRelationships"/> list.
    /// It is used such that no item are added twice.
    /// </summary>
    public HashSet<long> CollectedRelationshipIds { get; }

    /// <summary>
    /// This is the list to collect all <see cref="IAggregation"/> or <see cref="IAssociation"/> instances
    /// for later processing.</summary>
    /// <remarks>It is used, so it can be removed from the relationship of the <see cref="ParentBlock"/>. In case
    /// the the part and channel role names are changed, they need to be forgotten. If they are not changed, they need to
    /// be restored.</remarks>
    public IList<ReplaceBlockRelationshipInfo> CollectedRelationships { get; }

    /// <summary>
    /// The parent block is required to collect the parts and associations (roles) for part and channel names.
    /// </summary>
    public IElement ParentBlock { get; }

    /// <summary>
    /// Adds a collected entity (<see cref="IDomainDependency"/>) to the list instance.
    /// </summary>
    /// <remarks>It is used to find the relationships and store new changes made while the pattern-replacement context
    /// (including potential refinements) are open, so when applying the changes, they can be spread to the instances elements.</remarks>
    public void AddRelationship(IDomainDependency entityInstance, AbstractDomainEntityWrapper wrapperInstance,
        string subTypeName)
    {
        // HashSet.Add returns false for a repeated Id, so each relationship is recorded only once;
        // the first wrapper kept wins.
        if (!CollectedRelationshipIds.Add(entityInstance.Id))
        {
            return;
        }

        CollectedRelationships.Add(new ReplaceBlockRelationshipInfo(entityInstance, wrapperInstance, subTypeName));
    }

    /// <summary>
    /// Collects all part and channel (role names) from <see cref="IDomainDependency"/> instances owned by the <see cref="ParentBlock"/>.
    /// If the <see cref="IDomainDependency"/> instance id is contained within the <see cref="CollectedRelationshipIds"/> set it indicates
    /// that the instance was already changed and processed. Therefore it can be skipped.
    /// </summary>
    /// <returns>A list containing all collected role names.</returns>
    public IList<string> GetExistingRoleNames()
    {
        // Gathers the role names still in use in the block, so new names can be kept unique
        // against them.
        var existingRoleNames = new List<string>();
        foreach (IDomainDependency dependency in ParentBlock.Dependencies.OfType<IDomainDependency>())
        {
            // Collect all role names for domain dependencies that have not been changed.
            if (CollectedRelationshipIds.Contains(dependency.Id))
            {
                continue;
            }

            // Other subtypes add no names.
            switch (dependency.SubtypeName)
            {
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation":
                    AddRoleName(dependency,
                        ReplaceBlockRelationshipInfo.BlockAggregationPartRoleName, existingRoleNames);
                    break;
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation":
                    AddRoleName(dependency,
                        ReplaceBlockRelationshipInfo.BlockAssociationSecondRoleName, existingRoleNames);
                    break;
            }
        }

        return existingRoleNames;
    }

    /// <summary>
    /// The second parameter is the role property name to read, whatever the relationship kind.
    /// </summary>
    private void AddRoleName(IDomainDependency domainDependency, string blockAggregationPartRoleName,
        IList<string> existingRoleNames)
    {
        IDomainDependencyProperty property = domainDependency.DomainDependencyProperties.FirstOrDefault(p =>
            p.PropertyName == blockAggregationPartRoleName);
        // A missing property or an empty value adds nothing.
        if (string.IsNullOrEmpty(property?.ValueAsString))
        {
            return;
        }

        // Keeps the result free of duplicates; a List lookup is linear, so cost grows with the
        // square of the role count.
        if (existingRoleNames.Contains(property.ValueAsString))
        {
            return;
        }

        existingRoleNames.Add(property.ValueAsString);
    }
}
