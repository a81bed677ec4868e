/*
 * Holds only for organizations whose OrganizationKind is TemplateOrganization; every other kind
 * fails.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class IsTemplateOrganization : PredicateBase<Organization>
	{
		public override bool Invoke(RiaSession session, Organization organization, string propertyName, string param)
		{
			// A null organization gives false instead of an exception; propertyName and param are
			// ignored.
			if (organization == null)
			{
				return false;
			}
			return organization.OrganizationKind == OrganizationKind.TemplateOrganization;
		}
	}
}
