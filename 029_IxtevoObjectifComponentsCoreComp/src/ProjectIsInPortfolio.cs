/*
 * Decides whether a project belongs to a portfolio, named either by the numeric id in param or,
 * when param is blank, by the session's behaving project. Membership holds when the ids match. It
 * also holds when walking up the chain of containing value streams reaches a container with that
 * id.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class ProjectIsInPortfolio : PredicateBase<Project>
    {
        /// <summary>
        /// Returns if the project is inside the specified portfolio
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="project">Current project</param>
        /// <param name="propertyName">Not used</param>
        /// <param name="param">ID as string of the element</param>
        public override bool Invoke(RiaSession session, Project project, string propertyName, string param)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            long id;

            if (!String.IsNullOrWhiteSpace(param))
            {
                // Non-numeric text fails at once, without falling back to the behaving project.
                if (!long.TryParse(param, out id))
                {
                    return false;
                }
            }
            else
            {
                var behavingProject = session.GetProjectOrDefault();

                if (behavingProject == null)
                {
                    return false;
                }

                id = behavingProject.Id;
            }


            if (project.Id == id)
            {
                return true;
            }

            var vs = project.ContainedInValueStream;
            // Example: project 5 is in a value stream of container 9, which is in one of container
            // 12. With param "12", the first step sees 9, the next follows container 9's
            // ContainedInValueStream and sees 12, so the result is true.
            while (vs != null)
            {
                if (vs.Container.Id == id)
                {
                    return true;
                }
                vs = vs.Container.ContainedInValueStream;
            }

            return false;
        }
    }
}
