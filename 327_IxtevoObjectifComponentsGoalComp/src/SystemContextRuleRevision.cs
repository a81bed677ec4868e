/*
 * Presents one stored revision of a system context rule as a read-only typed object, built over a
 * session and an IDomainElementRevision that the constructor requires. Scalar members either read
 * the wrapped revision directly or look up a named entry in its DomainElementProperties, with a
 * default when the entry is absent. Collection members filter the revision's DiagramElements,
 * Dependencies or Servers by an exact SubtypeName string and wrap each match in a new typed
 * revision object that shares the same session. The two parent members reuse the owner when it
 * already has the requested type and otherwise query EntityService with the owner's Id and
 * ContextRevisionPointId.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// The two attributes tie this wrapper to the IDomainElementRevision interface and to the
    /// SystemContextRule entity wrapper whose stored revisions it exposes.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(SystemContextRule))]
    public class SystemContextRuleRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only so it can be handed on to child wrappers and to EntityService queries, which
        /// all run in the session this wrapper was created with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Assigned only in the constructor, so after construction it holds the non-null revision
        /// every member reads from.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Falls back to 0 when no revision is wrapped; Version below does the same.
                return Instance == null ? 0 : Instance.Id;
            }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance == null ? 0 : Instance.Version;
            }
        }

        /// <summary>
        /// Gives callers the wrapped revision itself as an untyped object, not this wrapper.
        /// </summary>
        public override Object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                    // Unlike Id and Version, this reads Instance with no null check and relies on
                    // the constructor's guard; StereoType and AllProperties do the same.
                    return Instance.Name;
            }
        }

        [Subsets(typeof (IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        [Subsets(typeof (IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Both arguments are checked before either is stored, so a failed call leaves no
        /// half-built wrapper.
        /// </summary>
        public SystemContextRuleRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// The revision wrapper property Description mirrours the business entity property
        /// Description, having the same return type and data type.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormatAttribute("RTF")]
        public string Description
        {
            get
            {
                var retVal = "";
                // Takes the first property whose name matches exactly (ordinal, case-sensitive);
                // with duplicate names, later entries are ignored.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // A missing property and a property with a null RTF value both yield an empty
                // string, so callers never receive null.
                if (prop != null && prop.ValueAsRtf != null)
                    retVal = prop.ValueAsRtf;
                return retVal;
            }
            }

        /// <summary>
        /// The revision wrapper property ExternalUri mirrours the business entity property
        /// ExternalUri, having the same return type and data type.
        /// </summary>
        [DomainElementProperty]
        public string ExternalUri
        {
            get
            {
                var retVal = "";
                // Same lookup as Description, but it reads ValueAsString instead of the RTF value;
                // missing or null gives an empty string.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExternalUri");
                if (prop != null && prop.ValueAsString != null)
                    retVal = prop.ValueAsString;
                return retVal;
            }
            }

        /// <summary>
        /// The revision wrapper property IsNotWithinContext mirrours the business entity property
        /// IsNotWithinContext, having the same return type and data type.
        /// </summary>
        [DomainElementProperty]
        public bool IsNotWithinContext
        {
            get
            {
                var retVal = false;
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotWithinContext");
                // ValueAsBool is nullable; a missing property or a null value both give false, so
                // false cannot be told apart from unset.
                if (prop != null)
                    if (prop.ValueAsBool != null)
                        retVal = (bool)prop.ValueAsBool;
                return retVal;
            }
            }

        /// <summary>
        /// The wrapper property SystemContextRuleNodes has been modified manually to pick inner SystemContextRuleNode.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleNodeRevision")]
        public virtual IList<SystemContextRuleNodeRevision> SystemContextRuleNodes
        {
            get
            {
                // A fresh list on every read, so adding to or removing from it does not change the
                // stored revision.
                var retVal = new List<SystemContextRuleNodeRevision>();
                if (Instance == null)
                    return retVal;
                // Only diagram elements that are IAbstractDiagramNodeRevision and whose
                // SubtypeName equals this exact string are kept. Each match gets a new wrapper, so
                // two reads return different wrapper objects for the same node.
                foreach (var node in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode"))
                {
                    retVal.Add(new SystemContextRuleNodeRevision(RiaSession, node));
                }
                return retVal;
            }
            }

        /// <summary>
        /// The wrapper property ChildContextElementRuleApplications has been modified manually to pick inner ContextElementRuleApplication.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRuleApplicationRevision")]
        public virtual IList<ContextElementRuleApplicationRevision> ChildContextElementRuleApplications
        {
            get
            {
                var retVal = new List<ContextElementRuleApplicationRevision>();
                if (Instance == null)
                    return retVal;
                // Draws on the rule's Dependencies, while ContextElementRuleApplications further
                // down reads Servers with the same subtype string.
                foreach (var app in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication"))
                {
                    retVal.Add(new ContextElementRuleApplicationRevision(RiaSession, app));
                }
                return retVal;
            }
            }

        /// <summary>
        /// The wrapper property ChildContextRuleApplications has been modified manually to pick inner ContextRuleApplication.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextRuleApplicationRevision")]
        public virtual IList<ContextRuleApplicationRevision> ChildContextRuleApplications
        {
            get
            {
                var retVal = new List<ContextRuleApplicationRevision>();
                if (Instance == null)
                    return retVal;
                // Same filter as RuleApplications but over Dependencies; RuleApplications below
                // reads Servers, so the two lists can differ for the same rule.
                foreach (var app in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication"))
                {
                    retVal.Add(new ContextRuleApplicationRevision(RiaSession, app));
                }
                return retVal;
            }
            }

        /// <summary>
        /// The wrapper property Parent has been modified manually to pick correct parent
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Parent
        {
            get
            {
                // The null-conditional stops at a missing Instance, and a revision with no owner
                // also returns null here.
                var parent = this.Instance?.Parent;
                if (parent == null)
                    return null;
                // An owner that already implements IPackageRevision is returned as is, with no
                // query.
                var parentProxy = parent as IPackageRevision;
                if (parentProxy != null)
                    return parentProxy;
                // Otherwise the package is loaded by the owner's Id at the owner's
                // ContextRevisionPointId, so the result is the package as of that revision point,
                // not its current state.
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// The wrapper property RuleApplications has been modified manually to pick inner ContextRuleApplication.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextRuleApplicationRevision")]
        public virtual IList<ContextRuleApplicationRevision> RuleApplications
        {
            get
            {
                var retVal = new List<ContextRuleApplicationRevision>();
                if (Instance == null)
                    return retVal;
                // Wraps each ContextRuleApplication found among the rule's Servers, each time into
                // a new list with new wrappers.
                foreach (var app in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication"))
                {
                    retVal.Add(new ContextRuleApplicationRevision(RiaSession, app));
                }
                return retVal;
            }
            }

        /// <summary>
        /// The wrapper property ContextElementRuleApplications has been modified manually to pick inner ContextElementRuleApplication.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRuleApplicationRevision")]
        public virtual IList<ContextElementRuleApplicationRevision> ContextElementRuleApplications
        {
            get
            {
                var retVal = new List<ContextElementRuleApplicationRevision>();
                if (Instance == null)
                    return retVal;
                // Same SubtypeName filter as ChildContextElementRuleApplications, applied to
                // Servers instead of Dependencies.
                foreach (var app in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication"))
                {
                    retVal.Add(new ContextElementRuleApplicationRevision(RiaSession, app));
                }
                return retVal;
            }
            }

        /// <summary>
        /// The wrapper property ParentAsPattern has been modified manually to pick parent as pattern
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                // Resolves the same owner as Parent, typed as PatternRevision.
                var parent = this.Instance?.Parent;
                if (parent == null)
                    return null;
                // If the owner is already a PatternRevision it is returned directly.
                var parentProxy = parent as PatternRevision;
                if (parentProxy != null)
                    return parentProxy;
                // Otherwise it is queried by the owner's Id and ContextRevisionPointId, so the
                // pattern is read at that revision point.
                return EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
    }
}
