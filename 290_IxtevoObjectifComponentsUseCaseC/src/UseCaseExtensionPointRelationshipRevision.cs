/*
 * Presents a stored dependency revision as a read-only extension-point relationship bound to one
 * session, taking identity, name, stereotype and properties straight from the wrapped instance.
 * Its navigation properties resolve the dependency's owner, client and server elements. An element
 * that already has the requested revision type is returned as is; otherwise
 * EntityService.QueryEntity looks it up with the session, the element's Id and its
 * ContextRevisionPointId. The server side becomes a UseCaseExtensionPointRevision only when its
 * subtype name matches.
 */
using System;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    [DomainEntityWrapperRevision( typeof(IDomainDependencyRevision) )]
    [RevisionOfDomainEntityWrapper(typeof(UseCaseExtensionPointRelationship))]
    public class UseCaseExtensionPointRelationshipRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        ///     Gets the session the EntityWrapper is working with
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped dependency revision is set once by the constructor and returned by
        /// GetInstance, and every other member reads through it.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }

        /// <summary>
        /// Id and Version both report 0 rather than throwing when there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id 
        {
            get { return Instance == null ? 0 : Instance.Id; }
        }
        [DomainElementInstanceProperty]
        public Int64 Version 
        {
            get { return Instance == null ? 0 : Instance.Version; }
        }

        public override object GetInstance()
        {
            return Instance;
        }
        
        [ DomainElementInstanceProperty ]
        public String Name { get { return Instance.Name; } }
        
        [Subsets( typeof(IElementRevision), "StereoType" )]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }
        
        [Subsets( typeof(IElementRevision), "AllProperties" )]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }
        
        /// <summary>
        /// Both arguments are required: a null session or instance raises ArgumentNullException
        /// before any state is assigned, so a constructed wrapper holds both.
        /// </summary>
        public UseCaseExtensionPointRelationshipRevision( RiaSession session, IDomainDependencyRevision instance )
        {
            if( session == null )
            {
                throw new System.ArgumentNullException( "session" );
            }
            if( instance == null )
            {
                throw new System.ArgumentNullException( "instance" );
            }
                        
            RiaSession = session;
            Instance = instance;
        }
        
        [Subsets( typeof(IElementRevision), "Owner" )]
        public virtual IExtendsRelationshipRevision ExtendsRelationship { get
        {
            // The explicit cast needs the instance to also implement IDependsRelationshipRevision.
            // A null Parent makes the property return null.
            var element_parent = ((IDependsRelationshipRevision)Instance)?.Parent;
            if( element_parent == null )
            {
                return null;
            }
          
            var parent = element_parent as IExtendsRelationshipRevision;
            if( parent != null )
            {
                return parent;
            }
                             
            // When the parent is some other element kind, it is fetched again as an extends
            // relationship at its own revision point, so the owner stays in the same revision
            // context.
            return EntityService.QueryEntity<IExtendsRelationshipRevision>( RiaSession, element_parent.Id, element_parent.ContextRevisionPointId );
        } }
        
        [Subsets( typeof(IDependsRelationshipRevision), "ClientElement" )]
        public virtual IExtendsRelationshipRevision SourceExtendsRelationship { get
        {
            // This resolves the same way as ExtendsRelationship, but starts from the client end of
            // the dependency instead of its owner.
            var element_parent = ((IDependsRelationshipRevision)Instance)?.ClientElement;
            if( element_parent == null )
            {
                return null;
            }
          
            var parent = element_parent as IExtendsRelationshipRevision;
            if( parent != null )
            {
                return parent;
            }
                             
            return EntityService.QueryEntity<IExtendsRelationshipRevision>( RiaSession, element_parent.Id, element_parent.ContextRevisionPointId );
        } }
        
        [Subsets( typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseExtensionPointRevision" )]
        public virtual UseCaseExtensionPointRevision TargetExtensionPoint { get
        {
            var element_parent = ((IDependsRelationshipRevision)Instance)?.ServerElement;
            if( element_parent == null )
            {
                return null;
            }
          
            // The server element is first resolved as a generic domain element so that its
            // SubtypeName can be checked, and the query result may itself be null.
            var parent = element_parent as IDomainElementRevision;
            if( parent == null )
            {
               parent = EntityService.QueryEntity<IDomainElementRevision>( RiaSession, element_parent.Id, element_parent.ContextRevisionPointId );
            }
                      
            // Only a server whose subtype string names the UseCaseExtensionPoint wrapper is
            // wrapped, so a server of any other subtype yields null instead of a wrapper of the
            // wrong kind.
            if( parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint" )
            {
                // A new wrapper is created on every read, so two reads give distinct objects over
                // the same element.
                var result = new UseCaseExtensionPointRevision( RiaSession, parent );
                return result;
            }
            
            return null;
            
        } }
    }
}
