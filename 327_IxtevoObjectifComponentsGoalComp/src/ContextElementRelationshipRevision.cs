/*
 * Presents one revision of a domain dependency as a context-element relationship: a read-only view
 * over an IDomainDependencyRevision, held together with the session used to build related
 * wrappers. Scalar getters read named entries from the dependency's property list and fall back to
 * defaults. Navigation getters resolve the dependency's parent, client and server elements and
 * wrap each one only when its subtype name matches the expected type. Nothing is cached, so every
 * getter recomputes from the instance on each read.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision)), RevisionOfDomainEntityWrapper(typeof(ContextElementRelationship))]
    public class ContextElementRelationshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed on to every wrapper and entity lookup that the getters below create.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only by the constructor, which rejects null, so Name, StereoType and AllProperties
        /// can dereference it without a check.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public Int64 Id { get{ return (Instance != null ? Instance.Id : 0); } }

        [DomainElementInstanceProperty]
        public Int64 Version { get{ return (Instance != null ? Instance.Version : 0); } }

        /// <summary>
        /// Returns the wrapped dependency itself, the same object all the getters read from.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public String Name { get{ return Instance.Name; } }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get{ return Instance.StereoType; } }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get{ return Instance.AllProperties; } }

        /// <summary>
        /// Both arguments are required: a null for either throws ArgumentNullException naming that
        /// parameter before any state is set.
        /// </summary>
        public ContextElementRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if( session == null )
                throw new ArgumentNullException("session");

            if( instance == null )
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty, LargeTextFormat("RTF")]
        public String Description
        {
            get
            {
                // Stays the default when the dependency has no "Description" entry or that entry
                // has no RTF value, so callers get an empty string rather than null.
                var description = "";

                // Entries are matched by exact, case-sensitive name, and if several share the name
                // only the first in the list is used.
                var entity = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if( entity != null && entity.ValueAsRtf != null )
                    description = entity.ValueAsRtf;

                return description;
            }
        }

        [DomainElementProperty]
        public Boolean Input
        {
            get
            {
                // A missing "Input" entry and an entry whose ValueAsBool is null both yield false,
                // so false cannot tell an unset flag from one set to false.
                var input = false;

                var entity = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Input");
                if (entity != null)
                {
                    if (entity.ValueAsBool != null)
                        input = (Boolean)entity.ValueAsBool;
                }

                return input;
            }
        }

        [DomainElementProperty]
        public Boolean Output
        {
            get
            {
                var output = false;

                // Same lookup as Input, keyed on "Output": an entry with ValueAsBool true gives
                // true, and no entry gives false.
                var entity = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Output");
                if (entity != null)
                {
                    if (entity.ValueAsBool != null)
                        output = (Boolean)entity.ValueAsBool;
                }

                return output;
            }
        }

        [DomainElementProperty]
        public String Caption
        {
            get
            {
                // Reads the plain-string value, unlike Description, which reads the RTF value; an
                // absent entry or a null value gives "".
                var caption = "";

                var entity = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Caption");
                if( entity != null && entity.ValueAsString != null )
                    caption = entity.ValueAsString;

                return caption;
            }
        }

        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementLinkRevision")]
        public virtual System.Collections.Generic.IList<ContextElementLinkRevision> ContextElementLinks
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it does not
                // change the underlying diagram elements.
                var diagram_elements = new System.Collections.Generic.List<ContextElementLinkRevision>();

                if( this.Instance == null )
                    return diagram_elements;

                // Keeps only diagram elements that are edges and whose subtype name is the
                // context-element-link type. Other edges and all non-edge elements are skipped,
                // and an instance with no matching edges yields an empty list.
                var diagram_edges = from edge in this.Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>() where ( edge.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink" ) select edge;

                foreach( IAbstractDiagramEdgeRevision diagram_edge in diagram_edges )
                    diagram_elements.Add(new ContextElementLinkRevision(this.RiaSession, diagram_edge));

                return diagram_elements;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextElementRevision")]
        public virtual SystemContextElementRevision Parent
        {
            get
            {
                // A dependency that is not an IDependsRelationshipRevision, or one that has no
                // parent, makes this property return null.
                var dependency = (Instance as IDependsRelationshipRevision);
                var dependency_parent = (dependency == null) ? null : dependency.Parent;
                if( dependency_parent == null )
                    return null;

                // If the parent is not already an IDomainElementRevision, it is looked up through
                // EntityService by its Id and ContextRevisionPointId so that its subtype name can
                // be checked.
                var parent = dependency_parent as IDomainElementRevision;
                if( parent == null )
                    parent = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, dependency_parent.Id, dependency_parent.ContextRevisionPointId);

                // Only a parent whose subtype name is the system-context-element type is wrapped;
                // any other owner, or a lookup that returns null, gives null.
                if( parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement" )
                    return new SystemContextElementRevision(this.RiaSession, parent);

                return null;
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextElementRevision")]
        public virtual SystemContextElementRevision SystemContextElement
        {
            get
            {
                // Resolves the dependency's client element the same way as Parent, and the client
                // must likewise be a system context element.
                var dependency = (Instance as IDependsRelationshipRevision);
                var dependency_client = (dependency == null) ? null : dependency.ClientElement;
                if( dependency_client == null )
                    return null;

                var client = dependency_client as IDomainElementRevision;
                if( client == null )
                    client = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, dependency_client.Id, dependency_client.ContextRevisionPointId);

                if( client != null && client.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement" )
                    return new SystemContextElementRevision(this.RiaSession, client);

                return null;
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemRevision")]
        public virtual PlannedSystemRevision PlannedSystem
        {
            get
            {
                // Resolves the server element the same way and wraps it only when its subtype is
                // PlannedSystem, so a relationship pointing at any other kind of element yields
                // null.
                var dependency = (Instance as IDependsRelationshipRevision);
                var dependency_server = (dependency == null) ? null : dependency.ServerElement;
                if( dependency_server == null )
                    return null;

                var server = dependency_server as IDomainElementRevision;
                if( server == null )
                    server = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, dependency_server.Id, dependency_server.ContextRevisionPointId);

                if( server != null && server.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem" )
                    return new PlannedSystemRevision(this.RiaSession, server);

                return null;
            }
        }
    }
}
