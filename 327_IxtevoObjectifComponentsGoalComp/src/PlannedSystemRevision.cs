/*
 * Presents a stored domain element revision as a typed, read-only planned-system record. Scalar
 * values come directly from the wrapped IDomainElementRevision. Description is read from a named
 * domain property. Collection properties filter the instance's diagram elements, clients or
 * dependencies by interface and exact SubtypeName, then wrap each match. Collections are rebuilt
 * as new lists on every read, and an absent instance gives an empty list. The owner properties
 * return the parent directly when it already has the requested type, and otherwise fetch it
 * through EntityService at the parent's revision point.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PlannedSystem))]
    public class PlannedSystemRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }
        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Returns 0 for a null Instance. The constructor rejects null, so the remaining
        /// pass-through properties dereference Instance directly.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id { get { return (Instance != null ? Instance.Id : 0); } }
        [DomainElementInstanceProperty]
        public Int64 Version { get { return (Instance != null ? Instance.Version : 0); } }

        public override object GetInstance() { return Instance; }

        [DomainElementInstanceProperty]
        public System.String Name { get { return Instance.Name; } }

        [Subsets(typeof (IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

        [Subsets(typeof (IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        /// <summary>
        /// Uses the first domain property named exactly "Description" and returns its RTF text. If
        /// the property is missing or its RTF value is null, the result is the empty string, never
        /// null.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public System.String Description { get { string temp = ""; var tempp = Instance.DomainElementProperties.FirstOrDefault(p => (p.PropertyName == "Description")); if (tempp != null && tempp.ValueAsRtf != null) { temp = tempp.ValueAsRtf; } return temp; } }

        /// <summary>
        /// Session and instance are both mandatory and cannot be replaced afterwards.
        /// </summary>
        public PlannedSystemRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            if (instance == null) { throw new ArgumentNullException("instance"); }

            RiaSession = session;
            Instance = instance;
        }
        
        [Subsets(typeof (IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemNodeRevision")]
        public virtual IList<PlannedSystemNodeRevision> PlannedSystemNodes
        {
            get
            {
                IList<PlannedSystemNodeRevision> list = new List<PlannedSystemNodeRevision>();
                if (Instance == null) { return list; }
                    
                // Keeps only node revisions whose SubtypeName is PlannedSystemNode, in the order
                // DiagramElements yields them. Other diagram elements are skipped silently.
                foreach (IAbstractDiagramNodeRevision el in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode"))
                {
                    list.Add(new PlannedSystemNodeRevision(RiaSession, el));
                }
                    
                return list;
             }
        }

        /// <summary>
        /// No subtype check is made here. Any parent that is, or can be queried as, an
        /// IPackageRevision is returned unwrapped.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual IPackageRevision Parent
        {
            get
            {
                IElementRevision tempRevision = Instance?.Parent;
                if (tempRevision == null) { return null; }

                IPackageRevision temp = tempRevision as IPackageRevision;
                // The query uses the parent's own Id and ContextRevisionPointId, so the package is
                // read at the revision point the reference carries.
                return (temp != null ? temp : EntityService.QueryEntity<IPackageRevision>(RiaSession, tempRevision.Id, tempRevision.ContextRevisionPointId));
             }
        }
        
        /// <summary>
        /// ContextRelationships and RuleApplications both filter Clients. They differ only in the
        /// SubtypeName they accept, so one dependency lands in at most one of the two lists.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRelationshipRevision")]
        public virtual IList<ContextElementRelationshipRevision> ContextRelationships
        {
            get
            {
                IList<ContextElementRelationshipRevision> list = new List<ContextElementRelationshipRevision>();
                if (Instance == null) { return list; }
                    
                foreach (IDomainDependencyRevision el in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship"))
                {
                    list.Add(new ContextElementRelationshipRevision(RiaSession, el));
                }
                    
                return list;
             }
        }
        
        [Subsets(typeof (IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextRuleApplicationRevision")]
        public virtual IList<ContextRuleApplicationRevision> RuleApplications
        {
            get
            {
                IList<ContextRuleApplicationRevision> list = new List<ContextRuleApplicationRevision>();
                if (Instance == null) { return list; }
                    
                foreach (IDomainDependencyRevision el in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication"))
                {
                    list.Add(new ContextRuleApplicationRevision(RiaSession, el));
                }
                    
                return list;
             }
        }
        
        /// <summary>
        /// Reads Dependencies, unlike ContextActorRelationships below, which reads Clients with the
        /// same subtype filter. The two lists cover the same relationship kind from opposite
        /// directions.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorRelationshipRevision")]
        public virtual IList<IDomainEntityWrapper> ChildContextActorRelationships
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                    
                // A null Instance, or a null Dependencies collection, both end in an empty list.
                ReadOnlyCollection<IDependsRelationshipRevision> dependencies = Instance?.Dependencies;
                if (dependencies == null) { return list; }
                    
                foreach (IDomainDependencyRevision element in dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship"))
                {
                    // The wrapper is built through EntityService from a type name string rather
                    // than constructed directly, so callers receive it as IDomainEntityWrapper,
                    // not as a typed revision.
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorRelationshipRevision", element));
                }
                    
                return list;
             }
        }
        
        [Subsets(typeof (IElementRevision), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorRelationshipRevision")]
        public virtual IList<IDomainEntityWrapper> ContextActorRelationships
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                    
                // Despite the variable name, this reads the Clients collection of the instance.
                ReadOnlyCollection<IDependsRelationshipRevision> dependencies = Instance?.Clients;
                if (dependencies == null) { return list; }
                    
                foreach (IDomainDependencyRevision element in dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorRelationship"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorRelationshipRevision", element));
                }
                    
                return list;
             }
        }
        
        /// <summary>
        /// Resolves the same Parent reference as the Parent property, but as a PatternRevision. The
        /// direct cast applies only when the parent object is itself a PatternRevision; any other
        /// parent is fetched from EntityService at its revision point.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                IElementRevision tempRevision = Instance?.Parent;
                if (tempRevision == null) { return null; }

                PatternRevision temp = tempRevision as PatternRevision;
                return (temp != null ? temp : EntityService.QueryEntity<PatternRevision>(RiaSession, tempRevision.Id, tempRevision.ContextRevisionPointId));
             }
        }
    }
}
