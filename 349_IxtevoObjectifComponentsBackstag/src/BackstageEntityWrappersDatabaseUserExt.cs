using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
    //--------------------------------------------------------------------
    // Wrapped entity: DatabaseUser
    //--------------------------------------------------------------------
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser))]
    public static class BackstageEntityWrappersDatabaseUserExt
    {
        /// <summary>
        /// Gets the user boards from a user.
        /// </summary>
        /// <param name="databaseUser">The database user.</param>
        /// <param name="session">The session.</param>
        /// <returns>
        /// Returns a list of all domain elements of the user which are user boards, each wrapped as a user board.
        /// </returns>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(UserBoard))]
        public static IList<UserBoard> GetUserBoards(this Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser databaseUser, RiaSession session)
        {
            // Returns a new list on every call. It is empty, not null, when the user has no user
            // boards.
            IList<UserBoard> result = new List<UserBoard>();
            // The filter is an exact match on the SubtypeName string, so a domain element whose
            // subtype differs in any way is left out.
            foreach (IDomainElement domainElement in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard"))
            {
                result.Add(new UserBoard(session, domainElement));
            }
            return result;
        }
    }
}
