/*
 * Wraps an artifact relationship entity or its revision for the forms services. All client and
 * server element handling comes from DependsRelationshipObject; the two constructors only narrow
 * which relationship types may be passed in.
 */
#region Using Directives

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class ArtifactRelationshipObject : DependsRelationshipObject
    {
        public ArtifactRelationshipObject(RiaSession session, ArtifactRelationship entity) : base(session, entity)
        {
        }

        public ArtifactRelationshipObject(RiaSession session, ArtifactRelationshipRevision revision) : base(session, revision)
        {
        }
    }
}
