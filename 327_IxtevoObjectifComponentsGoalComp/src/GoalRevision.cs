#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Xml.Serialization;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


	/// <summary>
	/// Read-only wrapper around one stored revision of a goal element. Every value is read from
	/// Instance when it is asked for, and nothing is cached. Instance is set only in the
	/// constructor, which rejects null.
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(GoalComponent.GoalEntityWrapper.Goal))]
	public class GoalRevision : AbstractDomainEntityWrapperRevision
    {
		/// <summary>Gets the session in which this manager object runs.</summary>
		protected RiaSession RiaSession { get; private set; }

        /// <summary>Gets the underlying instance of this manager object.</summary>
		public IDomainElementRevision Instance { get; private set; }

		///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementInstanceProperty]
        public long Id
        {
			// Gives 0 rather than throwing when there is no instance, so 0 means "no element" and
			// not a real key.
			get { return (Instance != null ? Instance.Id : 0); }
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementInstanceProperty]
        public long Version
        {
			// Gives 0 without an instance, the same way Id does.
			get { return (Instance != null ? Instance.Version : 0); }
        }

		/// <summary>
        /// Gets the revision instance of this revision wrapper.
        /// </summary>
        /// <returns>The revision instance of this revision wrapper.</returns>
        public override object GetInstance()
        {
            // Returns the raw revision typed as object, for callers that work through the base
            // class.
            return this.Instance;
        }

		///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementInstanceProperty]
        public string Name
        {
			// Unlike Id and Version, this dereferences Instance directly and has no fallback
			// value.
			get {return Instance.Name; }
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
			// The stereotype revision is passed through unchanged from the underlying element.
			get {return Instance.StereoType; }
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
			// The collection is read-only and is exposed exactly as the underlying revision
			// supplies it.
			get {return Instance.AllProperties; }
        }


		/// <summary>
        /// Initializes a new instance of the <see cref="GoalRevision"/> class.
		/// </summary>
        /// <param name="session">
		/// This class operates in the context of the given session. 
		/// This session must not be <c>null</c>.
		/// </param>
		/// <param name="instance">
		/// This class operates on the given instance.
		/// </param>
		public GoalRevision(RiaSession session, IDomainElementRevision instance)
        {
			// Both arguments are checked before either is stored, so a failed construction never
			// leaves a half-initialised wrapper.
			if (session == null)
                throw new ArgumentNullException("session");

			if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementPropertyAttribute, LargeTextFormat("RTF")]
        public string Content
        {
			get
			{
				var result = "";
				// Only the first property named "Content" is used, and any later duplicates are
				// ignored. A missing property or a null RTF value gives an empty string, so
				// callers never receive null.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
				if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}
				return result;
			}
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementPropertyAttribute, LargeTextFormat("RTF")]
        public string Restrictions
        {
			get
			{
				var result = "";
				// The same lookup rule as Content applies: the first match wins, and a missing
				// value becomes an empty string.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Restrictions");
				if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}
				return result;
			}
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementPropertyAttribute, LargeTextFormat("RTF")]
        public string Source
        {
			get
			{
				var result = "";
				// The same lookup rule as Content applies: the first match wins, and a missing
				// value becomes an empty string.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Source");
				if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}
				return result;
			}
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementPropertyAttribute, LargeTextFormat("RTF")]
        public string Reason
        {
			get
			{
				var result = "";
				// The same lookup rule as Content applies: the first match wins, and a missing
				// value becomes an empty string.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Reason");
				if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}
				return result;
			}
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementPropertyAttribute, LargeTextFormat("RTF")]
        public string Risks
        {
			get
			{
				var result = "";
				// The same lookup rule as Content applies: the first match wins, and a missing
				// value becomes an empty string.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Risks");
				if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}
				return result;
			}
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementPropertyAttribute, LargeTextFormat("RTF")]
        public string BenefitForStakeholder
        {
			get
			{
				var result = "";
				// The property name string must match the stored property name exactly, because
				// the comparison is ordinal and case-sensitive.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BenefitForStakeholder");
				if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}
				return result;
			}
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [DomainElementPropertyAttribute]
        public string Identifier
        {
			get
			{
				var result = "";
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
				// Identifier is plain text, so it reads ValueAsString where the other fields read
				// ValueAsRtf. A property that holds only RTF would come back as an empty string
				// here.
				if (prop != null && prop.ValueAsString != null)
				{
					result = prop.ValueAsString;
				}
				return result;
			}
        }
        ///<summary>
		///Returns all elements referenced by DomainElements relationships.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalNodeRevision")]
		public virtual IList<GoalNodeRevision> GoalNodes
        {
			get
			{
				// A new list and new wrapper objects are built on every access. Changing the
				// returned list has no effect on the revision, and reading the property inside a
				// loop rebuilds everything each time.
				IList<GoalNodeRevision> result = (new List<GoalNodeRevision>());
				if (Instance == null) { return result; }

				// The filter compares SubtypeName with the full type name of the live GoalNode
				// wrapper, not the revision wrapper. If that name is renamed or moved without
				// updating this string, the filter matches nothing and the list comes back empty
				// without any error.
				foreach (IAbstractDiagramNodeRevision el in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode"))
				{
					// Each wrapper shares this wrapper's session, so lazy lookups it makes later
					// run in the same session context.
					result.Add(new GoalNodeRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all elements referenced by DomainDependencies relationships.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndRelationshipRevision")]
		public virtual IList<GoalAndRelationshipRevision> GoalAndRelationships
        {
			get
			{
				IList<GoalAndRelationshipRevision> result = (new List<GoalAndRelationshipRevision>());
				if (Instance == null) { return result; }

				// All four relationship kinds are drawn from the same Dependencies collection and
				// split by SubtypeName. Because the names differ, a dependency appears in at most
				// one of these lists.
				foreach (IDomainDependencyRevision el in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship"))
				{
					result.Add(new GoalAndRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all elements referenced by DomainDependencies relationships.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOrRelationshipRevision")]
		public virtual IList<GoalOrRelationshipRevision> GoalOrRelationships
        {
			get
			{
				IList<GoalOrRelationshipRevision> result = (new List<GoalOrRelationshipRevision>());
				if (Instance == null) { return result; }

				foreach (IDomainDependencyRevision el in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship"))
				{
					result.Add(new GoalOrRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all elements referenced by DomainDependencies relationships.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalConflictRelationshipRevision")]
		public virtual IList<GoalConflictRelationshipRevision> GoalConflictRelationships
        {
			get
			{
				IList<GoalConflictRelationshipRevision> result = (new List<GoalConflictRelationshipRevision>());
				if (Instance == null) { return result; }

				foreach (IDomainDependencyRevision el in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship"))
				{
					result.Add(new GoalConflictRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all elements referenced by DomainDependencies relationships.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDemandRelationshipRevision")]
		public virtual IList<GoalDemandRelationshipRevision> GoalDemandRelationships
        {
			get
			{
				IList<GoalDemandRelationshipRevision> result = (new List<GoalDemandRelationshipRevision>());
				if (Instance == null) { return result; }

				foreach (IDomainDependencyRevision el in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship"))
				{
					result.Add(new GoalDemandRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all entities descending from the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDescriptiveLinkRevision")]
		public virtual IList<GoalDescriptiveLinkRevision> ChildGoalDescriptiveLinks
        {
			get
			{
				IList<GoalDescriptiveLinkRevision> result = (new List<GoalDescriptiveLinkRevision>());
				if (Instance == null) { return result; }

				// Child elements are filtered only by SubtypeName, without a type check, because
				// every entry in DomainElements is already an element revision.
				foreach (IDomainElementRevision el in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDescriptiveLink"))
				{
					result.Add(new GoalDescriptiveLinkRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision Package
        {
			get
			{
				// Instance?.Parent returns null when there is no instance or no owner, and the
				// property then returns null.
				var p = Instance?.Parent;

				if (p == null)
				{
					return null;
				}

				// If we have the parent revision as an instance, we can just return it.
				if (p is IPackageRevision result)
				{
					return result;
				}

				// If necessary query the parent from the database.
				return EntityService.QueryEntity<IPackageRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
			}
        }
        ///<summary>
		///Returns all relationships on the sending side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndRelationshipRevision")]
		public virtual IList<GoalAndRelationshipRevision> OutgoingGoalAndRelationships
        {
			get
			{
				IList<GoalAndRelationshipRevision> result = (new List<GoalAndRelationshipRevision>());
				if (Instance == null) { return result; }

				// Servers holds the relationships on the sending side, so this list contains the
				// and-relationships that start at this goal.
				foreach (IDomainDependencyRevision el in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship"))
				{
					result.Add(new GoalAndRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the sending side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOrRelationshipRevision")]
		public virtual IList<GoalOrRelationshipRevision> OutgoingGoalOrRelationships
        {
			get
			{
				IList<GoalOrRelationshipRevision> result = (new List<GoalOrRelationshipRevision>());
				if (Instance == null) { return result; }

				// Servers gives the outgoing side, filtered here to or-relationships.
				foreach (IDomainDependencyRevision el in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship"))
				{
					result.Add(new GoalOrRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the sending side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalConflictRelationshipRevision")]
		public virtual IList<GoalConflictRelationshipRevision> OutgoingGoalConflictRelationships
        {
			get
			{
				IList<GoalConflictRelationshipRevision> result = (new List<GoalConflictRelationshipRevision>());
				if (Instance == null) { return result; }

				// Servers gives the outgoing side, filtered here to conflict relationships.
				foreach (IDomainDependencyRevision el in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship"))
				{
					result.Add(new GoalConflictRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the sending side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDemandRelationshipRevision")]
		public virtual IList<GoalDemandRelationshipRevision> OutgoingGoalDemandRelationships
        {
			get
			{
				IList<GoalDemandRelationshipRevision> result = (new List<GoalDemandRelationshipRevision>());
				if (Instance == null) { return result; }

				// Servers gives the outgoing side, filtered here to demand relationships.
				foreach (IDomainDependencyRevision el in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship"))
				{
					result.Add(new GoalDemandRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the receiving side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndRelationshipRevision")]
		public virtual IList<GoalAndRelationshipRevision> IncomingGoalAndRelationships
        {
			get
			{
				IList<GoalAndRelationshipRevision> result = (new List<GoalAndRelationshipRevision>());
				if (Instance == null) { return result; }

				// Clients holds the relationships on the receiving side, so this list contains the
				// and-relationships that end at this goal.
				foreach (IDomainDependencyRevision el in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship"))
				{
					result.Add(new GoalAndRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the receiving side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOrRelationshipRevision")]
		public virtual IList<GoalOrRelationshipRevision> IncomingGoalOrRelationships
        {
			get
			{
				IList<GoalOrRelationshipRevision> result = (new List<GoalOrRelationshipRevision>());
				if (Instance == null) { return result; }

				// Clients gives the incoming side, filtered here to or-relationships.
				foreach (IDomainDependencyRevision el in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship"))
				{
					result.Add(new GoalOrRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the receiving side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalConflictRelationshipRevision")]
		public virtual IList<GoalConflictRelationshipRevision> IncomingGoalConflictRelationships
        {
			get
			{
				IList<GoalConflictRelationshipRevision> result = (new List<GoalConflictRelationshipRevision>());
				if (Instance == null) { return result; }

				// Clients gives the incoming side, filtered here to conflict relationships.
				foreach (IDomainDependencyRevision el in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship"))
				{
					result.Add(new GoalConflictRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the receiving side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDemandRelationshipRevision")]
		public virtual IList<GoalDemandRelationshipRevision> IncomingGoalDemandRelationships
        {
			get
			{
				IList<GoalDemandRelationshipRevision> result = (new List<GoalDemandRelationshipRevision>());
				if (Instance == null) { return result; }

				// Clients gives the incoming side, filtered here to demand relationships.
				foreach (IDomainDependencyRevision el in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship"))
				{
					result.Add(new GoalDemandRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the receiving side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.OwnsRelationshipRevision")]
		public virtual IList<OwnsRelationshipRevision> IncomingOwnsRelationships
        {
			get
			{
				IList<OwnsRelationshipRevision> result = (new List<OwnsRelationshipRevision>());
				if (Instance == null) { return result; }

				// Owns relationships are collected only on the incoming side, and this class has
				// no outgoing list for them.
				foreach (IDomainDependencyRevision el in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship"))
				{
					result.Add(new OwnsRelationshipRevision(RiaSession, el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the receiving side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.GoalDerivedReqRshpRevision")]
		public virtual IList<IDomainEntityWrapper> GoalDeriveReqRshps
        {
			get
			{
				IList<IDomainEntityWrapper> result = (new List<IDomainEntityWrapper>());
				// The null-conditional access yields null both when Instance is null and when
				// Clients is null, so either case returns an empty list.
				var revisions = Instance?.Clients;
				if (revisions == null) { return result; }

				foreach (IDomainDependencyRevision el in revisions.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp"))
				{
					// The wrapper type belongs to another component, so it is created by name
					// through EntityService and typed only as IDomainEntityWrapper. The revision
					// wrapper name and the subtype name in the filter live in different
					// namespaces, and both must match the registered names character for
					// character.
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.GoalDerivedReqRshpRevision", el));
				}
				return result;
			}
        }
        ///<summary>
		///Returns all relationships on the receiving side of the queried element.
		///</summary>
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.GoalDerivedUseCaseRshpRevision")]
		public virtual IList<IDomainEntityWrapper> GoalDerivedUseCaseRshps
        {
			get
			{
				IList<IDomainEntityWrapper> result = (new List<IDomainEntityWrapper>());
				var revisions = Instance?.Clients;
				if (revisions == null) { return result; }

				foreach (IDomainDependencyRevision el in revisions.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp"))
				{
					// As above, the namespace spelling in this string must match the registered
					// use-case revision wrapper exactly, or no wrapper can be resolved for it.
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.GoalDerivedUseCaseRshpRevision", el));
				}
				return result;
			}
        }
        ///<model>
        ///        <owningScope kind="Module"/>
        ///        <memberOf name="Goal" kind="Class"/>
        ///        <stereotype name="entityWrapper" kind="Stereotype"/>
        ///</model>
        [Subsets(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
        {
			get
			{
				var parent = Instance?.Parent;

				if (parent == null)
				{
					return null;
				}

				// If we have the parent revision as an instance, we can just return it.
				if (parent is PatternRevision result)
				{
					return result;
				}

				// If necessary query the parent from the database.
				return EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
			}
        }
    }
}

#pragma warning restore 1591
