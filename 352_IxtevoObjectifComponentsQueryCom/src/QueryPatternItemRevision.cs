/*
 * Read-only revision view of a QueryPatternItem, plus extension methods that build such views from
 * a live QueryPatternItem. The view wraps an IDomainDependencyRevision together with the
 * RiaSession used to resolve related elements. Plain members pass straight through to the
 * instance. Each navigation property reads one link of the instance (ReferencedElement, Parent,
 * ClientElement or ServerElement) and returns it as is when it already has the target revision
 * type; otherwise it loads that type from the session by the link's Id and ContextRevisionPointId.
 * The extension class follows the QueryCommandItem one but matches the QueryPatternItem subtype
 * name.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(QueryPatternItem))]
    public class QueryPatternItemRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Read only by the navigation properties, which use it to load linked revisions that are
        /// not already of the requested type.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IDomainDependencyRevision Instance { get; private set; }
                   [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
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
        /// Returns the same object as Instance, typed as object for callers that work through
        /// AbstractDomainEntityWrapperRevision.
        /// </summary>
        public override object GetInstance() { return this.Instance; }
                                                                                                                                                                                                           [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Reads the instance directly with no null guard; the constructor ensures an
                // instance is always present.
                return Instance.Name;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

                   [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        public QueryPatternItemRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Both arguments are required and a null throws ArgumentNullException, so every
            // wrapper has the session and instance that its properties depend on.
            RiaSession = session ?? throw new System.ArgumentNullException(nameof(session));

            Instance = instance ?? throw new System.ArgumentNullException(nameof(instance));

        }

                          // AbstractProp: ReferencedPattern
               // ReferenceType: NavigationToTargetProperty
            // referenceToTarget=PatternRevision

        // Infos for sub-type generation: referenceToTarget=PatternRevision base_type=PatternRevision
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.ReferencedElement))]
        public virtual PatternRevision ReferencedPattern
        {
            get
            {
                // When the reference is not already a PatternRevision, it is reloaded at its own
                // revision point: a reference with Id 42 at ContextRevisionPointId 7 loads
                // PatternRevision 42 at point 7.
                var referencedElement = Instance?.ReferencedElement;
                if (referencedElement == null)
                {
                    return null;
                }

                var navigationToTarget = referencedElement as PatternRevision;
                if (navigationToTarget != null)
                {
                    return navigationToTarget;
                }

                return RiaSession.QueryEntity<PatternRevision>(referencedElement.Id, referencedElement.ContextRevisionPointId);
            }
        }
                          // AbstractProp: ParentQueryInstance
               // ReferenceType: NavigationToTargetProperty
            // _navigationProp=Parent
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.Owner))]
        public virtual QueryInstanceRevision ParentQueryInstance
        {
            get
            {
                // ParentQueryInstance and ParentHierarchicalQuery both read Parent. Each returns
                // the owner directly when the cast succeeds and otherwise asks the session for
                // that Id as its own type.
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                var navigationToTarget = owner as QueryInstanceRevision;
                if (navigationToTarget != null)
                {
                    return navigationToTarget;
                }

                return RiaSession.QueryEntity<QueryInstanceRevision>(owner.Id, owner.ContextRevisionPointId);
            }
        }
                          // AbstractProp: QueryInstance
               // ReferenceType: NavigationToTargetProperty
            // _navigationProp=ClientElement
        [SubsetsAttribute(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ClientElement))]
        public virtual QueryInstanceRevision QueryInstance
        {
            get
            {
                // ClientElement is shared with HierarchicalQuery in the same way that Parent is
                // shared between the two parent properties.
                var clientElement = Instance?.ClientElement;
                if (clientElement == null)
                {
                    return null;
                }

                var navigationToTarget = clientElement as QueryInstanceRevision;
                if (navigationToTarget != null)
                {
                    return navigationToTarget;
                }

                return RiaSession.QueryEntity<QueryInstanceRevision>(clientElement.Id, clientElement.ContextRevisionPointId);
            }
        }
                          // AbstractProp: PatternContextElement
               // ReferenceType: NavigationToTargetProperty
                        // _navigationProp=ServerElement
        [SubsetsAttribute(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement))]
        public virtual IElementRevision PatternContextElement
        {
            get
            {
                // The target type is the broad IElementRevision, so the session lookup runs only
                // when the server element does not implement it.
                var referencedElement = Instance?.ServerElement;
                if (referencedElement == null)
                {
                    return null;
                }

                var navigationToTarget = referencedElement as IElementRevision;
                if (navigationToTarget != null)
                {
                    return navigationToTarget;
                }

                return RiaSession.QueryEntity<IElementRevision>(referencedElement.Id, referencedElement.ContextRevisionPointId);
            }
        }
                          // AbstractProp: ParentHierarchicalQuery
               // ReferenceType: NavigationToTargetProperty
            // _navigationProp=Parent
        [SubsetsAttribute(typeof(IElementRevision), nameof(IElementRevision.Owner))]
        public virtual HierarchicalQueryRevision ParentHierarchicalQuery
        {
            get
            {
                // Same owner as ParentQueryInstance, resolved as a HierarchicalQueryRevision.
                var owner = Instance?.Parent;
                if (owner == null)
                {
                    return null;
                }

                var navigationToTarget = owner as HierarchicalQueryRevision;
                if (navigationToTarget != null)
                {
                    return navigationToTarget;
                }

                return RiaSession.QueryEntity<HierarchicalQueryRevision>(owner.Id, owner.ContextRevisionPointId);
            }
        }
                          // AbstractProp: HierarchicalQuery
               // ReferenceType: NavigationToTargetProperty
            // _navigationProp=ClientElement
        [SubsetsAttribute(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ClientElement))]
        public virtual HierarchicalQueryRevision HierarchicalQuery
        {
            get
            {
                // Same client element as QueryInstance, resolved as a HierarchicalQueryRevision.
                var clientElement = Instance?.ClientElement;
                if (clientElement == null)
                {
                    return null;
                }

                var navigationToTarget = clientElement as HierarchicalQueryRevision;
                if (navigationToTarget != null)
                {
                    return navigationToTarget;
                }

                return RiaSession.QueryEntity<HierarchicalQueryRevision>(clientElement.Id, clientElement.ContextRevisionPointId);
            }
        }

    }
    /// <summary>
    /// Same argument checks and subtype filtering as QueryCommandItemRevisionExtension, but it
    /// keeps only records whose subtype is QueryPatternItem.
    /// </summary>
    public static class QueryPatternItemRevisionExtension
    {
        public static QueryPatternItemRevision GetRevisionByRevisionPointId(
            this QueryPatternItem wrapper,
            RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Only zero counts as "not set"; negative ids pass.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var instance =
                wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A record of another subtype gives null instead of a wrapper.
            if (instance != null
                && instance.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem")
            {
                return new QueryPatternItemRevision(session, instance);
            }

            return null;
        }

        public static IList<QueryPatternItemRevision> GetRevisionsByRevisionTime(this QueryPatternItem wrapper,
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // A window whose start equals its end is accepted.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }
            IList<QueryPatternItemRevision> wrappers = new List<QueryPatternItemRevision>();
            // A wrapper with no instance gives an empty list instead of throwing.
            if (wrapper.Instance == null)
            {
                return wrappers;
            }

            // The filter is lazy and runs once, while the loop below enumerates it.
            var instances =
                wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
                    .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem");
            foreach (var instance in instances)
            {
                wrappers.Add(new QueryPatternItemRevision(session, instance));
            }

            return wrappers;
        }
    }


}
