/*
 * Adds a delete command for Review entities at command position 200, built on the generic delete
 * command. Most overrides only forward to the base class. The specific parts are the confirmation
 * caption and question, which come from the localization service with a fixed English fallback,
 * and the name and reference lookups. Because DeleteWithReferencesCheck is true, the lookup that
 * also returns references applies. Both lookups go through DevianceContextEntityId on the context
 * view model.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;

[CommandPosition(200)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
public class ReviewCommandsDeleteCommand : GenericDeleteViewCmd
{
    protected override bool GetExecuteAsync(ViewModel contextViewModel)
    {
        return base.GetExecuteAsync(contextViewModel);
    }
    
    public override bool CanExecute(ViewModel contextViewModel)
    {
        return base.CanExecute(contextViewModel);
    }

    /// <inheritdoc />
    protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
    {
        var result = LocalizationService.Localize("ReviewCommandsDeleteCommand_ConfirmCaption");
        // When the localization service returns a string starting with "@", the fixed English
        // caption is used instead; any other string is returned unchanged.
        if (result.StartsWith("@"))
        {
            result = "Delete Review";
        }

        return result;
    }

    /// <inheritdoc />
    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
        var result = LocalizationService.Localize("ReviewCommandsDeleteCommand_ConfirmQuestion");
        // Same fallback rule as the caption: a result starting with "@" is replaced by the English
        // question.
        if (result.StartsWith("@"))
        {
            result = "Are you sure you want to delete the review?";
        }

        return result;
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
        base.Execute(contextViewModel, contextView);
    }
    
    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
    {
        // Uses DevianceContextEntityId rather than the view model's own id and returns that
        // extension call's success flag.
        return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
    }

    /// <inheritdoc />
    public override bool DeleteWithReferencesCheck => true;

    /// <inheritdoc />
    public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out System.Collections.Generic.IList<ElementReferenceInfo> referenceNameWithStereoType)
    {
        // Uses the same DevianceContextEntityId as TryGetElementName, and also hands back the list
        // of references to show before deleting.
        return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
    }
}
