/*
 * Treats a project as part of a value stream whenever its ContainedInValueStream reference is set.
 * The container itself is not inspected, and a null project throws.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class ProjectIsInValueStream : PredicateBase<Project>
    {
        public override bool Invoke(RiaSession session, Project project, string propertyName, string param)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }
            return project.ContainedInValueStream != null;
        }
    }
}
