/*
 * Supplies the built-in string parameter "projectName", which carries the current project's name
 * into an extension execution. GetParameter returns this fixed description. GetParameterValue
 * looks the project up from the session, ignores the context element, and returns the project's
 * Name.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters
{
    public class ContextProjectNameParameterProvider : IExtensionParameterProvider
    {
        public AvailableExtensionParameterInfo GetParameter()
        {
            return new AvailableExtensionParameterInfo
            {
                Name = "projectName",
                SemanticNameLocalizationKey = "BuiltInExtensionParameter_ProjectName",
                Type = ExtensionParameterType.String,
                Description = "Name of the project in which the executions context element is located"
            };
        }

        public object GetParameterValue(RiaSession session, object contextElement)
        {
            var project = session.GetProjectOrDefault();

            // If the session has no project, a plain Exception is thrown instead of returning
            // null, so the parameter lookup fails.
            if(project == null)
            {
                throw new Exception("Current project could not be determined but is requested as extension parameter.");
            }

            return project.Name;
        }
    }
}
