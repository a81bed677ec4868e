/*
 * Wraps one revision of a goal diagram node together with the session it was read in, and exposes
 * the node's id, version, name, stereotype and properties. It also navigates from that revision to
 * typed wrappers for its semantic element and its parent diagram. Each navigation property reads
 * SemanticElement or Parent from the wrapped revision and reuses it if it already has the needed
 * interface; otherwise it queries it by Id and ContextRevisionPointId in the stored session. The
 * result is wrapped only when its SubtypeName matches the one diagram kind that property accepts;
 * any other outcome returns null.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	[RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode))]
	[DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
	public class GoalDiagramNodeRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Kept so that later navigation lookups run in the same session the revision came from;
		/// set only by the constructor, which rejects null.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// The wrapped domain revision that every property below reads from; assigned once in the
		/// constructor, which rejects null.
		/// </summary>
		public IAbstractDiagramNodeRevision Instance { get; private set; }

		/// <summary>
		/// Falls back to 0 rather than throwing when there is no instance; Version below does the
		/// same.
		/// </summary>
		[DomainElementInstanceProperty] public long Id => Instance != null ? Instance.Id : 0;

		[DomainElementInstanceProperty] public long Version => Instance != null ? Instance.Version : 0;

		/// <summary>
		/// Returns the raw domain revision, not this wrapper, for callers that work with the
		/// underlying entity.
		/// </summary>
		public override object GetInstance() => Instance;

		#region Properties

		/// <summary>
		/// Name, StereoType and AllProperties read through to Instance on every access, with no
		/// caching or null fallback.
		/// </summary>
		[DomainElementInstanceProperty] public string Name => Instance.Name;

		[Subsets(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType => Instance.StereoType;

		[Subsets(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

		#endregion

		/// <summary>
		/// Both arguments are required, so a constructed wrapper always has a session and an
		/// instance.
		/// </summary>
		public GoalDiagramNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
		{
			if (session == null)
				throw new ArgumentNullException(nameof(session));
			if (instance == null)
				throw new ArgumentNullException(nameof(instance));

			RiaSession = session;
			Instance = instance;
		}

		#region Properties

		/// <summary>
		/// Resolves the node's semantic element to a goal diagram revision, or null when it is
		/// missing or of another subtype.
		/// </summary>
		[Subsets(typeof(IDiagramElementRevision), "SemanticElement",
			"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
		public virtual GoalDiagramRevision GoalDiagram
		{
			get
			{
				var rev = Instance?.SemanticElement;
				if (rev == null) return null;

				// Reuse the element if it is already typed as a diagram revision; otherwise query
				// it by id at its own context revision point, so the lookup stays at the same
				// point in history instead of reading another state.
				var diagram = rev as IAbstractDiagramRevision;
				if (diagram == null)
					diagram = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				// For example, a semantic element with subtype ...GoalEntityWrapper.GoalDiagram
				// yields a new GoalDiagramRevision, while a system context diagram or any other
				// subtype falls through to null.
				if (diagram != null && diagram.SubtypeName ==
				    "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
					return new GoalDiagramRevision(RiaSession, diagram);
				return null;
			}
		}

		/// <summary>
		/// Same lookup as GoalDiagram, but it starts from the revision's Parent instead of its
		/// SemanticElement.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
		public virtual GoalDiagramRevision ParentGoalDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				var diagram = rev as IAbstractDiagramRevision;
				if (diagram == null)
					diagram = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				if (diagram != null && diagram.SubtypeName ==
				    "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
					return new GoalDiagramRevision(RiaSession, diagram);
				return null;
			}
		}

		/// <summary>
		/// The parent is queried as a plain diagram element and wrapped by wrapper type name
		/// through EntityService.GetWrapperInstance, so the result is typed only as
		/// IDomainEntityWrapper.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
		public virtual IDomainEntityWrapper ParentActivityDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				// The initial null is always replaced by one of the two branches below; the query
				// branch may itself yield null.
				IDiagramElementRevision diagram = null;

				var de = rev as IDiagramElementRevision;
				if (de != null)
					diagram = de;
				else
					diagram = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				// The null-conditional makes a failed query compare as unequal, so it returns null
				// instead of throwing.
				if (diagram?.SubtypeName ==
				    "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
					return EntityService.GetWrapperInstance(RiaSession,
						"Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision",
						diagram);
				return null;
			}
		}

		/// <summary>
		/// Same pattern as ParentActivityDiagram, accepting only the BlockDiagram subtype; an
		/// internal block diagram parent does not match here.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
		public virtual IDomainEntityWrapper ParentBlockDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				IDiagramElementRevision diagram = null;

				var de = rev as IDiagramElementRevision;
				if (de != null)
					diagram = de;
				else
					diagram = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				if (diagram?.SubtypeName ==
				    "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
					return EntityService.GetWrapperInstance(RiaSession,
						"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision",
						diagram);
				return null;
			}
		}

		/// <summary>
		/// Same pattern, accepting only the ClassDiagram subtype and wrapping it as a class diagram
		/// revision.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
		public virtual IDomainEntityWrapper ParentClassDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				IDiagramElementRevision diagram = null;

				var de = rev as IDiagramElementRevision;
				if (de != null)
					diagram = de;
				else
					diagram = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				if (diagram?.SubtypeName ==
				    "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
					return EntityService.GetWrapperInstance(RiaSession,
						"Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision",
						diagram);
				return null;
			}
		}

		/// <summary>
		/// Same pattern, accepting only the InternalBlockDiagram subtype, which is a different
		/// string from BlockDiagram.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
		public virtual IDomainEntityWrapper ParentInternalBlockDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				IDiagramElementRevision diagram = null;

				var de = rev as IDiagramElementRevision;
				if (de != null)
					diagram = de;
				else
					diagram = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				if (diagram?.SubtypeName ==
				    "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
					return EntityService.GetWrapperInstance(RiaSession,
						"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision",
						diagram);
				return null;
			}
		}

		/// <summary>
		/// Same pattern, accepting only the PackageDiagram subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
		public virtual IDomainEntityWrapper ParentPackageDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				IDiagramElementRevision diagram = null;

				var de = rev as IDiagramElementRevision;
				if (de != null)
					diagram = de;
				else
					diagram = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				if (diagram?.SubtypeName ==
				    "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
					return EntityService.GetWrapperInstance(RiaSession,
						"Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision",
						diagram);
				return null;
			}
		}

		/// <summary>
		/// Same pattern, accepting only the RequirementsDiagram subtype; the wrapper name passed
		/// below must match its revision wrapper class exactly.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
		public virtual IDomainEntityWrapper ParentRequirementsDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				IDiagramElementRevision diagram = null;

				var de = rev as IDiagramElementRevision;
				if (de != null)
					diagram = de;
				else
					diagram = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				if (diagram?.SubtypeName ==
				    "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
					return EntityService.GetWrapperInstance(RiaSession,
						"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision",
						diagram);
				return null;
			}
		}

		/// <summary>
		/// Like ParentGoalDiagram, this queries as an abstract diagram revision and constructs the
		/// wrapper directly, here for the SystemContextDiagram subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
		public virtual SystemContextDiagramRevision ParentSystemContextDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				var diagram = rev as IAbstractDiagramRevision;
				if (diagram == null)
					diagram = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				if (diagram != null && diagram.SubtypeName ==
				    "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
					return new SystemContextDiagramRevision(RiaSession, diagram);
				return null;
			}
		}

		/// <summary>
		/// Same pattern as the other name-based lookups, accepting only the UseCaseDiagram subtype.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner",
			"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
		public virtual IDomainEntityWrapper ParentUseCaseDiagram
		{
			get
			{
				var rev = Instance?.Parent;
				if (rev == null) return null;

				IDiagramElementRevision diagram = null;

				var de = rev as IDiagramElementRevision;
				if (de != null)
					diagram = de;
				else
					diagram = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, rev.Id,
						rev.ContextRevisionPointId);
				if (diagram?.SubtypeName ==
				    "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
					return EntityService.GetWrapperInstance(RiaSession,
						"Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision",
						diagram);
				return null;
			}
		}

		#endregion
	}
}
