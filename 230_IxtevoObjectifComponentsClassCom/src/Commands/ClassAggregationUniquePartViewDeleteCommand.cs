using System;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// This is a unique part View Model class which shows the implementation of DeleteMultiEdgeUniquePartCommand
/// of a ClassAggregationUniquePartViewModel.
/// </summary>
public class ClassAggregationUniquePartViewDeleteCommand : DeleteMultiEdgeUniquePartCommand<ClassAggregationUniquePartViewModel>
{
    /// <summary>
    /// Gets the confirmation windows caption for removing edge connections.
    /// </summary>
    /// <param name="contextViewModel">The given source view model.</param>
    /// <param name="contextView">The given source view.</param>
    /// <returns>The caption of the confirmation.</returns>
    protected override string GetConfirmCaption(ClassAggregationUniquePartViewModel contextViewModel, Object contextView)
    {
		// A "@" prefix marks a key with no localized text, so the fixed English caption is shown
		// instead.
		string retVal = LocalizationService.Localize("ClassAggregationUniquePartViewDeleteCommand_ConfirmCaption");
		if (retVal.StartsWith("@"))
		{
			retVal = "Delete element";
		}
		return retVal;
    }

    /// <summary>
    /// Gets the confirmation windows question for removing edge connections.
    /// </summary>
    /// <param name="contextViewModel">The given source view model.</param>
    /// <param name="contextView">The given source view.</param>
    /// <returns>The question of the confirmation.</returns>
    protected override string GetConfirmQuestion(ClassAggregationUniquePartViewModel contextViewModel, Object contextView)
    {
		// The localized text may contain {0}, which receives the aggregation name below.
		string retVal = LocalizationService.Localize("ClassAggregationUniquePartViewDeleteCommand_ConfirmQuestion");
		if (retVal.StartsWith("@"))
		{
			// The fallback has no {0}, so string.Format returns it unchanged and the name is not
			// shown.
			retVal = "Are you sure you want to delete this ClassAggregation?";
		}
		// string.Format throws FormatException if the localized text has unbalanced braces or an
		// index above {0}. A null AggregationName formats as an empty string.
		return string.Format(retVal, contextViewModel.Aggregation.AggregationName);
    }

    /// <summary>
    /// Keeps the base behaviour: confirmation and removal of this unique part are handled by
    /// DeleteMultiEdgeUniquePartCommand.
    /// </summary>
    public override void Execute(ClassAggregationUniquePartViewModel contextViewModel, Object contextView)
    {
        base.Execute(contextViewModel, contextView);
    }

    /// <summary>
    /// The edge service is resolved by its fully qualified type name, so this string must track
    /// that type's namespace and name.
    /// </summary>
    protected override string ServiceId{ get {return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService"; }}
    /// <summary>
    /// The operation name is forwarded as a string to the base Execute, so it must stay identical
    /// to the override it stands for.
    /// </summary>
    protected override void MergeToTopmostSharedPart(ClassAggregationUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToTopmostSharedPart");
    }
    protected override void MergeToInnerSharedPart(ClassAggregationUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToInnerSharedPart");
    }
    protected override void MergeToSimpleEdge(ClassAggregationUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToSimpleEdge");
    }
    protected override void MergeToUniquePart(ClassAggregationUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToUniquePart");
    }
}
