/*
 * Wraps one revision of a diagram node (an IAbstractDiagramNodeRevision) together with the
 * RiaSession it was read from, and exposes that revision's data and its related diagrams. Id,
 * Version, Name, StereoType and AllProperties are read straight from the wrapped instance. The
 * navigation properties all follow one path: take the related element (SemanticElement or Parent),
 * use it directly if it already has the needed revision interface or else query EntityService by
 * its Id and ContextRevisionPointId, and return a wrapper only when its SubtypeName equals one
 * expected type-name string. The stored session is passed to every query and every wrapper made
 * here, so related revisions are resolved in the same session.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The attributes tie this wrapper to the IAbstractDiagramNodeRevision interface and to the
    /// ActivityDiagramNode wrapper type, and it derives from AbstractDomainEntityWrapperRevision,
    /// which requires the GetInstance override below.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ActivityDiagramNode))]
    public class ActivityDiagramNodeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>Gets session where revision was obtained.</summary>
        protected RiaSession RiaSession 
        { 
          // Assigned only by the constructor, which rejects null, and then passed to every
          // EntityService call and every new wrapper in the navigation properties below.
          get; 
          private set; 
        }

        /// <summary>Gets revision Wrapper instance.</summary>
        public IAbstractDiagramNodeRevision Instance 
        { 
          // Only the constructor sets this, after its null check, so it is non-null for the
          // object's whole life; the null checks in Id and Version therefore always take the
          // Instance branch, and Name, StereoType and AllProperties read it without a check.
          get; 
          private set; 
        }

        /// <summary>
        /// Gets Id property.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        /// <summary>
        /// Gets Version property.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Returns wrapper instance.
        /// </summary>
        /// <returns>Wrapper instance.</returns>
        public override object GetInstance()
        {
            // Hands back the wrapped revision interface, not this wrapper, so callers of the base
            // type can reach the underlying data.
            return Instance;
        }
        /// <summary>
        /// Gets Name property.
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name { get { return Instance.Name; } }

        /// <summary>
        /// Gets StereoType property.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
        /// <summary>
        /// Gets AllProperties property.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        /// <summary>Creates an instance of ActivityDiagramNodeRevision wrapper.</summary>
        /// <param name="session">The RiaServices session of revision.</param>
        /// <param name="instance">The ActivityDiagramNodeRevision wrapper instance.</param>
        public ActivityDiagramNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            // Session is checked before instance, so when both are null the exception names
            // "session".
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            // Both values are stored only after both checks pass, so a constructed wrapper never
            // holds a null session or instance.
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Gets ActivityDiagram property.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
        public virtual ActivityDiagramRevision ActivityDiagram
        {
            // Resolves the diagram this node stands for, following SemanticElement rather than
            // Parent, and returns null unless that element is an ActivityDiagram revision.
            get
            {
                // Null when the node has no semantic element; the property then returns null
                // without querying.
                IElementRevision relatedElement = Instance?.SemanticElement;
                if (relatedElement == null)
                {
                    return null;
                }
                // Fast path: if the element already implements IAbstractDiagramRevision, no
                // EntityService query is needed.
                var diagramRevision = relatedElement as IAbstractDiagramRevision;
                if (diagramRevision == null)
                {
                    // The lookup uses the element's own ContextRevisionPointId, so the diagram
                    // comes from the same revision point as the element; the query may return
                    // null, which the next check handles.
                    diagramRevision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, relatedElement.Id, relatedElement.ContextRevisionPointId);
                }
                // Exact ordinal string comparison: a semantic element that is, for example, a
                // ClassDiagram revision fails this test and the property returns null.
                if (diagramRevision != null && diagramRevision.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                {
                    // Nothing is cached, so every read repeats the cast, possibly the query, and
                    // builds a new wrapper.
                    return new ActivityDiagramRevision(RiaSession, diagramRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets ParentActivityDiagram property.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
        public virtual ActivityDiagramRevision ParentActivityDiagram
        {
            // Same steps as ActivityDiagram but starting from Parent, so it answers which activity
            // diagram owns the node rather than which diagram it represents.
            get
            {
                // Null when the node has no parent; the property then returns null.
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                var diagramRevision = owner as IAbstractDiagramRevision;
                if (diagramRevision == null)
                {
                    diagramRevision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                if (diagramRevision != null && diagramRevision.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                {
                    return new ActivityDiagramRevision(RiaSession, diagramRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets ParentBlockDiagram property. Type in revision wrapper assembly <c>BlockEntityWrappersRevisions.BlockDiagramRevision</c>, type in wrapper assembly <c>BlockEntityWrappers.BlockDiagram</c>.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        public virtual IDomainEntityWrapper ParentBlockDiagram
        {
            // Each Parent*Diagram property below repeats one pattern: take Parent, cast or query
            // it as IDiagramElementRevision (wider than IAbstractDiagramRevision), compare
            // SubtypeName with one string, and build the wrapper by type name through
            // EntityService.GetWrapperInstance, which is why the result is typed only as
            // IDomainEntityWrapper.
            get
            {
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                // Filled either by the cast below or by the query; it stays null only if the query
                // finds nothing.
                IDiagramElementRevision diagramRevision = null;
                var revision = owner as IDiagramElementRevision;
                if (revision != null)
                {
                    diagramRevision = revision;
                }
                else 
                {
                    // Queried only when the parent does not already implement
                    // IDiagramElementRevision, using the parent's Id and ContextRevisionPointId.
                    diagramRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // The null-conditional read makes a null query result compare unequal, so a
                // missing diagram yields null instead of an exception.
                if (diagramRevision?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    // The wrapper type is named by its full type-name string, so renaming or
                    // moving that revision type must be matched here by hand.
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision", diagramRevision);
                }   
                return null;  
            }
        }

        /// <summary>
        /// Gets ParentClassDiagram property. Type in revision wrapper assembly <c>ClassEntityWrappersRevisions.ClassDiagramRevision</c>, type in wrapper assembly <c>ClassEntityWrappers.ClassDiagram</c>.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
        public virtual IDomainEntityWrapper ParentClassDiagram
        {
            // Same steps as ParentBlockDiagram; only the expected SubtypeName and the wrapper type
            // name differ.
            get
            {
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                IDiagramElementRevision diagramRevision = null;
                var revision = owner as IDiagramElementRevision;
                if (revision != null)
                {
                    diagramRevision = revision;
                }
                else 
                {
                    diagramRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // A parent whose SubtypeName is the ClassDiagram name makes this property return a
                // wrapper, while ParentBlockDiagram, ParentPackageDiagram and the others return
                // null, because each compares with a different string.
                if (diagramRevision?.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision", diagramRevision);
                }   
                return null;  
            }
        }

        /// <summary>
        /// Gets ParentGoalDiagram property. Type in revision wrapper assembly <c>GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision</c>, type in wrapper assembly <c>GoalComponent.GoalEntityWrapper.GoalDiagram</c>.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
        public virtual IDomainEntityWrapper ParentGoalDiagram
        {
            // Same steps as ParentBlockDiagram, matched against the GoalDiagram type name.
            get
            {
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                IDiagramElementRevision diagramRevision = null;
                var revision = owner as IDiagramElementRevision;
                if (revision != null)
                {
                    diagramRevision = revision;
                }
                else 
                {
                    diagramRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // The expected name uses the GoalEntityWrapper namespace and the wrapper name the
                // GoalEntityWrapperRevisions namespace; both strings must match the registered
                // names exactly.
                if (diagramRevision?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision", diagramRevision);
                }   
                return null;  
            }
        }

        /// <summary>
        /// Gets ParentInternalBlockDiagram property. Type in revision wrapper assembly <c>BlockEntityWrappersRevisions.InternalBlockDiagramRevision</c>, type in wrapper assembly <c>BlockEntityWrappers.InternalBlockDiagram</c>.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
        public virtual IDomainEntityWrapper ParentInternalBlockDiagram
        {
            // Same steps as ParentBlockDiagram, but for internal block diagrams in the same
            // BlockComponent namespace.
            get
            {
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                IDiagramElementRevision diagramRevision = null;
                var revision = owner as IDiagramElementRevision;
                if (revision != null)
                {
                    diagramRevision = revision;
                }
                else 
                {
                    diagramRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // Equality, not a prefix or suffix test, keeps the two block diagram kinds apart:
                // a BlockDiagram subtype name fails this check and an InternalBlockDiagram one
                // fails the check in ParentBlockDiagram.
                if (diagramRevision?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision", diagramRevision);
                }   
                return null;  
            }
        }

        /// <summary>
        /// Gets ParentPackageDiagram property. Type in revision wrapper assembly <c>PackageEntityWrappersRevisions.PackageDiagramRevision</c>, type in wrapper assembly <c>PackageEntityWrappers.PackageDiagram</c>.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
        public virtual IDomainEntityWrapper ParentPackageDiagram
        {
            // Same steps as ParentBlockDiagram, matched against the PackageDiagram type name.
            get
            {
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                IDiagramElementRevision diagramRevision = null;
                var revision = owner as IDiagramElementRevision;
                if (revision != null)
                {
                    diagramRevision = revision;
                }
                else 
                {
                    diagramRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // Returns null when the parent exists but is any other kind of diagram element.
                if (diagramRevision?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision", diagramRevision);
                }   
                return null;  
            }
        }

        /// <summary>
        /// Gets ParentRequirementsDiagram property. Type in revision wrapper assembly <c>RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision</c>, type in wrapper assembly <c>RequirementComponent.RequirementEntityWrappers.RequirementsDiagram</c>.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        public virtual IDomainEntityWrapper ParentRequirementsDiagram
        {
            // Same steps as ParentBlockDiagram, matched against the RequirementsDiagram type name.
            get
            {
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                IDiagramElementRevision diagramRevision = null;
                var revision = owner as IDiagramElementRevision;
                if (revision != null)
                {
                    diagramRevision = revision;
                }
                else 
                {
                    diagramRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // The name is spelled RequirementsDiagram with an "s", and the namespace
                // RequirementEntityWrappers without one; any mismatch in case or spelling makes
                // the property always return null.
                if (diagramRevision?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", diagramRevision);
                }   
                return null;  
            }
        }

        /// <summary>
        /// Gets ParentSystemContextDiagram property. Type in revision wrapper assembly <c>GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision</c>, type in wrapper assembly <c>GoalComponent.GoalEntityWrapper.SystemContextDiagram</c>.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        public virtual IDomainEntityWrapper ParentSystemContextDiagram
        {
            // Same steps as ParentBlockDiagram; the SystemContextDiagram type names live under the
            // GoalComponent namespaces, not a component of their own.
            get
            {
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                IDiagramElementRevision diagramRevision = null;
                var revision = owner as IDiagramElementRevision;
                if (revision != null)
                {
                    diagramRevision = revision;
                }
                else 
                {
                    diagramRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // Only a parent whose SubtypeName equals this full name yields a wrapper;
                // otherwise the property returns null.
                if (diagramRevision?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision", diagramRevision);
                }   
                return null;  
            }
        }

        /// <summary>
        /// Gets ParentUseCaseDiagram property. Type in revision wrapper assembly <c>UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision</c>, type in wrapper assembly <c>UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram</c>.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual IDomainEntityWrapper ParentUseCaseDiagram
        {
            // Same steps as ParentBlockDiagram, matched against the UseCaseDiagram type name.
            get
            {
                IElementRevision owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }
                IDiagramElementRevision diagramRevision = null;
                var revision = owner as IDiagramElementRevision;
                if (revision != null)
                {
                    diagramRevision = revision;
                }
                else 
                {
                    diagramRevision = EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
                }
                // A null parent, a query that finds nothing, or a parent of another diagram kind
                // all end with the null returned below.
                if (diagramRevision?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", diagramRevision);
                }   
                return null;  
            }
        }

    }
}
