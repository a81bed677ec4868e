using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{

public partial class BackstageService
{
    /// <summary>
    /// Service Method: the operation a client logs on with. A database user without a user board
    /// gets an empty one, so that the user board operations find it. Nothing is returned.
    /// </summary>
    public ViewData InitUserBoard(RiaSession session, object contextEntity,
        IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        DatabaseUser databaseUser = session.GetDatabaseUser();
        if (!databaseUser.GetUserBoards(session).Any())
        {
            var userBoard = new UserBoard(session)
            {
                DatabaseUser = databaseUser,
                StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(UserBoard)),
                Name = string.Empty
            };
            session.SaveOrUpdate(userBoard);
        }
        return null;
    }
}

}
