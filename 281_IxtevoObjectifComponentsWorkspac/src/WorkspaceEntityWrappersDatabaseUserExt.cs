/*
 * Adds lookups to DatabaseUser that select its DomainElements by SubtypeName and wrap each match
 * in the settings type whose full name equals that SubtypeName. Each call builds a new list of new
 * wrappers bound to the given session and returns an empty list when nothing matches. The string
 * compared must equal the name the wrapper's new-entity constructor stamps, as ProfileSettings
 * does with its own name.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser))]
	public static class WorkspaceEntityWrappersDatabaseUserExt
	{
		[ExtensionMethodWrapperType(typeof(ProjectSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings> GetProjectSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser databaseUser, RiaSession session)
		{
			var result = new List<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings>();
			// An exact, case-sensitive string comparison, so elements of any other subtype are
			// skipped.
			foreach (var instance in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings"))
			{
				result.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings(session, instance));
			}
			return result;
		}
		/// <summary>
		/// Same filtering and wrapping as GetProjectSettings, for OrganizationSettings entities.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(OrganizationSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings> GetOrganizationSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser databaseUser, RiaSession session)
		{
			var result = new List<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings>();
			foreach (var instance in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings"))
			{
				result.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings(session, instance));
			}
			return result;
		}
		/// <summary>
		/// Same again for TouchNavigationPaneSettings. The session passed in becomes each wrapper's
		/// session.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(TouchNavigationPaneSettings))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings> GetTouchNavigationPaneSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser databaseUser, RiaSession session)
		{
			var result = new List<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings>();
			foreach (var instance in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings"))
			{
				result.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings(session, instance));
			}
			return result;
		}
	}
}
