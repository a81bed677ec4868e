/*
 * Passes only projects whose ProjectStatus is Archived; every other status fails and a null
 * project throws. Session, propertyName and param do not affect the outcome.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class ProjectIsArchived : PredicateBase<Project>
    {
        public override bool Invoke(RiaSession session, Project project, string propertyName, string param)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }
            return project.ProjectStatus == ProjectStatusKind.Archived;
            
        }
    }
}
