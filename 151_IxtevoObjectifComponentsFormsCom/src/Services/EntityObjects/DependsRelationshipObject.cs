/*
 * Holds a dependency relationship between a client element and a server element for form services.
 * The constructors copy both raw endpoint objects from the entity or the revision. The two getter
 * methods turn them into element wrappers on demand through ElementObjectProvider, using the
 * caller's query service.
 */
#region Using Directives

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class DependsRelationshipObject : ElementObject
    {
        /// <summary>
        /// Raw endpoints are kept unresolved and are mapped only when a getter is called, with the
        /// query service passed to that call.
        /// </summary>
        private readonly object clientElement;
        private readonly object serverElement;

        public DependsRelationshipObject(RiaSession session, IDependsRelationship entity) : base(session, entity)
        {
            this.clientElement = entity.ClientElement;
            this.serverElement = entity.ServerElement;
        }

        public DependsRelationshipObject(RiaSession session, IDependsRelationshipRevision revision) : base(session, revision)
        {
            this.clientElement = revision.ClientElement;
            this.serverElement = revision.ServerElement;
        }

        #region Public Remoted Business Entity Methods

        /// <summary>
        /// ElementObject objektet som skickas från klient till en form-tjänst representerar.
        /// </summary>
        public ElementObjectBase GetServerElement(QueryPropertiesService service)
        {
            // The result comes from ElementObjectProvider and may be null when it cannot map the
            // stored endpoint.
            return ElementObjectProvider.GetElement(service, this.serverElement);
        }

        /// <summary>
        /// ElementObject objektet som skickas från klient till en form-tjänst representerar.
        /// </summary>
        public ElementObjectBase GetClientElement(QueryPropertiesService service)
        {
            return ElementObjectProvider.GetElement(service, this.clientElement);
        }

        #endregion
    }
}
