/*
 * Builds a command name by appending the project menu's stereotype hierarchy with an underscore,
 * e.g. "Open" and "Task" give "Open_Task", and falls back to the given name when there is no
 * backstage menu or no IBackstageProjectMenu.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
	public static class BackstageMenuCommandService
	{
		public static string BuildCommandNameConsideringProjectStereoType(string defaultName)
		{
			var backstageMenu = ApplicationService.BackstageMenu;
			if (backstageMenu == null)
			{
				return defaultName;
			}

			var projectMenu = backstageMenu.ProjectMenu as IBackstageProjectMenu;

			if (projectMenu == null)
			{
				return defaultName;
			}

			return string.Format("{0}_{1}", defaultName, projectMenu.StereoTypeHierarchyToLocalize);
		}
	}
}
