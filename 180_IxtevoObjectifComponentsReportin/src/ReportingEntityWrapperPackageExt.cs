/*
 * Adds a GetDashBoards extension to packages, which picks the package's domain elements by subtype
 * name and wraps each match in a DashBoard bound to the given session. The result keeps the order
 * in which DomainElements yields the elements.
 */
using System.Linq;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using MsIO = System.IO;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
  	/// <summary>
  	/// Extends a package.
  	/// </summary>
	[EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))]
	public static class ReportingEntityWrapperPackageExt
	{
		/// <summary>
		/// Gets the value for the composed collection Ixtevo.Objectif.Components.EntityComponent.Package:DomainElements.
		/// </summary>
		/// <returns>
		/// The composed collection Ixtevo.Objectif.Components.EntityComponent.Package:DomainElements as System.Collections.Generic.IList<Ixtevo.Objectif.Components.ReportingComponent.DashBoard>.
		/// </returns>
		[ExtensionMethodWrapperType(typeof(Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static System.Collections.Generic.IList<Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard> GetDashBoards(this Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage iPackage, RiaSession session)
		{
			IList<Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard> result = new List<Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard>();
			// Matching uses exact, case-sensitive equality on SubtypeName, the same name the
			// DashBoardKPI.DashBoard getter checks on a parent; elements with any other subtype
			// name are skipped.
			foreach (IDomainElement iDomainElement in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard"))
			{
				// A new wrapper is created for each match on every call, so wrappers from separate
				// calls are different objects over the same element.
				result.Add(new Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard(session, iDomainElement));
			}
			
			// When nothing matches, the result is an empty list, not null.
			return result;
		}
	}
}
