/*
 * Wraps one revision of a shared edge part as a read-only object and turns its raw references into
 * typed goal wrappers. The constructor stores the session and the revision instance. Each
 * navigation property then reads the instance, keeps only targets whose SubtypeName matches the
 * expected goal entity, and wraps each match in a new revision object that carries the same
 * session. Single references are passed through EntityService.QueryEntity, with the reference's Id
 * and ContextRevisionPointId, when they do not already have the needed revision type. Nothing is
 * cached, so every property read builds new wrapper objects and new lists.
 */
using System;
using System.Collections.Generic;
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
	/// This class is the .NET implementation of the read only wrapper for data model entity GoalAndSharedPart and revision IAbstractSharedEdgePartRevision
	/// </summary>
	[DomainEntityWrapperRevisionAttribute(typeof(IAbstractSharedEdgePartRevision)), RevisionOfDomainEntityWrapper(typeof(GoalAndSharedPart))]
	public partial class GoalAndSharedPartRevision : AbstractDomainEntityWrapperRevision
	{
		/// <summary>
		/// Handed to every wrapper this class creates and to EntityService queries, so related
		/// revisions resolve in the same session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Set by the constructor in this file, which rejects null; Name, StereoType and
		/// AllProperties rely on that and read it without a check.
		/// </summary>
		public IAbstractSharedEdgePartRevision Instance { get; private set; }

		/// <summary>
		/// Id and Version fall back to 0 instead of throwing when Instance is null.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id { get { return (this.Instance != null) ? this.Instance.Id : 0; } }

		[DomainElementInstanceProperty]
		public long Version { get { return (this.Instance != null) ? this.Instance.Version : 0; } }

		/// <summary>
		/// Gives the framework base class the raw revision, not this wrapper.
		/// </summary>
		public override object GetInstance()
		{
			return this.Instance;
		}

		/// <summary>
		/// Both arguments are required; a null session or instance throws ArgumentNullException
		/// before either property is assigned.
		/// </summary>
		public GoalAndSharedPartRevision(RiaSession session, IAbstractSharedEdgePartRevision instance)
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

		/// <summary>
		/// Builds a fresh list on every read. Example: three following parts, two with the
		/// GoalAndSharedPart subtype name and one of another subtype, give a list of two new
		/// wrappers in the source order; an empty source gives an empty list, not null.
		/// </summary>
		[SubsetsAttribute(typeof(IAbstractSharedEdgePartRevision), "FollowingSharedParts", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndSharedPartRevision")]
		public virtual IList<GoalAndSharedPartRevision> FollowingGoalAndSharedParts
		{
			get
			{
				IList<GoalAndSharedPartRevision> result = new List<GoalAndSharedPartRevision>();
				if (this.Instance == null)
				{
					return result;
				}
				// Only parts whose SubtypeName is exactly the GoalAndSharedPart name are wrapped;
				// other subtypes in the same list are silently dropped.
				foreach (IAbstractSharedEdgePartRevision entity in
					this.Instance.FollowingSharedParts.OfType<IAbstractSharedEdgePartRevision>()
					    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart"))
				{
					result.Add(new GoalAndSharedPartRevision(this.RiaSession, entity));
				}
				return result;
			}
		}
		/// <summary>
		/// Uses the same filter over UniqueParts: only unique edge parts named GoalAndUniquePart
		/// are wrapped, each as a new GoalAndUniquePartRevision with this session, and no match
		/// gives an empty list.
		/// </summary>
		[SubsetsAttribute(typeof(IAbstractSharedEdgePartRevision), "UniqueParts", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndUniquePartRevision")]
		public virtual IList<GoalAndUniquePartRevision> UniqueGoalAndParts
		{
			get
			{
				IList<GoalAndUniquePartRevision> result = new List<GoalAndUniquePartRevision>();
				if (this.Instance == null)
				{
					return result;
				}
				foreach (IAbstractUniqueEdgePartRevision entity in
					this.Instance.UniqueParts.OfType<IAbstractUniqueEdgePartRevision>()
					    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndUniquePart"))
				{
					result.Add(new GoalAndUniquePartRevision(this.RiaSession, entity));
				}
				return result;
			}
		}
		/// <summary>
		/// Resolves the edge this part belongs to through MultiEdge and wraps it only when its
		/// SubtypeName is GoalAndLink; a missing edge or an edge of another subtype gives null.
		/// </summary>
		[SubsetsAttribute(typeof(IAbstractSharedEdgePartRevision), "MultiEdge", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndLinkRevision")]
		public virtual GoalAndLinkRevision GoalAndLink
		{
			get
			{
				// The null-conditional covers a null Instance as well as a missing edge, and both
				// cases end in the null return.
				IAbstractDiagramEdgeRevision referencedInstance = this.Instance?.MultiEdge;
				if (referencedInstance == null)
				{
					return null;
				}
				IAbstractDiagramEdgeRevision referencedEntity = referencedInstance as IAbstractDiagramEdgeRevision;
				if (referencedEntity == null)
				{
					// Load referenced Element using given point in time
					referencedEntity = EntityService.QueryEntity<IAbstractDiagramEdgeRevision>(this.RiaSession, referencedInstance.Id, referencedInstance.ContextRevisionPointId);
				}
				if (referencedEntity != null && referencedEntity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndLink")
				{
					return new GoalAndLinkRevision(this.RiaSession, referencedEntity);
				}
				return null;
			}
		}
		/// <summary>
		/// Steps back along the chain of shared parts to the one before this part.
		/// </summary>
		[SubsetsAttribute(typeof(IAbstractUniqueEdgePartRevision), "PreviousSharedPart", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndSharedPartRevision")]
		public virtual GoalAndSharedPartRevision PreviousGoalAndSharedPart
		{
			get
			{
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
				// Returns null unless the previous part is itself a GoalAndSharedPart; a previous
				// part of another subtype is not wrapped.
				if (referencedEntity != null && referencedEntity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart")
				{
					return new GoalAndSharedPartRevision(this.RiaSession, referencedEntity);
				}
				return null;
			}
		}
		/// <summary>
		/// Reads Instance with no null check, because the constructor guarantees that it is set.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				return this.Instance.Name;
			}
		}
		/// <summary>
		/// StereoType and AllProperties pass the revision's own values through without wrapping
		/// them.
		/// </summary>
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
	}
}
