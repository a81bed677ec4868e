/*
 * Wraps one revision of a dependency element as a read-only view, and each member reads its value
 * from the wrapped revision on every access. The constructor stores a session and a non-null
 * revision. Scalar members look up named entries in the revision's dependency property list.
 * Navigation members follow the revision's parent, client and server links, resolve each one to a
 * domain element revision, through the session if needed, and wrap it only when its subtype name
 * matches. Nothing is cached, so each getter recomputes its result and builds new wrapper objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship))]
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    public class OwnsRelationshipRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// This session is handed to every wrapper this class creates and to each EntityService
        /// lookup, so related revisions are resolved in the same session as this one.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set once by the constructor, which rejects null, so members below that dereference it
        /// without a check rely on that guarantee.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
        /// <summary>
        /// Reports 0 instead of throwing when no instance is held.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance == null ? 0 : Instance.Id;

        [DomainElementInstanceProperty]
        public long Version => Instance == null ? 0 : Instance.Version;

        /// <summary>
        /// Returns the raw revision rather than this wrapper, so framework code can reach the
        /// underlying object.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType => Instance.StereoType;
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties => Instance.AllProperties;
        /// <summary>
        /// Both arguments are required, and a null in either one throws ArgumentNullException
        /// before any property is assigned.
        /// </summary>
        public OwnsRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            RiaSession = session;
            Instance = instance;
        }
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Content
        {
            get {
                string result = "";
                // Only the first entry named Content is used if there are several. A missing entry
                // or a null RTF value gives an empty string rather than null.
                var prop = Instance.DomainDependencyProperties.FirstOrDefault((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyPropertyRevision p) => p.PropertyName == "Content");
                if (prop != null && prop.ValueAsRtf != null)
                {
                    result = prop.ValueAsRtf;
                }
                return result;
            }
        }

        [DomainElementProperty]
        public long Weight
        {
            get {
                // Starts at 0 and stays 0 when no Weight entry exists or its long value is unset,
                // so an absent weight and a stored 0 look the same. For example, ValueAsLong 5
                // gives 5, and ValueAsLong null gives 0.
                long result = 0L;
                var prop = Instance.DomainDependencyProperties.FirstOrDefault((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyPropertyRevision p) => p.PropertyName == "Weight");
                if (prop != null)
                {
                    if (prop.ValueAsLong.HasValue)
                    {
                        result = prop.ValueAsLong.Value;
                    }
                }
                return result;
            }
        }

        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string EffectOnStakeholders
        {
            get {
                string result = "";
                // Follows the same rule as Content: the first entry with this name wins, and a
                // missing entry or null RTF yields an empty string.
                var prop = Instance.DomainDependencyProperties.FirstOrDefault((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyPropertyRevision p) => p.PropertyName == "EffectOnStakeholders");
                if (prop != null && prop.ValueAsRtf != null)
                {
                    result = prop.ValueAsRtf;
                }
                return result;
            }
        }

        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalOwnsLinkRevision")]
        public virtual IList<GoalOwnsLinkRevision> GoalOwnsLinks
        {
            get {
                // A new list is built on every read, so adding to or removing from it does not
                // change the model. A null instance gives an empty list.
                IList<GoalOwnsLinkRevision> result = new List<GoalOwnsLinkRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // Keeps only diagram elements that are edges and whose SubtypeName exactly equals
                // the GoalOwnsLink wrapper name. Each match gets a new GoalOwnsLinkRevision in the
                // same session.
                foreach (IAbstractDiagramEdgeRevision element in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where((IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOwnsLink"))
                {
                    result.Add(new GoalOwnsLinkRevision(RiaSession, element));
                }
                return result;
            }
        }

        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
        public virtual StakeholderRevision Stakeholder
        {
            get {
                // If the instance is not a depends-relationship revision, the as-cast yields null
                // and the property returns null, the same result as a missing parent.
                var node = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)?.Parent;
                if (node == null)
                {
                    return null;
                }
                // Uses the node directly when it is already a domain element revision. Otherwise
                // it fetches one by the node's Id and ContextRevisionPointId, so the result comes
                // from the same revision point.
                var entity = node as IDomainElementRevision;
                if (entity == null)
                {
                    entity = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                // A failed lookup, or an element of any subtype other than Stakeholder, returns
                // null instead of a wrapper of the wrong type.
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
                {
                    return new StakeholderRevision(RiaSession, entity);
                }
                return null;
            }
        }

        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
        public virtual StakeholderRevision SourceStakeholder
        {
            get {
                // Resolves like Stakeholder but starts from the client end of the relationship,
                // and it also returns null when that end is missing or is not a Stakeholder.
                var node = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)?.ClientElement;
                if (node == null)
                {
                    return null;
                }
                var entity = node as IDomainElementRevision;
                if (entity == null)
                {
                    entity = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")
                {
                    return new StakeholderRevision(RiaSession, entity);
                }
                return null;
            }
        }

        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual GoalRevision TargetGoal
        {
            get {
                // The server end must resolve to an element whose subtype is the Goal wrapper
                // name. Otherwise the result is null.
                var node = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision)?.ServerElement;
                if (node == null)
                {
                    return null;
                }
                var entity = node as IDomainElementRevision;
                if (entity == null)
                {
                    entity = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                {
                    return new GoalRevision(RiaSession, entity);
                }
                return null;
            }
        }

    }
}
