using System;
using System.Threading;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// This class is the main interface to the DialogContextCache container.
    /// </summary>
    public static class DialogContextCache
    {
        /// <summary>
        /// Null until SetDialogCacheInstance is called; every member that goes through Instance
        /// throws until then.
        /// </summary>
        private static IDialogContextCache _instance = null;

        /// <summary>
        /// Returns the instance of the current DialogContext container instance.
        /// </summary>
        public static IDialogContextCache Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Sets the projects concrete implementation of a DialogContextCache into the RiA framework.
        /// The provided instance should use "thread static" variables.
        /// </summary>
        /// <param name="instance">The desired instance of the IDialogContextCache.</param>
        public static void SetDialogCacheInstance(IDialogContextCache instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            // Atomic swap; later calls use the new instance.
            Interlocked.Exchange(ref _instance, instance);
        }

        /// <summary>
        /// Adds the current EntityId context to the cache.
        /// </summary>
        /// <param name="contextEntityId">The EntityId context.</param>
        public static void AddDialogContext(EntityId contextEntityId)
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IDialogContextCache Instance not set.");
            }
            Instance.AddDialogContext(contextEntityId);
        }

        /// <summary>
        /// Determines whether the cache contains the indicated EntityId context.
        /// </summary>
        /// <param name="contextEntityId">The desired EntityId context.</param>
        /// <returns>True if hit; false otherwise.</returns>
        public static bool ContainsDialogContext(EntityId contextEntityId)
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IDialogContextCache Instance not set.");
            }
            return Instance.ContainsDialogContext(contextEntityId);
        }

        /// <summary>
        /// Removes the EntityId context by given instanceId but the cache is given free in
        /// case of additional request for DialogContext creation.
        /// </summary>
        /// <param name="contextEntityId">The EntityId context.</param>
        public static void RemoveDialogContext(EntityId contextEntityId)
        {
            if (Instance == null)
            {
                throw new NullReferenceException("IDialogContextCache Instance not set.");
            }
            Instance.RemoveDialogContext(contextEntityId);
        }

        /// <summary>
        /// Adds the current EntityId context to the cache.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel for dialog models.</param>
        public static void AddDialogContext(ViewModel contextViewModel)
        {
            // View models that are not dialog models are ignored quietly rather than throwing,
            // unlike the EntityId overloads.
            var dialogVM = contextViewModel as IDialogModel;
            if (dialogVM == null)
            {
                return;
            }
            var exDialogVM = dialogVM as IExtendedDialogModel;
            // Extended dialogs register their explicit context entity; other dialogs use their own
            // EntityId.
            AddDialogContext(exDialogVM != null ? exDialogVM.ContextEntityId : contextViewModel.EntityId);
        }

        /// <summary>
        /// Removes the EntityId context by given instanceId but the cache is given free in
        /// case of additional request for DialogContext creation.
        /// </summary>
        /// <param name="contextViewModel">Contains the EntityId context.</param>
        public static void RemoveDialogContext(ViewModel contextViewModel)
        {
            var dialogVM = contextViewModel as IDialogModel;
            if (dialogVM == null)
            {
                return;
            }
            var exDialogVM = dialogVM as IExtendedDialogModel;
            // Uses the same key choice as AddDialogContext, so an add and its remove hit the same
            // entry.
            RemoveDialogContext(exDialogVM != null ? exDialogVM.ContextEntityId : contextViewModel.EntityId);
        }
    }
}
