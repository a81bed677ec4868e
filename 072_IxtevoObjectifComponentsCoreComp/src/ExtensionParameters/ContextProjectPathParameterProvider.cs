/*
 * Supplies the built-in "projectPath" extension parameter. It describes the parameter as a string,
 * and its value comes from the session's current project, walked up through its chain of owners
 * with each name joined by a backslash, outermost owner first.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters
{
	public class ContextProjectPathParameterProvider : IExtensionParameterProvider
	{
		public AvailableExtensionParameterInfo GetParameter()
		{
			return new AvailableExtensionParameterInfo
			{
					Name = "projectPath" ,
					SemanticNameLocalizationKey = "BuiltInExtensionParameter_ProjectPath",
					Type = ExtensionParameterType.String ,
					Description = "Path of the context project in the form {ParentOrganization}\\{ParentProject}\\{ProjectName}"
			};
		}

		public object GetParameterValue(RiaSession session, object contextElement)
		{
			var project = session.GetProjectOrDefault();
			if (project == null)
				throw new Exception("Current project could not be determined but is requested as extension parameter.");

			return BuildPath(project);
		}

		/// <summary>
		/// Recursion stops at the first element whose Owner is null, so a project owned by an
		/// organization that has no owner gives "Org\Project", and an element with no owner yields
		/// just its own name.
		/// </summary>
		private string BuildPath(IElement element)
		{
			return element.Owner != null ? BuildPath(element.Owner) + "\\" + element.Name : element.Name;
		}
	}
}
