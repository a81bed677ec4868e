/*
 * Adds a UserBoards lookup to a database user revision. It keeps only the user's domain element
 * revisions whose subtype name marks them as user boards, and wraps each one, with the caller's
 * session, in a UserBoardRevision.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(DatabaseUserRevision))]
    public static class BackstageEntityWrappersRevisionsDatabaseUserExt
    {
        #region userboards
        [ExtensionMethodWrapperType(typeof(UserBoardRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<UserBoardRevision> GetUserBoards(this DatabaseUserRevision databaseUserRevision, RiaSession session)
        {
            IList<UserBoardRevision> retList = new List<UserBoardRevision>();
            // Matching is an exact, case-sensitive compare on the full subtype name, and elements
            // of any other subtype are dropped. A user with no matching elements yields an empty
            // list rather than null.
            IList<IDomainElementRevision> domainElementRevisionList =
                databaseUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard").ToList();

            foreach (IDomainElementRevision domainElementRevision in domainElementRevisionList)
            {
                retList.Add(new UserBoardRevision(session, domainElementRevision));
            }

            return retList;
        }
        #endregion
    }
}
