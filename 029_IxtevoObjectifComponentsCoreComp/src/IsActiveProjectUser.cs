/*
 * Holds for a project user that is active and not disabled; a null user throws instead of counting
 * as inactive.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class IsActiveProjectUser : PredicateBase<ProjectUser>
	{
		public override bool Invoke(RiaSession session, ProjectUser projectUser, string propertyName, string param)
		{
			if (projectUser == null)
			{
				throw new ArgumentNullException(nameof(projectUser));
			}

			// Both flags must agree, so an active user who is also disabled fails.
			return projectUser.IsActive && !projectUser.IsDisabled;
		}
	}
}
