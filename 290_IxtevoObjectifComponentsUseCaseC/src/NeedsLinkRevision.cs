/*
 * Presents one diagram edge revision as a view of a needs link and resolves the elements around
 * it. The constructor stores the session and the edge. Each navigation property follows one
 * reference of the edge: the semantic element, source, parent or target. It casts that element to
 * the expected revision interface, or fetches it through EntityService by Id and
 * ContextRevisionPointId when the cast fails. A wrapper comes back only when the element's
 * SubtypeName matches the expected subtype; otherwise the result is null. NeedsRship and
 * PersonaNode wrappers are constructed directly, while the requirement wrappers come from
 * EntityService by type name.
 */
using System;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink))]
    public class NeedsLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Shared by all navigation properties for their queries, and passed into each wrapper they
        /// construct.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramEdgeRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Returns 0 instead of throwing when no instance is wrapped; Version below does
                // the same.
                return (Instance != null) ? Instance.Id : 0;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return (Instance != null) ? Instance.Version : 0;
            }
        }

        /// <summary>
        /// Returns the same edge revision object that was passed to the constructor.
        /// </summary>
        public override Object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public String Name
        {
            get
            {
                // Passed straight through from the wrapped edge, as are StereoType and
                // AllProperties.
                return Instance.Name;
            }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        public NeedsLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Rejects a null session or instance with ArgumentNullException naming the parameter.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }

[Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.NeedsRshipRevision")]
public virtual NeedsRshipRevision NeedsRship
{
    get
    {
        // Reads the edge's semantic element; ?. gives null here when there is no instance, so the
        // method returns before any cast or query.
        IElementRevision entity = Instance?.SemanticElement;
        if (entity == null)
        {
            return null;
        }

        // The element is narrowed to a dependency revision, by cast or by a query at the same
        // context revision point, before its subtype is checked.
        IDomainDependencyRevision entityInstance = entity as IDomainDependencyRevision;
        if (entityInstance == null)
        {
            entityInstance = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
        }
        // Filter subtype "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship" for first member from "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision"
        if (entityInstance != null && entityInstance.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship")
        {
            // Only a dependency whose SubtypeName is exactly NeedsRship is wrapped. A null query
            // result or any other subtype falls through to null.
            return new NeedsRshipRevision(RiaSession, entityInstance);
        }

        return null;
    }
}

public virtual Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaNodeRevision SourceNode
{
    get
    {
        // The source is resolved the same way but as a diagram node revision.
        IDiagramElementRevision entity = Instance?.Source;
        if (entity == null)
        {
            return null;
        }

        IAbstractDiagramNodeRevision entityInstance = entity as IAbstractDiagramNodeRevision;
        if (entityInstance == null)
        {
            entityInstance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
        }
        // Filter subtype "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode" for first member from "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision"
        if (entityInstance != null && entityInstance.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")
        {
            // The node is wrapped only when its subtype is PersonaNode, so a needs link whose
            // source is any other node kind reports no SourceNode.
            return new Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaNodeRevision(RiaSession, entityInstance);
        }

        return null;
    }
}

[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
public virtual IDomainEntityWrapper RequirementsDiagram
{
    get
    {
        // Follows Parent, which the attribute maps to the Owner member, and keeps it only when it
        // resolves to a diagram element of the RequirementsDiagram subtype.
        IElementRevision entity = Instance?.Parent;
        if (entity == null)
        {
            return null;
        }

        // Filter subtype "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram" for first member from "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision"
            IDiagramElementRevision entityInstance = entity as IDiagramElementRevision;
        if (entityInstance == null)
        {
            entityInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
        }
        // The ?. makes a null query result compare unequal, so that case returns null without a
        // separate check.
        if (entityInstance?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram") {
            // Obtained from EntityService by the revision wrapper's type name and returned as a
            // general IDomainEntityWrapper.
            return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", entityInstance); 
        }

        return null;
    }
}

public virtual IDomainEntityWrapper TargetNode
{
    get
    {
        // Resolves the target edge end in the same cast-or-query pattern as the other ends.
        IDiagramElementRevision entity = Instance?.Target;
        if (entity == null)
        {
            return null;
        }

        // Filter subtype "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode" for first member from "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision"
        IDiagramElementRevision entityInstance = null;
        if (entity is IDiagramElementRevision) {
            entityInstance = entity;
        } else {
            entityInstance = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, entity.Id, entity.ContextRevisionPointId);
        }
        // Only a RequirementNode target is wrapped; a PersonaNode or any other subtype at the
        // target end gives null.
        if (entityInstance?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode") {
            // Like RequirementsDiagram, the target wrapper comes from EntityService by type name
            // rather than being constructed here.
            return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementNodeRevision", entityInstance); 
        }

        return null;
    }
}
    }
}
