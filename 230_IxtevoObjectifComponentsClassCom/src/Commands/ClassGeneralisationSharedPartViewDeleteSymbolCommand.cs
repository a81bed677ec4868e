using System;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// This is a sharedpart View Model class which shows the implementation of DeleteMultiEdgeSharedPartSymbolCommand
/// of a ClassGeneralisationSharedPartViewModel .
/// </summary>
public class ClassGeneralisationSharedPartViewDeleteSymbolCommand : DeleteMultiEdgeSharedPartSymbolCommand<ClassGeneralisationSharedPartViewModel>
{
    /// <summary>
    /// Gets the confirmation windows caption for removing edge connections.
    /// </summary>
    /// <param name="contextViewModel">The given source view model.</param>
    /// <param name="contextView">The given source view.</param>
    /// <returns>The caption of the confirmation.</returns>
    protected override string GetConfirmCaption(ClassGeneralisationSharedPartViewModel contextViewModel, Object contextView)
    {
		// A result starting with "@" is treated as an unresolved key, and the built-in English
		// caption is used instead.
		string retVal = LocalizationService.Localize("ClassGeneralisationSharedPartViewDeleteSymbolCommand_ConfirmCaption");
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
    protected override string GetConfirmQuestion(ClassGeneralisationSharedPartViewModel contextViewModel, Object contextView)
    {
		// Same "@" convention as the caption: an unresolved key falls back to the fixed English
		// question.
		string retVal = LocalizationService.Localize("ClassGeneralisationSharedPartViewDeleteSymbolCommand_ConfirmQuestion");
		if (retVal.StartsWith("@"))
		{
			// This question has no {0} placeholder and is returned without string.Format, so no
			// generalisation name is inserted here.
			retVal = "Are you sure you want to delete the generalisation?";
		}
		return retVal;
    }

    /// <summary>
    /// Adds nothing to the base delete flow; the base class decides whether to confirm and how to
    /// remove the symbol.
    /// </summary>
    public override void Execute(ClassGeneralisationSharedPartViewModel contextViewModel, Object contextView)
    {
        base.Execute(contextViewModel, contextView);
    }

    /// <summary>
    /// The service is named by its full type-name string, so renaming or moving EdgeModelService
    /// changes what this lookup refers to.
    /// </summary>
    protected override string ServiceId{ get {return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService"; }}
    /// <summary>
    /// Each merge override passes its own operation name to the base Execute. The base call is
    /// expected to dispatch on that name, so each string must match its override exactly.
    /// </summary>
    protected override void MergeToTopmostSharedPart(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToTopmostSharedPart");
    }
    protected override void MergeToInnerSharedPart(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToInnerSharedPart");
    }
    protected override void MergeToSimpleEdge(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToSimpleEdge");
    }
    protected override void MergeToUniquePart(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToUniquePart");
    }
}
