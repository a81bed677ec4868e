/*
 * Supplies the built-in string parameter "userName", filled from the database user attached to the
 * session. GetParameterValue ignores the context element and returns that user's FullName
 * property.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters
{
    public class CurrentUserNameParameterProvider : IExtensionParameterProvider
    {
        public AvailableExtensionParameterInfo GetParameter()
        {
            return new AvailableExtensionParameterInfo
            {
                Name = "userName",
                SemanticNameLocalizationKey = "BuiltInExtensionParameter_UserName",
                Type = ExtensionParameterType.String,
                Description = "Name of the database user who triggered the execution",
            };
        }

        public object GetParameterValue(RiaSession session, object contextElement)
        {
            var dbUser = session.GetDatabaseUserOrDefault();

            // If the session has no database user, no value is produced and a plain Exception is
            // thrown instead of returning null.
            if(dbUser == null)
            {
                throw new Exception("Current database user could not be determined but is requested as extension parameter.");
            }

            return dbUser.FullName;
        }
    }
}
