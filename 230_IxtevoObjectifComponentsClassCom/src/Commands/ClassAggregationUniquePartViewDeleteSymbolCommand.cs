using System;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// This is a unique part View Model class which shows the implementation of DeleteMultiEdgeUniquePartSymbolCommand
/// of a ClassAggregationUniquePartViewModel.
/// </summary>
public class ClassAggregationUniquePartViewDeleteSymbolCommand : DeleteMultiEdgeUniquePartSymbolCommand<ClassAggregationUniquePartViewModel>
{
    /// <summary>
    /// Gets the confirmation windows caption for removing edge connections.
    /// </summary>
    /// <param name="contextViewModel">The given source view model.</param>
    /// <param name="contextView">The given source view.</param>
    /// <returns>The caption of the confirmation.</returns>
    protected override string GetConfirmCaption(ClassAggregationUniquePartViewModel contextViewModel, Object contextView)
    {
		// This symbol command removes rather than deletes, so its fallback caption reads "Remove
		// element" when the key starts with "@".
		string retVal = LocalizationService.Localize("ClassAggregationUniquePartViewDeleteSymbolCommand_ConfirmCaption");
		if (retVal.StartsWith("@"))
		{
			retVal = "Remove element";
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
		// The translated question may use {0} for the aggregation name.
		string retVal = LocalizationService.Localize("ClassAggregationUniquePartViewDeleteSymbolCommand_ConfirmQuestion");
		if (retVal.StartsWith("@"))
		{
			// The fallback has no placeholder, so the aggregation name is dropped from the English
			// text.
			retVal = "Are you sure you want to remove the ClassAggregation?";
		}
		// A malformed brace in a translation throws FormatException here. A null name becomes an
		// empty string.
		return string.Format(retVal, contextViewModel.Aggregation.AggregationName);
    }

    /// <summary>
    /// Delegates wholly to DeleteMultiEdgeUniquePartSymbolCommand.
    /// </summary>
    public override void Execute(ClassAggregationUniquePartViewModel contextViewModel, Object contextView)
    {
        base.Execute(contextViewModel, contextView);
    }

    /// <summary>
    /// The service is identified by its fully qualified name as a plain string, not by type
    /// reference.
    /// </summary>
    protected override string ServiceId{ get {return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService"; }}
    /// <summary>
    /// The base Execute receives the operation name as text, so each of the four strings must match
    /// its override exactly.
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
