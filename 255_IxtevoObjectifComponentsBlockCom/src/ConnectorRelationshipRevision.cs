/*
 * Presents one stored revision of a domain dependency record as a read-only, typed view for
 * historical browsing. Scalar values (Id, Version, Name, IsInvalid, Description) are read through
 * from the wrapped IDomainDependencyRevision on every call. Navigation properties follow the
 * record's Parent, ClientElement, ServerElement and DiagramElements links, and each builds a typed
 * revision wrapper only when the linked element's SubtypeName equals an expected full type name.
 * The RiaSession captured at construction is handed to every wrapper created and is used to load a
 * linked element by Id and ContextRevisionPointId when it does not already implement the needed
 * interface. Nothing is cached, so each getter call recomputes its result and builds fresh wrapper
 * objects.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Read-only wrapper over a single dependency revision; it holds no state beyond the session
    /// and the wrapped record, both fixed by the constructor.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship))]
    public class ConnectorRelationshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Set once by the constructor and never null afterwards; passed unchanged into every child
        /// wrapper so related revisions are resolved through the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped revision record; the constructor rejects null, so getters that read it
        /// without a check rely on that guarantee.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        /// <summary>
        /// Identifier of the wrapped revision record, read from it on each call; the getter falls
        /// back to 0 when no record is present.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0;
            }
        }

        /// <summary>
        /// Version number of the wrapped record, read through on each call, with 0 as the fallback
        /// when no record is present.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Version;
                }
                return 0;
            }
        }

        /// <summary>
        /// Hands the framework the raw wrapped record as an untyped object; it is the same
        /// reference held in Instance.
        /// </summary>
        public override Object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Read straight from the wrapped record with no null check, which depends on the
        /// constructor having refused a null instance.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
        }

        /// <summary>
        /// Passes the stereotype revision of the wrapped record through without wrapping it.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        /// <summary>
        /// Returns the wrapped record's own collection; this getter does not build a new one.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }


        /// <summary>
        /// Both arguments are required and each null raises ArgumentNullException naming the
        /// offending parameter, so the session and record are set together and later getters can
        /// dereference them.
        /// </summary>
        public ConnectorRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// True only when a property named IsInvalid exists and holds a boolean true; a missing
        /// property or one whose ValueAsBool is null both yield false.
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool IsInvalid
        {
            get 
            { 
                bool result = false;
                // String equality here is ordinal and case-sensitive, so a property named
                // isInvalid is not matched; if several share the name, the first in sequence order
                // wins.
                var p = Instance.DomainDependencyProperties.FirstOrDefault(x => x.PropertyName == "IsInvalid");
                if (p != null)
                {
                    // ValueAsBool is nullable, so an entry can exist without a value; example: an
                    // IsInvalid entry with a null value leaves result at false.
                    if (p.ValueAsBool != null)
                    {
                        result = p.ValueAsBool.Value;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Builds a new list on every call from the wrapped record's diagram elements, keeping
        /// their order; changing the returned list does not change the record, and an empty list
        /// comes back when nothing matches.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ConnectorRelationshipLinkRevision")]
        public virtual IList<ConnectorRelationshipLinkRevision> ConnectorRelationshipLinks
        {
            get
            {
                var ret = new List<ConnectorRelationshipLinkRevision>();
                // Guard that yields an empty list rather than failing when no record is wrapped.
                if (this.Instance == null)
                {
                    return ret;
                }
                // OfType drops null entries and any element that is not an edge revision; the
                // remaining edges are kept only when their SubtypeName exactly equals the link
                // subtype string.
                foreach (var p in this.Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                {
                    ret.Add(new ConnectorRelationshipLinkRevision(RiaSession, p));
                }
                return ret;
            }
        }

        /// <summary>
        /// Owner lookup: returns the wrapped record's parent as a BlockAggregationRevision, or null
        /// when the record is not a depends relationship, has no parent, the parent cannot be
        /// loaded, or its subtype differs.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
        public virtual BlockAggregationRevision BlockAggregation
        {
            get
            {
                // The as-cast combined with ?. makes this null both when Instance is not an
                // IDependsRelationshipRevision and when its Parent is null, so one check covers
                // both cases.
                var relatedElement = (this.Instance as IDependsRelationshipRevision)?.Parent;
                if (relatedElement == null)
                {
                    return null;
                }
                // Unlike the port and property owner lookups, this one needs the parent as a
                // dependency revision rather than an element revision, since the wrapper it builds
                // takes that interface.
                var p = relatedElement as IDomainDependencyRevision;
                if (p == null)
                {
                    // When the parent object lacks the needed interface, it is reloaded through
                    // the session using its Id and the revision point it belongs to, so the result
                    // stays in the same historical snapshot.
                    p = RiaSession.QueryEntity<IDomainDependencyRevision>(relatedElement.Id, relatedElement.ContextRevisionPointId);
                }
                // The query may return null, so both the load result and the exact subtype string
                // are checked before a wrapper is created.
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
                {
                    return new BlockAggregationRevision(this.RiaSession, p);
                }
                return null;
            }
        }

        /// <summary>
        /// Same parent resolution as BlockAggregation, but loading the parent as an element
        /// revision and accepting only the StandardPortPart subtype.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartRevision")]
        public virtual StandardPortPartRevision StandardPortPart
        {
            get
            {
                // Null here when the record is not a depends relationship or has no parent.
                var relatedElement = (this.Instance as IDependsRelationshipRevision)?.Parent;
                if (relatedElement == null)
                {
                    return null;
                }
                var p = relatedElement as IDomainElementRevision;
                if (p == null)
                {
                    // Reloads the parent as an element revision within its own revision point when
                    // the held object lacks that interface.
                    p = RiaSession.QueryEntity<IDomainElementRevision>(relatedElement.Id, relatedElement.ContextRevisionPointId);
                }
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
                {
                    return new StandardPortPartRevision(this.RiaSession, p);
                }
                return null;
            }
        }

        /// <summary>
        /// Same parent resolution, accepting only the StandardPort subtype; the owner getters
        /// differ only in the expected subtype string and the wrapper type built.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision")]
        public virtual StandardPortRevision StandardPort
        {
            get
            {
                var relatedElement = (this.Instance as IDependsRelationshipRevision)?.Parent;
                if (relatedElement == null)
                {
                    return null;
                }
                var p = relatedElement as IDomainElementRevision;
                if (p == null)
                {
                    p = RiaSession.QueryEntity<IDomainElementRevision>(relatedElement.Id, relatedElement.ContextRevisionPointId);
                }
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
                {
                    return new StandardPortRevision(this.RiaSession, p);
                }
                return null;
            }
        }

        /// <summary>
        /// Same parent resolution, accepting only the FlowPortPart subtype and wrapping the parent
        /// as a FlowPortPartRevision.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartRevision")]
        public virtual FlowPortPartRevision FlowPortPart
        {
            get
            {
                var relatedElement = (this.Instance as IDependsRelationshipRevision)?.Parent;
                if (relatedElement == null)
                {
                    return null;
                }
                var p = relatedElement as IDomainElementRevision;
                if (p == null)
                {
                    p = RiaSession.QueryEntity<IDomainElementRevision>(relatedElement.Id, relatedElement.ContextRevisionPointId);
                }
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
                {
                    return new FlowPortPartRevision(this.RiaSession, p);
                }
                return null;
            }
        }

        /// <summary>
        /// Same parent resolution, accepting only the FlowPort subtype and wrapping the parent as a
        /// FlowPortRevision.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortRevision")]
        public virtual FlowPortRevision FlowPort
        {
            get
            {
                var relatedElement = (this.Instance as IDependsRelationshipRevision)?.Parent;
                if (relatedElement == null)
                {
                    return null;
                }
                var p = relatedElement as IDomainElementRevision;
                if (p == null)
                {
                    p = RiaSession.QueryEntity<IDomainElementRevision>(relatedElement.Id, relatedElement.ContextRevisionPointId);
                }
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
                {
                    return new FlowPortRevision(this.RiaSession, p);
                }
                return null;
            }
        }

        /// <summary>
        /// Source end: resolves the relationship's ClientElement and returns it as a
        /// BlockAggregationRevision, or null on a missing client, failed load or different subtype.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
        public virtual BlockAggregationRevision SourceBlockAggregation
        {
            get
            {
                // Null both when Instance is not a depends relationship and when it has no client
                // element.
                var p = (this.Instance as IDependsRelationshipRevision)?.ClientElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainDependencyRevision;
                if (revision == null)
                {
                    // The client is reloaded as a dependency revision, by its own Id and revision
                    // point, when the held object lacks that interface.
                    revision = RiaSession.QueryEntity<IDomainDependencyRevision>(p.Id, p.ContextRevisionPointId);
                }
                // Example: a client whose SubtypeName names FlowPort fails this comparison, so
                // this getter returns null while SourceFlowPort wraps the same client.
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
                {
                    return new BlockAggregationRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ClientElement as an element revision and wraps it only when its subtype is
        /// FlowPortPart.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartRevision")]
        public virtual FlowPortPartRevision SourceFlowPortPart
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ClientElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    // Fallback load keeps the client within the revision point it came from.
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
                {
                    return new FlowPortPartRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ClientElement as an element revision and wraps it only when its subtype is
        /// FlowPort.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortRevision")]
        public virtual FlowPortRevision SourceFlowPort
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ClientElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
                {
                    return new FlowPortRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ClientElement as an element revision and wraps it only when its subtype is
        /// StandardPort.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision")]
        public virtual StandardPortRevision SourceStandardPort
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ClientElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
                {
                    return new StandardPortRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ClientElement as an element revision and wraps it only when its subtype is
        /// StandardPortPart.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartRevision")]
        public virtual StandardPortPartRevision SourceStandardPortPart
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ClientElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
                {
                    return new StandardPortPartRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Target end: resolves the relationship's ServerElement as a dependency revision and wraps
        /// it only when its subtype is BlockAggregation; otherwise null.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
        public virtual BlockAggregationRevision TargetBlockAggregation
        {
            get
            {
                // Null both when Instance is not a depends relationship and when it has no server
                // element.
                var p = (this.Instance as IDependsRelationshipRevision)?.ServerElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainDependencyRevision;
                if (revision == null)
                {
                    // The server element is reloaded by its Id and revision point when the held
                    // object lacks the dependency interface.
                    revision = RiaSession.QueryEntity<IDomainDependencyRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
                {
                    return new BlockAggregationRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ServerElement as an element revision and wraps it only when its subtype is
        /// FlowPortPart.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartRevision")]
        public virtual FlowPortPartRevision TargetFlowPortPart
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ServerElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
                {
                    return new FlowPortPartRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ServerElement as an element revision and wraps it only when its subtype is
        /// FlowPort.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortRevision")]
        public virtual FlowPortRevision TargetFlowPort
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ServerElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
                {
                    return new FlowPortRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ServerElement as an element revision and wraps it only when its subtype is
        /// StandardPort.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortRevision")]
        public virtual StandardPortRevision TargetStandardPort
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ServerElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")
                {
                    return new StandardPortRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ServerElement as an element revision and wraps it only when its subtype is
        /// StandardPortPart.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartRevision")]
        public virtual StandardPortPartRevision TargetStandardPortPart
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ServerElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
                {
                    return new StandardPortPartRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Parent resolution again, accepting only the ReferenceProperty subtype; a parent of any
        /// other subtype yields null here.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
        public virtual ReferencePropertyRevision ReferenceProperty
        {
            get
            {
                var relatedElement = (this.Instance as IDependsRelationshipRevision)?.Parent;
                if (relatedElement == null)
                {
                    return null;
                }
                var p = relatedElement as IDomainElementRevision;
                if (p == null)
                {
                    // Loads the parent as an element revision within its own revision point when
                    // the held object lacks that interface.
                    p = RiaSession.QueryEntity<IDomainElementRevision>(relatedElement.Id, relatedElement.ContextRevisionPointId);
                }
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
                {
                    return new ReferencePropertyRevision(this.RiaSession, p);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ClientElement as an element revision and wraps it only when its subtype is
        /// ReferenceProperty.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
        public virtual ReferencePropertyRevision SourceReferenceProperty
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ClientElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
                {
                    return new ReferencePropertyRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves the ServerElement as an element revision and wraps it only when its subtype is
        /// ReferenceProperty.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
        public virtual ReferencePropertyRevision TargetReferenceProperty
        {
            get
            {
                var p = (this.Instance as IDependsRelationshipRevision)?.ServerElement;
                if (p == null)
                {
                    return null;
                }
                var revision = p as IDomainElementRevision;
                if (revision == null)
                {
                    revision = RiaSession.QueryEntity<IDomainElementRevision>(p.Id, p.ContextRevisionPointId);
                }
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
                {
                    return new ReferencePropertyRevision(this.RiaSession, revision);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the stored RTF text of the Description property, or an empty string when the
        /// property is absent or has no RTF value; the text is returned as stored, not converted.
        /// </summary>
        [DomainElementPropertyAttribute]
        [LargeTextFormatAttribute("RTF")]
        public string Description
        {
            get 
            { 
                // Starting from an empty string means callers never receive null from this getter.
                string result = "";
                // Ordinal, case-sensitive name match; with duplicate Description entries only the
                // first in sequence order is used.
                var p = Instance.DomainDependencyProperties.FirstOrDefault(x => x.PropertyName == "Description");
                if (p != null && p.ValueAsRtf != null)
                {
                    result = p.ValueAsRtf;
                }
                return result;
            }
        }
    }
}
