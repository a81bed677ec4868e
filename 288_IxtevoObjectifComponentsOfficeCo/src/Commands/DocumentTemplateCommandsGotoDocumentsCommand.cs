/*
 * Adds a command to a DocumentTemplate that opens a relationship browser on the "Document" type,
 * starting from the command's context entity. It is narrowed by a single fixed filter pair, and
 * List access is enough.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
	/// <summary>
	/// Implements the navigate to documents command.
	/// </summary>
	//varGenerationIgnoreBegin
	#pragma warning disable

	[CommandPosition(1100)]
	[GenericeCommandForEntityType(typeof(DocumentTemplate))]
	[CommandRequiredAccessRight((AccessKind.List))]
	public class DocumentTemplateCommandsGotoDocumentsCommand : GenericViewModelCommand
	{
		/// <summary>
		/// Mirrors, in reverse order, the pair used by DocumentCommandsGotoDocumentTemplateCommand.
		/// </summary>
		public static readonly System.Collections.Generic.List<System.Tuple<string, string>> ItemsFilter = new System.Collections.Generic.List<System.Tuple<string, string>>
		{
			new System.Tuple<string, string>("Uuid", "DocumentTemplateUid"),
		};
		


		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// contextViewModel must be non-null, since its OwnerEntityId is read directly.
			OpenRelationshipBrowserService.OpenRelationshipBrowser(
				contextViewModel.OwnerEntityId, DevianceContextEntityId, "Document", ItemsFilter);
		}

		
	}

	//varGenerationIgnoreEnd
}
