/*
 * Serves user-board commands. ExecuteCommand takes a string operation id and calls one handler.
 * The handler finds the current DatabaseUser's first UserBoard through the RiaSession, changes its
 * tile groups, tiles or content caches, and returns a view data or null. Every tile carries a
 * TileIndex that orders it across the whole board, and IsFlowBreak marks the tile that heads a
 * group; the helpers keep these two in step. After tiles are deleted, ReIndexTiles renumbers
 * indices from 0 without gaps, and DeleteEmptyTileGroups drops groups left with no tiles. The
 * class holds no state of its own: everything lives in the session and its entities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    /// <summary>
    /// Has no fields, so one instance can serve any session. All command handlers share one
    /// four-argument signature so ExecuteCommand can route to them alike, and the public static
    /// helpers can be called without an instance.
    /// </summary>
    public class UserBoardService : IModelService
    {
        #region "IModelService Members"

        /// <summary>
        /// Finds the top-most Organization: The Organization with no parents.
        /// </summary>
        /// <param name="session">The current session.</param>
        /// <returns></returns>
        public static Organization GetTopMostOrganization(RiaSession session)
        {
            // Root organizations are those whose Owner is null; the criteria is only built here
            // and runs when List is called.
            var criteria = session.GetNHibernateSession().CreateCriteria(typeof(Organization))
                .Add(Restrictions.IsNull("Owner"));

            // If several roots exist, the first row of the unordered result wins; with no root,
            // FirstOrDefault returns null.
            IList<Organization> queryResult = criteria.List<Organization>();

            return (queryResult.FirstOrDefault());
        }

        /// <summary>
        /// Executes the given command. This will be called by CommandController, which is registered under "CommandController" at the <see cref="ServiceLocatorService"/>.
        /// </summary>
        /// <param name="operationId">The id of the command operation.</param>
        /// <param name="session">The current user session.</param>
        /// <param name="contextEntity">The current working context.</param>
        /// <param name="inputViewDatas">Items and views the command can work on.</param>
        /// <param name="filter">The filter for the command.</param>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;

            // Ids are compared exactly, case included; every branch hands all four arguments
            // through unchanged.
            if (operationId == "GetUserBoard") 
            {
                outputViewData = GetUserBoard(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateTileGroups")
            {
                outputViewData = UpdateTileGroups(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteTile")
            {
                outputViewData = DeleteTile(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ListAvailableTileItems")
            {
                outputViewData = ListAvailableTileItems(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "PinTileToUserBoard")
            {
                outputViewData = PinTileToUserBoard(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UnpinItemFromUserBoard")
            {
                outputViewData = UnpinItemFromUserBoard(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateTileContent")
            {
                outputViewData = CalculateTileContent(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CalculateUserBoardTiles")
            {
                outputViewData = CalculateUserBoardTiles(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateUserBoard")
            {
                outputViewData = UpdateUserBoard(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateTileCustomColor")
            {
                outputViewData = UpdateTileCustomColor(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetUserBoardWithAllTiles")
            {
                // This command is used to get an extended version of the user board - where all tiles 
                // (available projects and organizations to be tiled) are automatically shown.  This read-only view
                // is shown when starting DI on project or administration level.
                outputViewData = GetUserBoardWithAllTiles(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not matched above ends here, so a misspelled command fails instead of
                // quietly returning null.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            // Null is a normal result for handlers such as UpdateTileGroups and DeleteTile, which
            // send nothing back.
            return outputViewData;
        }


        #endregion

        /// <summary>
        /// Returns the current user's board as view data after pruning project tiles the user may
        /// no longer see; a user with no board gets an exception.
        /// </summary>
        public ViewData GetUserBoard(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DatabaseUser user = session.GetDatabaseUser();

            var userBoards = user.GetUserBoards(session);
            // Only the first board is used; any further boards the user owns are ignored here, as
            // in the other handlers that look up the board.
            UserBoard userBoard = userBoards.FirstOrDefault();
            if (userBoard == null)
            {
                // The message is a prefixed key, and every handler here that needs a board throws
                // this same text.
                throw new Exception("_MESSAGE_|UserBoardService_Exceptions_NoUserBoard"); 
            }

            // Pruning runs before the view data is built, so the returned board never shows
            // archived or unopenable project tiles.
            RemoveNotAccessibleProjectsFromUserBoard(session, user, userBoard);

            return session.QueryViewData<UserBoardViewData>(userBoard, 0);
        }

        private static void RemoveNotAccessibleProjectsFromUserBoard(RiaSession session, DatabaseUser currentUser, UserBoard userBoard)
        {            
            // Local function that captures currentUser. Archived projects are rejected before the
            // permission check, so even a user allowed to open an archived project loses its tile.
            bool IsProjectAccessible(Project project)
            {
                if (project.ProjectStatus == ProjectStatusKind.Archived)
                {
                    return false;
                }

                return currentUser.CanOpenProject(project);
            }

            bool removedTiles = false;
            foreach (UserBoardTileGroup group in userBoard.UserBoardTileGroups)
            {
                // Iterates a copy so that removing tiles inside DeleteTile does not change the
                // sequence being enumerated.
                var tiles = new List<UserBoardTile>(group.UserBoardTiles);
                foreach (UserBoardTile tile in tiles)
                {
                    // Only project tiles are checked; organization tiles stay whatever the user's
                    // access.
                    Project project = tile.Element as Project;
                    if (project != null)
                    {
                        if (!IsProjectAccessible(project))
                        {
                            removedTiles = true;
                            DeleteTile(session, tile);
                        }
                    }
                }
            }

            // Renumbering runs once after all removals, and only if something was removed, closing
            // the gaps the deleted tiles left.
            if (removedTiles)
            {
                ReIndexTiles(session, userBoard);
            }
        }

        /// <summary>
        /// Finds the group a tile belongs with by looking at its neighbours in the board-wide
        /// index. A flow-break tile at index 4 goes to the group holding a non-flow-break tile at
        /// index 5. Any other tile at index 4 goes to the group holding index 3. Returns null when
        /// no such neighbour exists.
        /// </summary>
        private UserBoardTileGroup GetCorrectGroup(UserBoard userBoard, UserBoardTile tile)
        {
            if (tile.IsFlowBreak)
            {
                return userBoard.UserBoardTileGroups.FirstOrDefault(
                    cur => cur.UserBoardTiles.Any(item => item.TileIndex == tile.TileIndex + 1 && item.IsFlowBreak == false));
            }

            return userBoard.UserBoardTileGroups.FirstOrDefault(
                cur => cur.UserBoardTiles.Any(item => item.TileIndex == tile.TileIndex - 1)
            );
        }

        /// <summary>
        /// Reconciles group membership after tiles changed position: the first input is the board
        /// view data, and each later input names a tile to place. Always returns null.
        /// </summary>
        public ViewData UpdateTileGroups(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // With only the board, or no input, there is no tile to place, so nothing is written,
            // not even the board view data.
            if (inputViewDatas.Count() <= 1)
            {
                return null;
            }
            UserBoardViewData userBoardViewData = (UserBoardViewData)inputViewDatas.First();
            // The board view data is applied before the tiles are queried, so the checks below see
            // the state after that update.
            session.UpdateViewData(userBoardViewData);

            // Load UserBoard and its groups and tiles
            UserBoard userBoard = session.QueryEntity<UserBoard>(userBoardViewData.EntityId);

            // Load tiles
            List<UserBoardTile> tiles = new List<UserBoardTile>();
            // Starts at 1 because element 0 is the board; each tile is loaded by its EntityId.
            for (int i = 1; i < inputViewDatas.Count(); i++)
            {
                ViewData currentTileViewData = inputViewDatas.ElementAt(i);
                tiles.Add(session.QueryEntity<UserBoardTile>(currentTileViewData.EntityId));
            }

            // loop on the tiles
            foreach (UserBoardTile tile in tiles)
            {
                UserBoardTileGroup tileGroup = tile.UserBoardTileGroup;

                // First and last are judged by TileIndex only within the tile's current group.
                bool isFirstIndex = tile.TileIndex == tileGroup.UserBoardTiles.Min(cur => cur.TileIndex);
                // isLastIndex serves only the last branch. A non-flow-break tile that ends its
                // group with no tile at index - 1 beside it is pulled into whichever group holds
                // index - 1. For example, tile 6 in a group without 5 joins the group containing
                // 5.
                bool isLastIndex = tile.TileIndex == tileGroup.UserBoardTiles.Max(cur => cur.TileIndex);

                // Head tiles are handled here. A flow-break tile that is not a head moves to the
                // group GetCorrectGroup finds after it, or to a new group when there is none.
                // Tiles matching no branch stay where they are.
                if (isFirstIndex)
                {
                    // A flow-break head first tries to join the group that holds a non-flow-break
                    // tile at the next index.
                    if (tile.IsFlowBreak)
                    {
                        // check first if the tile will go below an element ("normal" tile)
                        UserBoardTileGroup tileGroupNormalTile = GetCorrectGroup(userBoard, tile);
                        if (tileGroupNormalTile != null)
                        {
                            // if there is a "normal" tile below - it is added
                            SetTileGroup(session, tile, tileGroupNormalTile);
                            continue;
                        }
                        // With no such group, the head is split into a new group only if other
                        // tiles share its group; a lone flow-break head stays in place.
                        if (tileGroup.UserBoardTiles.Count > 1)
                        {
                            // if there is no "normal" tile below, it means it is a group - need to create a new group and the tile (if not single) and put the tile as newly created group first tile.
                            UserBoardTileGroup newTileGroup = CreateNewGroup(session, userBoard);
                            SetTileGroup(session, tile, newTileGroup);
                            continue;
                        }
                    }
                    else
                    {
                        // tile first but not set to IsFlowBrake - so it should be put into correct group in order without flow-break:
                        UserBoardTileGroup correctGroup = GetCorrectGroup(userBoard, tile);
                        // A head without a flow break joins the group holding index - 1. If there
                        // is none, SetTileGroup receives null and leaves the tile where it is.
                        SetTileGroup(session, tile, correctGroup);
                        continue;
                    }
                }
                else if (isFirstIndex == false && tile.IsFlowBreak)
                {
                    // "normal" tile and Is flow break - flow breaks from another "normal" tile. Put the tile to the correct group:
                    SetTileGroup(session, tile, GetCorrectGroup(userBoard, tile) ?? CreateNewGroup(session, userBoard));
                    continue;
                }
                else if (isLastIndex && tile.IsFlowBreak == false 
                        && tileGroup.UserBoardTiles.Any(curTile => curTile.TileIndex == tile.TileIndex - 1) == false)
                {
                    // "normal" tile and Last in group - and is not flow break (and tile is not "first" in group: isFirstIndex==false in the if above). Remove it from the tileGroup 
                    //      (might have been moved from another tile group and be "first" element and put in original flow break group .. so it will be a group with only 1 tile in the userBoard:
                    SetTileGroup(session, tile, GetCorrectGroup(userBoard, tile) );
                    continue;
                }
                
            }
            // The moves can leave groups with no tiles, and these are removed. Nothing is
            // renumbered, so indices stay as they were sent.
            DeleteEmptyTileGroups(userBoard);

            return null;
        }

        /// <summary>
        /// Re-parents a tile only when the target group differs. A null tile or group is a silent
        /// no-op, which callers rely on when GetCorrectGroup finds nothing.
        /// </summary>
        private void SetTileGroup(RiaSession session, UserBoardTile tile, UserBoardTileGroup newGroup)
        {
            if (newGroup == null || tile == null)
            {
                return;
            }
            UserBoardTileGroup oldGroup = tile.UserBoardTileGroup;
            if (newGroup != oldGroup)
            {
                tile.SetOwnerWrapper(newGroup);
                session.SaveOrUpdate(tile);
            }
        }

        /// <summary>
        /// Creates an unnamed group with the global UserBoardTileGroup stereotype and saves it at
        /// once so tiles can be attached. A null board returns null, which SetTileGroup ignores.
        /// The empty name matters to PinElementToUserBoard, which reuses only unnamed groups.
        /// </summary>
        private static UserBoardTileGroup CreateNewGroup(RiaSession session, UserBoard userBoard)
        {
            if (userBoard == null) { return null; }

            var newGroup = new UserBoardTileGroup(session)
            {
                UserBoard = userBoard,
                StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(UserBoardTileGroup)),
                Name = string.Empty
            };

            session.SaveOrUpdate(newGroup);
            return newGroup;
        }

        /// <summary>
        /// Deletes the tile named by the first input, then closes the index gap. The board is
        /// captured before deletion so ReIndexTiles still has it once the tile is removed.
        /// </summary>
        public ViewData DeleteTile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            UserBoardTileViewData tileViewData = (UserBoardTileViewData)inputViewDatas.First();
            UserBoardTile tile = session.QueryEntity<UserBoardTile>(tileViewData.EntityId);
            UserBoard userboard = tile.UserBoardTileGroup.UserBoard;
            DeleteTile(session, tile);
            ReIndexTiles(session, userboard);

            return null;
        }

        /// <summary>
        /// Deletes a tile while keeping its group valid. The custom color is reset to 0 and copied
        /// into the current user's project settings. The flow break passes to the tile at the next
        /// index in the same group, so the group keeps a head. Then the tile is removed, and its
        /// group too if no tiles remain. Indices are not renumbered here; callers run ReIndexTiles
        /// afterwards.
        /// </summary>
        private static void DeleteTile(RiaSession session, UserBoardTile tile)
        {
            // Tiles without a group are skipped, because the group is needed both for the
            // flow-break handoff and for the empty check.
            if (tile == null || tile.UserBoardTileGroup == null)
            {
                return;
            }

            // Reset to default style
            tile.CustomColor = 0;
            TryUpdateProjectSettingsTileCustomColor(session, tile);

            UserBoardTileGroup tileGroup = tile.UserBoardTileGroup;

            if (tile.IsFlowBreak)
            {
                // This is the first item of the group. Flow break needs to move to the next item.
                UserBoardTile nextTile = tileGroup.UserBoardTiles.FirstOrDefault(cur => cur.TileIndex == tile.TileIndex + 1);
                // Only a neighbour in the same group inherits the flag. If the deleted head was
                // alone, the group itself is removed below.
                if (nextTile != null)
                {
                    nextTile.IsFlowBreak = true;
                    session.SaveOrUpdate(nextTile);
                }
            }
            // Go ahead and remove it
            tile.Instance.Remove();

            // Check if the group is now empty: delete it
            if (tileGroup.UserBoardTiles.Count == 0)
            {
                // Emptiness is checked after the tile's removal, so a group whose last tile was
                // just deleted is removed with it.
                tileGroup.Instance.Remove();
            }
        }

        /// <summary>
        /// Walks from the organization up through ParentOrganization and returns true at the first
        /// level whose Users contains the user. Returns false when the chain ends or either
        /// argument is null.
        /// </summary>
        private bool IsParentOrgUserRecursive(User orgUser, Organization organization)
        {
            if (orgUser == null || organization == null)
            {
                return false;
            }
            for (Organization org = organization; org != null; org = org.ParentOrganization)
            {
                if (org.Users.Contains(orgUser))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the same upward walk from the project's parent organization.
        /// </summary>
        private bool IsParentOrgUserRecursive(User orgUser, Project project)
        {
            if (orgUser == null || project == null)
            {
                return false;
            }
            return IsParentOrgUserRecursive(orgUser, project.ParentOrganization);
        }

        /// <summary>
        /// Lists every organization and project the current user could pin. Administrators get all
        /// of them; others get only what CanOpenOrganization or CanOpenProject allows. The board
        /// lookup only makes a user without a board fail early.
        /// </summary>
        public ViewData ListAvailableTileItems(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ISession nhSession = session.GetNHibernateSession();
            DatabaseUser currentUser = session.GetDatabaseUser();

            // load userBoard to check if it exists
            var currentUserBoard = currentUser.GetUserBoards(session).FirstOrDefault();
            if (currentUserBoard == null)
            {
                throw new Exception("_MESSAGE_|UserBoardService_Exceptions_NoUserBoard"); 
            }

            // Created without a source entity; the two lists are filled below.
            UserBoardAvailableTilesViewData outputView = session.InitViewData<UserBoardAvailableTilesViewData>(null, 0);

            // Organizations come in query order, unlike the projects below.
            IEnumerable<Organization> allOrganizations = nhSession
                .CreateCriteria(typeof(Organization))
                .List<Organization>();

            if (currentUser.IsAdministrator == false)
            {
                // ToList evaluates the permission filter once, so later enumeration does not
                // repeat the checks.
                allOrganizations = allOrganizations.Where(cur => currentUser.CanOpenOrganization(cur)).ToList();
            }

            foreach (Organization curOrg in allOrganizations)
            {
                UserBoardAvailableItemViewData itemViewData = session.QueryViewData<UserBoardAvailableItemViewData>(curOrg, 0);
                outputView.AvailableOrganizations.Add(itemViewData);
            }

            // Projects are sorted by Name, ascending.
            IEnumerable<Project> allProjects = nhSession
                .CreateCriteria<Project>()
                .AddOrder(new Order("Name", true))
                .List<Project>();

            if (currentUser.IsAdministrator == false)
            {
                allProjects = allProjects.Where(cur => currentUser.CanOpenProject(cur)).ToList();
            }

            foreach (Project curProject in allProjects)
            {
                UserBoardAvailableItemViewData itemViewData = session.QueryViewData<UserBoardAvailableItemViewData>(curProject, 0);
                // Archived projects are listed but flagged here, whereas GetUserBoard removes
                // archived project tiles from the board.
                itemViewData.IsArchivedProject = curProject.ProjectStatus == ProjectStatusKind.Archived;
                outputView.AvailableProjects.Add(itemViewData);
            }
            return outputView;
        }

        /// <summary>
        /// Pins the element behind the first input to the current user's board, unless a tile for
        /// it is already there. Returns that view data re-queried, so its pinned state is current.
        /// </summary>
        public ViewData PinTileToUserBoard(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            UserBoardAvailableItemViewData viewData = (UserBoardAvailableItemViewData)inputViewDatas.First();

            IElement element = session.QueryEntity<IElement>(viewData.EntityId);

            DatabaseUser currentUser = session.GetDatabaseUser();

            // load userBoard to check if it exists
            var currentUserBoard = currentUser.GetUserBoards(session).FirstOrDefault();
            if (currentUserBoard == null)
            {
                throw new Exception("_MESSAGE_|UserBoardService_Exceptions_NoUserBoard"); 
            }

            // check if the element already exist in the board (userBoardTile)
            if (element.GetUserBoardTiles(session).Where(tile => tile.UserBoardTileGroup.UserBoard.Id == currentUserBoard.Id).Any() == false)
            {
                // The element's tiles are first filtered to this board by Id, because the same
                // element may be pinned on other users' boards.
                PinElementToUserBoard(session, element);
            }

            // Flushing writes the new tile before the re-query, so the returned view data can
            // reflect it.
            session.Flush();

            ViewData ret = session.QueryViewData(viewData.ViewDataId, 0);
            // The caller's InstanceId is copied back so the client can match the response to the
            // item it sent.
            ret.InstanceId = viewData.InstanceId;
            return ret;
        }

        /// <summary>
        /// Overload that pins for the session's own user.
        /// </summary>
        public static void PinElementToUserBoard(RiaSession session, IElement element)
        {
            DatabaseUser currentUser = session.GetDatabaseUser();
            PinElementToUserBoard(session, currentUser, element);
        }

        /// <summary>
        /// Appends a tile for the element to the user's first board. It returns silently if the
        /// user has no board or the element is already on it. A null element throws.
        /// </summary>
        public static void PinElementToUserBoard(RiaSession session, DatabaseUser dbUser, IElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element", "element is null.");
            }

            // load userBoard
            var currentUserBoard = dbUser.GetUserBoards(session).FirstOrDefault();
            if (currentUserBoard == null)
            {
                return;
            }

            // check if element already exist in the board
            bool elementExistInBoard = currentUserBoard.UserBoardTileGroups.SelectMany(group => group.UserBoardTiles)
                    .Any(tile => tile.Element == element);

            // Elements are compared by reference across every group of the board.
            if (elementExistInBoard)
            {
                return;
            }

            // *********************************** CONTINUE IF THE ELEMENT IS NOT IN THE USER BOARD *******************************************

            DeleteEmptyTileGroups(currentUserBoard);

            // Empty groups were cleared just above, which the searches below need. All over a
            // group with no tiles is true, so an empty group would match any element type, and Max
            // over it would throw.
            UserBoardTileGroup tileGroup = null;
            bool isNew = false;
            long tileIndex = 0;

            // get wanted tile group
            if (element is Project)
            {
                // A project goes to a group named "Projects" or "Projekte", or else to the first
                // group whose tiles are all projects.
                tileGroup = currentUserBoard.UserBoardTileGroups.FirstOrDefault(group
                    =>
                    group.Name ==
                    "Projects"
                    ||
                    group.Name ==
                    "Projekte");

                if (tileGroup == null)
                {
                    tileGroup = currentUserBoard.UserBoardTileGroups.FirstOrDefault(group
                    => group.UserBoardTiles.All(tile
                    => tile.Element is Project));
                }
            }
            else if (element is Organization)
            {
                // The same two-step search for organizations: first by the names "Organizations"
                // or "Organisationen", then the first group holding only organizations.
                tileGroup = currentUserBoard.UserBoardTileGroups.FirstOrDefault(group
                    => group.Name == "Organizations"
                    || group.Name == "Organisationen");

                if (tileGroup == null)
                {
                    tileGroup = currentUserBoard.UserBoardTileGroups.FirstOrDefault(group
                    => group.UserBoardTiles.All(tile
                    => tile.Element is Organization));
                }
            }


            // check if the tilegroup is created. if not - do it and save.
            if (tileGroup == null)
            {
                // With no fitting group, the group holding the board's highest index is taken. For
                // example, with tiles 0 to 7, tileIndex becomes 7 and the group containing tile 7
                // is picked.
                if(currentUserBoard.UserBoardTileGroups.Count > 0)
                {
                    tileIndex = currentUserBoard.UserBoardTileGroups.Max(
                        group => group.UserBoardTiles.Max(tile => tile.TileIndex));
                    
                    tileGroup = currentUserBoard.UserBoardTileGroups.First(group => 
                        group.UserBoardTiles.Any(tile => tile.TileIndex == tileIndex));

                }
                

                // That group is reused only if it is unnamed. A named group, or a board with no
                // groups, gets a new unnamed group, and the tile becomes its flow-break head. With
                // no groups, tileIndex stays 0, so the tile gets index 1.
                if (tileGroup == null || (!string.IsNullOrEmpty(tileGroup.Name)))
                {
                    
                    IStereoType stereotype = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(UserBoardTileGroup));
                    tileGroup = new UserBoardTileGroup(session)
                    {
                        Name = string.Empty,
                        StereoType = stereotype,
                        UserBoard = currentUserBoard
                    };
                    session.SaveOrUpdate(tileGroup);
                    isNew = true;
                }
            }
            else
            {
                // The tile is appended after the group's last tile, and all later tiles shift up
                // by one. For example, with group max 4 and board tiles 5 and 6, those become 6
                // and 7, and the new tile takes 5.
                tileIndex = tileGroup.UserBoardTiles.Max(tile => tile.TileIndex);

                // re-index following tiles
                currentUserBoard.UserBoardTileGroups.SelectMany(group => group.UserBoardTiles)
                    .Where(tile => tile.TileIndex > tileIndex)
                        .ForEach(tile => tile.TileIndex++);
            }

            // get stereotype for tile
            IStereoType stereoTypeTile = IStereoTypeExtension.GetGlobalStereoTypeByType(session,
                                                                                        typeof(UserBoardTile));
            // The tile copies the element's Name at pin time; isNew makes it the head of a freshly
            // created group.
            var tileSingle = new UserBoardTile(session)
            {
                Name = element.Name,
                StereoType = stereoTypeTile,
                UserBoardTileGroup = tileGroup,
                Element = element,
                TileIndex = tileIndex + 1,
                IsFlowBreak = isNew
            };
            session.SaveOrUpdate(tileSingle);

            session.SaveOrUpdate(currentUserBoard);
        }

        /// <summary>
        /// Removes every group on the board that has no tiles; the count check skips boards without
        /// groups.
        /// </summary>
        private static void DeleteEmptyTileGroups(UserBoard userBoard)
        {
            if (userBoard.UserBoardTileGroups.Count > 0)
            {
                // load tile groups where tiles count is 0, to delete them:
                foreach (var userBoardTileGroup in userBoard.UserBoardTileGroups.Where(cur => cur.UserBoardTiles.Count == 0))
                {
                    userBoardTileGroup.Instance.Remove();
                }
            }
        }

        /// <summary>
        /// Removes every tile of the element from the current user's board and renumbers if any
        /// were removed. Returns the re-queried input view data with its InstanceId kept.
        /// </summary>
        public ViewData UnpinItemFromUserBoard(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            UserBoardAvailableItemViewData viewData = (UserBoardAvailableItemViewData)inputViewDatas.First();

            IElement element = session.QueryEntity<IElement>(viewData.EntityId);

            DatabaseUser currentUser = session.GetDatabaseUser();

            // load userBoard to check if it exists
            var currentUserBoard = currentUser.GetUserBoards(session).FirstOrDefault();
            if (currentUserBoard == null)
            {
                throw new Exception("_MESSAGE_|UserBoardService_Exceptions_NoUserBoard"); 
            }

            // Filtering by board Id leaves tiles of the same element on other users' boards
            // untouched.
            IEnumerable<UserBoardTile> existingTiles = (element.GetUserBoardTiles(session).Where(tile => tile.UserBoardTileGroup.UserBoard.Id == currentUserBoard.Id));
            if (existingTiles.Any())
            {
                foreach (UserBoardTile tile in existingTiles)
                {
                    DeleteTile(session, tile);
                }
                // Renumbered once after all deletions rather than after each one.
                ReIndexTiles(session, currentUserBoard);
            }
            
            // Flushed before the re-query so the response reflects the removal.
            session.Flush();

            ViewData ret = session.QueryViewData(viewData.ViewDataId, 0);
            ret.InstanceId = viewData.InstanceId;
            return ret;
        }

        /// <summary>
        /// Renumbers all tiles of a board as 0, 1, 2 and so on in display order: groups sorted by
        /// their lowest index, then tiles within each group by index. For example, group A with {3,
        /// 5} and group B with {0, 1} become B 0, 1 and A 2, 3. Only tiles whose index changes are
        /// saved.
        /// </summary>
        private static void ReIndexTiles(RiaSession session, UserBoard userboard)
        {
            // Empty groups are dropped first because Min over a group with no tiles would throw.
            DeleteEmptyTileGroups(userboard);

            var newIndex = 0;
            var tileGroupQueryResult = userboard.UserBoardTileGroups.OrderBy(group => group.UserBoardTiles.Min(tile => tile.TileIndex));
            foreach (UserBoardTileGroup tileGroup in tileGroupQueryResult)
            {
                foreach (UserBoardTile tile in tileGroup.UserBoardTiles.OrderBy(tile => tile.TileIndex))
                {
                    int index = newIndex++;
                    if (tile.TileIndex != index)
                    {
                        tile.TileIndex = index;
                        session.SaveOrUpdate(tile);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a ViewType by ViewUuid. A string that is not a GUID returns null without a
        /// query, and UniqueResult returns null when no row matches.
        /// </summary>
        private ViewType GetViewType(RiaSession session, string viewTypeUuid)
        {
            Guid guid = Guid.Empty;
            if (Guid.TryParse(viewTypeUuid, out guid))
            {       
                var criteria = session.GetNHibernateSession().CreateCriteria(typeof(ViewType))
                    .Add(Restrictions.Eq("ViewUuid", guid));

                return criteria.UniqueResult<ViewType>();
            }
            return null;
        }

        /// <summary>
        /// Recomputes one tile's cached content. The single input may be a tile view data, which
        /// just refreshes, or a tile dialog data, whose checked view types are first applied to the
        /// tile's caches.
        /// </summary>
        public ViewData CalculateTileContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            #region Contracts.Requires

            // Exactly one input of one of the two accepted types is required; anything else throws
            // before any loading.
            if (inputViewDatas.Count() != 1)
            {
                throw new ArgumentException("inputViewDatas");
            }
            if (!(inputViewDatas.First() is UserBoardTileDialogData) &&
                !(inputViewDatas.First() is UserBoardTileViewData))
            {
                throw new ArgumentException("inputViewDatas");
            }

            #endregion

            // load selected view types
            UserBoardTile tile = session.QueryEntity<UserBoardTile>(inputViewDatas.First().EntityId);
                

            // transfer checked viewtypes to ..ContentCache
            if (inputViewDatas.First() is UserBoardTileDialogData)
            {
                UserBoardTileDialogData viewData = (UserBoardTileDialogData)inputViewDatas.First();
                // Applied before the recalculation so the dialog's selection is already in place
                // when the caches are refilled.
                InitializeTileContentViewDatas(session, viewData, tile);
            }

            CalculateTileContent(session, tile);

            // finally, response with the viewData of the tile.
            return ViewDataServiceFactory.QueryViewData<UserBoardTileViewData>(session, tile, 0);
        }

        /// <summary>
        /// Recomputes the content of every tile in every group of the board named by the single
        /// UserBoardViewData input, then returns the board's view data.
        /// </summary>
        public ViewData CalculateUserBoardTiles(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            #region Contracts.Requires

            if (inputViewDatas.Count() != 1)
            {
                throw new ArgumentException("inputViewDatas");
            }
            if (!(inputViewDatas.First() is UserBoardViewData))
            {
                throw new ArgumentException("inputViewDatas");
            }

            #endregion

            // load tiles from userboard
            UserBoard selectedUserBoard = session.QueryEntity<UserBoard>(inputViewDatas.First().EntityId);
            IList<Type> knownTypes = ViewData.GetKnownTypes().ToList();

            // recalculate all tiles
            foreach (UserBoardTileGroup group in selectedUserBoard.UserBoardTileGroups)
            {
                foreach (UserBoardTile tile in group.UserBoardTiles)
                {
                    CalculateTileContent(session, tile);
                }
            }

            return ViewDataServiceFactory.QueryViewData<UserBoardViewData>(session, selectedUserBoard, 0);
        }

        /// <summary>
        /// Refreshes a tile's content caches. It queries the view data extending the tile under
        /// "TileContents" and serializes each one into a cache row keyed by its view type UUID
        /// string. Existing rows not matched in this pass are deleted.
        /// </summary>
        public void CalculateTileContent(RiaSession session, UserBoardTile userBoardTile)
        {
            // query all viewDatas of active viewTypes
            IEnumerable<KeyValuePair<object, Type>> viewDatasentityToViewData =
                ViewDataServiceFactory.LoadExtendingEntities<UserBoardTileViewData>(session, "TileContents",
                                                                                    userBoardTile,
                                                                                    new List<Filter>());

            // These are the current contents. The tile's existing caches are then copied into a
            // list, and each match is taken out of it, so whatever remains after the loop is
            // stale.
            ViewDataCollection<ViewData> contentViewDatas = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(
                session, viewDatasentityToViewData, 0, new List<Filter>());


            // query UserBoardTileContentCaches from current userBoardTile
            var cachesToDelete = userBoardTile.UserBoardTileContentCaches.ToList();
            
            //Result of caching is a value that are associated with an "empty" stereotype. 
            // There is no support for stereotype editing in IE2 - and it is therefore concluded that it is ok to select 
            // prefereted stereoType (Name) ""  (Empty stereotype) by always setting Name = string.Empty;

            // loop on the queried viewDatas of active viewtypes and save/update in cache
            foreach (ViewData viewData in contentViewDatas.Items)
            {
                Type viewDataType = viewData.GetType();

                // load viewType from the viewData type
                ViewType viewType = session.GetViewType(viewDataType);
                // View data with no registered ViewType are skipped; they get no cache and cannot
                // claim an existing row.
                if (viewType == null)
                {
                    continue;
                }

                // try locate existing cache object
                var cacheObject = cachesToDelete.FirstOrDefault(tc => tc.ViewTypeUuid == viewType.ViewUuid.ToString());

                // if no cache object exist for that viewType - create it
                if (cacheObject == null)
                {
                    // Each new row gets the global UserBoardTileContentCache stereotype and an
                    // empty Name, the same as rows created from the dialog below.
                    cacheObject = new UserBoardTileContentCache(session)
                    {
                        UserBoardTile = userBoardTile,
                        ViewTypeUuid = viewType.ViewUuid.ToString(),
                        StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(UserBoardTileContentCache)),
                        Name = string.Empty
                    };
                    // A new row is saved once on creation and again after its value is set below.
                    session.SaveOrUpdate(cacheObject);   
                }
                else
                {
                    // remove found cache object from caches list (so they can be deleted not found after the loop)
                    cachesToDelete.Remove(cacheObject);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    // Serialized with the view data's runtime type, so the stored bytes must be
                    // read back with that same type.
                    DataContractSerializer serializer = new DataContractSerializer(viewDataType);
                    serializer.WriteObject(ms, viewData);
                    cacheObject.ValueAsByteArray = ms.ToArray();
                }
                
                session.SaveOrUpdate(cacheObject);
            }
            
            // finally - delete/remove not found cache objects
            foreach (var cachesToDeleteCur in cachesToDelete)
            {
                // Deletion comes last, after every current view type has had its chance to match a
                // row.
                session.Delete(cachesToDeleteCur);
            }            
        }

        /// <summary>
        /// Syncs the tile's cache rows with the dialog's checkboxes. An existing row for an
        /// unchecked view type is removed, and a checked view type without a row gets a new empty
        /// one. Checked types that already have a row, and unchecked types without one, are left
        /// alone.
        /// </summary>
        private void InitializeTileContentViewDatas(RiaSession session, UserBoardTileDialogData tileDialogData, UserBoardTile tile)
        {
            foreach (UserBoardViewTypeViewData viewType in tileDialogData.AvailableViewTypes.Items)
            {
                // load tileContentCache
                UserBoardTileContentCache cache = tile.UserBoardTileContentCaches.FirstOrDefault(
                    cur => cur.ViewTypeUuid == viewType.ViewUuid.ToString());

                if (cache != null)
                {
                    // remove unchecked viewtypes from cache collection
                    if (!viewType.IsChecked)
                    {
                        cache.Instance.Remove();
                    }
                }
                else
                {
                    if (viewType.IsChecked)
                    {
                        // add new cache object for checked viewType

                        ViewType selectedViewType = session.QueryEntity<ViewType>(viewType.EntityId);

                        // The UUID is taken from the loaded ViewType entity, the same value
                        // CalculateTileContent uses as its cache key.
                        var newCache = new UserBoardTileContentCache(session)
                        {
                            UserBoardTile = tile,
                            ViewTypeUuid = selectedViewType.ViewUuid.ToString(),
                            StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(UserBoardTileContentCache)),
                            Name = string.Empty
                        };
                        session.SaveOrUpdate(newCache);
                    }
                }
            }
        }
        
        /// <summary>
        /// Applies a full board layout sent by the client. Each group view data is matched to a
        /// group by Id string, or a new group is created. Each tile listed under it gets the sent
        /// IsFlowBreak and TileIndex and is moved into that group. Returns null if the first input
        /// is not a board view data.
        /// </summary>
        public ViewData UpdateUserBoard(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
                                        IEnumerable<Filter> filter)
        {
            UserBoardViewData currentModell = inputViewDatas.FirstOrDefault() as UserBoardViewData;

            if (currentModell == null)
            {
                return null;
            }

            UserBoard currentUserBoard = session.QueryEntity<UserBoard>(currentModell.EntityId);

            foreach (UserBoardTileGroupViewData userBoardTileGroupViewData in currentModell.UserBoardTileGroups.Items)
            {
                // Ids are compared as strings; a group id with no match creates a new unnamed
                // group.
                UserBoardTileGroup group = currentUserBoard.UserBoardTileGroups.FirstOrDefault(
                    g => g.Id.ToString() == userBoardTileGroupViewData.Id) ??
                                        CreateNewGroup(session, currentUserBoard);

                foreach (UserBoardTileViewData userBoardTileViewData in userBoardTileGroupViewData.UserBoardTiles.Items)
                {
                    var tile = session.QueryEntity<UserBoardTile>(userBoardTileViewData.EntityId);
                    tile.IsFlowBreak = userBoardTileViewData.IsFlowBreak;
                    tile.TileIndex = userBoardTileViewData.TileIndex;
                    SetTileGroup(session, tile, group);
                    session.SaveOrUpdate(tile);
                }
                session.SaveOrUpdate(group);
            }
            // Groups emptied by the moves are removed; indices stay as sent and are not
            // renumbered.
            DeleteEmptyTileGroups(currentUserBoard);
            session.SaveOrUpdate(currentUserBoard);
            return ViewDataServiceFactory.QueryViewData<UserBoardViewData>(session, currentUserBoard, 0);
        }

        /// <summary>
        /// Strips a project's tiles from the boards of users who are neither among its project
        /// users nor administrators in its parent organization. A null session or project does
        /// nothing.
        /// </summary>
        public static void RemoveProjectUserBoardTiles(RiaSession session, Project activeProject)
        {
            if (session == null || activeProject == null)
            {
                return;
            }

            // cache active working user ids for project
            IList<long> projectUserIds = activeProject.ProjectUsers.Select(projectUser => projectUser.User.DatabaseUser)
                    .Select(dbUser => dbUser.Id)
                    .ToList()
                ;

            // The project users' DatabaseUser ids are collected once above, so each tile's board
            // owner is checked by id.
            foreach (UserBoardTile boardTile in activeProject.GetUserBoardTiles(session))
            { 
                UserBoard tileUserBoard = boardTile.UserBoardTileGroup.UserBoard;

                // Delete the tile if the user board owner is NOT an active working user of the project AND NOT an administrator:
                DatabaseUser dbUser = tileUserBoard.DatabaseUser;
                if (projectUserIds.Contains(dbUser.Id) == false && dbUser.IsAdminInContext(activeProject.ParentOrganization) == false)
                {                    
                    DeleteTile(session, boardTile);
                    // The owner's board is renumbered right after each deletion.
                    ReIndexTiles(session, tileUserBoard);
                }
            }
        }

        /// <summary>
        /// Copies the context tile's CustomColor into the current user's project settings. If
        /// contextEntity is not a UserBoardTile, null is returned.
        /// </summary>
        public ViewData UpdateTileCustomColor(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
                                        IEnumerable<Filter> filter)
        {
            return TryUpdateProjectSettingsTileCustomColor(session, contextEntity as UserBoardTile);
        }

        /// <summary>
        /// Copies the tile's CustomColor into the current user's ProjectSettings for the tile's
        /// project, creating the settings if they are missing, and returns their view data. Returns
        /// null when there is no user or tile, when the tile's element is not a Project, or when
        /// any step inside the try throws.
        /// </summary>
        private static ViewData TryUpdateProjectSettingsTileCustomColor(RiaSession session, UserBoardTile targetTile)
        {
            ViewData projectSettingsViewData = null;

            DatabaseUser currentUser = session.GetDatabaseUser();

            if (currentUser == null || targetTile == null)
            {
                return projectSettingsViewData;
            }
            var targetTileElement = targetTile.Element;
            var tileProjectDetails = targetTileElement as Project;

            if (tileProjectDetails != null)
            {
                try
                {
                    var projectSettings = currentUser.GetProjectSettings(session, tileProjectDetails);
                    if (projectSettings != null)
                    {
                        // Existing settings keep all other values; only the color is overwritten.
                        projectSettings.CustomColor = targetTile.CustomColor;
                    }
                    else
                    {
                        projectSettings = new ProjectSettings(session)
                        {
                            Name = string.Empty,
                            DatabaseUser = currentUser,
                            ProjectUuid = tileProjectDetails.Uuid.ToString(),
                            StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectSettings)),
                            CustomColor = targetTile.CustomColor
                        };
                    }
                    session.SaveOrUpdate(projectSettings);
                    // Returning here means the catch and the null return below are reached only on
                    // failure or for non-project tiles.
                    return session.QueryViewData<ProjectSettingsViewData>(projectSettings, 0);
                }
                catch
                {
                    // Possible exceptions for deleted or missing stereotypes. 
                    // Ignore silently.
                }
            }
            return projectSettingsViewData;
        }

        /// <summary>
        /// Gets an extended UserBoard with the current users tiles and all other potential tiles (available organizations & projects)
        /// </summary>
        /// <remarks>
        /// This method is never used to actually save anything, so !!DO NOT USE THIS METHOD FOR SAVING ANYTHING!!
        /// </remarks>
        public ViewData GetUserBoardWithAllTiles(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Get the avaliable organizations and projects and set IsReadOnly to true. We always want to show all tiles.
            // No saving are done anyway so whatever name we use for the returned viewdata should not matter.
            UserBoardAvailableTilesViewData availableTiles = (UserBoardAvailableTilesViewData)ListAvailableTileItems(session, contextEntity, inputViewDatas, filter);
            // The content is exactly what ListAvailableTileItems builds, including its exception
            // for a user without a board; only the read-only flag is added.
            availableTiles.IsReadOnly = true;
            return availableTiles;
        }
    }
}
