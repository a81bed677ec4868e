/*
 * Adds typed requirement lookups to package, element and use-case revisions. Most methods walk one
 * collection of the revision (DomainElements, ChildDiagramElements, Dependencies, Servers,
 * DiagramElements or Clients). They keep only the entries whose SubtypeName equals one fully
 * qualified requirement wrapper name, and wrap each match in a new revision wrapper built from the
 * session and the raw item. The package-settings lookup instead starts from elements that
 * reference the package through a named property. Every call builds a fresh list, so no state is
 * cached or shared between calls and call order does not matter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
	#region DomainElementExtensions 

    /// <summary>
    /// Lookups on a package revision; the attribute marks the class as extending IPackageRevision,
    /// and each method's attributes record the wrapper type it yields and the collection or
    /// property it reads.
    /// </summary>
    [EntityWrapperExtension(typeof(IPackageRevision))]
    public static class RequirementEntityWrapperRevisionsPackageExt
    {
		#region DomainElementSubtyping

		/// <summary>
		/// The result is never null: an empty DomainElements collection, or one with no matching
		/// subtype, gives an empty list. Matched items keep the collection's order, and each is
		/// wrapped once per call, so two calls return distinct wrapper objects for the same item.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RequirementRevision)), Subsets(typeof(IElementRevision), "DomainElements")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision> GetRequirements(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RequirementRevision> ret = new List<RequirementEntityWrapperRevisions.RequirementRevision>();
			// The match is an exact, case-sensitive string equality on the full type name. A
			// subtype stored under another namespace or spelling is silently skipped. The explicit
			// loop type casts each matched item to IDomainElementRevision.
			foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision item in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RequirementRevision(session, item));
            }
			return ret;
		}
		#endregion 

				/// <summary>
				/// OfType runs before the name test, so child entries that are not
				/// IAbstractDiagramRevision are dropped without error. Only diagrams whose subtype
				/// is exactly RequirementsDiagram are then wrapped.
				/// </summary>
				[ExtensionMethodWrapperType(typeof(RequirementsDiagramRevision)), Subsets(typeof(IElementRevision), "ChildDiagramElements")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision> GetRequirementDiagrams(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RequirementsDiagramRevision> ret = new List<RequirementEntityWrapperRevisions.RequirementsDiagramRevision>();
            foreach (IAbstractDiagramRevision item in iPackageRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RequirementsDiagramRevision(session, item));
            }
            return ret;
        }
		/// <summary>
		/// Same subtype and wrapper as GetRequirementsDiagramReferences below, but read from
		/// Dependencies instead of Servers. The two methods can therefore return different sets for
		/// one package, and callers must pick the collection they mean.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(RequirementsDiagramReferenceRevision)), Subsets(typeof(IElementRevision), "Dependencies")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision> GetChildRequirementsDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision> ret = new List<RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision>();
            foreach (IDomainDependencyRevision item in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision(session, item));
            }
            return ret;
        }
        /// <summary>
        /// Reads Servers for RequirementsDiagramReference dependencies. Entries that are not
        /// IDomainDependencyRevision are filtered out by OfType before the subtype comparison.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(RequirementsDiagramReferenceRevision)), Subsets(typeof(IElementRevision), "Servers")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision> GetRequirementsDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision> ret = new List<RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision>();
            foreach (IDomainDependencyRevision item in iPackageRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RequirementsDiagramReferenceRevision(session, item));
            }
            return ret;
        }
        /// <summary>
        /// Example: if Servers holds three dependencies, two with subtype RequirementReference and
        /// one with RequirementsDiagramReference, this returns two RequirementReferenceRevision
        /// wrappers. The method above returns the other one from the same collection.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(RequirementReferenceRevision)), Subsets(typeof(IElementRevision), "Servers")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementReferenceRevision> GetRequirementReferences(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RequirementReferenceRevision> ret = new List<RequirementEntityWrapperRevisions.RequirementReferenceRevision>();
            foreach (IDomainDependencyRevision item in iPackageRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RequirementReferenceRevision(session, item));
            }
            return ret;
        }
                /// <summary>
                /// Chart instances live in DomainElements like requirements and are told apart only
                /// by SubtypeName. Both methods scan the same collection with different names.
                /// </summary>
                [ExtensionMethodWrapperType(typeof(OrganizationPerformanceChartInstanceRevision)), Subsets(typeof(IElementRevision), "DomainElements")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.OrganizationPerformanceChartInstanceRevision> GetOrganizationPerformanceChartInstances(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.OrganizationPerformanceChartInstanceRevision> ret = new List<RequirementEntityWrapperRevisions.OrganizationPerformanceChartInstanceRevision>();
            foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision item in iPackageRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.OrganizationPerformanceChartInstanceRevision(session, item));
            }
            return ret;
        }
				/// <summary>
				/// Lanes are found in DiagramElements after an OfType filter to
				/// IAbstractDiagramLaneRevision. Despite the singular method name, it returns a
				/// list that may hold any number of lanes, including none.
				/// </summary>
				[ExtensionMethodWrapperType(typeof(RequirementsDiagramLaneRevision)), Subsets(typeof(IElementRevision), "DiagramElements")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramLaneRevision> GetRequirementsDiagramLane(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RequirementsDiagramLaneRevision> ret = new List<RequirementEntityWrapperRevisions.RequirementsDiagramLaneRevision>();
            foreach (IAbstractDiagramLaneRevision item in iPackageRevision.DiagramElements.OfType<IAbstractDiagramLaneRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RequirementsDiagramLaneRevision(session, item));
            }
            return ret;
        }
				#region DomainElementPropertySubtyping
        /// <summary>
        /// Works in the reverse direction from the methods above. Instead of reading a collection
        /// of the package, it asks for domain elements whose TargetPackage property points at this
        /// package, then keeps the DeriveRequirementFromProjectSettings ones. The property name
        /// passed in the call must match the one given in the attribute.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(DeriveRequirementFromProjectSettingsRevision)), 
        InverseDomainElementProperty(typeof(IDomainElementPropertyRevision),"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DeriveRequirementFromProjectSettings","TargetPackage")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.DeriveRequirementFromProjectSettingsRevision> GetDeriveRequirementFromProjectSettings(this IPackageRevision iPackageRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.DeriveRequirementFromProjectSettingsRevision> ret = new List<RequirementEntityWrapperRevisions.DeriveRequirementFromProjectSettingsRevision>();
            // The session is needed twice: once to resolve the referencing elements, and again to
            // build each wrapper. The subtype filter runs only after all referencing elements have
            // been fetched.
            foreach(var item in iPackageRevision.GetReferencingDomainElementsForInverseReverence("TargetPackage",session).Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DeriveRequirementFromProjectSettings"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.DeriveRequirementFromProjectSettingsRevision(session,item));
            }
            return ret;
        }
		#endregion

	} //end of RequirementEntityWrapperRevisionsPackageExt
	#endregion DomainElementExtensions

	#region DiagramElementExtensions 

    /// <summary>
    /// Lookups on any element revision. The relationship methods pass true as the second attribute
    /// argument, which the diagram lookup at the end of the class does not.
    /// </summary>
    [EntityWrapperExtension(typeof(IElementRevision))]
    public static class RequirementEntityWrapperRevisionsElementExt
    {
		#region DomainDependencySubtyping
				/// <summary>
				/// Reads Dependencies for SatisfiesReqRship entries. GetSatisfiesReqRship below
				/// finds the same subtype in Servers, so the pair covers both collections an
				/// element can hold this relationship in.
				/// </summary>
				[ExtensionMethodWrapperType(typeof(SatisfiesReqRshipRevision), true), Subsets(typeof(IElementRevision), "Dependencies")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision> GetChildSatisfiesReqRships(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision> ret = new List<RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision>();
            foreach (IDomainDependencyRevision item in iElementRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision(session, item));
            }
            return ret;
        }
				/// <summary>
				/// Dependencies-side counterpart of GetOutgoingRefinesReqRships. The subtype string
				/// must stay identical in both methods, or the two sides would disagree on what
				/// counts as a refines relationship.
				/// </summary>
				[ExtensionMethodWrapperType(typeof(RefinesReqRshipRevision), true), Subsets(typeof(IElementRevision), "Dependencies")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision> GetChildRefinesReqRships(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RefinesReqRshipRevision> ret = new List<RequirementEntityWrapperRevisions.RefinesReqRshipRevision>();
            foreach (IDomainDependencyRevision item in iElementRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RefinesReqRshipRevision(session, item));
            }
            return ret;
        }
		        /// <summary>
		        /// Reads Servers rather than Dependencies, so for the same element it can return a
		        /// different set than GetChildRefinesReqRships. Non-dependency entries are skipped
		        /// by OfType.
		        /// </summary>
		        [ExtensionMethodWrapperType(typeof(RefinesReqRshipRevision), true), Subsets(typeof(IElementRevision), "Servers")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RefinesReqRshipRevision> GetOutgoingRefinesReqRships(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RefinesReqRshipRevision> ret = new List<RequirementEntityWrapperRevisions.RefinesReqRshipRevision>();
            foreach (IDomainDependencyRevision item in iElementRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RefinesReqRshipRevision(session, item));
            }
            return ret;
        }
				/// <summary>
				/// Servers-side counterpart of GetChildSatisfiesReqRships. It returns an empty list
				/// when the element has no such entries.
				/// </summary>
				[ExtensionMethodWrapperType(typeof(SatisfiesReqRshipRevision), true), Subsets(typeof(IElementRevision), "Servers")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision> GetSatisfiesReqRship(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision> ret = new List<RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision>();
            foreach (IDomainDependencyRevision item in iElementRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.SatisfiesReqRshipRevision(session, item));
            }
            return ret;
        }
		#endregion

		            /// <summary>
		            /// Looks in the element's own DiagramElements for requirement diagrams, keeping
		            /// only IAbstractDiagramRevision entries with the RequirementsDiagram subtype.
		            /// This is the same filter GetRequirementDiagrams applies to a package's
		            /// ChildDiagramElements.
		            /// </summary>
		            [ExtensionMethodWrapperType(typeof(RequirementsDiagramRevision)), Subsets(typeof(IElementRevision), "DiagramElements")]
		public static IList<Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision> GetRequirementsDiagramsWhereElementIsDiagramContext(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.RequirementsDiagramRevision> ret = new List<RequirementEntityWrapperRevisions.RequirementsDiagramRevision>();
            foreach (IAbstractDiagramRevision item in iElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.RequirementsDiagramRevision(session, item));
            }
            return ret;
        }
	} //end of RequirementEntityWrapperRevisionsElementExt
	#endregion DiagramElementExtensions

	#region UseCaseElementExtensions 

    /// <summary>
    /// Lookups that apply only to use-case revisions.
    /// </summary>
    [EntityWrapperExtension(typeof(IUseCaseRevision))]
    public static class RequirementEntityWrapperRevisionsUseCaseExt
    {
		#region DomainDependencySubtyping
		/// <summary>
		/// The only method here that reads Clients. It collects UseCaseDerivedReqRshp dependencies
		/// from that collection of the use case, wrapping each with the given session and returning
		/// an empty list when none match.
		/// </summary>
		[ExtensionMethodWrapperType(typeof(UseCaseDerivedReqRshpRevision), true), Subsets(typeof(IElementRevision), "Clients")]
		public static IList<RequirementEntityWrapperRevisions.UseCaseDerivedReqRshpRevision> GetUseCaseDerivedReqRshp(this IUseCaseRevision iUseCaseRevision, RiaSession session)
        {
            IList<RequirementEntityWrapperRevisions.UseCaseDerivedReqRshpRevision> ret = new List<RequirementEntityWrapperRevisions.UseCaseDerivedReqRshpRevision>();
            foreach (IDomainDependencyRevision item in iUseCaseRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp"))
            {
                ret.Add(new RequirementEntityWrapperRevisions.UseCaseDerivedReqRshpRevision(session, item));
            }
            return ret;
        }
		#endregion
	} //end of RequirementEntityWrapperRevisionsUseCaseExt
	#endregion UseCaseElementExtensions

}
