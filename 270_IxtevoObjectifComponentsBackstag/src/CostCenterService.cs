/*
 * Serves the cost center commands. ExecuteCommand maps an operation id to one handler, and each
 * handler takes the caller from the session, checks the caller's state or rights, and reads or
 * writes through the session. Listing, refreshing and the name checks all use GetCostCenters,
 * which loads every cost center and can drop disabled ones in memory. Assigning users takes two
 * calls. InitializeAvailableUserDialog builds the pick list without users already assigned, then
 * AssignUsers saves one CostCenterResource per picked user against the context cost center.
 * AssignUserAutomatically is the static entry that attaches a user to every flagged cost center.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

#endregion // Imports

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{

    public class CostCenterService : IModelService
    {
        #region IModelService Members

        /// <summary>
        /// Matches operationId by exact, case-sensitive string comparison. Any id not listed,
        /// including null, throws, so a new operation needs both a handler and a branch here.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "QueryCostCenters")
            {
                result = QueryCostCenters(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshCostCenters")
            {
                result = RefreshCostCenters(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteCostCenters")
            {
                result = DeleteCostCenters(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AssignUsers")
            {
                result = AssignUsers(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitializeAvailableUserDialog")
            {
                result = InitializeAvailableUserDialog(session, contextEntity, inputViewDatas, filter);
            }
            else throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return result;
        }

        public ViewData QueryCostCenters(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null) throw new ArgumentNullException("session");

            var databaseUser = session.GetDatabaseUser();

            // A disabled caller is refused before any data is read.
            if (databaseUser.IsDisabled)
            {
                throw new Exception("CostCenterServíce_Exception_CurrentUserDisabled");
            }

            // Builds the container view data with no source entity. A null result is treated as a
            // hard error rather than returned.
            var result = ViewDataServiceFactory.QueryViewData<CostCentersViewData>(session, null, ViewDataTransferOptions.Default);
            
            if (result == null)
            {
                throw new Exception("CostCenterViewData is null.");
            }

            // Administrative mode mirrors the caller's administrator flag.
            result.IsAdministrativeMode = databaseUser.IsAdministrator;

            // Passes true, so disabled cost centers are listed too, and each entity is converted
            // into a CostCenterViewData.
            IList<CostCenter> costCenterList = GetCostCenters(session, true);
            result.CostCenters = ViewDataServiceFactory.QueryViewDataCollection<CostCenterViewData>(session, costCenterList, ViewDataTransferOptions.Default);

            return result;
        }

        /// <summary>
        /// Loads all CostCenter rows through the NHibernate ISession behind the RiaSession. When
        /// includeDisabledCostCenters is false, disabled rows are filtered out in memory: enabled A
        /// and disabled B give [A]. The cast expects the session to be NHibernate backed.
        /// </summary>
        private static IList<CostCenter> GetCostCenters(RiaSession session, bool includeDisabledCostCenters)
        {
            ICriteria costCenterCriteria = (session.PlatformSpecificSession as NHibernateSession).NHibernateISession.CreateCriteria(typeof(CostCenter));
            IList<CostCenter> costCenterList = costCenterCriteria.List<CostCenter>();
            if (!includeDisabledCostCenters)
            {
                costCenterList = costCenterCriteria.List<CostCenter>().Where(costcenter => !costcenter.IsDisabled).ToList();
            }
            return costCenterList;
        }

        public ViewData RefreshCostCenters(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (inputViewDatas == null) throw new ArgumentNullException("inputViewDatas");
            
            // Only the first input item is read, and it must be CostCentersViewData. Its
            // InstanceId is all that is taken from it.
            var inputViewData = inputViewDatas.FirstOrDefault() as CostCentersViewData;
            if (inputViewData == null)
            {
                throw new ArgumentException("wrong InputViewData for RefreshCostCenters service method. CostCentersViewData expected.");
            }

            var databaseUser = session.GetDatabaseUser();
            if (databaseUser.IsDisabled)
            {
                throw new Exception("User executing RefreshCostCenters is no more accessible.");
            }

            // Rebuilds the list from the database the same way as QueryCostCenters, then copies
            // the caller's InstanceId so the reply carries the id of the view instance that asked.
            var result = ViewDataServiceFactory.QueryViewData<CostCentersViewData>(session, null, ViewDataTransferOptions.Default);
            IList<CostCenter> costCenterList = GetCostCenters(session, true);
            result.CostCenters = ViewDataServiceFactory.QueryViewDataCollection<CostCenterViewData>(session, costCenterList, ViewDataTransferOptions.Default);
            result.InstanceId = inputViewData.InstanceId;
            result.IsAdministrativeMode = databaseUser.IsAdministrator;
            return result;
        }

        public static bool NameAlreadyExists(RiaSession session, string name)
        {
            // Checks all cost centers, disabled ones included, ignoring case under invariant
            // rules: "Sales" matches an existing "SALES".
            return GetCostCenters(session, true).Any(costCenter => costCenter.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        public static bool ShortNameAlreadyExists(RiaSession session, string shortName)
        {
            // Cost centers with no short name never match, so they cannot collide with any short
            // name passed in.
            return GetCostCenters(session, true).Any(costCenter => costCenter.ShortName != null && costCenter.ShortName.Equals(shortName, StringComparison.InvariantCultureIgnoreCase));
        }

        public ViewData DeleteCostCenters(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null) throw new ArgumentNullException("session");

            var databaseUser = session.GetDatabaseUser();
            // Only enabled administrators may delete. Everyone else gets a message-formatted
            // exception naming their login.
            if (!databaseUser.IsAdministrator || databaseUser.IsDisabled)
            {
                throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
            }

            string warningMessages = string.Empty;

            // Handles each input item in turn and appends its returned text. A throw on any item
            // stops the loop for the remaining items.
            foreach (ViewData inputViewData in inputViewDatas)
            {
                warningMessages += RemoveCostCenter(session, inputViewData);
            }

            var result = new ResultViewData { StringResult = warningMessages };

            return result;
        }

        private string RemoveCostCenter(RiaSession session, ViewData costCenterView)
        {
            // Items with no EntityId have nothing stored to remove and are skipped.
            if (costCenterView.EntityId == null)
            {
                return string.Empty;
            }

            var costCenter = EntityService.QueryEntity<CostCenter>(session, costCenterView.EntityId);
            // An id that no longer loads is reported as a version conflict rather than skipped,
            // which aborts the whole delete call.
            if (costCenter == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            costCenter.Remove();

            return string.Empty;
        }

        public ViewData AssignUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (inputViewDatas == null) throw new ArgumentNullException("inputViewDatas");
            // Only the first input item is read. It carries the users chosen in the dialog.
            var userDialogData = inputViewDatas.FirstOrDefault() as ChooseUserDialogData;

            if (userDialogData == null)
            {
                throw new Exception("wrong InputViewData for InitializeAvailableDatabaseUserDialog service method. ChooseDatabaseUserDialogData expected.");
            }

            // The context entity is the target cost center. A context of any other type becomes
            // null here and is passed on unchanged.
            var costCenter = contextEntity as CostCenter;
            CreateCostCenterResource(session, userDialogData, costCenter);
            // Always returns null. The effect is the CostCenterResource rows saved into the
            // session.
            return null;
        }

        private void CreateCostCenterResource(RiaSession session, ChooseUserDialogData userDialogData, CostCenter costCenter)
        {
            // A dialog with no user list assigns nothing.
            if (userDialogData.AvailableUsers == null) return;

            // Creates one CostCenterResource per listed user. Users whose id no longer loads are
            // skipped without error.
            foreach (var availableUserViewData in userDialogData.AvailableUsers.Items)
            {
                User user = EntityService.QueryEntity<User>(session, availableUserViewData.EntityId);

                if (user == null)
                {
                    continue;
                }

                var costCenterResource = new CostCenterResource { User = user, CostCenter = costCenter };
                session.SaveOrUpdate(costCenterResource);
            }
        }

        public ViewData InitializeAvailableUserDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (inputViewDatas == null) throw new ArgumentNullException("inputViewDatas");

            // Starts from freshly initialized dialog data rather than querying an existing entity.
            var result = ViewDataServiceFactory.InitViewData<ChooseUserDialogData>(session, null);
            if (result == null) throw new ArgumentNullException("ChooseDatabaseUserDialogData can not be null");

            // Query all available database users
            IList<User> organizationUsers = DatabaseUserService.GetUsers(session, false);

            // When users are found, drops those already assigned and converts the rest into
            // AvailableUserViewData. Otherwise AvailableUsers stays as initialized.
            if (organizationUsers != null)
            {
                RemoveAssignedUsers(session, inputViewDatas, organizationUsers);

                result.AvailableUsers = ViewDataServiceFactory.QueryViewDataCollection<AvailableUserViewData>(session, organizationUsers, ViewDataTransferOptions.Default);
            }
            return result;
        }

        private void RemoveAssignedUsers(RiaSession session, IEnumerable<ViewData> inputViewDatas, IList<User> organizationUsers)
        {
            foreach (ViewData inputViewData in inputViewDatas)
            {
                // Only CostCenterUserEntryViewData items count as existing assignments. Other
                // input types are skipped.
                var ccUserEntryViewData = inputViewData as CostCenterUserEntryViewData;
                if (ccUserEntryViewData == null) continue;

                // Remove already assigned users
                User assignedUser = EntityService.QueryEntity<User>(session, ccUserEntryViewData.UserId);

                // Removes the assigned user from the caller's list in place, so users A, B and C
                // with B assigned leave A and C.
                if (assignedUser != null && organizationUsers.Any(ccUser => ccUser.Equals(assignedUser)))
                {
                    organizationUsers.Remove(assignedUser);
                    continue;
                }
            }
        }
        #endregion

        /// <summary>
        /// Attaches a user to every enabled cost center whose AssignUsersAutomatically flag is set,
        /// saving one CostCenterResource for each. Three cost centers where only one is both
        /// enabled and flagged yield one resource.
        /// </summary>
        public static void AssignUserAutomatically(RiaSession session, User user)
        {
            foreach (CostCenter assignCostCenter in GetCostCenters(session, false))
            {
                // Null entries and cost centers without the flag are passed over.
                if (assignCostCenter == null || !assignCostCenter.AssignUsersAutomatically || assignCostCenter.IsDisabled) continue;
                // Assign new User to CostCenter
                var costCenterUserViewData = new CostCenterResource
                {
                    User = user,
                    CostCenter = assignCostCenter
                };
                session.SaveOrUpdate(costCenterUserViewData);
            }
        }
    }
}
