/*
 * Presents a stored domain element revision as a use-case extension point bound to one session,
 * taking identity, name, stereotype and properties straight from the wrapped instance. Condition
 * is read from the element's named domain properties, and the owning use case is resolved from its
 * parent. Incoming relationships are found by filtering the element's clients by subtype name.
 * Each one is wrapped as a UseCaseExtensionPointRelationshipRevision, whose TargetExtensionPoint
 * leads back to a wrapper of this kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    [DomainEntityWrapperRevision( typeof(IDomainElementRevision) )]
    [RevisionOfDomainEntityWrapper(typeof(UseCaseExtensionPoint))]
    public class UseCaseExtensionPointRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        ///     Gets the session the EntityWrapper is working with
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped element revision is fixed by the constructor; GetInstance returns it and the
        /// other members read through it.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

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
        /// A null session or instance raises ArgumentNullException before anything is assigned, so
        /// every constructed wrapper holds both.
        /// </summary>
        public UseCaseExtensionPointRevision( RiaSession session, IDomainElementRevision instance )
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
        
        [ DomainElementProperty ]
        public String Condition
        {
            get
            {
                String result = "";
                // This takes the first property named exactly Condition. A missing property and a
                // null string value both leave the empty string, so callers never receive null.
                IDomainElementPropertyRevision property = Instance.DomainElementProperties.FirstOrDefault( p => p.PropertyName == "Condition" );
                if( property != null && property.ValueAsString != null )
                {
                    result = property.ValueAsString;
                }
                return result;
            }
        }
        
        [Subsets( typeof(IElementRevision), "Owner" )]
        public virtual IUseCaseRevision UseCase { get
        {
            var element_parent = Instance?.Parent;
            if( element_parent == null )
            {
                return null;
            }
          
            // An owner already typed as a use case revision is returned directly. Otherwise it is
            // queried again as one by Id and ContextRevisionPointId, and the query result is
            // returned, which may be null.
            var parent = element_parent as IUseCaseRevision;
            if( parent != null )
            {
                return parent;
            }
                             
            return EntityService.QueryEntity<IUseCaseRevision>( RiaSession, element_parent.Id, element_parent.ContextRevisionPointId );
        } }
        
        [Subsets( typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseExtensionPointRelationshipRevision" )]
        public virtual IList<UseCaseExtensionPointRelationshipRevision> IncommingExtensionPointRelationships { get
        {
            // A fresh list is built on each read, and it comes back empty when there is no
            // instance.
            IList<UseCaseExtensionPointRelationshipRevision> result = new List<UseCaseExtensionPointRelationshipRevision>();
            
            if( Instance == null )
            {
                return result;
            }
                       
            // Only clients that are dependency revisions and whose subtype string names the
            // extension point relationship wrapper are kept. Other clients are skipped, and each
            // match is wrapped with this same session.
            IEnumerable<IDomainDependencyRevision> outputs = Instance.Clients.OfType<IDomainDependencyRevision>()
                          .Where( p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship" );
            foreach( IDomainDependencyRevision portrel in outputs )
            {
                result.Add( new UseCaseExtensionPointRelationshipRevision( RiaSession, portrel ) );
            }
                             
            return result;
        } }
    }
}
