/*
 * Wraps one diagram-edge revision, together with the session it came from, as a read-only
 * goal-layer view. Scalar members read straight through to the wrapped revision, and each
 * navigation property turns a related revision into the matching goal wrapper. The attributes
 * register the class as the revision counterpart of GoalOrLink, backed by
 * IAbstractDiagramEdgeRevision, and mark which base properties each member narrows. Every
 * navigation getter follows the same steps: read the related revision, cast it to the expected
 * interface, query EntityService by Id and revision point when the cast fails, check SubtypeName,
 * then wrap it with the same session. Nothing is cached, so each read builds new wrapper objects
 * and may query again.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [RevisionOfDomainEntityWrapper (typeof(GoalOrLink))]
    [DomainEntityWrapperRevision (typeof(IAbstractDiagramEdgeRevision))]
    public class GoalOrLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Id and Version fall back to 0 when Instance is null. Instance is only set by the
        /// constructor, which rejects null, so after construction they report the wrapped
        /// revision's values.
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
            // Returns the wrapped edge revision itself, typed as object, so code working through
            // the base wrapper type can reach the underlying revision.
            return Instance;
        }
		/// <summary>
        /// Gets or sets the instance.
        /// </summary>
        /// <value>The instance variable.</value>
        public IAbstractDiagramEdgeRevision Instance
        {
            get;
            private set;
        }
		/// <summary>
		/// Name, StereoType and AllProperties forward to Instance without a null check, unlike Id
		/// and Version. They depend on the constructor having refused a null instance.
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
		/// <summary>Initializes a new instance of GoalOrLinkRevision class</summary>
        public GoalOrLinkRevision (RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Both arguments are required. Every navigation getter reuses the session for its
            // fallback query and for the wrappers it creates, and several members dereference
            // Instance unchecked.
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
		/// Resolves the edge's semantic element. A GoalOrRelationshipRevision comes back only when
		/// that element's SubtypeName is the GoalOrRelationship wrapper's full name; any other
		/// subtype gives null rather than an exception.
		/// </summary>
		[Subsets (typeof (IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOrRelationshipRevision")]
        public virtual GoalOrRelationshipRevision GoalOrRelationship
        {
            get 
            { 
	            var result = this.Instance?.SemanticElement;
	            if (result == null) return null;
                
                // The cast avoids a lookup when the related revision already implements the
                // interface. Only when it does not is the entity fetched by its Id at the
                // ContextRevisionPointId it reports.
                var conremote = result as IDomainDependencyRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                // The query result may be null, hence the check. A dependency whose SubtypeName
                // names some other wrapper type also ends in null.
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship")
                {
                    return new GoalOrRelationshipRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }
		/// <summary>
		/// Same steps for the edge's topmost shared part, accepted only as an
		/// IAbstractSharedEdgePartRevision whose subtype is GoalOrSharedPart.
		/// </summary>
		[Subsets (typeof (IAbstractDiagramEdgeRevision), "TopmostSharedPart", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOrSharedPartRevision")]
        public virtual GoalOrSharedPartRevision TopmostGoalOrSharedPart
        {
            get 
            { 
	            var result = this.Instance?.TopmostSharedPart;
	            if (result == null) return null;
                
                var conremote = result as IAbstractSharedEdgePartRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart")
                {
                    return new GoalOrSharedPartRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }

		/// <summary>
		/// Uses the edge's Parent, which the attribute ties to IElementRevision's Owner. A parent
		/// diagram of any subtype other than GoalDiagram yields null.
		/// </summary>
		[Subsets (typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
        public virtual GoalDiagramRevision GoalDiagram
        {
            get 
            { 
	            var result = this.Instance?.Parent;
	            if (result == null) return null;
                
                var conremote = result as IAbstractDiagramRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
                {
                    return new GoalDiagramRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }
        /// <summary>
        /// CommonGoalNode, SourceNode and TargetNode carry no Subsets attribute. They resolve
        /// CommonElement, Source and Target to GoalNodeRevision by the same steps. A null result
        /// can mean either that no node is set or that the node is not of the GoalNode subtype.
        /// </summary>
        public virtual GoalNodeRevision CommonGoalNode
        {
            get 
            { 
	            var result = this.Instance?.CommonElement;
	            if (result == null) return null;
                
                var conremote = result as IAbstractDiagramNodeRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode")
                {
                    return new GoalNodeRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }
        public virtual GoalNodeRevision SourceNode
        {
            get 
            { 
	            // The null-conditional on Instance returns null before any cast or query is
	            // attempted.
	            var result = this.Instance?.Source;
	            if (result == null) return null;
                
                var conremote = result as IAbstractDiagramNodeRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode")
                {
                    return new GoalNodeRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }
        public virtual GoalNodeRevision TargetNode
        {
            get 
            { 
	            var result = this.Instance?.Target;
	            if (result == null) return null;
                
                var conremote = result as IAbstractDiagramNodeRevision;
                
                if (conremote == null)
                {
                    conremote = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession,
                        result.Id, result.ContextRevisionPointId);
                }
                
                // For example, a target node whose SubtypeName is anything but the GoalNode name
                // is dropped, even though the edge does have a target.
                if (conremote != null && conremote.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode")
                {
                    return new GoalNodeRevision (RiaSession, conremote);
                }
                
                return null; 
            }
        }
    }
}
