/*
 * Answers whether the session's database user may open the project under test by passing it to
 * CanOpenProject and returning that verdict unchanged. propertyName and param play no part in the
 * result.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using NHibernate.Util;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class CanAccessProject : PredicateBase<Project>
    {
        public override bool Invoke(RiaSession session, Project element, String propertyName, String param)
        {
            var databaseUser = session.GetDatabaseUser();
            return databaseUser.CanOpenProject(element);
        }
    }
}
