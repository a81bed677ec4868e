using System.Globalization;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class RevisionPointExtension
    {
        /// <summary>
        /// Gets a revision point instance based on a given revision point ID.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="revisionPointId">The id of the revision point.</param>
        /// <returns>a RevisionPoint instance</returns>
        public static RevisionPoint GetRevisionPointInstance(this RiaSession session, long revisionPointId)
        {
            if (session == null || revisionPointId == 0)
            {
                return null;
            }
            var rev = EntityService.QueryEntity<RevisionPoint>(session,
                new EntityId(typeof(RevisionPoint), revisionPointId.ToString(CultureInfo.InvariantCulture), 0));

            return rev;
        }
    }
}
