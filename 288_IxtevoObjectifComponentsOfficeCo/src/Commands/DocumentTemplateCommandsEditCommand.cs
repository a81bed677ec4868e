/*
 * Opens the DocumentTemplate edit dialog; this is the type's default command. Because the command
 * requires only Read access, SetupDialog marks the dialog read-only for users whose dialog model
 * lacks write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
	/// <summary>
	/// Implements the edit DocumentTemplate command.
	/// </summary>
	//varGenerationIgnoreBegin
#pragma warning disable

	[CommandPosition(600)]
	[GenericeCommandForEntityType(typeof(DocumentTemplate))]
	[DefaultCommand]
	[CommandRequiredAccessRight((AccessKind.Read))]
	public class DocumentTemplateCommandsEditCommand : GenericUpdateViewWithDialogCmd<DocumentTemplateDialogModel>
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel, DocumentTemplateDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Replaces the base dialog-model query depth with 2.
		/// </summary>
		protected override int DialogModelQueryDepth => 2;

		protected override void SetupDialog(ViewModel contextViewModel, DocumentTemplateDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// Checked after the base setup, on the dialog model itself. When write access is
			// present, IsReadOnly is left as the base set it.
			if (!((ViewModel)dialogModel).HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
	//varGenerationIgnoreEnd
}
