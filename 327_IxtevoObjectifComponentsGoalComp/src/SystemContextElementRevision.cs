/*
 * Wraps a single domain element revision, a read-only snapshot, as a system context element with
 * typed properties. Scalar values come straight from the wrapped revision or from its named
 * entries in DomainElementProperties, with a default when an entry is absent. Related revisions
 * are filtered by their SubtypeName string and wrapped in new revision objects that share this
 * object's session. Parents are returned as-is when they already have the requested type,
 * otherwise they are fetched through EntityService using the parent's Id and revision point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(SystemContextElement))]
    public class SystemContextElementRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only so it can be handed to every child wrapper and to the parent queries below.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only in the constructor, which rejects null, so properties that dereference it
        /// directly cannot meet null once construction succeeds.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id => Instance == null ? 0 : Instance.Id;

        [DomainElementInstanceProperty]
        public long Version => Instance == null ? 0 : Instance.Version;

        public override object GetInstance() => this.Instance;

        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Both arguments are required; either one being null throws ArgumentNullException before
        /// any state is assigned.
        /// </summary>
        public SystemContextElementRevision(RiaSession session, IDomainElementRevision instance)
        {
            // verify parameters
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            // initialize class
            RiaSession = session;
            Instance = instance;
        }


        [DomainElementPropertyAttribute, LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                // Starts as an empty string, so callers get "" rather than null when the
                // "Description" entry is missing or has no RTF value.
                string value = "";

                // FirstOrDefault takes the first entry whose PropertyName matches exactly, so if
                // names repeat, later entries are ignored.
                IDomainElementPropertyRevision xDescriptionPropertyElementRevision = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (xDescriptionPropertyElementRevision != null && xDescriptionPropertyElementRevision.ValueAsRtf != null)
                    value = xDescriptionPropertyElementRevision.ValueAsRtf;

                return value;
            }
        }

        [DomainElementProperty]
        public bool IsNotWithinContext
        {
            get
            {
                // Defaults to false both when the entry is missing and when its ValueAsBool is
                // null, so a stored null is indistinguishable from false.
                bool value = false;

                IDomainElementPropertyRevision xIsNotWithinContextPropertyElementRevision = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotWithinContext");
                if (xIsNotWithinContextPropertyElementRevision != null)
                {
                    if (xIsNotWithinContextPropertyElementRevision.ValueAsBool != null)
                        value = xIsNotWithinContextPropertyElementRevision.ValueAsBool.Value;
                }

                return value;
            }
        }
        
        [DomainElementProperty, ByteArrayFormat("Image")]
        public byte[] Photo
        {
            get
            {
                // Unlike Description, the fallback here is null, not an empty array.
                byte[] value = null;

                IDomainElementPropertyRevision xPhotoPropertyElementRevision = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Photo");
                if (xPhotoPropertyElementRevision != null && xPhotoPropertyElementRevision.ValueAsByteArray != null)
                    value = xPhotoPropertyElementRevision.ValueAsByteArray;

                return value;
            }
        }

        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextElementNodeRevision")]
        public virtual IList<SystemContextElementNodeRevision> SystemContextElementNodes
        {
            get
            {
                // A fresh list is built on every get, so each call creates new wrapper objects and
                // changing the returned list does not affect the instance.
                IList<SystemContextElementNodeRevision> allItems = new List<SystemContextElementNodeRevision>();

                if (Instance == null) return allItems;

                // Only diagram elements that are IAbstractDiagramNodeRevision and carry this exact
                // subtype string are kept; any other node kinds are skipped.
                foreach (var item in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode"))
                {
                    allItems.Add(new SystemContextElementNodeRevision(RiaSession, item));
                }

                return allItems;
            }
        }

        [Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRelationshipRevision")]
        public virtual IList<ContextElementRelationshipRevision> ChildContextElementRelationships
        {
            get
            {
                IList<ContextElementRelationshipRevision> allItems = new List<ContextElementRelationshipRevision>();

                if (Instance == null) return allItems;

                // Reads the Dependencies collection. ContextRelationships applies the same subtype
                // filter to Servers instead, so the two lists can differ for the same element.
                foreach (var item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship"))
                {
                    allItems.Add(new ContextElementRelationshipRevision(RiaSession, item));
                }

                return allItems;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Parent
        {
            get
            {
                // The null-conditional makes the result null when the instance is null as well as
                // when it has no parent; both cases return null.
                IElementRevision parent = Instance?.Parent;
                if (parent == null) return null;

                // If the parent revision already implements IPackageRevision, it is returned
                // without a lookup.
                if (parent is IPackageRevision revision) return revision;
                // Otherwise the package revision is looked up by the parent's Id at the parent's
                // ContextRevisionPointId, so the result matches the same revision point rather
                // than the current state.
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRelationshipRevision")]
        public virtual IList<ContextElementRelationshipRevision> ContextRelationships
        {
            get
            {
                IList<ContextElementRelationshipRevision> allItems = new List<ContextElementRelationshipRevision>();

                if (Instance == null) return allItems;

                // Wraps only the Servers entries of the ContextElementRelationship subtype, each
                // with the shared session.
                foreach (var item in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship"))
                {
                    allItems.Add(new ContextElementRelationshipRevision(RiaSession, item));
                }

                return allItems;
            }
        }

        [Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRuleApplicationRevision")]
        public virtual IList<ContextElementRuleApplicationRevision> ContextElementRuleApplications
        {
            get
            {
                IList<ContextElementRuleApplicationRevision> allItems = new List<ContextElementRuleApplicationRevision>();

                if (Instance == null) return allItems;

                // Reads Clients, not Servers, and keeps only ContextElementRuleApplication
                // entries.
                foreach (var item in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication"))
                {
                    allItems.Add(new ContextElementRuleApplicationRevision(RiaSession, item));
                }

                return allItems;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                // Uses the same Owner relation as Parent, but resolves the parent as a
                // PatternRevision instead of a package.
                IElementRevision parent = Instance?.Parent;
                if (parent == null) return null;

                if (parent is PatternRevision revision) return revision;
                // Same lookup by Id and ContextRevisionPointId as in Parent, typed for
                // PatternRevision.
                return EntityService.QueryEntity<PatternRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
    }
}
