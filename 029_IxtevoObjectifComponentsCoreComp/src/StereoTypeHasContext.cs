/*
 * Filters stereotypes by context kind. Param lists the accepted kind names separated by '|', and a
 * stereotype passes when the name of its ContextKind appears in that list. The static fields hold
 * those enum names as strings, so each call compares text without converting enums.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class StereoTypeHasContext : PredicateBase<IStereoType>
    {
        /// <summary>
        /// Each field equals its enum member's name; for example, Global becomes "Global", the
        /// spelling callers must use in param.
        /// </summary>
        private static readonly string Global = StereoTypeContextKind.Global.ToString();
        private static readonly string GlobalForProject = StereoTypeContextKind.GlobalForProject.ToString();
        private static readonly string GlobalForOrganization = StereoTypeContextKind.GlobalForOrganization.ToString();
        private static readonly string Project = StereoTypeContextKind.Project.ToString();
        private static readonly string Organization = StereoTypeContextKind.Organization.ToString();

        /// <summary>
        /// Tests whether the context type of given element is in the param value
        /// </summary>
        /// <param name="session"> Current session</param>
        /// <param name="stereotype"> Current stereotype</param>
        /// <param name="propertyName"> Not used</param>
        /// <param name="param"> Different contexts separated by '|'</param>
        public override bool Invoke(RiaSession session, IStereoType stereotype, string propertyName, string param)
        {
            if (stereotype == null)
            {
                throw new ArgumentNullException("stereotype");
            }

            // An empty param accepts every stereotype.
            if (string.IsNullOrEmpty(param))
            {
                return true;
            }

            // Segments are compared exactly and with case, so "Global | Project" with spaces
            // matches neither name.
            var paramValues = param.Split('|');

            if (paramValues.Length == 0)
            {
                return true; //if the parameter is null set it to show
            }
            // Example: param "Global|Project" accepts a Global or Project stereotype but rejects
            // one whose ContextKind is Organization.
            switch (stereotype.ContextKind)
            {
                case StereoTypeContextKind.Global:
                    {
                        return paramValues.Contains(Global);
                    }
                    
                case StereoTypeContextKind.GlobalForOrganization:
                    {
                        return paramValues.Contains(GlobalForOrganization);
                    }
                    
                case StereoTypeContextKind.GlobalForProject:
                    {
                        return paramValues.Contains(GlobalForProject);
                    }
                    
                case StereoTypeContextKind.Organization:
                    {
                        return paramValues.Contains(Organization);
                    }
                    
                // Project and any kind without its own case land here, so they pass only when
                // "Project" is listed.
                default:
                    {
                        return paramValues.Contains(Project);
                    }
                
            }
        }
    }
}
