/*
 * Gives typed, read-only views over revision entities for the goal component. Extension methods on
 * PatternRevision pick out elements by their SubtypeName string and wrap each match, together with
 * the caller's RiaSession, in a matching revision wrapper. StakeholderCorrelationRshipRevision
 * wraps one IDomainDependencyRevision. It exposes the dependency's identity fields and turns its
 * end points into StakeholderRevision wrappers, querying EntityService when an end point is not
 * already a domain element. It also reads named RTF properties. The session passed in at
 * construction is handed on to every wrapper built during navigation, so the whole graph is read
 * through one session.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Registered as an extension of PatternRevision. Each method follows the same pattern: filter
    /// one collection of the pattern by an exact subtype name, then wrap each hit with the given
    /// session.
    /// </summary>
    [EntityWrapperExtension(typeof(PatternRevision))]
    public static class GoalEntityWrapperRevisionsPatternExt
	{
        /// <summary>
        /// Builds a new list on every call, so callers may change it without touching the pattern.
        /// The list is empty when nothing matches, and its order follows DomainElements. A null
        /// patternRevision fails with NullReferenceException as soon as DomainElements is read.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(GoalRevision)), Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<GoalRevision> GetPatternGoals(this PatternRevision patternRevision, RiaSession session)
        {
            IList<GoalRevision> res = new List<GoalRevision>();
            // The string comparison is ordinal and case-sensitive against the full type name. An
            // element whose SubtypeName is null or uses another casing is skipped silently.
            foreach (IDomainElementRevision item in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal"))
            {
                // Each element is wrapped again on every call, so two calls return distinct
                // wrapper objects over the same revisions.
                res.Add(new GoalRevision(session, item));
            }
            return res;
        }
        
        
        /// <summary>
        /// Same filter-and-wrap as GetPatternGoals, but for the Stakeholder subtype in
        /// DomainElements.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(StakeholderRevision)), Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<StakeholderRevision> GetPatternStakeholders(this PatternRevision patternRevision, RiaSession session)
        {
            IList<StakeholderRevision> res = new List<StakeholderRevision>();
            foreach (IDomainElementRevision item in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder"))
            {
                res.Add(new StakeholderRevision(session, item));
            }
            return res;
        }
        
        
        /// <summary>
        /// Reads ChildDiagramElements instead of DomainElements, because diagrams live there.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(GoalDiagramRevision)), Subsets(typeof(IElementRevision), "ChildDiagramElements")]
        public static IList<GoalDiagramRevision> GetPatternGoalDiagrams(this PatternRevision patternRevision, RiaSession session)
        {
            IList<GoalDiagramRevision> res = new List<GoalDiagramRevision>();
            // OfType drops child elements that are not IAbstractDiagramRevision, and any nulls,
            // before SubtypeName is read. Only diagrams whose subtype is exactly GoalDiagram are
            // kept.
            foreach (IAbstractDiagramRevision item in patternRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
            {
                res.Add(new GoalDiagramRevision(session, item));
            }
            return res;
        }
        
        
        /// <summary>
        /// Filters DomainElements for the SystemContextElement subtype, with the same empty-list
        /// and ordering behaviour as the other methods.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(SystemContextElementRevision)), Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<SystemContextElementRevision> GetPatternSystemContextElements(this PatternRevision patternRevision, RiaSession session)
        {
            IList<SystemContextElementRevision> res = new List<SystemContextElementRevision>();
            foreach (IDomainElementRevision item in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement"))
            {
                res.Add(new SystemContextElementRevision(session, item));
            }
            return res;
        }
        
        
        /// <summary>
        /// Diagram variant for the SystemContextDiagram subtype. Non-diagram children are excluded
        /// by OfType first.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(SystemContextDiagramRevision)), Subsets(typeof(IElementRevision), "ChildDiagramElements")]
        public static IList<SystemContextDiagramRevision> GetPatternSystemContextDiagrams(this PatternRevision patternRevision, RiaSession session)
        {
            IList<SystemContextDiagramRevision> res = new List<SystemContextDiagramRevision>();
            foreach (IAbstractDiagramRevision item in patternRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
            {
                res.Add(new SystemContextDiagramRevision(session, item));
            }
            return res;
        }
        
        
        /// <summary>
        /// Filters DomainElements for the PlannedSystem subtype.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(PlannedSystemRevision)), Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<PlannedSystemRevision> GetPatternPlannedSystems(this PatternRevision patternRevision, RiaSession session)
        {
            IList<PlannedSystemRevision> res = new List<PlannedSystemRevision>();
            foreach (IDomainElementRevision item in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem"))
            {
                res.Add(new PlannedSystemRevision(session, item));
            }
            return res;
        }
        
        
        /// <summary>
        /// Filters DomainElements for the SystemContextRule subtype.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(SystemContextRuleRevision)), Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<SystemContextRuleRevision> GetPatternSystemContextRules(this PatternRevision patternRevision, RiaSession session)
        {
            IList<SystemContextRuleRevision> res = new List<SystemContextRuleRevision>();
            foreach (IDomainElementRevision item in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"))
            {
                res.Add(new SystemContextRuleRevision(session, item));
            }
            return res;
        }
    }
    
    
    /// <summary>
    /// Read-only wrapper over a dependency revision of the StakeholderCorrelationRship kind.
    /// Navigation properties return further wrappers bound to the same session.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision)), RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationRship))]
    public class StakeholderCorrelationRshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so that every wrapper and EntityService query produced from this object uses the
        /// session it was built with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only by the constructor, which rejects null.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        /// <summary>
        /// Falls back to 0 when no instance is present instead of throwing.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0L;
            }
        }
        
        /// <summary>
        /// Same fallback as Id: 0 when there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Version;
                }
                return 0L;
            }
        }

        /// <summary>
        /// Returns the wrapped dependency revision itself, typed as object for the base class
        /// contract.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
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

        /// <summary>
        /// Both arguments are required. A null argument throws ArgumentNullException carrying the
        /// parameter name, before any state is assigned.
        /// </summary>
        public StakeholderCorrelationRshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Exposes the diagram edges that show this relationship.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationLinkRevision")]
        public virtual IList<global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationLinkRevision> StakeholderCorrelationLinks
        {
            get
            {
                // A new list is built on each read, so the result is a snapshot and changing it
                // does not affect the instance.
                IList<global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationLinkRevision> items = new List<global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationLinkRevision>();
                if (Instance == null)
                {
                    return items;
                }
                // OfType keeps only diagram edges, then the exact subtype match keeps only
                // StakeholderCorrelationLink edges. Other edge kinds on the same relationship are
                // left out.
                foreach (IAbstractDiagramEdgeRevision item in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.StakeholderCorrelationLink"))
                {
                    items.Add(new global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderCorrelationLinkRevision(RiaSession, item));
                }
                return items;
            }
        }

        /// <summary>
        /// Resolves the relationship's Parent end point. This returns null when the instance is not
        /// an IDependsRelationshipRevision or has no Parent.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
        public virtual global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision ParentCorrelationFromStakeholder
        {
            get
            {
                var endPoint = (Instance as IDependsRelationshipRevision)?.Parent;
                if (endPoint == null)
                {
                    return null;
                }
                
                // When the end point already is a domain element revision it is used as is, and no
                // query is made.
                var domainElement = endPoint as IDomainElementRevision;
                if (domainElement == null)
                {
                    // Otherwise the element is loaded by its Id within the end point's
                    // ContextRevisionPointId, so the result comes from the same revision context
                    // rather than the latest state.
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, endPoint.Id, endPoint.ContextRevisionPointId);
                }

                // Returns a wrapper only for a Stakeholder. For example, a Parent whose
                // SubtypeName is the Goal type name fails the check and yields null, not an
                // exception.
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
                {
                    return new global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision(RiaSession, domainElement);
                }
                
                return null;
            }
        }

        /// <summary>
        /// Same resolution as ParentCorrelationFromStakeholder, applied to the ClientElement end
        /// point, the source side of the correlation.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
        public virtual global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision CorrelationFromStakeholder
        {
            get
            {
                var endPoint = (Instance as IDependsRelationshipRevision)?.ClientElement;
                if (endPoint == null)
                {
                    return null;
                }
                
                var domainElement = endPoint as IDomainElementRevision;
                if (domainElement == null)
                {
                    // The fallback query uses the end point's own revision point, so the client is
                    // read at the same revision as this relationship.
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, endPoint.Id, endPoint.ContextRevisionPointId);
                }

                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
                {
                    return new global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision(RiaSession, domainElement);
                }
                
                return null;
            }
        }

        /// <summary>
        /// Same resolution, applied to the ServerElement end point, the target side of the
        /// correlation.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
        public virtual global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision CorrelationToStakeholder
        {
            get
            {
                var endPoint = (Instance as IDependsRelationshipRevision)?.ServerElement;
                if (endPoint == null)
                {
                    return null;
                }
                
                var domainElement = endPoint as IDomainElementRevision;
                if (domainElement == null)
                {
                    // Falls back to a lookup by Id and ContextRevisionPointId when the end point
                    // is not itself a domain element.
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, endPoint.Id, endPoint.ContextRevisionPointId);
                }

                // Any non-Stakeholder target, or a failed lookup that returns null, gives null.
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
                {
                    return new global::Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision(RiaSession, domainElement);
                }
                
                return null;
            }
        }

        /// <summary>
        /// RTF text taken from the dependency's property named "Content". The
        /// LargeTextFormat("RTF") marker agrees with reading ValueAsRtf.
        /// </summary>
        [DomainElementProperty, LargeTextFormat("RTF")]
        public string Content
        {
            get
            {
                string value = "";
                // If several properties share the name "Content", the first in
                // DomainDependencyProperties order wins.
                IDomainDependencyPropertyRevision domainPropertyDomainDependencyPropertyRevision = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Content");
                if (domainPropertyDomainDependencyPropertyRevision != null)
                {
                    if (domainPropertyDomainDependencyPropertyRevision.ValueAsRtf != null)
                    {
                        value = domainPropertyDomainDependencyPropertyRevision.ValueAsRtf;
                    }
                }
                // Returns an empty string, never null, when the property is missing or its RTF
                // value is null.
                return value;
            }
        }

        /// <summary>
        /// Same lookup as Content, for the property named "Effect".
        /// </summary>
        [DomainElementProperty, LargeTextFormat("RTF")]
        public string Effect
        {
            get
            {
                string value = "";
                IDomainDependencyPropertyRevision domainPropertyDomainDependencyPropertyRevision = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Effect");
                if (domainPropertyDomainDependencyPropertyRevision != null)
                {
                    if (domainPropertyDomainDependencyPropertyRevision.ValueAsRtf != null)
                    {
                        value = domainPropertyDomainDependencyPropertyRevision.ValueAsRtf;
                    }
                }
                // An empty string stands for both "no Effect property" and "Effect with null RTF".
                // Callers cannot tell the two cases apart.
                return value;
            }
        }
    }
}
