/*
 * Finds a project user's settings records by filtering the user's domain elements on a subtype
 * string and wrapping each match in a SystemBrowserSettings bound to the caller's session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers
{

	[EntityWrapperExtension( typeof( ProjectUser ) ) ]
	public static class SystemBrowserEntityWrappersProjectUserExt
	{
		[ExtensionMethodWrapperType( typeof( SystemBrowserSettings ) ) ]
		[Subsets( typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ), "DomainElements" ) ]
		public static IList<SystemBrowserSettings> GetSystemBrowserSettings( this ProjectUser projectUser, RiaSession session )
		{
			IList<SystemBrowserSettings> descendants = new List<SystemBrowserSettings>();
			// This matches the exact subtype string that the settings constructor stamps on new
			// elements. Each match gets a fresh wrapper, and with no matches the method returns an
			// empty list rather than null.
			foreach (IDomainElement domainElement in projectUser.DomainElements.Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers.SystemBrowserSettings" ) )
			{
				descendants.Add( new SystemBrowserSettings( session, domainElement ) );
			}

			return descendants;
		}
	}
}
