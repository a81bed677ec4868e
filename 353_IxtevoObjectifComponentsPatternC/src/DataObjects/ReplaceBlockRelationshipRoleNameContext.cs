using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;

/// <summary>
/// Contains temporary information to replace a role name of an instance of the type
/// <see cref="IAggregation" /> or <see cref="IAssociation" /> within an instance of  <see cref="IBlock" />.
/// The instances store information for the later staged execution of the Pattern. If the Pattern Replacement
/// are executed later but in the same context, the refinement would still be able to access the instance info whether to change
/// its own part-name and store the new information in the replacement context.
/// </summary>
internal class ReplaceBlockRelationshipInfo
{
    /// <summary>
    /// Property names used to read a role name from a domain dependency's properties; they must
    /// match the stored property names.
    /// </summary>
    public const string BlockAggregationPartRoleName = "PartRoleName";
    public const string BlockAssociationSecondRoleName = "SecondRoleName";

    public ReplaceBlockRelationshipInfo(IDomainDependency instance, AbstractDomainEntityWrapper wrapper, string subTypeName)
    {
        EntityInstance = instance;
        SubTypeName = subTypeName;
        WrapperInstance = wrapper;
        // The subtype name decides which role property is replaced; any other subtype gets a null
        // RelationshipRoleName.
        switch (subTypeName)
        {
            case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation":
                RelationshipRoleName = BlockAggregationPartRoleName;
                break;
            case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation":
                RelationshipRoleName = BlockAssociationSecondRoleName;
                break;
            default:
                RelationshipRoleName = null;
                break;
        }
    }

    public IDomainDependency EntityInstance { get; }

    public string SubTypeName { get; }

    public string RelationshipRoleName { get; }

    public AbstractDomainEntityWrapper WrapperInstance { get; }
}

/// <summary>
/// Contains temporary information to replace a role name of an instance of the type
/// <see cref="IAggregation" /> or <see cref="IAssociation" /> within an instance of  <see cref="IBlock" />.
/// The instances store information for the later staged execution of the Pattern. If the Pattern Replacement
/// are executed later but in the same context, the refinement would still be able to access the instance info whether to change
/// its own part-name and store the new information in the replacement context.
/// </summary>
internal class ReplaceBlockRelationshipRoleNameContext
{
    /// <summary>
    /// Groups the collected relationships per owning block, keyed by the owner's Id.
    /// </summary>
    public ReplaceBlockRelationshipRoleNameContext()
    {
        BlockRelationshipInfos = new Dictionary<long, ReplaceBlockRelationshipsInfo>();
    }

    /// <summary>
    /// Temporary context to protocol changes of the part-name and target the changes 
    /// </summary>
    public Dictionary<long, ReplaceBlockRelationshipsInfo> BlockRelationshipInfos { get; }

    /// <summary>
    /// Checks the given <paramref name="entityInstance"/> for whether it is one of the allowed dependency types in case
    /// the instance is an <see cref="IDomainDependency"/> instance.
    /// If it is a block aggregation or a block association then it gets protocolled
    /// within the <see cref="ReplaceBlockRelationshipRoleNameContext"/> stored within <see cref="BlockRelationshipInfos"/>.
    /// </summary>
    /// <param name="entityInstance">The entity to check for whether it is one of the allowed dependency types</param>
    /// <param name="wrapperInstance">The wrapper of the entity. This instance is going to be used to check for whether changes has been made. It also may act as identifier</param>
    /// <returns>True if the entity was protocolled, otherwise false.</returns>
    public bool TryAddBlockAggregationOrAssociation(IElement entityInstance,
        AbstractDomainEntityWrapper wrapperInstance)
    {
        // Non-dependencies are ignored and reported as not recorded.
        if (entityInstance is not IDomainDependency domainDependency)
        {
            return false;
        }

        // A missing owner gives no block to group under, and a missing wrapper gives nothing to
        // compare; both are rejected.
        if (domainDependency.Owner == null || wrapperInstance == null)
        {
            return false;
        }

        // Only block aggregations and associations are recorded; the subtype strings must match
        // those used in ReplaceBlockRelationshipInfo.
        switch (domainDependency.SubtypeName)
        {
            case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation":
                AddRelationship(domainDependency, wrapperInstance);
                return true;
            case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation":
                AddRelationship(domainDependency, wrapperInstance);
                return true;
            default:
                return false;
        }
    }

    private void AddRelationship(IDomainDependency entityInstance, AbstractDomainEntityWrapper wrapperInstance)
    {
        // One info object per owner Id, created on first use so later relationships of the same
        // block share it.
        if (!BlockRelationshipInfos.TryGetValue(entityInstance.Owner.Id, out ReplaceBlockRelationshipsInfo info))
        {
            info = new ReplaceBlockRelationshipsInfo(entityInstance.Owner);
            BlockRelationshipInfos[entityInstance.Owner.Id] = info;
        }

        info.AddRelationship(entityInstance, wrapperInstance, entityInstance.SubtypeName);
    }
}
