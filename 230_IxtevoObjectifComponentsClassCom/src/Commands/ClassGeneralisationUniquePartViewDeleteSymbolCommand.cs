using System;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;

/// <summary>
/// This is a unique part View Model class which shows the implementation of DeleteMultiEdgeUniquePartSymbolCommand
/// of a ClassGeneralisationUniquePartViewModel.
/// </summary>
public class ClassGeneralisationUniquePartViewDeleteSymbolCommand : DeleteMultiEdgeUniquePartSymbolCommand<ClassGeneralisationUniquePartViewModel>
{
    /// <summary>
    /// Gets the confirmation windows caption for removing edge connections.
    /// </summary>
    /// <param name="contextViewModel">The given source view model.</param>
    /// <param name="contextView">The given source view.</param>
    /// <returns>The caption of the confirmation.</returns>
    protected override string GetConfirmCaption(ClassGeneralisationUniquePartViewModel contextViewModel, Object contextView)
    {
		// Text beginning with "@" means no localization was found, and the English caption
		// replaces it.
		string retVal = LocalizationService.Localize("ClassGeneralisationUniquePartViewDeleteSymbolCommand_ConfirmCaption");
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
		// The localized question is a format string; {0} is filled with the generalisation name.
		string retVal = LocalizationService.Localize("ClassGeneralisationUniquePartViewDeleteSymbolCommand_ConfirmQuestion");
		if (retVal.StartsWith("@"))
		{
			// The fallback also carries {0}, so the name is shown either way.
			retVal = "Are you sure you want to delete the generalisation {0}?";
		}
		// Invalid brace use in a translated text makes string.Format throw. A null Name prints as
		// empty.
		return string.Format(retVal, contextViewModel.Generalisation.Name);
    }

    /// <summary>
    /// No extra behaviour over the base symbol delete.
    /// </summary>
    public override void Execute(ClassGeneralisationUniquePartViewModel contextViewModel, Object contextView)
    {
        base.Execute(contextViewModel, contextView);
    }

    /// <summary>
    /// Service lookup is by the type-name string, so it breaks silently if EdgeModelService is
    /// renamed or moved.
    /// </summary>
    protected override string ServiceId{ get {return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService"; }}
    /// <summary>
    /// The operation name string forwarded to the base must match this method's name, as in the
    /// other three merge overrides.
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
