/*
 * Holds one IBackstageService set at startup and forwards the project, organization, create-menu,
 * context and user-board calls to it unchanged. SetBackstageServiceInstance must run before any
 * forwarding method; until then each of those methods throws, while Instance just returns null.
 */
using System;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
    /// <summary>
    /// Static access point that forwards every call to one IBackstageService, which the client
    /// registers through SetBackstageServiceInstance before use.
    /// </summary>
    public static class BackstageService
    {
        /// <summary>
        /// Written only through Interlocked.Exchange; a later registration replaces an earlier one.
        /// </summary>
        private static IBackstageService _instance;

        /// <summary>
        /// Null until an implementation has been set.
        /// </summary>
        public static IBackstageService Instance
        {
            get { return _instance; }
        }

        public static void SetBackstageServiceInstance(IBackstageService instance)
        {
            // Null is rejected so that registering can never put the class back into its unset
            // state.
            if (instance == null)
                throw new ArgumentNullException("instance");

            // The exchange makes the write atomic; the previous instance it returns is dropped.
            Interlocked.Exchange(ref _instance, instance);
        }

        public static void InitProjectMenu(EntityId entityId, EntityId ownerEntityId, ProjectKind projectKind, string projectStereoTypeHierarchy)
        {
            GetInstance().InitProjectMenu(entityId, ownerEntityId, projectKind, projectStereoTypeHierarchy);
        }

        public static void InitOrganizationMenu(EntityId entityId, EntityId ownerEntityId, OrganizationKind organizationKind)
        {
            GetInstance().InitOrganizationMenu(entityId, ownerEntityId, organizationKind);
        }

        public static void ActivateCreateMenu()
        {
            GetInstance().ActivateCreateMenu();
        }

        public static void DisposeMenusForContext()
        {
            GetInstance().DisposeMenusForContext();
        }

        public static void LoadUserBoard()
        {
            GetInstance().LoadUserBoard();
        }

        public static void LoadLastOrSelectedContext()
        {
            GetInstance().LoadLastOrSelectedContext();
        }

        /// <summary>
        /// Shared check of the forwarding methods: a missing registration surfaces as a
        /// NullReferenceException with this message rather than as a bare null dereference.
        /// </summary>
        private static IBackstageService GetInstance()
        {
            if (_instance == null)
                throw new NullReferenceException("BackstageService Instance not set.");

            return _instance;
        }
    }
}
