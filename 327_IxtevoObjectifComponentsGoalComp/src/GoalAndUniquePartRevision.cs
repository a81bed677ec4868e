/*
 * Read-only wrapper for one revision of a unique edge part that exposes its goal-side neighbours
 * as typed revision wrappers. The constructor stores the session and the instance. Each navigation
 * property reads one reference from the instance and, when the reference is not already of the
 * needed revision type, reloads it through EntityService.QueryEntity with the reference's Id and
 * ContextRevisionPointId. It then wraps the result only if its SubtypeName is the expected goal
 * entity. Every other case gives null, and every read creates a new wrapper.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	/// <summary>
	/// This class is the .NET implementation of the read only wrapper for data model entity GoalAndUniquePart and revision IAbstractUniqueEdgePartRevision
	/// </summary>
	[DomainEntityWrapperRevisionAttribute(typeof(IAbstractUniqueEdgePartRevision)), RevisionOfDomainEntityWrapper(typeof(GoalAndUniquePart))]
	public partial class GoalAndUniquePartRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Passed to every wrapper this class creates and to every QueryEntity call.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set in the constructor, which rejects null.
		/// </summary>
		public IAbstractUniqueEdgePartRevision Instance { get; private set; }

		/// <summary>
		/// Gives 0 instead of throwing when no instance is present; Version below follows the same
		/// rule.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id { get { return (this.Instance != null) ? this.Instance.Id : 0; } }

		[DomainElementInstanceProperty]
		public long Version { get { return (this.Instance != null) ? this.Instance.Version : 0; } }

		/// <summary>
		/// Returns the unwrapped revision to the framework base class.
		/// </summary>
		public override object GetInstance()
		{
			return this.Instance;
		}

		/// <summary>
		/// Unlike Id and Version, Name reads Instance without a check and relies on the constructor
		/// rejecting null; StereoType and AllProperties do the same.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return this.Instance.Name;
			}
		}
		[SubsetsAttribute(typeof(IElementRevision), "StereoType")]
		public IStereoTypeRevision StereoType
		{
			get
			{
				return this.Instance.StereoType;
			}
		}
		[SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
		public ReadOnlyCollection<IPropertyRevision> AllProperties
		{
			get
			{
				return this.Instance.AllProperties;
			}
		}
		/// <summary>
		/// Throws ArgumentNullException for a null session or instance, so a constructed wrapper
		/// holds both.
		/// </summary>
		public GoalAndUniquePartRevision(RiaSession session, IAbstractUniqueEdgePartRevision instance)
		{
			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new System.ArgumentNullException("instance");
			}
			this.RiaSession = session;
			this.Instance = instance;
		}

		[SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndRelationshipRevision")]
		public virtual GoalAndRelationshipRevision GoalAndRelationship
		{
			get
			{
				// The semantic element is only wrapped when it is a dependency revision whose
				// SubtypeName names GoalAndRelationship; otherwise the result is null.
				IElementRevision referencedInstance = this.Instance?.SemanticElement;
				if (referencedInstance == null)
				{
					return null;
				}
				// A semantic element of another revision type is not rejected at this point; it is
				// fetched again as a dependency revision using the same Id and revision point.
				IDomainDependencyRevision referencedEntity = referencedInstance as IDomainDependencyRevision;
				if (referencedEntity == null)
				{
					// Load referenced Element using given point in time
					referencedEntity = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, referencedInstance.Id, referencedInstance.ContextRevisionPointId);
				}
				if (referencedEntity != null && referencedEntity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship")
				{
					return new GoalAndRelationshipRevision(this.RiaSession, referencedEntity);
				}
				else
					return null;
			}
		}
		[SubsetsAttribute(typeof(IAbstractUniqueEdgePartRevision), "PreviousSharedPart", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndSharedPartRevision")]
		public virtual GoalAndSharedPartRevision PreviousGoalAndSharedPart
		{
			get
			{
				// Follows the same rules as the shared part's PreviousGoalAndSharedPart: null for
				// no link or for a part of another subtype.
				IAbstractSharedEdgePartRevision referencedInstance = this.Instance?.PreviousSharedPart;
				if (referencedInstance == null)
				{
					return null;
				}
				IAbstractSharedEdgePartRevision referencedEntity = referencedInstance as IAbstractSharedEdgePartRevision;
				if (referencedEntity == null)
				{
					// Load referenced Element using given point in time
					referencedEntity = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(this.RiaSession, referencedInstance.Id, referencedInstance.ContextRevisionPointId);
				}
				if (referencedEntity != null && referencedEntity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart")
				{
					return new GoalAndSharedPartRevision(this.RiaSession, referencedEntity);
				}
				return null;
			}
		}
		/// <summary>
		/// Unlike the other navigation properties, UniqueGoalNode has no Subsets attribute. It
		/// reads UniqueElement and wraps it only when it is a GoalNode; a missing element, an
		/// element that cannot be loaded as a diagram node, or a node of another subtype gives
		/// null.
		/// </summary>
		public virtual GoalNodeRevision UniqueGoalNode
		{
			get
			{
				IDiagramElementRevision referencedInstance = this.Instance?.UniqueElement;
				if (referencedInstance == null)
				{
					return null;
				}
				// A diagram element that is not already a node revision is reloaded as one.
				// QueryEntity may return null, and the check below turns that into a null result.
				IAbstractDiagramNodeRevision referencedEntity = referencedInstance as IAbstractDiagramNodeRevision;
				if (referencedEntity == null)
				{
					// Load referenced Element using given point in time
					referencedEntity = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, referencedInstance.Id, referencedInstance.ContextRevisionPointId);
				}
				if (referencedEntity != null && referencedEntity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode")
				{
					return new GoalNodeRevision(this.RiaSession, referencedEntity);
				}
				else
					return null;
			}
		}
	}
}
