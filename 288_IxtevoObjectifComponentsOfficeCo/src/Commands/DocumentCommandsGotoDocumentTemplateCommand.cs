/*
 * Adds a navigation command to a Document that opens a relationship browser on the
 * "DocumentTemplate" type. It starts from the command's context entity, is narrowed by one fixed
 * filter pair, and needs only List access.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
	/// <summary>
	/// Implements the navigate to document template command.
	/// </summary>
	//varGenerationIgnoreBegin
	#pragma warning disable

	[CommandPosition(600)]
	[GenericeCommandForEntityType(typeof(Document))]
	[CommandRequiredAccessRight((AccessKind.List))]
	public class DocumentCommandsGotoDocumentTemplateCommand : GenericViewModelCommand
	{
		/// <summary>
		/// Holds the single pair handed to the relationship browser as its items filter.
		/// DocumentTemplateCommandsGotoDocumentsCommand uses the same two names in reverse order.
		/// </summary>
		public static readonly System.Collections.Generic.List<System.Tuple<string,string>> ItemsFilter = new System.Collections.Generic.List<System.Tuple<string, string>>
		{
			new System.Tuple<string, string>("DocumentTemplateUid", "Uuid"),
		};
		


		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Combines the calling view model's OwnerEntityId with the command's own
			// DevianceContextEntityId, so contextViewModel must not be null.
			OpenRelationshipBrowserService.OpenRelationshipBrowser(
				contextViewModel.OwnerEntityId, DevianceContextEntityId, "DocumentTemplate", ItemsFilter);
		}

		
	}

	//varGenerationIgnoreEnd
}
