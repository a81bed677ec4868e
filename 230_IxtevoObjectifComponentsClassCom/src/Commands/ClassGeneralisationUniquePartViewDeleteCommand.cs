using System;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// This is a unique part View Model class which shows the implementation of DeleteMultiEdgeUniquePartCommand
/// of a ClassGeneralisationUniquePartViewModel.
/// </summary>
public class ClassGeneralisationUniquePartViewDeleteCommand : DeleteMultiEdgeUniquePartCommand<ClassGeneralisationUniquePartViewModel>
{
    /// <summary>
    /// Gets the confirmation windows caption for removing edge connections.
    /// </summary>
    /// <param name="contextViewModel">The given source view model.</param>
    /// <param name="contextView">The given source view.</param>
    /// <returns>The caption of the confirmation.</returns>
    protected override string GetConfirmCaption(ClassGeneralisationUniquePartViewModel contextViewModel, Object contextView)
    {
		// Keys that resolve to text starting with "@" are treated as missing, and the English
		// caption replaces them.
		string retVal = LocalizationService.Localize("ClassGeneralisationUniquePartViewDeleteCommand_ConfirmCaption");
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
    protected override string GetConfirmQuestion(ClassGeneralisationUniquePartViewModel contextViewModel, Object contextView)
    {
		// The localized question is used as a format string, with slot {0} given the
		// generalisation name.
		string retVal = LocalizationService.Localize("ClassGeneralisationUniquePartViewDeleteCommand_ConfirmQuestion");
		if (retVal.StartsWith("@"))
		{
			// The fallback keeps {0}, so the name still appears when no translation exists.
			retVal = "Are you sure you want to delete the generalisation {0}?";
		}
		// Braces in a translated text that are not valid format items make string.Format throw. A
		// null Name is rendered as an empty string.
		return string.Format(retVal, contextViewModel.Generalisation.Name);
    }

    /// <summary>
    /// Pure pass-through to the base unique-part delete.
    /// </summary>
    public override void Execute(ClassGeneralisationUniquePartViewModel contextViewModel, Object contextView)
    {
        base.Execute(contextViewModel, contextView);
    }

    /// <summary>
    /// The service is looked up by the full type-name string of EdgeModelService; keep it in step
    /// with that type.
    /// </summary>
    protected override string ServiceId{ get {return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService"; }}
    /// <summary>
    /// Each merge variant passes its own name to the base Execute. Keep each string equal to its
    /// method name so the base can tell the variants apart.
    /// </summary>
    protected override void MergeToTopmostSharedPart(ClassGeneralisationUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToTopmostSharedPart");
    }
    protected override void MergeToInnerSharedPart(ClassGeneralisationUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToInnerSharedPart");
    }
    protected override void MergeToSimpleEdge(ClassGeneralisationUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToSimpleEdge");
    }
    protected override void MergeToUniquePart(ClassGeneralisationUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
    {
        base.Execute(contextViewModel,contextView, sibling, "MergeToUniquePart");
    }
}
