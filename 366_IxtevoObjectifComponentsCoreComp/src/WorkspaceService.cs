/*
 * Gives static access to one shared IWorkspaceService, which a host installs with
 * SetWorkspaceServiceInstance. The other methods forward their arguments, out parameters and
 * results to that instance unchanged. Installing an instance also sets
 * CommandsAndHandlersAndExtensionsService.ContextParentIdProvider to a function that reads the
 * active project and organization from whichever instance is current when it runs. Most forwarding
 * methods first check for an instance and throw NullReferenceException with a message when none is
 * set. The members from CurrentUserIsProjectAdminInContext onwards call straight through.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    public static class WorkspaceService
    {
        /// <summary>
        /// Static and shared by every caller, and each method reads it at call time.
        /// </summary>
        private static IWorkspaceService _instance;

        /// <summary>
        /// Returns null before an instance is set, so code that reads Instance directly must check
        /// for null itself.
        /// </summary>
        public static IWorkspaceService Instance
        {
            get { return _instance; }
                
        }

        public static void SetWorkspaceServiceInstance(IWorkspaceService instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            // Interlocked.Exchange swaps the reference atomically. The provider assigned next
            // reads _instance each time it runs, so replacing the instance later also changes what
            // it returns. It yields the organization id only when a project is active and the
            // organization's EntityId.Id parses as a long. A missing project, organization,
            // EntityId or Id, or text such as "abc", gives 0. Example: an active project with Id
            // "42" gives 42.
            Interlocked.Exchange(ref _instance, instance);

            // The organization of an open project is the context that holds the session context.
            CommandsAndHandlersAndExtensionsService.ContextParentIdProvider = () =>
                _instance.GetActiveProject() != null && long.TryParse(_instance.GetActiveOrganization()?.EntityId?.Id, out long organizationId) ? organizationId : 0;
        }

        /// <summary>
        /// The guard here, repeated in the methods down to CurrentContextIsTemplate, turns an unset
        /// service into a NullReferenceException whose message names WorkspaceService.
        /// </summary>
        public static void InitWorkspaceMenu()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.InitWorkspaceMenu();
        }

        public static ViewModel GetActiveContext()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetActiveContext();
        }

        public static long GetActiveContextId()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetActiveContextId();
        }

        public static string GetActiveContextName()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetActiveContextName();
        }

        /// <summary>
        /// The ContextParentIdProvider installed in SetWorkspaceServiceInstance makes the same
        /// call, so what the instance returns here also decides the provider's organization id.
        /// </summary>
        public static ViewModel GetActiveOrganization()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetActiveOrganization();
        }

        /// <summary>
        /// The EntityId is passed on unchecked, so a null argument reaches the instance as null.
        /// </summary>
        public static ViewModel GetActiveOrganizationById(EntityId entityId)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetActiveOrganizationById(entityId);
        }

        /// <summary>
        /// The ContextParentIdProvider also reads this. When it returns null, the provider yields 0
        /// whatever the organization is.
        /// </summary>
        public static ViewModel GetActiveProject()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetActiveProject();
        }

        public static ViewModel GetActiveProjectUser()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetActiveProjectUser();
        }

        public static ViewModel GetActiveProjectById(EntityId entityId)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetActiveProjectById(entityId);
        }

        /// <summary>
        /// The sequence is returned just as the instance produced it; nothing here buffers or
        /// copies it.
        /// </summary>
        public static IEnumerable<ViewModel> GetAvailableStateMachinesForActiveContext()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.GetAvailableStateMachinesForActiveContext();
        }

        public static bool IsActiveOrganization(EntityId entityId)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.IsActiveOrganization(entityId);
        }

        public static bool IsActiveProject(EntityId entityId)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.IsActiveProject(entityId);
        }

        public static bool IsInActiveContext(EntityId entityId)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.IsInActiveContext(entityId);
        }

        public static void UpdatePendingDeleteStateForOrganization(EntityId currentOrganizationId, bool isDeletePending)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.UpdatePendingDeleteStateForOrganization(currentOrganizationId, isDeletePending);
        }

        public static void UpdatePendingDeleteStateForProject(EntityId currentProjectId, bool isDeletePending)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.UpdatePendingDeleteStateForProject(currentProjectId, isDeletePending);
        }

        public static void ClearActiveContexts()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.ClearActiveContexts();
        }

        public static void RefreshActiveUser()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.RefreshActiveUser();
        }

        public static void RefreshWorkspace()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.RefreshWorkspace();
        }

        /// <summary>
        /// Each RefreshBackstageMenu overload forwards to the matching instance overload, and
        /// neither calls the other here.
        /// </summary>
        public static void RefreshBackstageMenu()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.RefreshBackstageMenu();
        }

        public static void RefreshBackstageMenu(bool refreshContextViewModel)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.RefreshBackstageMenu(refreshContextViewModel);
        }

        /// <summary>
        /// If the guard throws, the out parameters are never assigned and the caller receives only
        /// the exception. Otherwise both out values and the result come straight from the instance.
        /// </summary>
        public static bool TryOpenContextWorkspace(EntityId elementId, out ViewModel contextViewModel, out string errorMessage)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.TryOpenContextWorkspace(elementId, out contextViewModel, out errorMessage);
        }

        /// <summary>
        /// Forwards the same way as the EntityId overload, but the context is named by a
        /// ContextKind and a numeric id.
        /// </summary>
        public static bool TryOpenContextWorkspace(ContextKind contextKind, long contextId, out ViewModel contextViewModel, out string errorMessage)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.TryOpenContextWorkspace(contextKind, contextId, out contextViewModel, out errorMessage);
        }

        /// <summary>
        /// Both OpenProjectWorkspace overloads forward to the matching instance overload and return
        /// its bool unchanged.
        /// </summary>
        public static bool OpenProjectWorkspace(EntityId projectEntityId)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.OpenProjectWorkspace(projectEntityId);
        }

        public static bool OpenProjectWorkspace(ViewModel projectViewModel)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.OpenProjectWorkspace(projectViewModel);
        }

        public static bool OpenOrganizationWorkspace(EntityId organizationEntityId)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.OpenOrganizationWorkspace(organizationEntityId);
        }

        public static bool OpenOrganizationWorkspace(ViewModel viewModel)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.OpenOrganizationWorkspace(viewModel);
        }

        public static void UpdateActiveProfile()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.UpdateActiveProfile();
        }

        public static void ChangeProfile(EntityId profileId)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.ChangeProfile(profileId);
        }

        /// <summary>
        /// CloseWorkspace passes no context, while the next two methods hand the given context view
        /// model to the instance.
        /// </summary>
        public static void CloseWorkspace()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.CloseWorkspace();
        }

        public static void CloseCurrentWorkspace(ViewModel contextViewModel)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.CloseCurrentWorkspace(contextViewModel);
        }

        public static void CloseDeleteProjectWorkspace(ViewModel contextViewModel)
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.CloseDeleteProjectWorkspace(contextViewModel);
        }

        public static void ShowOrganizationNavigationBar()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.ShowOrganizationNavigationBar();
        }

        public static void RefreshWorkspaceLayoutSettings()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.RefreshWorkspaceLayoutSettings();
        }

        public static void UpdateSessionInfo()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            _instance.UpdateSessionInfo();
        }

        public static bool CurrentUserIsAdminInContext()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.CurrentUserIsAdminInContext();
        }

        public static bool CurrentContextIsPortfolio()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.CurrentContextIsPortfolio();
        }

        public static bool CurrentContextIsProgram()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.CurrentContextIsProgram();
        }

        public static bool CurrentContextIsTemplate()
        {
            if (_instance == null)
                throw new NullReferenceException("WorkspaceService Instance not set.");

            return _instance.CurrentContextIsTemplate();
        }

        /// <summary>
        /// From here to the end there is no null guard. Calling before SetWorkspaceServiceInstance
        /// throws a NullReferenceException from the dereference itself, without the message the
        /// methods above give.
        /// </summary>
        public static bool CurrentUserIsProjectAdminInContext()
        {
            return _instance.CurrentUserIsProjectAdminInContext();
        }

        /// <summary>
        /// Both the bool and projectKind come from the instance unchanged.
        /// </summary>
        public static bool TryGetProjectKindOfActiveContext(out ProjectKind projectKind)
        {
            return _instance.TryGetProjectKindOfActiveContext(out projectKind);
        }

        /// <summary>
        /// The nullable result is passed through, so a null from the instance reaches the caller as
        /// null.
        /// </summary>
        public static ExportImportRights? GetActiveDatabaseUserExportImportRights()
        {
            return _instance.GetActiveDatabaseUserExportImportRights();
        }

        public static ExportImportRights? GetActiveUserExportImportRights()
        {
            return _instance.GetActiveUserExportImportRights();
        }

        public static ExportImportRights? GetActiveProjectUserExportImportRights()
        {
            return _instance.GetActiveProjectUserExportImportRights();
        }
        
        /// <summary>
        /// executeAsync is forwarded unchanged, so the instance decides whether the refresh runs
        /// asynchronously.
        /// </summary>
        public static void RefreshStereoTypeCache(bool executeAsync)
        {
           _instance.RefreshStereoTypeCache(executeAsync);
        }
    }
}
