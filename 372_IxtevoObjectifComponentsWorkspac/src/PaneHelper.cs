/*
 * Tracks which workspace contexts (an active profile, project or organization, each identified by
 * an EntityId) have been loaded, and which context each docking ContentPane was opened in. It also
 * drives the workspace's loading flag from a running count of loading panes. The static
 * GetActiveContextEntityId reads the current context from ApplicationService, and each instance
 * method that stores or checks a context builds an ActiveContextIdentifier from that result.
 * Identifiers compare only by entity type and id, so a stored parent matters only to
 * RemoveLoadedContext's cascade and never to lookups. All state lives in the instance's list,
 * dictionary and counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Windows.DockManager;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml
{
    internal class PaneHelper
    {
        /// <summary>
        /// Key for a context; the optional parent records the project or organization a profile was
        /// loaded under. Equality and hash use only EntityTypeId and Id, so two identifiers with
        /// different parents count as equal.
        /// </summary>
        public class ActiveContextIdentifier
        {
            public string EntityTypeId { get; private set; }
            public string Id { get; private set; }
            public ActiveContextIdentifier ParentContextIdentifier { get; private set; }

            /// <summary>
            /// Throws ArgumentNullException for a null entityId, so callers must check an id before
            /// building an identifier from it, including the parent's.
            /// </summary>
            public ActiveContextIdentifier(EntityId entityId, ActiveContextIdentifier parentContextIdentifier = null)
            {
                if (entityId == null)
                {
                    throw new ArgumentNullException(nameof(entityId));
                }
                EntityTypeId = entityId.EntityTypeId;
                Id = entityId.Id;
                ParentContextIdentifier = parentContextIdentifier;
            }

            public override int GetHashCode()
            {
                // XOR of both hashes, consistent with Equals because it also ignores the parent.
                return (EntityTypeId.GetHashCode() ^ Id.GetHashCode());
            }

            public override bool Equals(object obj)
            {
                var toCompareObj = obj as ActiveContextIdentifier;
                return toCompareObj != null && (toCompareObj.EntityTypeId == EntityTypeId && toCompareObj.Id == Id);
            }

            public static Boolean operator ==(ActiveContextIdentifier first, ActiveContextIdentifier second)
            {
                // The casts to object keep the null checks from recursing into this operator; two
                // nulls are equal, while a null and a non-null are not.
                return (object)first == null ? (object)second == null : first.Equals(second);
            }

            public static Boolean operator !=(ActiveContextIdentifier first, ActiveContextIdentifier second)
            {
                return !(first == second);
            }
        }

        /// <summary>
        /// Loaded contexts, kept free of duplicates by StoreActiveContextAsLoaded.
        /// </summary>
        private readonly List<ActiveContextIdentifier> _loadedContexts = new List<ActiveContextIdentifier>();
        /// <summary>
        /// The context each pane was first stored under; an entry stays until RemoveContextForPane
        /// removes it.
        /// </summary>
        private readonly Dictionary<ContentPane, ActiveContextIdentifier> _pane2Context = new Dictionary<ContentPane, ActiveContextIdentifier>();
        /// <summary>
        /// Net count of pane loads in progress, maintained by AddPaneLoadingCount and
        /// ResetPaneLoadingCount.
        /// </summary>
        private int _paneLoadingCount;

        public void RemoveLoadedContext(EntityId contextEntityId)
        {
            if (contextEntityId != null)
            {
                // The probe needs no parent because equality ignores it.
                var activeContextIdentifier = new ActiveContextIdentifier(contextEntityId, null);
                // Removes the context itself and every entry whose parent matches it, so removing
                // a project also drops the profiles loaded under it. ToList snapshots the matches
                // so the list is not changed while it is enumerated. An entry without a parent
                // fails the parent test, because == with exactly one null side is false.
                foreach (var curActiveContextIdentifier in _loadedContexts.Where(cur => cur == activeContextIdentifier || cur.ParentContextIdentifier == activeContextIdentifier).ToList())
                {
                    _loadedContexts.Remove(curActiveContextIdentifier);
                }
            }
        }

        /// <summary>
        /// Clear information about opened contexts
        /// </summary>
        public void ClearLoadedContexts()
        {
            _loadedContexts.Clear();
        }

        /// <summary>
        /// Stores active context as loaded.
        /// </summary>
        public void StoreActiveContextAsLoaded()
        {
            // The child is the active profile if there is one, otherwise the same project or
            // organization that becomes the parent.
            EntityId childContextEntityId = GetActiveContextEntityId(true); // profile is allowed
            EntityId parentContextEntityId = GetActiveContextEntityId(false);
            if (childContextEntityId != null)
            {
                // Contains compares only the child, so a context already loaded under a different
                // parent is not added again.
                var activeContextIdentifier = new ActiveContextIdentifier(childContextEntityId, new ActiveContextIdentifier(parentContextEntityId, null));
                if (!_loadedContexts.Contains(activeContextIdentifier))
                {
                    _loadedContexts.Add(activeContextIdentifier);
                }
            }
        }

        /// <summary>
        /// Determines whether the active context is stored.
        /// </summary>
        /// <returns>
        /// true if the active context is stored; otherwise, false.
        /// </returns>
        public bool IsActiveContextStored()
        {
            EntityId childContextEntityId = GetActiveContextEntityId(true); // profile is allowed
            if (childContextEntityId != null)
            {
                var activeContextIdentifier = new ActiveContextIdentifier(childContextEntityId, null);
                return _loadedContexts.Contains(activeContextIdentifier);
            }
            return false;
        }

        /// <summary>
        /// Stores active context for a given pane (if a pane is not already opened in a given context).
        /// </summary>
        /// <returns>true if a pane can be opened in a context, false otherwise</returns>
        public bool StoreActiveContextForPane(ContentPane pane)
        {
            // Both must exist: active is the project or organization, and activeIgnoreProfile
            // prefers the active profile over them.
            var active = GetActiveContextEntityId(false);
            var activeIgnoreProfile = GetActiveContextEntityId(true);
            if (activeIgnoreProfile == null || active == null)
            {
                return false;
            }

            var activeContext = new ActiveContextIdentifier(activeIgnoreProfile, new ActiveContextIdentifier(active, null));

            // The first call for a pane binds it to the current context and allows the pane to
            // open.
            if (!_pane2Context.ContainsKey(pane))
            {
                _pane2Context.Add(pane, activeContext);
                return true;
            }

            // Later calls allow the pane only in the context it was bound to. Because == ignores
            // the parent, a profile matches whichever project it sits under. Any other context
            // returns false and leaves the binding unchanged.
            if (_pane2Context[pane] == activeContext)
            {
                // context is already stored for a pane
                return true;
            }

            return false;
        }

        public ActiveContextIdentifier GetContextForPane(ContentPane pane)
        {
            if (_pane2Context.ContainsKey(pane))
            {
                return _pane2Context[pane];
            }

            return null;
        }

        public bool HasContextForPane(ContentPane pane)
        {
            return _pane2Context.ContainsKey(pane);
        }

        public void RemoveContextForPane(ContentPane pane)
        {
            // Null returns early rather than reaching the dictionary, whose key lookup throws on a
            // null key.
            if (pane == null)
            {
                return;
            }

            if (_pane2Context.ContainsKey(pane))
            {
                _pane2Context.Remove(pane);
            }
        }

        /// <summary>
        /// Gets the active context entity id.
        /// </summary>
        /// <param name="profileAllowed">if set to <c>true</c> profile is allowed as a context.</param>
        /// <param name="checkWorkspaceVisibility">if set to <c>true</c> consider workspace visibility.</param>
        /// <returns></returns>
        public static EntityId GetActiveContextEntityId(bool profileAllowed, bool checkWorkspaceVisibility)
        {
            // With the visibility check on, a hidden workspace yields no context at all, even when
            // a profile is active.
            if (checkWorkspaceVisibility && !ApplicationService.WorkspaceIsVisible)
            {
                return null;
            }
            // An active profile wins when allowed. Otherwise the active project is preferred, and
            // the organization is used only when no project is active.
            if (profileAllowed && ApplicationService.ActiveProfile != null)
            {
                return ApplicationService.ActiveProfile.EntityId;
            }

            ViewModel contextViewModel = (ViewModel)ApplicationService.WorkspaceMenu?.ToWorkspaceMenuViewModel()?.ActiveProject
                                   ?? ApplicationService.WorkspaceMenu?.ToWorkspaceMenuViewModel()?.ActiveOrganization;

            return contextViewModel?.EntityId;
        }

        /// <summary>
        /// Shorthand that never checks workspace visibility.
        /// </summary>
        public static EntityId GetActiveContextEntityId(bool profileAllowed = false)
        {
            return GetActiveContextEntityId(profileAllowed, false);
        }

        /// <summary>
        /// Add increment to pane loading count.
        /// </summary>
        /// <param name="increment"></param>
        public void AddPaneLoadingCount(int increment)
        {
            var workspace = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();

            // Positive increments count loads that start and negative ones count loads that
            // finish. For example, +1, +1, -1 leaves 1 and the flag stays true; one more -1
            // reaches 0 and clears the flag. The count can drop below zero, and the flag then
            // stays false until the count climbs above zero again.
            _paneLoadingCount += increment;
            if (_paneLoadingCount > 0)
            {
                workspace.IsLoadingProjectOrOrganizationPaneContent = true;
            }
            if (_paneLoadingCount <= 0)
            {
                workspace.IsLoadingProjectOrOrganizationPaneContent = false;
            }
        }

        /// <summary>
        /// Reset pane loading
        /// </summary>
        public void ResetPaneLoadingCount()
        {
            var workspace = ApplicationService.WorkspaceMenu.ToWorkspaceMenuViewModel();
            // Sets the count and the flag together so that the next AddPaneLoadingCount starts
            // from zero.
            _paneLoadingCount = 0;
            workspace.IsLoadingProjectOrOrganizationPaneContent = false;
        }
    }
}
