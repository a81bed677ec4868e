/*
 * Builds the single filter used to pick model activity candidates around an element. The filter
 * targets IElement contexts in every collection ("*") and holds one combined condition, made of
 * predicate conditions that are each joined to the previous one by AND or OR. Both ID sequences
 * are flattened into pipe-separated strings for the ElementHasIdIn predicates. With an owning
 * pattern, the chain adds predicates tied to that pattern's hierarchy; otherwise it gets only the
 * ID exclusions.
 */
using System.Collections.Generic;using Ixtevo.Objectif.Components.EntityComponent.Entities;using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;using Ixtevo.RiaFramework.RiaFilter;using Ixtevo.RiaFramework.RiaServices;using Ixtevo.RiaFramework.RiaViewData;using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;using Pattern=Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.Filters{/// <summary>
/// Factory class for model activity filters
/// </summary>
public class ModelActivityFilters{public static IEnumerable<Filter> GetModelActivityFilters(RiaSession session,IElement elementInPattern, IEnumerable<long> filteredActDiagramIds, IEnumerable<long> filteredModelDiagramIds ){Pattern owningpattern = elementInPattern.GetOwningPattern();string filteredActDiagramIdsString = string.Join("|", filteredActDiagramIds);string filteredModelDiagramIdsString = string.Join("|", filteredModelDiagramIds);var filters = new List<Filter>();
var filter = new Filter();
// The context type and the IsOfType parameters are full type names held as strings, so renaming or
// moving those types leaves these strings stale.
filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
filter.CollectionName = "*";
// Each sub-condition carries the operator that links it to the one before it, so the order of
// these calls is part of the condition's meaning.
var condition = new CombinedCondition();
//Diagram must be in a package
condition.AddSubCondition(new PredicateCondition{PredicateType = "IsOfType",
Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"});

condition.AddSubCondition(new PredicateCondition{PredicateType = "AnyElementInHierarchyHasStereotype",
Param = "ActivityDiagram",
CombinationOperatorToPreviousCondition = Operator.AND});

// With no owning pattern, no entity ID is looked up and only the two ID exclusions in the else
// branch are appended.
if (owningpattern != null)

{var owningpatternEntityId = EntityService.GetEntityId(session, owningpattern);
//Exclude Diagrams in Pattern
condition.AddSubCondition(new PredicateCondition{PredicateType = "IsInParentHierarchyOf",
Param = owningpattern.HierarchicalOwnerId,
CombinationOperatorToPreviousCondition = Operator.AND});
// Each OR here is followed by its own run of AND-joined predicates: a package, in a hierarchy with
// the ActivityDiagram stereotype, inside the child hierarchy of the pattern's entity.
condition.AddSubCondition(new PredicateCondition{PredicateType = "IsOfType",
Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
CombinationOperatorToPreviousCondition = Operator.OR});

condition.AddSubCondition(new PredicateCondition{PredicateType = "AnyElementInHierarchyHasStereotype",
Param = "ActivityDiagram",
CombinationOperatorToPreviousCondition = Operator.AND});

condition.AddSubCondition(new PredicateCondition{PredicateType = "IsInChildHierarchyOf",
Param = owningpatternEntityId.Id,
CombinationOperatorToPreviousCondition = Operator.AND});

//Exclude already selected diagrams
condition.AddSubCondition(new PredicateCondition{PredicateType = "IsOfType",
Param = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
CombinationOperatorToPreviousCondition = Operator.OR});

condition.AddSubCondition(new PredicateCondition{PredicateType = "IsInChildHierarchyOf",
Param = owningpatternEntityId.Id,
CombinationOperatorToPreviousCondition = Operator.AND});

// Negate inverts the ID match. With filtered IDs 12 and 40, the parameter is "12|40", and elements
// with those IDs fail this predicate.
condition.AddSubCondition(new PredicateCondition{PredicateType = "ElementHasIdIn",
Param = filteredActDiagramIdsString,
CombinationOperatorToPreviousCondition = Operator.AND,
Negate = true});

condition.AddSubCondition(new PredicateCondition{PredicateType = "IsOfType",
Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity",
CombinationOperatorToPreviousCondition = Operator.OR});

condition.AddSubCondition(new PredicateCondition{PredicateType = "IsInChildHierarchyOf",
Param = owningpatternEntityId.Id,
CombinationOperatorToPreviousCondition = Operator.AND});

condition.AddSubCondition(new PredicateCondition{PredicateType = "ElementHasIdIn",
Param = filteredModelDiagramIdsString,
CombinationOperatorToPreviousCondition = Operator.AND,
Negate = true});

//Exclude Pattern
condition.AddSubCondition(new PredicateCondition{PredicateType = "IsOfType",
Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
CombinationOperatorToPreviousCondition = Operator.OR});
// This check, like the three IsInChildHierarchyOf checks, takes the pattern's entity ID. The
// parent-hierarchy check above takes the pattern's HierarchicalOwnerId instead.
condition.AddSubCondition(new PredicateCondition{PredicateType = "IsElementInPatternHierarchy",
Param = owningpatternEntityId.Id,
CombinationOperatorToPreviousCondition = Operator.AND});

}else
{
//Exclude already selected diagrams
condition.AddSubCondition(new PredicateCondition{PredicateType = "IsOfType",
Param = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
CombinationOperatorToPreviousCondition = Operator.OR});

// Unlike the pattern branch, these exclusions carry no child-hierarchy restriction.
condition.AddSubCondition(new PredicateCondition{PredicateType = "ElementHasIdIn",
Param = filteredActDiagramIdsString,
CombinationOperatorToPreviousCondition = Operator.AND,
Negate = true});

condition.AddSubCondition(new PredicateCondition{PredicateType = "IsOfType",
Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity",
CombinationOperatorToPreviousCondition = Operator.OR});

condition.AddSubCondition(new PredicateCondition{PredicateType = "ElementHasIdIn",
Param = filteredModelDiagramIdsString,
CombinationOperatorToPreviousCondition = Operator.AND,
Negate = true});
}

filter.Condition = condition;
// Only one filter is ever added, but callers receive it as a sequence.
filters.Add(filter);
return filters;
}
}}
