using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
	/// <summary>
	/// Extension class for Element's revision
	/// </summary>
	[EntityWrapperExtension(typeof(IElementRevision))]
	public static class BackstageEntityWrappersRevisionsElementExt
	{
		/// <summary>
		///  Gets collection of referencing entities .UserBoardTileRevision in regards of a given referenced entity
		/// </summary>
		/// <param name="iElementRevision">referenced entity for referencing entities</param>
		/// <param name="session">Ria Session</param>
		/// <returns>List of referencing entities</returns>
		[ExtensionMethodWrapperType(typeof(UserBoardTileRevision))]
		public static IList<UserBoardTileRevision> GetUserBoardTiles(this IElementRevision iElementRevision, RiaSession session)
		{
            // Lists the tile revisions that reference this element; the result is empty, not null,
            // when there are none.
            IList<UserBoardTileRevision> wrapperList = new List<UserBoardTileRevision>();
            // Only domain element revisions of the UserBoardTile subtype are kept; other
            // referencing elements are ignored.
            foreach (var revision in iElementRevision.GetReferencingElements(session).OfType<IDomainElementRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile"))
            {
                wrapperList.Add(new UserBoardTileRevision(session, revision));
            }
            return wrapperList;
		}
	}
}
