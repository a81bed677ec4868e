/*
 * Presents one revision of a domain dependency as a context-rule application, with a system
 * context rule as its client end and a planned system as its server end. It holds the dependency
 * and the session. Navigation getters cast the dependency to IDependsRelationshipRevision and load
 * the referenced element through EntityService when it is not already a domain element revision.
 * Each referenced element is wrapped only if its subtype name matches. Description and the link
 * list are rebuilt on every read.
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
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision)), RevisionOfDomainEntityWrapper(typeof(ContextRuleApplication))]
    public class ContextRuleApplicationRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Non-null after construction, because only the constructor sets it and that constructor
        /// rejects null; Name, StereoType and AllProperties rely on this.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public Int64 Id { get{ return (Instance != null ? Instance.Id : 0); } }

        [DomainElementInstanceProperty]
        public Int64 Version { get{ return (Instance != null ? Instance.Version : 0); } }

        /// <summary>
        /// Hands out the wrapped dependency itself, for code that needs the underlying entity
        /// rather than this view.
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
        /// Throws ArgumentNullException for a missing session or instance before assigning either,
        /// so no wrapper exists without both.
        /// </summary>
        public ContextRuleApplicationRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if( session == null )
                throw new ArgumentNullException("session");

            if( instance == null )
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextRuleApplicationLinkRevision")]
        public virtual System.Collections.Generic.IList<ContextRuleApplicationLinkRevision> ContextRuleApplicationLinks
        {
            get
            {
                // A fresh list is built per read, so edits made to it by a caller are not seen by
                // later reads.
                var diagram_elements = new System.Collections.Generic.List<ContextRuleApplicationLinkRevision>();

                if( this.Instance == null )
                    return diagram_elements;

                // Keeps edges whose subtype name equals the context-rule-application-link type; if
                // the dependency has none, the empty list is returned.
                var diagram_edges = from edge in this.Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>() where ( edge.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink" ) select edge;

                foreach( IAbstractDiagramEdgeRevision diagram_edge in diagram_edges )
                    diagram_elements.Add(new ContextRuleApplicationLinkRevision(this.RiaSession, diagram_edge));

                return diagram_elements;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleRevision")]
        public virtual SystemContextRuleRevision ParentSystemContextRule
        {
            get
            {
                // A dependency that is not an IDependsRelationshipRevision, or one that has no
                // parent, yields null.
                var dependency = (Instance as IDependsRelationshipRevision);
                var dependency_parent = (dependency == null) ? null : dependency.Parent;
                if( dependency_parent == null )
                    return null;

                var parent = dependency_parent as IDomainElementRevision;
                // When the parent is not already an IDomainElementRevision, it is fetched by its
                // Id and ContextRevisionPointId so that its subtype name can be checked.
                if( parent == null )
                    parent = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, dependency_parent.Id, dependency_parent.ContextRevisionPointId);

                // Wraps the owner only when its subtype is SystemContextRule; for example, an
                // owner whose subtype is PlannedSystem gives null here.
                if( parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule" )
                    return new SystemContextRuleRevision(this.RiaSession, parent);

                return null;
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleRevision")]
        public virtual SystemContextRuleRevision AppliedSystemContextRule
        {
            get
            {
                // Resolves the client end like the owner and expects it to be a system context
                // rule; anything else, or no client, gives null.
                var dependency = (Instance as IDependsRelationshipRevision);
                var dependency_client = (dependency == null) ? null : dependency.ClientElement;
                if( dependency_client == null )
                    return null;

                var client = dependency_client as IDomainElementRevision;
                if( client == null )
                    client = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, dependency_client.Id, dependency_client.ContextRevisionPointId);

                if( client != null && client.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule" )
                    return new SystemContextRuleRevision(this.RiaSession, client);

                return null;
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.PlannedSystemRevision")]
        public virtual PlannedSystemRevision ApplyingPlannedSystem
        {
            get
            {
                // Resolves the server end the same way and wraps it only as a PlannedSystem; a
                // null or differently typed server gives null.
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

        [DomainElementProperty, LargeTextFormat("RTF")]
        public String Description
        {
            get
            {
                // Returns an empty string, not null, when there is no "Description" entry or its
                // RTF value is null; the first entry with that exact name wins.
                var description = "";

                var entity = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if( entity != null && entity.ValueAsRtf != null )
                    description = entity.ValueAsRtf;

                return description;
            }
        }
    }
}
