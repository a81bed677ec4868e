/*
 * Wraps one diagram edge revision as a context rule application link. It exposes the edge's own
 * scalar fields and resolves the elements the edge touches: its semantic dependency, its owning
 * diagram, and its source and target nodes. Each navigation property takes the referenced element,
 * fetches it through EntityService at the same ContextRevisionPointId when it lacks the needed
 * interface, and wraps it only if its SubtypeName matches exactly. Otherwise it returns null. All
 * wrappers it creates share the RiaSession supplied at construction.
 */
using System;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ContextRuleApplicationLink))]
    public class ContextRuleApplicationLinkRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Assigned only in the constructor, which throws on null, so members can read it once the
        /// object exists.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id
        {
            get {
                    if(Instance != null)
                    {
                        return Instance.Id;
                    }
                    return 0;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get {
                    if(Instance != null)
                    {
                        return Instance.Version;
                    }
                    return 0;
            }
        }

        /// <summary>
        /// Gives the framework the raw edge revision behind this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get{
                    return Instance.Name;
            }
        }

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get {
                    return Instance.StereoType;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get {
                    return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Session and edge are both mandatory, and a null one throws ArgumentNullException with
        /// that parameter's name.
        /// </summary>
        public ContextRuleApplicationLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextRuleApplicationRevision")]
        public virtual ContextRuleApplicationRevision ContextRuleApplication
        {
            get {
                // The edge's semantic element must be a dependency of subtype
                // ContextRuleApplication. When it arrives as a plain element, it is queried as
                // IDomainDependencyRevision by Id and revision point before the subtype check.
                IElementRevision element = Instance?.SemanticElement;
                if (element == null) return null;
                var instance = element as IDomainDependencyRevision;
                if (instance == null) instance = EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                if (instance != null  && instance.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication")
                {
                      return new ContextRuleApplicationRevision(this.RiaSession, instance);
                }
                return null;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        public virtual SystemContextDiagramRevision SystemContextDiagram
        {
            get {
                // Resolves the owning diagram. A parent that is a diagram of a different subtype
                // still yields null.
                IElementRevision element = Instance?.Parent;
                if (element == null) return null;
                var instance = element as IAbstractDiagramRevision;
                if (instance == null) instance = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                if (instance != null  && instance.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")
                {
                      return new SystemContextDiagramRevision(this.RiaSession, instance);
                }
                return null;
            }
        }
        public virtual SystemContextRuleNodeRevision SystemContextRuleNode
        {
            get {
                // Source end of the edge. For example, an edge whose Source is a PlannedSystemNode
                // gives null here, because only SystemContextRuleNode matches.
                IDiagramElementRevision element = Instance?.Source;
                if (element == null) return null;
                var instance = element as IAbstractDiagramNodeRevision;
                if (instance == null) instance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                if (instance != null  && instance.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode")
                {
                      return new SystemContextRuleNodeRevision(this.RiaSession, instance);
                }
                return null;
            }
        }
        public virtual PlannedSystemNodeRevision PlannedSystemNode
        {
            get {
                // Target end of the edge, resolved the same way as the source end. Only a node of
                // subtype PlannedSystemNode is wrapped; any other target gives null.
                IDiagramElementRevision element = Instance?.Target;
                if (element == null) return null;
                var instance = element as IAbstractDiagramNodeRevision;
                if (instance == null) instance = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                if (instance != null  && instance.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode")
                {
                      return new PlannedSystemNodeRevision(this.RiaSession, instance);
                }
                return null;
            }
        }}
}
