/*
 * Wraps one dependency revision so that it can be read as a context element rule application at a
 * fixed revision point. Scalar members such as Id, Version, Name and Description read straight
 * from the wrapped dependency. The navigation properties follow one of its references (diagram
 * elements, parent, client or server end) and return a new wrapper only when the referenced
 * element has the expected SubtypeName. Wrapper and lookup both need the RiaSession given to the
 * constructor, so every wrapper this class creates shares that session.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Read-only wrapper: no member writes back to Instance or caches a result, so each property
    /// read looks at the current state of the wrapped revision.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ContextElementRuleApplication))]
    public class ContextElementRuleApplicationRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed on to every wrapper this class creates and to EntityService lookups, so related
        /// elements are resolved in the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only by the constructor, which rejects null, so after construction Instance is never
        /// null.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
        /// <summary>
        /// Id and Version fall back to 0 when Instance is null, which the constructor never allows.
        /// </summary>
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

        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Name, StereoType and AllProperties read Instance directly, with no null fallback.
        /// </summary>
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
        /// Both arguments are required, and each null one throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public ContextElementRuleApplicationRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRuleApplicationLinkRevision")]
        public virtual IList<ContextElementRuleApplicationLinkRevision> ContextElementRuleApplicationLinks
        {
            // Builds a new list on each read, so changes to the returned list do not reach the
            // model, and it is empty when no edge matches.
            get { var result = new List<ContextElementRuleApplicationLinkRevision>();
                    if(this.Instance == null) return result;
                    // Only diagram edges whose SubtypeName equals the link subtype string exactly
                    // are wrapped; other diagram elements and other edge subtypes are skipped.
                    foreach(IAbstractDiagramEdgeRevision item in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink"))
                         { result.Add(new ContextElementRuleApplicationLinkRevision(this.RiaSession, item));}
                    return result;}
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleRevision")]
        public virtual SystemContextRuleRevision ParentSystemContextRule
        {
            get {
                // If Parent is a plain IElementRevision, it is fetched again as
                // IDomainElementRevision by Id at its own ContextRevisionPointId, so the result
                // stays at the same revision point. A parent of any other subtype, or a failed
                // lookup, gives null instead of a wrapper.
                IElementRevision instance = Instance?.Parent;
                if (instance == null) return null;
                var element = instance as IDomainElementRevision;
                if (element == null) element = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, instance.Id, instance.ContextRevisionPointId);
                if (element != null  && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")
                {
                      return new SystemContextRuleRevision(this.RiaSession, element);
                }
                return null;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleRevision")]
        public virtual SystemContextRuleRevision AppliedSystemContextRule
        {
            get {
                // Same resolve-then-check path as ParentSystemContextRule, but it starts from the
                // client end of the dependency.
                IElementRevision instance = Instance?.ClientElement;
                if (instance == null) return null;
                var element = instance as IDomainElementRevision;
                if (element == null) element = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, instance.Id, instance.ContextRevisionPointId);
                if (element != null  && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")
                {
                      return new SystemContextRuleRevision(this.RiaSession, element);
                }
                return null;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextElementRevision")]
        public virtual SystemContextElementRevision ApplyingContextElement
        {
            get {
                // The server end must be a SystemContextElement rather than a rule. For example, a
                // server element of subtype SystemContextRule yields null here.
                IElementRevision instance = Instance?.ServerElement;
                if (instance == null) return null;
                var element = instance as IDomainElementRevision;
                if (element == null) element = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, instance.Id, instance.ContextRevisionPointId);
                if (element != null  && element.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")
                {
                      return new SystemContextElementRevision(this.RiaSession, element);
                }
                return null;
            }
        }
        [DomainElementProperty]
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("RTF")]
        public string Description
        {
            get {
              string result = "";
              // Uses only the first property named Description. If there is none, or its RTF value
              // is null, the result is an empty string, never null.
              var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
              if (prop != null && prop.ValueAsRtf != null) { result = prop.ValueAsRtf; }
              return result;
            }
        }  }
}
