/*
 * Builds a client-side submenu of sharing commands for the element behind a view model: each
 * command saves a link file, saves a hyperlink or creates a link mail. ShowDynamicCommands decides
 * whether the submenu appears. It requires a non-revision view model whose resolved entity id
 * grants read access and lies in the current session context. GetDynamicCommands resolves that
 * same id through GetContextEntityId and eagerly builds the commands: three general ones, then
 * three more for each geographical region that has a web service URL. All commands from one call
 * share a single initialised ElementViewModel, and an exception while building is logged and
 * yields an empty list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices
{
    /// <inheritdoc cref="IDynamicViewModelCommandExtension" />
    public class ShareElementCommandExtension : IDynamicViewModelCommandExtension
    {
        #region IDynamicViewModelCommandExtension Members

        /// <inheritdoc cref="IDynamicViewModelCommandExtensionBase.Name" />
        public string Name => GetType().FullName;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.CommandExtensionKind" />
        public CommandExtensionKind CommandExtensionKind => CommandExtensionKind.Application;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.LoadSubItemsLazy" />
        public bool LoadSubItemsLazy => true;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.CreateSubMenu" />
        public bool CreateSubMenu => true;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.SubMenuName" />
        public string SubMenuName => (string)(object)LocalizationService.Localize("DynamicViewModelCommand_SubMenu_ShareElement");

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.CommandPosition" />
        public int CommandPosition => 2;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.NoLazySubItemsMessage" />
        public string NoLazySubItemsMessage => "DynamicViewModelCommand_SubMenu_ElementNotShareable";

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.GroupName" />
        public string GroupName => "NavigationCommands";

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.Weight" />
        public long Weight => 0L;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.ExecutionContext" />
        public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Client;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.ShowInContextMenu" />
        public virtual bool ShowInContextMenu => false;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.ShowInExtendedContextMenuOnly" />
        public virtual bool ShowInExtendedContextMenuOnly => false;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.ContextRequiredAccessKind" />
        public virtual AccessKind ContextRequiredAccessKind => AccessKind.Read;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.RequiresEqualityAccessKindCheck" />
        public virtual bool RequiresEqualityAccessKindCheck => false;

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.GetDynamicCommands(ViewModel)" />
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel)
        {
            // A null context yields no commands and logs nothing, unlike the failure path below.
            if (contextViewModel == null)
            {
                return Enumerable.Empty<DynamicViewModelCommand>();
            }

            // The try also covers id resolution, so an exception from the reflected
            // CurrentStateContextEntityId getter is logged here rather than reaching the caller.
            try
            {
                EntityId contextElementId = GetContextEntityId(contextViewModel);
                // Resolution yields null when the reflected property returns null or a value that
                // is not an EntityId, since GetContextEntityId uses an as-cast.
                if (contextElementId == null)
                {
                    return Enumerable.Empty<DynamicViewModelCommand>();
                }

                // BuildDynamicCommands is an iterator, so it is enumerated here. An exception
                // from ElementViewModel.Init or the region settings is thrown inside this try
                // and is handled by the catch below.
                return this.BuildDynamicCommands(contextElementId).ToList();
            }
            catch (Exception ex)
            {
                // Only the exception is logged, and the caller receives the same empty result as
                // when no element exists, so it cannot tell a failure from an element that offers
                // nothing.
                ErrorProvider.Instance.LogError(ex.Message, ex);
                return Enumerable.Empty<DynamicViewModelCommand>();
            }
        }

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.GetDynamicCommands(ViewModel, EntityId, EntityId)" />
        public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(
            ViewModel contextViewModel,
            EntityId contextElementId,
            EntityId currentStateId)
        {
            // This overload, which receives explicit element and state ids, offers no commands;
            // only the view-model overload builds any.
            return Enumerable.Empty<DynamicViewModelCommand>();
        }

        /// <inheritdoc cref="IDynamicViewModelCommandExtension.ShowDynamicCommands(ViewModel)" />
        public bool ShowDynamicCommands(ViewModel contextViewModel)
        {
            // Revision view models never show the submenu, whatever their entity id.
            if (contextViewModel == null || contextViewModel.IsRevisionViewModel)
            {
                return false;
            }

            // This uses the same resolution as GetDynamicCommands, so visibility and command
            // building refer to one id; there is no try here, so a throwing reflected getter
            // propagates to the caller.
            EntityId contextElementId = GetContextEntityId(contextViewModel);
            // The null check short-circuits before HasAccessKind, and both access arguments come
            // from virtual properties, so a subclass can tighten the check (for example to an
            // exact access-kind match) without overriding this method.
            return contextElementId != null && contextElementId.HasAccessKind(this.ContextRequiredAccessKind, this.RequiresEqualityAccessKindCheck)
                &&
                CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextElementId);
        }

        #endregion

        #region private helper methods

        /// <summary>
        /// Get the context entity id of the context view model.
        /// </summary>
        /// <param name="contextViewModel"></param>
        private static EntityId GetContextEntityId(
            ViewModel contextViewModel)
        {
            // The view model's own id is only a default; either of the two branches below can
            // replace it.
            EntityId contextElementId = contextViewModel.EntityId;

            // The lookup is by name on the runtime type, so any view model exposing a public
            // CurrentStateContextEntityId takes precedence over the GraphNodeViewModel case, even
            // a graph node.
            System.Reflection.PropertyInfo propertyInfo = contextViewModel.GetType().GetProperty("CurrentStateContextEntityId");
            if (propertyInfo != null)
            {
                // If the property returns null or a non-EntityId value, the result becomes null;
                // it does not fall back to the view model's own EntityId.
                contextElementId = propertyInfo.GetValue(contextViewModel, null) as EntityId;
            }
            else
            {
                // A graph node is resolved to the semantic element it displays, so sharing a
                // diagram node shares that element.
                GraphNodeViewModel graphNodeViewModel = contextViewModel as GraphNodeViewModel;
                if (graphNodeViewModel != null)
                {
                    contextElementId = graphNodeViewModel.SemanticElementId;
                }
            }
            // May be null; both callers treat null as "no element to share".
            return contextElementId;
        }

        /// <summary>
        /// Get the applicable commands. 
        /// </summary>
        /// <param name="elementId">The element id of the element which's linking status should be changed.</param>
        /// <returns>The new dynamic view model commands.</returns>
        private IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(
            EntityId elementId)
        {
            // A single view model is created per enumeration and captured by every command below,
            // so all six or more commands act on the same initialised instance. Init runs on first
            // enumeration, which GetDynamicCommands performs before it returns.
            ElementViewModel evm = new ElementViewModel();
            evm.Init(elementId, null);

            // create link file for entire artefact
            yield return new DynamicViewModelCommand(
                evm.InstanceId.ToString(),
                LocalizationService.Localize("ShareElementDynamicCommandExtension_CreateLinkFile").ToString(),
                (viewModel, context) => { LinkCreatorService.TrySaveArtefactAsLinkFile(evm, evm.EntityId, null); },
                "CreateHyperlink",
                this);

            // create hyperlink for entire artefact
            yield return new DynamicViewModelCommand(
                evm.InstanceId.ToString(),
                LocalizationService.Localize("ShareElementDynamicCommandExtension_CreateHyperlink").ToString(),
                (viewModel, context) => { LinkCreatorService.TrySaveArtefactAsHyperlink(evm, evm.EntityId, null); },
                "CreateHyperlink",
                this);

            // create mail
            yield return new DynamicViewModelCommand(
                evm.InstanceId.ToString(),
                LocalizationService.Localize("ShareElementDynamicCommandExtension_CreateLinkMail").ToString(),
                (viewModel, context) => { LinkCreatorService.TryCreateLinkMail(evm, evm.EntityId, null); },
                "CreateHyperlink",
                this);

            // Example: with two regions, one of which has an empty DefaultWebserviceAccessUrl,
            // this loop adds three commands, for six in total. The general commands above pass a
            // null region, while these pass the region itself. Because a foreach variable is
            // scoped per iteration, each lambda keeps its own region.
            foreach (CoreComponent.CoreViewServices.ViewModelDefinition.IGeographicalRegion geographicalRegion in ApplicationService.ApplicationSettings.GeographicalRegions)
            {
                // A region with a null or empty URL contributes no commands at all, not even a
                // partial set.
                if (!string.IsNullOrEmpty(geographicalRegion.DefaultWebserviceAccessUrl))
                {
                    // create link file for entire artefact
                    yield return new DynamicViewModelCommand(
                        evm.InstanceId.ToString(),
                        string.Format(LocalizationService.Localize("ShareElementDynamicCommandExtension_CreateLinkFile_For").ToString(), geographicalRegion.Name),
                        (viewModel, context) => { LinkCreatorService.TrySaveArtefactAsLinkFile(evm, evm.EntityId, geographicalRegion); },
                        "CreateHyperlink",
                        this);

                    // create hyperlink for entire artefact
                    yield return new DynamicViewModelCommand(
                        evm.InstanceId.ToString(),
                        string.Format(LocalizationService.Localize("ShareElementDynamicCommandExtension_CreateHyperlink_For").ToString(), geographicalRegion.Name),
                        (viewModel, context) => { LinkCreatorService.TrySaveArtefactAsHyperlink(evm, evm.EntityId, geographicalRegion); },
                        "CreateHyperlink",
                        this);

                    // create mail
                    yield return new DynamicViewModelCommand(
                        evm.InstanceId.ToString(),
                        string.Format(LocalizationService.Localize("ShareElementDynamicCommandExtension_CreateLinkMail_For").ToString(), geographicalRegion.Name),
                        (viewModel, context) => { LinkCreatorService.TryCreateLinkMail(evm, evm.EntityId, geographicalRegion); },
                        "CreateHyperlink",
                        this);
                }
            }
        }
        #endregion
    }
}
