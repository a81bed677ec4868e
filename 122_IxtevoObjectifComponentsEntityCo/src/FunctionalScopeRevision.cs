// -------------------------------------------------
// This is generated code (version=2.20.2.0). All changes will be lost.
// -------------------------------------------------
using System.Collections.ObjectModel;
using NHibernate;
using log4net;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Revision type recorded for the FunctionalScope entity. Its navigation members return the
	/// composition, project group assignment and stereotype configuration revisions that refer to
	/// this scope, plus its parent package, all resolved through RevisionQueryService.
	/// </summary>
	[RevisionedEntityType(typeof(FunctionalScope))]
	public class FunctionalScopeRevision : IElementRevision
	{
		/// <summary>
		/// This revision's own revision point.
		/// </summary>
		private long _functionalScopeRevisionPointId;
		/// <summary>
		/// Id of the FunctionalScope entity. Every collection query below matches related revisions
		/// against this value, not against a revision id.
		/// </summary>
		private long _functionalScopeId;
		private string _description;

		public virtual long FunctionalScopeRevisionPointId { get { return _functionalScopeRevisionPointId; } }
		public virtual long FunctionalScopeId { get { return _functionalScopeId; } }
		/// <summary>
		/// Marked as large text in RTF format; the getter returns the stored string unchanged.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Description { get { return _description; } }

		/// <summary>
		/// _session and ContextRevisionPointId are not declared in this class and come from the
		/// base type, so these queries use whatever session and context point that base holds.
		/// </summary>
		public virtual ReadOnlyCollection<FunctionalScopeCompositionRevision> IncludingFunctionalScopes
		{
			get
			{
				// Returns composition revisions whose IncludedFunctionalScope equals this scope's
				// id, meaning compositions in which this scope is the one included. For example,
				// if scope 5 includes scope 9, the composition stores including 5 and included 9,
				// and scope 9 finds it here. The items are composition revisions, so callers read
				// IncludingFunctionalScope on each to reach scope 5.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeCompositionRevision>(_session, "FunctionalScopeCompositionRevision",  "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionId", "IncludedFunctionalScope", "FunctionalScopeCompositionRevisionPointId", _functionalScopeId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<FunctionalScopeCompositionRevision> GetIncludingFunctionalScopes(long contextRevisionPointId)
		{
			// Runs the same query at an explicit revision point instead of ContextRevisionPointId,
			// which stays unchanged.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeCompositionRevision>(_session, "FunctionalScopeCompositionRevision",  "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionId", "IncludedFunctionalScope", "FunctionalScopeCompositionRevisionPointId", _functionalScopeId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<ProjectGroupFunctionalScopeAssignmentRevision> ProjectGroupAssignments
		{
			get
			{
				// Returns project group assignment revisions whose FunctionalScope reference
				// equals this scope's id, as of ContextRevisionPointId.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupFunctionalScopeAssignmentRevision>(_session, "ProjectGroupFunctionalScopeAssignmentRevision",  "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentId", "FunctionalScope", "ProjectGroupFunctionalScopeAssignmentRevisionPointId", _functionalScopeId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ProjectGroupFunctionalScopeAssignmentRevision> GetProjectGroupAssignments(long contextRevisionPointId)
		{
			// Runs the same assignment query at the given revision point.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupFunctionalScopeAssignmentRevision>(_session, "ProjectGroupFunctionalScopeAssignmentRevision",  "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentId", "FunctionalScope", "ProjectGroupFunctionalScopeAssignmentRevisionPointId", _functionalScopeId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<FunctionalScopeCompositionRevision> IncludedFunctionalScopes
		{
			get
			{
				// Mirrors IncludingFunctionalScopes but matches on IncludingFunctionalScope. In
				// the example above, scope 5 finds the composition here and reaches scope 9
				// through that composition's IncludedFunctionalScope.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeCompositionRevision>(_session, "FunctionalScopeCompositionRevision",  "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionId", "IncludingFunctionalScope", "FunctionalScopeCompositionRevisionPointId", _functionalScopeId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<FunctionalScopeCompositionRevision> GetIncludedFunctionalScopes(long contextRevisionPointId)
		{
			// Runs the same query at the given revision point.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeCompositionRevision>(_session, "FunctionalScopeCompositionRevision",  "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionId", "IncludingFunctionalScope", "FunctionalScopeCompositionRevisionPointId", _functionalScopeId, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<FunctionalScopeStereotypeConfigurationRevision> FunctionalScopeStereotypeConfigurations
		{
			get
			{
				// Returns stereotype configuration revisions whose FunctionalScope reference
				// equals this scope's id.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeStereotypeConfigurationRevision>(_session, "FunctionalScopeStereotypeConfigurationRevision",  "FunctionalScopeStereotypeConfigurationRevision", "FunctionalScopeStereotypeConfigurationId", "FunctionalScope", "FunctionalScopeStereotypeConfigurationRevisionPointId", _functionalScopeId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<FunctionalScopeStereotypeConfigurationRevision> GetFunctionalScopeStereotypeConfigurations(long contextRevisionPointId)
		{
			// Runs the same query at the given revision point.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeStereotypeConfigurationRevision>(_session, "FunctionalScopeStereotypeConfigurationRevision",  "FunctionalScopeStereotypeConfigurationRevision", "FunctionalScopeStereotypeConfigurationId", "FunctionalScope", "FunctionalScopeStereotypeConfigurationRevisionPointId", _functionalScopeId, contextRevisionPointId);
		}

		/// <summary>
		/// Declares ParentPackage as a narrowed form of the Owner relation defined for
		/// IElementRevision.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentPackage
		{
			get
			{
				// Resolves _owner, the owning element id held by the base type, to an
				// IPackageRevision as of ContextRevisionPointId. Unlike the scope lookups, it goes
				// through GetInverseMappingRelationshipRevision and names only the interface type
				// with its id and revision-point properties.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision",  "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		public virtual IPackageRevision GetParentPackage(long contextRevisionPointId)
		{
			// Performs the same owner lookup at an explicit revision point.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision",  "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
		}

		public virtual ReadOnlyCollection<FunctionalScopeCompositionRevision> GetIncludingFunctionalScopes(IEntityRevisionCache entityRevisionCache)
		{
			// The cache overloads keep using ContextRevisionPointId rather than a parameter and
			// pass entityRevisionCache through to the same query as their parameterless
			// counterparts.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeCompositionRevision>(_session, "FunctionalScopeCompositionRevision",  "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionId", "IncludedFunctionalScope", "FunctionalScopeCompositionRevisionPointId", _functionalScopeId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<ProjectGroupFunctionalScopeAssignmentRevision> GetProjectGroupAssignments(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupFunctionalScopeAssignmentRevision>(_session, "ProjectGroupFunctionalScopeAssignmentRevision",  "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentId", "FunctionalScope", "ProjectGroupFunctionalScopeAssignmentRevisionPointId", _functionalScopeId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<FunctionalScopeCompositionRevision> GetIncludedFunctionalScopes(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeCompositionRevision>(_session, "FunctionalScopeCompositionRevision",  "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionId", "IncludingFunctionalScope", "FunctionalScopeCompositionRevisionPointId", _functionalScopeId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<FunctionalScopeStereotypeConfigurationRevision> GetFunctionalScopeStereotypeConfigurations(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FunctionalScopeStereotypeConfigurationRevision>(_session, "FunctionalScopeStereotypeConfigurationRevision",  "FunctionalScopeStereotypeConfigurationRevision", "FunctionalScopeStereotypeConfigurationId", "FunctionalScope", "FunctionalScopeStereotypeConfigurationRevisionPointId", _functionalScopeId, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
