/*
 * Presents a stored revision of a use-case diagram node through a read-only wrapper that pairs the
 * underlying IAbstractDiagramNodeRevision with the RiaSession used for follow-up lookups. Simple
 * members read straight through to the wrapped revision. UseCase and UseCaseDiagram resolve
 * related elements, querying EntityService in the same revision context when the related object is
 * not already of the expected interface. The link collections filter the node's incoming or
 * outgoing edges by their SubtypeName string and wrap each match in a new link revision object on
 * every call.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    /// <summary>
    /// Provides revisions wrapper for UseCaseNode.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode))]
    public class UseCaseNodeRevision:AbstractDomainEntityWrapperRevision
    {

        /// <summary>
        /// Kept so that every related wrapper and EntityService query made by the getters below
        /// runs against the same session this node was loaded from.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Only the constructor sets this, and it rejects null, so every getter reads from the same
        /// revision object for the lifetime of the wrapper.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }

        /// <summary>
        /// Passes the underlying revision's Id through and falls back to 0 when no instance is
        /// present.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (Instance == null)
                {
                    return 0;
                }
                else
                {
                    return Instance.Id;
                }
            }
        }

        /// <summary>
        /// Passes the revision's Version through, with the same 0 fallback as Id.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance == null)
                {
                    return 0;
                }
                else
                {
                    return Instance.Version;
                }
            }
        }

        /// <summary>
        /// Hands back the raw wrapped revision rather than this wrapper, for base-class code that
        /// needs the underlying object.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }


        /// <summary>
        /// Unlike Id and Version, this has no null check and relies on the constructor having
        /// refused a null instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }

        /// <summary>
        /// The Subsets attribute ties this member to the StereoType member of IElementRevision; the
        /// value is the wrapped revision's own stereotype, unchanged.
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
        /// Returns the wrapped revision's read-only property collection as is, so callers cannot
        /// add or remove entries through it.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Initializes a new instance of the UseCaseNodeRevision
        /// </summary>
        /// <param name="session">The RiaSession object for the current session</param>
        /// <param name="instance">The revision of the underlying model element.</param>
        public UseCaseNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            // Both arguments are required because the getters dereference the session and the
            // instance without further checks.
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
        /// Gets if the extension points shall be visible for this model element
        /// </summary>
        [DomainElementProperty]
        public bool ExtensionPointsVisible
        {
            get
            {
                // Stays false unless a stored property supplies an explicit boolean.
                var result = false;

                // Only the first property with this exact name is used, and later duplicates are
                // ignored. For example, if no such property exists, or it exists but ValueAsBool
                // is null, the result is false; if ValueAsBool is true, the result is true.
                var diagramElementProperty = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "ExtensionPointsVisible");

                if (diagramElementProperty != null)
                {
                    if (diagramElementProperty.ValueAsBool.HasValue)
                    {
                        result = diagramElementProperty.ValueAsBool.Value;
                    }
                }

                return result;
            }

        }

        /// <summary>
        /// The UseCase associated with the element.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual IUseCaseRevision UseCase
        {
            get
            {
                // The semantic element may already implement IUseCaseRevision. If it does not, it
                // is re-queried by its Id and ContextRevisionPointId, so the use case comes from
                // the same revision point as this node.
                var instance = Instance?.SemanticElement;
                if (instance == null)
                {
                    return null;
                }

                var result = instance as IUseCaseRevision;
                if (result != null)
                {
                    return result;
                }
                else
                {
                    // Returns whatever the query yields, so callers should expect null when no
                    // matching use-case revision exists at that revision point.
                    return EntityService.QueryEntity<IUseCaseRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
                }
            }

        }

        /// <summary>
        /// The UseCaseDiagram.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual UseCaseDiagramRevision UseCaseDiagram
        {
            get
            {
                // The owner is taken from Parent, and a node without a parent yields null instead
                // of a query.
                var instance = Instance?.Parent;
                if (instance == null)
                {
                    return null;
                }

                // A parent that is not already a diagram revision is looked up again through
                // EntityService using its Id and revision point.
                var result = instance as IAbstractDiagramRevision;
                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
                }

                // Only a diagram whose SubtypeName exactly matches the use-case diagram string is
                // wrapped, and any other owner type yields null. A new UseCaseDiagramRevision is
                // created on each access, so two reads do not return the same object.
                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    return new UseCaseDiagramRevision(RiaSession, result);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets all OutgoingExtendsLinks associated with the UseCase.
        /// </summary>
        public virtual IList<UseCaseExtendsLinkRevision> OutgoingExtendsLinks
        {
            get
            {
                // Each read builds a fresh list, so adding to or removing from the result has no
                // effect on the revision or on later reads.
                var links = new List<UseCaseExtendsLinkRevision>();
                if (Instance == null)
                {
                    return links;
                }
                // Selects outgoing edges by an exact, case-sensitive SubtypeName string. An edge
                // stored under any other subtype name, even a similar one, is left out.
                foreach (var edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink"))
                {
                    links.Add(new UseCaseExtendsLinkRevision(RiaSession, edge));
                }
                return links;
            }
        }

        /// <summary>
        /// Gets all OutgoingIncludesLinks associated with the UseCase.
        /// </summary>
        public virtual IList<UseCaseIncludesLinkRevision> OutgoingIncludesLinks
        {
            get
            {
                var links = new List<UseCaseIncludesLinkRevision>();
                if (Instance == null)
                {
                    return links;
                }
                // Same outgoing-edge filter as the extends links, matched against the
                // includes-link subtype name.
                foreach (var edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink"))
                {
                    links.Add(new UseCaseIncludesLinkRevision(RiaSession, edge));
                }
                return links;
            }
        }
        /// <summary>
        /// Gets all OutgoingGeneralizationLinks associated with the UseCase.
        /// </summary>
        public virtual IList<UseCaseGeneralizationLinkRevision> OutgoingGeneralizationLinks
        {
            get
            {
                var links = new List<UseCaseGeneralizationLinkRevision>();
                if (Instance == null)
                {
                    return links;
                }
                // Outgoing edges whose subtype name marks them as generalization links.
                foreach (var edge in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink"))
                {
                    links.Add(new UseCaseGeneralizationLinkRevision(RiaSession, edge));
                }
                return links;
            }
        }
        /// <summary>
        /// Gets all UseCaseCommunicatesLinks associated with the UseCase.
        /// </summary>
        public virtual IList<UseCaseCommunicatesLinkRevision> UseCaseCommunicatesLinks
        {
            get
            {
                var links = new List<UseCaseCommunicatesLinkRevision>();
                if (Instance == null)
                {
                    return links;
                }
                // Communicates links are collected from incoming edges only, so an edge of this
                // subtype that starts at this node is not returned here.
                foreach (var edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseCommunicatesLink"))
                {
                    links.Add(new UseCaseCommunicatesLinkRevision(RiaSession, edge));
                }
                return links;
            }
        }
        /// <summary>
        /// Gets all IncomingExtendsLinks associated with the UseCase.
        /// </summary>
        public virtual IList<UseCaseExtendsLinkRevision> IncomingExtendsLinks
        {
            get
            {
                var links = new List<UseCaseExtendsLinkRevision>();
                if (Instance == null)
                {
                    return links;
                }
                // Incoming counterpart of OutgoingExtendsLinks: same subtype string, but read from
                // IncomingSimpleEdges.
                foreach (var edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtendsLink"))
                {
                    links.Add(new UseCaseExtendsLinkRevision(RiaSession, edge));
                }
                return links;
            }
        }

        /// <summary>
        /// Gets all IncomingIncludesLinks associated with the UseCase.
        /// </summary>
        public virtual IList<UseCaseIncludesLinkRevision> IncomingIncludesLinks
        {
            get
            {
                var links = new List<UseCaseIncludesLinkRevision>();
                if (Instance == null)
                {
                    return links;
                }
                // Incoming counterpart of OutgoingIncludesLinks, matched on the includes-link
                // subtype name.
                foreach (var edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseIncludesLink"))
                {
                    links.Add(new UseCaseIncludesLinkRevision(RiaSession, edge));
                }
                return links;
            }
        }
        /// <summary>
        /// Gets all IncomingGeneralizationLinks associated with the UseCase.
        /// </summary>
        public virtual IList<UseCaseGeneralizationLinkRevision> IncomingGeneralizationLinks
        {
            get
            {
                var links = new List<UseCaseGeneralizationLinkRevision>();
                if (Instance == null)
                {
                    return links;
                }
                // Incoming counterpart of OutgoingGeneralizationLinks.
                foreach (var edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink"))
                {
                    links.Add(new UseCaseGeneralizationLinkRevision(RiaSession, edge));
                }
                return links;
            }
        }
        /// <summary>
        /// Gets all PersonaScenSpecializeUseCaseLinks associated with the UseCase.
        /// </summary>
        public virtual IList<PersonaScenSpecializeUseCaseLinkRevision> PersonaScenSpecializeUseCaseLinks
        {
            get
            {
                var links = new List<PersonaScenSpecializeUseCaseLinkRevision>();
                if (Instance == null)
                {
                    return links;
                }
                // Collects incoming edges whose subtype name is the persona-scenario
                // specialization link, wrapping each in its own revision type.
                foreach (var edge in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink"))
                {
                    links.Add(new PersonaScenSpecializeUseCaseLinkRevision(RiaSession, edge));
                }
                return links;
            }
        }
        /// <summary>
        /// Gets all UseCaseSatisfiesReqLinks associated with the UseCase.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> UseCaseSatisfiesReqLinks
        {
            get
            {
                var links = new List<IDomainEntityWrapper>();
                // The null-conditional read returns an empty list both when there is no instance
                // and when the edge collection itself is null.
                var outgoingSimpleEdges = Instance?.OutgoingSimpleEdges;
                if (outgoingSimpleEdges == null)
                {
                    return links;
                }
                foreach (var edge in outgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink"))
                {
                    // The wrapper type is named by a string and resolved by EntityService at run
                    // time, so the list is typed as IDomainEntityWrapper, and callers must cast to
                    // reach link-specific members.
                    links.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseSatisfiesReqLinkRevision", edge));
                }
                return links;
            }
        }
        /// <summary>
        /// Gets all UseCaseDerivedReqLinks associated with the UseCase.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> UseCaseDerivedReqLinks
        {
            get
            {
                var links = new List<IDomainEntityWrapper>();
                // Reads incoming rather than outgoing edges, with the same null handling as
                // UseCaseSatisfiesReqLinks.
                var incomingSimpleEdges = Instance?.IncomingSimpleEdges;
                if (incomingSimpleEdges == null)
                {
                    return links;
                }
                foreach (var edge in incomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqLink"))
                {
                    // The derived-requirement link revision is also created by type name through
                    // EntityService, one wrapper per matching edge.
                    links.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseDerivedReqLinkRevision", edge));
                }
                return links;
            }
        }
        /// <summary>
        /// Gets all TestCaseVerifyUseCaseLinks associated with the UseCase.
        /// </summary>
        public virtual IList<IDomainEntityWrapper> TestCaseVerifyUseCaseLinks
        {
            get
            {
                var links = new List<IDomainEntityWrapper>();
                // Test-case verification links are taken from the node's incoming edges.
                var incomingSimpleEdges = Instance?.IncomingSimpleEdges;
                if (incomingSimpleEdges == null)
                {
                    return links;
                }
                // The edge subtype string here is under the TestCaseEntityWrapper namespace, while
                // the wrapper created below is named under TestCaseEntityWrapperRevisions; both
                // strings are needed, one to match edges and one to resolve the wrapper.
                foreach (var edge in incomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"))
                {
                    links.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision", edge));
                }
                return links;
            }
        }

    }
}
