/*
 * Holds only for projects whose ProjectKind is TemplateProject; every other kind fails.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class IsTemplateProject : PredicateBase<Project>
	{
		public override bool Invoke(RiaSession session, Project project, string propertyName, string param)
		{
			// A null project gives false instead of an exception; propertyName and param are
			// unused.
			if (project == null)
			{
				return false;
			}
			return project.ProjectKind == ProjectKind.TemplateProject;
		}
	}
}
