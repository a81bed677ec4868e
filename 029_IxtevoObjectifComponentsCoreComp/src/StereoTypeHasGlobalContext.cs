/*
 * Lets project and organization stereotypes through without condition. The global kinds are
 * filtered by a '|'-separated list of kind names in param, and an empty param accepts everything.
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
    public class StereoTypeHasGlobalContext : PredicateBase<IStereoType>
    {
        /// <summary>
        /// Enum member names as strings, compared exactly against the param segments.
        /// </summary>
        private static readonly string Global = StereoTypeContextKind.Global.ToString();
        private static readonly string GlobalForProject = StereoTypeContextKind.GlobalForProject.ToString();
        private static readonly string GlobalForOrganization = StereoTypeContextKind.GlobalForOrganization.ToString();


        public override bool Invoke(RiaSession session, IStereoType stereotype, string propertyName, string param)
        {
            if (stereotype == null)
            {
                throw new ArgumentNullException("stereotype");
            }

            if (string.IsNullOrEmpty(param))
            {
                return true;
            }
            
            // Project- and Organization-scoped stereotypes pass before param is split, whatever it
            // contains.
            if (stereotype.ContextKind == StereoTypeContextKind.Project || stereotype.ContextKind == StereoTypeContextKind.Organization)
            {
                return true;
            }
            var paramValues = param.Split('|');

            if (paramValues.Length == 0)
            {
                return true; //if the parameter is null set it to show
            }
            // Example: param "Global" accepts a Global stereotype but rejects a GlobalForProject
            // one, since only the listed global names pass.
            switch (stereotype.ContextKind)
            {
                case StereoTypeContextKind.Global:
                    {
                        return paramValues.Contains(Global);
                    }
                    
                case StereoTypeContextKind.GlobalForProject:
                    {
                        return paramValues.Contains(GlobalForProject);
                    }
                    
                case StereoTypeContextKind.GlobalForOrganization:
                    {
                        return paramValues.Contains(GlobalForOrganization);
                    }

                // Any other context kind is rejected.
                default: return false;
            }
        }
    }
}
