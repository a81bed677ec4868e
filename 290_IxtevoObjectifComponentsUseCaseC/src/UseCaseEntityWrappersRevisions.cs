/*
 * Two read-only revision wrappers sit over an IDomainDependencyRevision, one for the needs
 * relationship and one for the represents relationship. Each takes a session and the wrapped
 * revision in its constructor and exposes its data through Instance. Navigation properties take
 * one end of the dependency (Parent, ClientElement or ServerElement). They use it directly if it
 * already has the wanted revision interface, otherwise query EntityService by Id and
 * ContextRevisionPointId, then check SubtypeName before wrapping. Link lists filter
 * DiagramElements to edges of one subtype and wrap each in a fresh link revision on every call.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;

    /// <summary>
    /// These attributes tie the wrapper to the IDomainDependencyRevision it wraps and to
    /// NeedsRship, the type it is a revision of.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(NeedsRship))]
    public class NeedsRshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept for the EntityService lookups in the navigation properties, and passed on to every
        /// wrapper those properties create.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only in the constructor, which rejects null, so every member can read it after
        /// construction.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id
        {
            get { return (Instance != null) ? Instance.Id : 0; }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return (Instance != null) ? Instance.Version : 0; }
        }
        public override object GetInstance()
        {
            return Instance;
        }
        [DomainElementInstanceProperty]
        public string Name
        {
            // Unlike Id and Version, this reads Instance with no null guard and relies on the
            // constructor check.
            get { return Instance.Name; }
        }
        [Subsets(typeof (IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }
        [Subsets(typeof (IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException before any
        /// state is stored.
        /// </summary>
        public NeedsRshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

        [Subsets(typeof (IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsLinkRevision")]
        public virtual System.Collections.Generic.IList<NeedsLinkRevision> NeedsLinks
        {
            // Builds a new list on every read, so adding to or removing from the result changes
            // nothing in the revision.
            get
            {
                var result = new System.Collections.Generic.List<NeedsLinkRevision>();
                if (Instance == null) return result;

                // OfType drops diagram elements that are not edges. The SubtypeName match is an
                // exact full-name comparison, so an edge of subtype RepresentsLink is skipped
                // here.
                foreach (var link in Instance.DiagramElements
                    .OfType<IAbstractDiagramEdgeRevision>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink"))
                {
                    result.Add(new NeedsLinkRevision(RiaSession, link));
                }
                return result;
            }
        }

        [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
        public virtual PersonaRevision ParentPersona
        {
            get
            {
                // The explicit cast requires the wrapped revision to also implement
                // IDependsRelationshipRevision; the cast throws InvalidCastException otherwise.
                IElementRevision parentRevision = ((IDependsRelationshipRevision)Instance)?.Parent;
                if (parentRevision == null) return null;
                
                IDomainElementRevision parentElement = parentRevision as IDomainElementRevision;
                // When Parent is not already a domain element revision, it is looked up by Id at
                // the parent's own ContextRevisionPointId. A lookup that returns null ends in a
                // null result below.
                if (parentElement == null)
                    parentElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                
                // Only a parent whose subtype is Persona is wrapped; a parent of any other subtype
                // yields null rather than an exception.
                if (parentElement != null && parentElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")
                    return new PersonaRevision(RiaSession, parentElement);
                return null;
            }
        }

        [Subsets(typeof (IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
        public virtual PersonaRevision Persona
        {
            get
            {
                // In this relationship the persona is the client end of the dependency; the
                // requirement is the server end.
                IElementRevision relElement = ((IDependsRelationshipRevision)Instance)?.ClientElement;
                if (relElement == null) return null;
                
                IDomainElementRevision relElementRevision = relElement as IDomainElementRevision;
                if (relElementRevision == null)
                    relElementRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, relElement.Id, relElement.ContextRevisionPointId);
                
                if (relElementRevision != null && relElementRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")
                    return new PersonaRevision(RiaSession, relElementRevision);
                return null;
            }
        }

        [Subsets(typeof (IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual IDomainEntityWrapper Requirement
        {
            get
            {
                // The wrapper type for the requirement is not referenced directly. It is built
                // from its full type name through GetWrapperInstance, so the result is typed only
                // as IDomainEntityWrapper.
                IElementRevision relationshipServerElement = ((IDependsRelationshipRevision)Instance)?.ServerElement;
                if (relationshipServerElement == null) return null;
                
                IDomainElementRevision relationshipServerElementRevision = null;
                
                IDomainElementRevision domainElementRevision = relationshipServerElement as IDomainElementRevision;
                if (domainElementRevision != null)
                    relationshipServerElementRevision = domainElementRevision;
                else
                    relationshipServerElementRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, relationshipServerElement.Id, relationshipServerElement.ContextRevisionPointId);
                
                // With a null lookup result, ?. yields null, the comparison is false, and the
                // property returns null.
                if (relationshipServerElementRevision?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision", relationshipServerElementRevision);
                return null;
            }
        }

        /// <summary>
        /// Returns the note text as stored, RTF formatted per the attribute, without converting it.
        /// </summary>
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public string Note
        {
            get { return (Instance != null) ? Instance.Note : null; }
        }
    }

    /// <summary>
    /// Has the same shape as NeedsRshipRevision, but navigates from an actor (client) to a persona
    /// (server).
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(RepresentsRship))]
    public class RepresentsRshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Used by the actor lookups and the persona wrapper below.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainDependencyRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id
        {
            get { return (Instance != null) ? Instance.Id : 0; }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return (Instance != null) ? Instance.Version : 0; }
        }
        public override object GetInstance()
        {
            return Instance;
        }
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }
        [Subsets(typeof (IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }
        [Subsets(typeof (IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Rejects null for either argument with ArgumentNullException, so Instance is never null
        /// afterwards.
        /// </summary>
        public RepresentsRshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

        [Subsets(typeof (IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.RepresentsLinkRevision")]
        public virtual System.Collections.Generic.IList<RepresentsLinkRevision> RepresentsLinks
        {
            get
            {
                var result = new System.Collections.Generic.List<RepresentsLinkRevision>();
                if (Instance == null) return result;

                // Keeps only diagram edges whose SubtypeName is exactly the RepresentsLink name.
                // Each match becomes a new RepresentsLinkRevision sharing this session.
                foreach (var link in Instance.DiagramElements
                    .OfType<IAbstractDiagramEdgeRevision>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RepresentsLink"))
                {
                    result.Add(new RepresentsLinkRevision(RiaSession, link));
                }
                return result;
            }
        }

        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual IActorRevision ParentActor
        {
            get
            {
                // Casts to IDependsRelationshipRevision like the other navigation properties, so a
                // revision without that interface throws here.
                IElementRevision parentRevision = ((IDependsRelationshipRevision)Instance)?.Parent;
                if (parentRevision == null) return null;
                
                // Returns the actor revision itself, not a wrapper. There is no SubtypeName check,
                // so any element that is or resolves to an IActorRevision qualifies.
                IActorRevision parentActor = parentRevision as IActorRevision;
                if (parentActor != null)
                    return parentActor;
                
                // The fallback query asks for an IActorRevision at the parent's revision point and
                // may return null.
                return EntityService.QueryEntity<IActorRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
            }
        }

        [Subsets(typeof (IDependsRelationshipRevision), "ClientElement")]
        public virtual IActorRevision Actor
        {
            get
            {
                // The actor is the client end of the dependency, the mirror of NeedsRshipRevision
                // where the persona is the client.
                IElementRevision clientRevision = ((IDependsRelationshipRevision)Instance)?.ClientElement;
                if (clientRevision == null) return null;
                
                IActorRevision clientActor = clientRevision as IActorRevision;
                if (clientActor != null)
                    return clientActor;
                
                // Resolves the client by Id and ContextRevisionPointId only when it is not already
                // an actor revision.
                return EntityService.QueryEntity<IActorRevision>(RiaSession, clientRevision.Id, clientRevision.ContextRevisionPointId);
            }
        }

        [Subsets(typeof (IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
        public virtual PersonaRevision Persona
        {
            get
            {
                // Here the persona is the server end, so the same persona element can be reached
                // from both relationship types through different ends.
                IElementRevision personaServer = ((IDependsRelationshipRevision)Instance)?.ServerElement;
                if (personaServer == null) return null;
                
                IDomainElementRevision personaServerRevision = personaServer as IDomainElementRevision;
                if (personaServerRevision == null)
                    personaServerRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, personaServer.Id, personaServer.ContextRevisionPointId);
                
                // A server element that cannot be resolved or is not a Persona gives null.
                if (personaServerRevision != null && personaServerRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")
                    return new PersonaRevision(RiaSession, personaServerRevision);
                return null;
            }
        }

        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public string Note
        {
            // Returns the RTF note text unchanged, or null when no instance is held.
            get { return (Instance != null) ? Instance.Note : null; }
        }
    }
}
