/*
 * Wraps a diagram edge revision as a read-only view of an extends link drawn on a class diagram,
 * taking identity, name, stereotype and properties straight from the wrapped edge. Navigation
 * getters follow the edge's semantic element, parent, source and target. Each uses the element
 * directly when it already has the needed type, and otherwise queries the stored session by the
 * element's Id and ContextRevisionPointId. Parent, source and target are also filtered by
 * SubtypeName and wrapped in new wrappers that share this session, and nothing is cached, so each
 * read repeats the lookup.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{

    /// <summary>
    /// Generated Entity Wrapper.
    ///
    /// DON'T MODIFY!
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(ClassExtendsRelationshipLink))]
    [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Generated entity wrapper.")]
    public class ClassExtendsRelationshipLinkRevision : AbstractDomainEntityWrapperRevision
    {

        /// <summary>
        /// Session kept from construction and passed to every fallback query and every child
        /// wrapper.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// The wrapped edge. The constructor rejects null and the setter is private, so it is never
        /// null after construction.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance
        {
            get;
            private set;
        }

        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            // Returns the edge's Id; the zero branch is unreachable once construction has
            // succeeded.
            get { return Instance != null ? Instance.Id : 0; }
        }

        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            // No null guard is needed here because the constructor already rejects a null
            // instance.
            get { return Instance.Name; }
        }

        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        public ClassExtendsRelationshipLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Session is checked first, so a call with both arguments null reports session.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = instance;
        }

        [SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual ClassExtendsRelationshipRevision ClassExtendsRelationship
        {
            get
            {
                // Unlike the getter in the dependency link, the semantic element is cast to a
                // concrete ClassExtendsRelationshipRevision type rather than an interface. It is
                // still not passed through a SubtypeName check.
                IElementRevision nativeThis = Instance?.SemanticElement;
                if (nativeThis == null)
                {
                    return null;
                }

                var result = nativeThis as ClassExtendsRelationshipRevision;
                if (result != null)
                {
                    return result;
                }
                // When the cast fails, the same revision point is requested from the session as
                // ClassExtendsRelationshipRevision, and the query's result, null included, is
                // returned as is.
                return RiaFramework.RiaServices.EntityService.QueryEntity<ClassExtendsRelationshipRevision>(RiaSession, nativeThis.Id, nativeThis.ContextRevisionPointId);
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
        public virtual ClassDiagramRevision ClassDiagram
        {
            get
            {
                IElementRevision nativeThis = Instance?.Parent;
                if (nativeThis == null)
                {
                    return null;
                }

                var result = nativeThis as IAbstractDiagramRevision;

                if (result == null)
                {
                    result = RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, nativeThis.Id, nativeThis.ContextRevisionPointId);
                }
                // Wraps only when SubtypeName exactly equals the class diagram type name. For
                // example, a parent that is another diagram subtype yields null.
                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    // Builds a new wrapper on every read, so repeated reads give distinct objects.
                    return new ClassDiagramRevision(RiaSession, result);
                }
                return null;
            }
        }

        public virtual ClassNodeRevision SourceNode
        {
            get
            {
                // Source is typed as a diagram element, so it is narrowed to
                // IAbstractDiagramNodeRevision by cast or by query.
                IDiagramElementRevision nativeThis = Instance?.Source;
                if (nativeThis == null)
                {
                    return null;
                }

                var result = nativeThis as IAbstractDiagramNodeRevision;

                if (result == null)
                {
                    result = RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, nativeThis.Id, nativeThis.ContextRevisionPointId);
                }
                // Nodes of any subtype other than class node yield null.
                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                {
                    return new ClassNodeRevision(RiaSession, result);
                }
                return null;
            }

        }

        public virtual ClassNodeRevision TargetNode
        {
            get
            {
                // Identical to SourceNode except that it follows the edge's Target.
                IDiagramElementRevision nativeThis = Instance?.Target;
                if (nativeThis == null)
                {
                    return null;
                }

                var result = nativeThis as IAbstractDiagramNodeRevision;

                if (result == null)
                {
                    result = RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, nativeThis.Id, nativeThis.ContextRevisionPointId);
                }
                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                {
                    return new ClassNodeRevision(RiaSession, result);
                }
                return null;
            }

        }
    }
}
