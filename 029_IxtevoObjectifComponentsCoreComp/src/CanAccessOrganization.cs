/*
 * Answers whether the database user behind the given RiaSession may open the organization being
 * filtered. It delegates the whole decision to the user's CanOpenOrganization check, and
 * propertyName and param are ignored.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class CanAccessOrganization : PredicateBase<Organization>
    {
        public override bool Invoke(RiaSession session, Organization element, String propertyName, String param)
        {
            return session.GetDatabaseUser().CanOpenOrganization(element);
        }
    }
}
