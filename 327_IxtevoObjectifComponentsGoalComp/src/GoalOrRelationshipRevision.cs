/*
 * Wraps one domain-dependency revision, together with its session, as a read-only goal
 * relationship view. Scalar members forward to the wrapped revision, the collection members filter
 * its diagram elements into goal wrappers, and the single-valued members resolve related revisions
 * into GoalRevision. The attributes register the class as the revision counterpart of
 * GoalOrRelationship, backed by IDomainDependencyRevision. The single-valued getters cast the
 * related revision, query EntityService by Id and revision point when the cast fails, check
 * SubtypeName, and wrap the result with the same session. Lists and wrappers are rebuilt on every
 * read.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [RevisionOfDomainEntityWrapper (typeof(GoalOrRelationship))]
    [DomainEntityWrapperRevision (typeof(IDomainDependencyRevision))]
    public class GoalOrRelationshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Id and Version give 0 only if Instance is null. The constructor refuses a null instance
        /// and the setter is private, so in practice they mirror the wrapped revision.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get { return Instance != null ? Instance.Id : 0; }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }
		/// <summary>
        /// Gets the object reference to domain entity wrapper's instance.
        /// </summary>
        /// <returns>The instance object reference.</returns>
        public override object GetInstance ()
        {
            return Instance;
        }
		/// <summary>
        /// Gets or sets the instance.
        /// </summary>
        /// <value>The instance variable.</value>
        public IDomainDependencyRevision Instance
        {
            get;
            private set;
        }
		/// <summary>
		/// Name, StereoType and AllProperties read Instance without a null check and rely on the
		/// constructor's argument checks.
		/// </summary>
		[DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }
		[Subsets (typeof (IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }
		[Subsets (typeof (IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
		/// <summary>Initializes a new instance of GoalOrRelationshipRevision class</summary>
        public GoalOrRelationshipRevision (RiaSession session, IDomainDependencyRevision instance)
        {
            // The session is kept so that the collection and navigation getters can create
            // wrappers and run fallback queries within it.
            if (session == null) throw new System.ArgumentNullException("session");
            if ((instance == null)) throw new System.ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }
		/// <summary>
        /// Gets or sets the RIA session.
        /// </summary>
        /// <value>The RIA session variable.</value>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

		/// <summary>
		/// Diagram elements are filtered twice, first by interface and then by SubtypeName. For
		/// example, two GoalOrLink edges plus one node of another kind give a list of two, in the
		/// order DiagramElements yields them. Elements of other subtypes are skipped silently.
		/// </summary>
		[Subsets (typeof (IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOrLinkRevision")]
        public virtual System.Collections.Generic.IList<GoalOrLinkRevision> GoalOrLinks
        {
            get
            {
                // A new list is built on each read, so adding to or removing from it does not
                // touch the revision.
                System.Collections.Generic.IList<GoalOrLinkRevision> result = new System.Collections.Generic.List<GoalOrLinkRevision>();
                if (Instance == null)
                {
                    return result;
                }
                
                foreach (IAbstractDiagramEdgeRevision rtl in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where (p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrLink"))
                {
                    result.Add(new GoalOrLinkRevision(RiaSession,	rtl));
                }
                
                return result;
            }
        }
		/// <summary>
		/// Same filtering for unique edge parts: only IAbstractUniqueEdgePartRevision elements
		/// whose subtype is GoalOrUniquePart are wrapped.
		/// </summary>
		[Subsets (typeof (IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOrUniquePartRevision")]
        public virtual System.Collections.Generic.IList<GoalOrUniquePartRevision> GoalOrUniqueParts
        {
            get
            {
                System.Collections.Generic.IList<GoalOrUniquePartRevision> result = new System.Collections.Generic.List<GoalOrUniquePartRevision>();
                if (Instance == null)
                {
                    return result;
                }
                
                foreach (IAbstractUniqueEdgePartRevision rtl in Instance.DiagramElements.OfType<IAbstractUniqueEdgePartRevision>().Where (p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrUniquePart"))
                {
                    result.Add(new GoalOrUniquePartRevision(RiaSession,	rtl));
                }
                
                return result;
            }
        }

		/// <summary>
		/// Takes the first property named "Description". It returns an empty string when no such
		/// property exists, when that property is not an IDomainDependencyPropertyRevision, or when
		/// its ValueAsRtf is null, so the getter never returns null. It reads Instance without a
		/// null check.
		/// </summary>
		[DomainElementProperty]
        [LargeTextFormat ("RTF")]
        public string Description
        {
            get 
            { 
                if (Instance.DomainDependencyProperties.FirstOrDefault (p => p.PropertyName == "Description") is IDomainDependencyPropertyRevision property && property.ValueAsRtf != null)
                    return property.ValueAsRtf; 
                else
                    return "";
            }
        }
        /// <summary>
        /// Uses Parent, which the attribute ties to IElementRevision's Owner. An owner of any
        /// subtype other than Goal yields null.
        /// </summary>
        [Subsets (typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual GoalRevision Goal
        {
            get 
            { 
	            var result = this.Instance?.Parent;
	            if (result == null) return null;
                
                var conremote = result as IDomainElementRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IDomainElementRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                {
                    return new GoalRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }
		/// <summary>
		/// SourceGoal follows ClientElement and TargetGoal follows ServerElement, the two ends of
		/// the dependency. Each applies the same cast, query and subtype steps.
		/// </summary>
		[Subsets (typeof (IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual GoalRevision SourceGoal
        {
            get 
            { 
	            var result = this.Instance?.ClientElement;
	            if (result == null) return null;
                
                // The cast skips the lookup when the related element already implements
                // IDomainElementRevision. Otherwise the element is fetched by its Id at the
                // ContextRevisionPointId it reports.
                var conremote = result as IDomainElementRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IDomainElementRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                // A null query result, or an element whose SubtypeName is not the Goal wrapper's
                // full name, both end in null.
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                {
                    return new GoalRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }
		[Subsets (typeof (IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual GoalRevision TargetGoal
        {
            get 
            { 
	            var result = this.Instance?.ServerElement;
	            if (result == null) return null;
                
                var conremote = result as IDomainElementRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IDomainElementRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                // TargetGoal therefore returns null both when no server element is set and when
                // that element is not a Goal.
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                {
                    return new GoalRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }
    }
}
