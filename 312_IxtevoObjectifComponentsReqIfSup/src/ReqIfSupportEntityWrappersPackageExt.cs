/*
 * Adds query methods to IPackage that select the package's domain elements of one wrapper subtype
 * and wrap each match in a new Specification, RelationGroup or ReqIfExchange bound to the given
 * session. All three follow one pattern: filter DomainElements by exact SubtypeName, then build
 * one fresh wrapper per match, so repeated calls never share wrapper objects.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
    using System.Linq;
    using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;

	/// <summary>
	/// The ReqIfSupportEntityWrappersPackageExt implements extension methods for the IPackage interface. 
	/// </summary>
	[EntityWrapperExtension(typeof(IPackage))]
	public static class ReqIfSupportEntityWrappersPackageExt
	{
		#region GetSpecifications

        [ExtensionMethodWrapperType(typeof(Specification))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<Specification> GetSpecifications(this IPackage iPackage, RiaSession session)
		{
            IList<Specification> result = new List<Specification>();

            // Matching is an exact, case-sensitive compare against the wrapper's full type name,
            // the same form of tag SpecRelationReference's constructor writes into SubtypeName;
            // other subtypes are skipped, and a package without matches yields an empty list, not
            // null.
            foreach (IDomainElement item in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification"))
            {
                result.Add(new Specification(session, item));
            }

			return result;
		}
		#endregion

		#region GetRelationGroups

        [ExtensionMethodWrapperType(typeof(RelationGroup))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<RelationGroup> GetRelationGroups(this IPackage iPackage, RiaSession session)
		{
            IList<RelationGroup> result = new List<RelationGroup>();

            // Same filter with the RelationGroup name; SpecRelationReference.RelationGroup applies
            // the identical check to a single parent element.
            foreach (IDomainElement item in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup"))
            {
                result.Add(new RelationGroup(session, item));
            }

			return result;
		}
		#endregion

		#region GetReqIfExchanges

        [ExtensionMethodWrapperType(typeof(ReqIfExchange))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<ReqIfExchange> GetReqIfExchanges(this IPackage iPackage, RiaSession session)
		{
            IList<ReqIfExchange> result = new List<ReqIfExchange>();

            // Exchanges are matched the same way, and the list keeps the enumeration order of
            // DomainElements.
            foreach (IDomainElement item in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange"))
            {
                result.Add(new ReqIfExchange(session, item));
            }

			return result;
		}
		#endregion
	}
}
