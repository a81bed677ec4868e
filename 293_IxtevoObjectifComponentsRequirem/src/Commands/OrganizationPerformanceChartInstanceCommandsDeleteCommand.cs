/*
 * Provides the delete command for OrganizationPerformanceChartInstance entities on top of
 * GenericDeleteViewCmd, which does the execution and can-execute checks. The class supplies a
 * localized confirmation caption and question, naming the element found for
 * DevianceContextEntityId or else the context view model's own name. It also turns on
 * DeleteWithReferencesCheck and resolves the element name and references through the same entity
 * id.
 */
using System;using System.Text;using Ixtevo.RiaFramework.RiaViewModel;using Ixtevo.RiaFramework.RiaViewModel.Commands;using System.Collections.Generic;using System.Linq;using System.ComponentModel;using Ixtevo.RiaFramework.RiaAccessScopes;using Ixtevo.RiaFramework.RiaViewData;using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;using Ixtevo.RiaFramework.RiaFilter;using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;

[CommandPosition(100)]
[GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance")]
public class OrganizationPerformanceChartInstanceCommandsDeleteCommand : GenericDeleteViewCmd
{
	/// <summary>
	/// Executes the OrganizationPerformanceChartInstance delete command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	protected override bool GetExecuteAsync(ViewModel contextViewModel)
	{
		// Adds no behavior of its own, so whether execution runs asynchronously is decided by
		// GenericDeleteViewCmd.
		return base.GetExecuteAsync(contextViewModel);
	}

	/// <inheritdoc/>
	public override bool CanExecute(ViewModel contextViewModel)
	{
		return base.CanExecute(contextViewModel);
	}

	/// <inheritdoc/>
	protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
	{
		return LocalizationService.Localize("OrganizationPerformanceChartInstanceDeleteCommand_ConfirmCaption");
	}

	/// <inheritdoc/>
	protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
	{
		// Looks up the element by DevianceContextEntityId first, so the question names that
		// element rather than the context view model.
		if (contextViewModel.TryGetElementName(this.DevianceContextEntityId, out var elementName))
		{
			return string.Format(
				LocalizationService.Localize("OrganizationPerformanceChartInstanceDeleteCommand_ConfirmQuestion"),
				elementName);
		}
		// Fallback when the lookup fails: the same localized format string is filled with whatever
		// name TryGetName returns for the context view model.
		return string.Format(
		   LocalizationService.Localize("OrganizationPerformanceChartInstanceDeleteCommand_ConfirmQuestion"),
		   contextViewModel.TryGetName());
	}
	/// <summary>
	/// Executes the OrganizationPerformanceChartInstance delete command.
	/// </summary>
	/// <param name="contextViewModel">The context view model of the command.</param>
	/// <param name="contextView">The context view of the command.</param>
	public override void Execute(ViewModel contextViewModel, object contextView)
	{
		base.Execute(contextViewModel, contextView);
	}
	/// <inheritdoc/>
	public override bool DeleteWithReferencesCheck => true;

	/// <inheritdoc/>
	public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
	{
		// Uses the same DevianceContextEntityId as the confirmation question, so the name shown to
		// the user and the references that are checked describe the same element.
		return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
	}
}
