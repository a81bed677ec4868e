/*
 * Wraps one revision of a diagram node (an IAbstractDiagramNodeRevision) together with the
 * RiaSession it belongs to, and presents it as a requirement-node revision with typed navigation.
 * Scalar members pass straight through to the wrapped revision. Each navigation property is
 * recomputed on every read: it takes the node's semantic element, parent, simple edges or lane
 * references, keeps only entries whose SubtypeName equals one exact fully qualified name, and
 * wraps each match with the same session. A related element that lacks the needed interface is
 * fetched through EntityService.QueryEntity by Id and ContextRevisionPointId. The session and
 * instance are set once in the constructor and are not changed afterwards.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions {

    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// The first attribute names the framework interface this wrapper revision sits over. The
    /// second links it to the RequirementNode wrapper. Both are declared with typeof, so renaming
    /// either type keeps them consistent at compile time.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(RequirementNode))]
    public class RequirementNodeRevision : AbstractDomainEntityWrapperRevision {
        /// <summary>
        /// Session passed to every wrapper and query this class creates, so related revisions are
        /// resolved in the same session as this node. Set only by the constructor, which rejects
        /// null.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
            get;
            private set;
        }
        /// <summary>
        /// The wrapped node revision that every property reads from. Set only by the constructor,
        /// which rejects null, so after construction it is never null.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision Instance {
            get;
            private set;
        }
        /// <summary>
        /// Forwards the wrapped revision's Id. If Instance were null it would yield 0 (default of
        /// long) instead of throwing.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public long Id {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Id;
                }
                else {
                    return default(long);
                }
            }
        }
        /// <summary>
        /// Forwards the wrapped revision's Version, with the same fallback to 0 as Id when Instance
        /// is null.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public long Version {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Version;
                }
                else {
                    return default(long);
                }
            }
        }
        /// <summary>
        /// Returns the wrapped revision itself as object, not a copy or another wrapper, so
        /// framework code that calls this reaches the underlying IAbstractDiagramNodeRevision.
        /// </summary>
        public override object GetInstance() {
            return this.Instance;
        }
        /// <summary>
        /// Unlike Id and Version, this has no null guard and dereferences Instance directly. It
        /// relies on the constructor's null check.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public string Name {
            get {
                return this.Instance.Name;
            }
        }
        /// <summary>
        /// Marked as a subset of IElementRevision's StereoType property and read straight from the
        /// wrapped revision, with no session query and no new wrapper.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType {
            get {
                return this.Instance.StereoType;
            }
        }
        /// <summary>
        /// Returns whatever ReadOnlyCollection the wrapped revision supplies. Being read-only, it
        /// cannot be changed through this property.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        /// <summary>
        /// Both arguments are required. Passing null for either throws ArgumentNullException naming
        /// that parameter, before any field is assigned, so a half-initialised wrapper is never
        /// created.
        /// </summary>
        public RequirementNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance) {
            if ((session == null)) {
                throw new global::System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new global::System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        /// <summary>
        /// Resolves the node's semantic element to a RequirementRevision. It yields null when there
        /// is no semantic element, when the lookup returns nothing, or when the element is of
        /// another subtype. A new wrapper is built on each read, so two reads give distinct
        /// objects.
        /// </summary>
        [SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual RequirementRevision Requirement {
            get {
                // The hard cast to IDiagramElementRevision runs before the null-conditional
                // operator. The ?. only guards a null Instance, not a failed cast.
                IElementRevision subsettedElement = ((IDiagramElementRevision)(this.Instance))?.SemanticElement;
                if ((subsettedElement == null)) {
                    return null;
                }
                // If the semantic element already implements IDomainElementRevision, it is used as
                // is and no query is issued.
                IDomainElementRevision result = subsettedElement as IDomainElementRevision;
                if ((result == null)) {
                    // Otherwise the same element is loaded again by Id and ContextRevisionPointId.
                    // For example, Id 42 at point 7 calls QueryEntity(session, 42, 7) and uses
                    // whatever that returns, possibly null.
                    result = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, subsettedElement.Id, subsettedElement.ContextRevisionPointId);
                }
                // The match is an exact, case-sensitive string comparison on SubtypeName. A
                // semantic element whose subtype is any other name, such as a goal, makes the
                // property return null rather than throw.
                if (((result != null)
                            && (result.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))) {
                    return new RequirementRevision(this.RiaSession, result);
                }
                return null;
            }
        }
        /// <summary>
        /// Same resolution pattern as Requirement, but applied to the node's Parent. It is typed as
        /// IAbstractDiagramRevision and accepted only when its subtype is the requirements diagram.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        public virtual RequirementsDiagramRevision RequirementsDiagram {
            get {
                // The parent is read through the IDiagramElementRevision view of the instance. The
                // six parent-based diagram properties here all start from this same value.
                IElementRevision subsettedElement = ((IDiagramElementRevision)(this.Instance))?.Parent;
                if ((subsettedElement == null)) {
                    return null;
                }
                // An IAbstractDiagramRevision parent is reused directly. Any other parent is
                // re-queried as that interface using its Id and ContextRevisionPointId.
                IAbstractDiagramRevision result = subsettedElement as IAbstractDiagramRevision;
                if ((result == null)) {
                    result = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, subsettedElement.Id, subsettedElement.ContextRevisionPointId);
                }
                // Only an exact RequirementsDiagram subtype name produces a wrapper. For one
                // parent object, this test and the name tests in the other diagram properties
                // cannot all pass, because each compares against a different string.
                if (((result != null)
                            && (result.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))) {
                    return new RequirementsDiagramRevision(this.RiaSession, result);
                }
                return null;
            }
        }
        /// <summary>
        /// Builds a fresh list on every read, drawn from the instance's OutgoingSimpleEdges.
        /// Callers may change the returned list without affecting the node. An empty list, never
        /// null, is returned when nothing matches.
        /// </summary>
        public virtual IList<RequirementDerivedLinkRevision> IncomingDerivedLink {
            get {
                IList<RequirementDerivedLinkRevision> retVal = new List<RequirementDerivedLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                // Keeps enumeration order. For instance, outgoing edges typed DerivedLink,
                // ContainsLink, DerivedLink give two entries here, first and third in order, while
                // IncomingContainsLink would get the middle one.
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.OutgoingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink")) {
                    retVal.Add(new RequirementDerivedLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Same construction as IncomingDerivedLink, also taken from OutgoingSimpleEdges, but
        /// filtered on the RequirementContainsLink subtype name.
        /// </summary>
        public virtual IList<RequirementContainsLinkRevision> IncomingContainsLink {
            get {
                IList<RequirementContainsLinkRevision> retVal = new List<RequirementContainsLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.OutgoingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink")) {
                    retVal.Add(new RequirementContainsLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Picks GoalDerivedReqLink edges from OutgoingSimpleEdges and wraps each in a new
        /// GoalDerivedReqLinkRevision sharing this session.
        /// </summary>
        public virtual IList<GoalDerivedReqLinkRevision> GoalDeriveReqLinks {
            get {
                IList<GoalDerivedReqLinkRevision> retVal = new List<GoalDerivedReqLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.OutgoingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqLink")) {
                    retVal.Add(new GoalDerivedReqLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Picks UseCaseDerivedReqLink edges from OutgoingSimpleEdges. Like the other edge lists,
        /// each read allocates new wrappers.
        /// </summary>
        public virtual IList<UseCaseDerivedReqLinkRevision> UseCaseDerivedReqLink {
            get {
                IList<UseCaseDerivedReqLinkRevision> retVal = new List<UseCaseDerivedReqLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.OutgoingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink")) {
                    retVal.Add(new UseCaseDerivedReqLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Draws from IncomingSimpleEdges, unlike IncomingDerivedLink, which draws from the
        /// outgoing side. Both use the RequirementDerivedLink subtype name. The same edge type can
        /// therefore appear in either list depending on which side of the edge this node sits.
        /// </summary>
        public virtual IList<RequirementDerivedLinkRevision> OutgoingDerivedLink {
            get {
                IList<RequirementDerivedLinkRevision> retVal = new List<RequirementDerivedLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                // Edges whose SubtypeName differs from this exact string, even by letter case, are
                // skipped silently.
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.IncomingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink")) {
                    retVal.Add(new RequirementDerivedLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Collects RequirementRefinesLink edges from IncomingSimpleEdges. No matching property
        /// reads refines links from the outgoing side.
        /// </summary>
        public virtual IList<RequirementRefinesLinkRevision> OutgoingRefinesLink {
            get {
                IList<RequirementRefinesLinkRevision> retVal = new List<RequirementRefinesLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.IncomingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink")) {
                    retVal.Add(new RequirementRefinesLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Counterpart of IncomingContainsLink, reading the same contains-link subtype from
        /// IncomingSimpleEdges instead of OutgoingSimpleEdges.
        /// </summary>
        public virtual IList<RequirementContainsLinkRevision> OutgoingContainsLink {
            get {
                IList<RequirementContainsLinkRevision> retVal = new List<RequirementContainsLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.IncomingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink")) {
                    retVal.Add(new RequirementContainsLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Collects class-diagram satisfies links from IncomingSimpleEdges, each wrapped directly
        /// as a ClassDiagramSatisfiesReqLinkRevision.
        /// </summary>
        public virtual IList<ClassDiagramSatisfiesReqLinkRevision> OutgoingSatisfiesReqLinks {
            get {
                IList<ClassDiagramSatisfiesReqLinkRevision> retVal = new List<ClassDiagramSatisfiesReqLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.IncomingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink")) {
                    retVal.Add(new ClassDiagramSatisfiesReqLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Same pattern for block-diagram satisfies links, also read from IncomingSimpleEdges.
        /// </summary>
        public virtual IList<BlockDiagramSatisfiesReqLinkRevision> BlockDiagramSatisfiesReqLinks {
            get {
                IList<BlockDiagramSatisfiesReqLinkRevision> retVal = new List<BlockDiagramSatisfiesReqLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.IncomingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink")) {
                    retVal.Add(new BlockDiagramSatisfiesReqLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Same pattern for internal-block-diagram satisfies links. The subtype string differs from
        /// the block-diagram one only by its InternalBlockDiagram prefix, so the two lists never
        /// share an edge.
        /// </summary>
        public virtual IList<InternalBlockDiagramSatisfiesReqLinkRevision> InternalBlockDiagramSatisfiesReqLinks {
            get {
                IList<InternalBlockDiagramSatisfiesReqLinkRevision> retVal = new List<InternalBlockDiagramSatisfiesReqLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.IncomingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink")) {
                    retVal.Add(new InternalBlockDiagramSatisfiesReqLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Same pattern for use-case satisfies links read from IncomingSimpleEdges.
        /// </summary>
        public virtual IList<UseCaseSatisfiesReqLinkRevision> UseCaseSatisfiesReqLinks {
            get {
                IList<UseCaseSatisfiesReqLinkRevision> retVal = new List<UseCaseSatisfiesReqLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.IncomingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink")) {
                    retVal.Add(new UseCaseSatisfiesReqLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Returns the parent as a class-diagram revision wrapper obtained by type name from
        /// EntityService, typed only as IDomainEntityWrapper. Callers must cast it if they need the
        /// concrete wrapper. It returns null for any other parent subtype.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper ClassDiagram {
            get {
                // Starts from the same Parent value used by RequirementsDiagram and the other
                // diagram properties below.
                IElementRevision subsettedElement = ((IDiagramElementRevision)(this.Instance))?.Parent;
                if ((subsettedElement == null)) {
                    return null;
                }
                //Choice with known subsetted types
                IDiagramElementRevision result = null;
                // Accepts the parent as is when it already implements IDiagramElementRevision.
                // Otherwise it re-queries by Id and ContextRevisionPointId.
                IDiagramElementRevision _DiagramElementRevision = subsettedElement as IDiagramElementRevision;
                if ((_DiagramElementRevision != null)) {
                    result = _DiagramElementRevision;
                }
                else {
                    result = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, subsettedElement.Id, subsettedElement.ContextRevisionPointId);
                }
                // The subtype test uses the entity-wrapper namespace name, while the wrapper
                // requested next uses the revisions namespace name. Both strings must be kept in
                // step with those components.
                if (((result != null)
                            && (result.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))) {
                    // The wrapper is created by EntityService from a type-name string, so this
                    // class uses no compile-time type from the class component. What comes back is
                    // whatever that service resolves for the name.
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", result);
                }
                return null;
            }
        }
        /// <summary>
        /// Same resolution as ClassDiagram, except the parent must carry the BlockDiagram subtype
        /// name and is wrapped as a BlockDiagramRevision by name.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper BlockDiagram {
            get {
                IElementRevision subsettedElement = ((IDiagramElementRevision)(this.Instance))?.Parent;
                if ((subsettedElement == null)) {
                    return null;
                }
                //Choice with known subsetted types
                IDiagramElementRevision result = null;
                IDiagramElementRevision _DiagramElementRevision = subsettedElement as IDiagramElementRevision;
                if ((_DiagramElementRevision != null)) {
                    result = _DiagramElementRevision;
                }
                else {
                    result = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, subsettedElement.Id, subsettedElement.ContextRevisionPointId);
                }
                if (((result != null)
                            && (result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))) {
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", result);
                }
                return null;
            }
        }
        /// <summary>
        /// Same resolution, matching the InternalBlockDiagram subtype. Its name test excludes plain
        /// BlockDiagram parents, and the reverse also holds.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper InternalBlockDiagram {
            get {
                IElementRevision subsettedElement = ((IDiagramElementRevision)(this.Instance))?.Parent;
                if ((subsettedElement == null)) {
                    return null;
                }
                //Choice with known subsetted types
                IDiagramElementRevision result = null;
                IDiagramElementRevision _DiagramElementRevision = subsettedElement as IDiagramElementRevision;
                if ((_DiagramElementRevision != null)) {
                    result = _DiagramElementRevision;
                }
                else {
                    result = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, subsettedElement.Id, subsettedElement.ContextRevisionPointId);
                }
                if (((result != null)
                            && (result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"))) {
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", result);
                }
                return null;
            }
        }
        /// <summary>
        /// Same resolution for a use-case diagram parent, wrapped by name as
        /// UseCaseDiagramRevision.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper UseCaseDiagram {
            get {
                IElementRevision subsettedElement = ((IDiagramElementRevision)(this.Instance))?.Parent;
                if ((subsettedElement == null)) {
                    return null;
                }
                //Choice with known subsetted types
                IDiagramElementRevision result = null;
                IDiagramElementRevision _DiagramElementRevision = subsettedElement as IDiagramElementRevision;
                if ((_DiagramElementRevision != null)) {
                    result = _DiagramElementRevision;
                }
                else {
                    result = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, subsettedElement.Id, subsettedElement.ContextRevisionPointId);
                }
                if (((result != null)
                            && (result.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))) {
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", result);
                }
                return null;
            }
        }
        /// <summary>
        /// Same resolution for a goal diagram parent. Its subtype string and wrapper string use
        /// different namespace spellings (GoalEntityWrapper against GoalEntityWrapperRevisions),
        /// and both are matched exactly as written.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper GoalDiagram {
            get {
                IElementRevision subsettedElement = ((IDiagramElementRevision)(this.Instance))?.Parent;
                if ((subsettedElement == null)) {
                    return null;
                }
                //Choice with known subsetted types
                IDiagramElementRevision result = null;
                IDiagramElementRevision _DiagramElementRevision = subsettedElement as IDiagramElementRevision;
                if ((_DiagramElementRevision != null)) {
                    result = _DiagramElementRevision;
                }
                else {
                    result = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, subsettedElement.Id, subsettedElement.ContextRevisionPointId);
                }
                // Only a parent whose SubtypeName equals this exact string yields a wrapper. Any
                // spelling difference from the goal component's actual name makes the property
                // return null.
                if (((result != null)
                            && (result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))) {
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision", result);
                }
                return null;
            }
        }
        /// <summary>
        /// Gathers NeedsLink edges from IncomingSimpleEdges, wrapping each by type name through
        /// EntityService, so the list holds IDomainEntityWrapper values. A fresh list is built on
        /// every read.
        /// </summary>
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> NeedsLinks {
            get {
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                // Guards a null edge collection as well as a null instance. If IncomingSimpleEdges
                // is null, the empty list is returned instead of failing inside Where.
                IList<IAbstractDiagramEdgeRevision> el1 = ((IDiagramElementRevision)(this.Instance))?.IncomingSimpleEdges;
                if ((el1 == null)) {
                    return retVal;
                }
                // Each matching edge is wrapped as a NeedsLinkRevision by name. Edges of any other
                // subtype are left out.
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(el1, p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink")) {
                    retVal.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsLinkRevision", el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Same by-name pattern as NeedsLinks, for stakeholder requirement-interest links taken
        /// from IncomingSimpleEdges.
        /// </summary>
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> StakeholderReqInterestLinks {
            get {
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                IList<IAbstractDiagramEdgeRevision> el1 = ((IDiagramElementRevision)(this.Instance))?.IncomingSimpleEdges;
                if ((el1 == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(el1, p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderReqInterestLink")) {
                    retVal.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderReqInterestLinkRevision", el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Same by-name pattern for test-case verify links from IncomingSimpleEdges. Each element
        /// is a separately created wrapper.
        /// </summary>
        public virtual IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> TestCaseVerifyReqLinks {
            get {
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> retVal = new List<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                IList<IAbstractDiagramEdgeRevision> el1 = ((IDiagramElementRevision)(this.Instance))?.IncomingSimpleEdges;
                if ((el1 == null)) {
                    return retVal;
                }
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(el1, p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink")) {
                    retVal.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqLinkRevision", el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Reads RequirementDependsLink edges from OutgoingSimpleEdges and wraps them directly. It
        /// pairs with OutgoingRequirementDependsLinks, which reads the same subtype from the other
        /// edge collection.
        /// </summary>
        public virtual IList<RequirementDependsLinkRevision> IncomingRequirementDependsLinks {
            get {
                IList<RequirementDependsLinkRevision> retVal = new List<RequirementDependsLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                // A depends-link edge appears here only when it is in this node's
                // OutgoingSimpleEdges. The subtype test is an exact string comparison.
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.OutgoingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink")) {
                    retVal.Add(new RequirementDependsLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Reads the same depends-link subtype from IncomingSimpleEdges, so an edge is listed here
        /// or in IncomingRequirementDependsLinks according to which collection holds it.
        /// </summary>
        public virtual IList<RequirementDependsLinkRevision> OutgoingRequirementDependsLinks {
            get {
                IList<RequirementDependsLinkRevision> retVal = new List<RequirementDependsLinkRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                // Each match gets a new RequirementDependsLinkRevision bound to this session.
                // Order follows IncomingSimpleEdges.
                foreach (IAbstractDiagramEdgeRevision el in global::System.Linq.Enumerable.Where(this.Instance.IncomingSimpleEdges, p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink")) {
                    retVal.Add(new RequirementDependsLinkRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
        /// <summary>
        /// Lists the node's lane references that are requirements-diagram lane node references,
        /// wrapping each with this session. An empty list is returned when there are none.
        /// </summary>
        public virtual IList<RequirementsDiagramLaneNodeReferenceRevision> LaneNodeReferences {
            get {
                IList<RequirementsDiagramLaneNodeReferenceRevision> retVal = new List<RequirementsDiagramLaneNodeReferenceRevision>();
                if ((this.Instance == null)) {
                    return retVal;
                }
                // OfType first drops any lane reference that does not implement
                // IAbstractDiagramLaneNodeReferenceRevision, including null entries. The
                // SubtypeName test then runs only on the remaining ones, so mixed reference kinds
                // are filtered without casts failing.
                foreach (IAbstractDiagramLaneNodeReferenceRevision el in global::System.Linq.Enumerable.Where(global::System.Linq.Enumerable.OfType<IAbstractDiagramLaneNodeReferenceRevision>(this.Instance.LaneReferences), p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference")) {
                    retVal.Add(new RequirementsDiagramLaneNodeReferenceRevision(this.RiaSession, el));
                }
                return retVal;
            }
        }
    }
}
