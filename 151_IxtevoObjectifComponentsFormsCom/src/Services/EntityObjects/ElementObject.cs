/*
 * Represents a single element or element revision for form services and gives access to what hangs
 * off it. The artifact relationship getters choose the entity or revision path from the query
 * service's IsRevisionQuery flag and collect the raw relationships. Each one is mapped through
 * ElementObjectProvider, and any that cannot be mapped are dropped. ToElement returns the object
 * itself.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class ElementObject : ElementObjectBase
    {
        public ElementObject(RiaSession session, IElement entity) : base(session, entity)
        {
        }

        public ElementObject(RiaSession session, IElementRevision revision) : base(session, revision)
        {
        }

        #region Public Business Entity Methods

        /// <summary>
        /// Returns itself, so callers holding any ElementObjectBase can reach the plain element
        /// view through one call.
        /// </summary>
        public override ElementObject ToElement()
        {
            return this;
        }

        #endregion

        #region Public Remoted Business Entity Methods

        /// <summary>
        /// Returns Server ArtifactRelations of type IList ArtifactRelationObjects 
        /// </summary>
        public IList<ArtifactRelationshipObject> GetServerArtifactRelationships(QueryPropertiesService service)
        {
            IList<object> artifactRelationships;
            // The branch follows the query, not the wrapped type. If Instance is not of the
            // queried kind, the result is an empty list rather than an error.
            if (service.IsRevisionQuery)
            {
                var entityRevision = this.Instance as IElementRevision;
                artifactRelationships = entityRevision == null ? new List<object>() : entityRevision.ServerArtifactRelationships.ToList<object>();
            }
            else
            {
                var entity = this.Instance as IElement;
                artifactRelationships = entity == null ? new List<object>() : entity.ServerArtifactRelationships.ToList<object>();
            }

            // Relationships that ElementObjectProvider returns as null are filtered out. Three raw
            // relationships with one unmapped give a list of two.
            return artifactRelationships.Select(o => ElementObjectProvider.GetArtifactRelationship(service, o))
                                        .Where(ar => ar != null).ToList();
        }

        /// <summary>
        /// Returns Client ArtifactRelations of type IList ArtifactRelationObjects 
        /// </summary>
        public IList<ArtifactRelationshipObject> GetClientArtifactRelationships(QueryPropertiesService service)
        {
            IList<object> artifactRelationships;
            if (service.IsRevisionQuery)
            {
                var entityRevision = this.Instance as IElementRevision;
                artifactRelationships = entityRevision == null ? new List<object>() : entityRevision.ClientArtifactRelationships.ToList<object>();
            }
            else
            {
                var entity = this.Instance as IElement;
                artifactRelationships = entity == null ? new List<object>() : entity.ClientArtifactRelationships.ToList<object>();
            }

            return artifactRelationships.Select(o => ElementObjectProvider.GetArtifactRelationship(service, o))
                                        .Where(ar => ar != null).ToList();
        }

        /// <summary>
        /// Builds a new ElementPositionObject on every call.
        /// </summary>
        public virtual ElementPositionObject GetElementPosition([NotNull] RiaSession session)
        {
            // The revision form is tried first. When neither form has an ElementPosition, null is
            // returned.
            if (this.Instance is IElementRevision revision && revision.ElementPosition != null)
            {
                return new ElementPositionObject(session, revision.ElementPosition);
            }

            if (this.Instance is IElement entity && entity.ElementPosition != null)
            {
                return new ElementPositionObject(session, entity.ElementPosition);
            }

            return null;
        }

        public virtual bool Stub
        {
            get
            {
                // Uses IsRevision to pick which interface the Stub flag is read from.
                return !IsRevision ? (this.Instance as IElement).Stub : (this.Instance as IElementRevision).Stub;
            }
        }

        #endregion
    }
}
