/*
 * Commands for two dialogs. The first pair lets a query-instance dialog add context elements
 * picked in a selection dialog and delete the selected one. The rest save a hierarchical query
 * dialog, either closing it or swapping in a fresh dialog, and rebuild its query configuration
 * tree from a hierarchy the user picks. The commands reach server-side logic through
 * ViewModelService.ExecuteOperation with a service id and an operation name, and they drop
 * finished dialog models from ViewModelFactory. Both save commands run Execute on a background
 * task through BeginExecute, which keeps IsWorking set while the task runs and passes any
 * exceptions to ErrorProvider.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using CoreComponent.CoreViewDatas;
    using CoreComponent.CoreViewModels;
    using CoreComponent.CoreViewModels.Services;
    using CoreComponent.CoreViewServices;
    using static CoreComponent.CoreViewServices.WpfViewService;
    using EntityComponent.EntityEnums;
    using QueryViewDatas;
    using QueryViewModels;
    using RiaFramework.RiaAccessScopes;
    using RiaFramework.RiaViewData.RiaConversation;
    using RiaFramework.RiaViewModel;
    using RiaFramework.RiaViewModel.Commands;
    using Utils;

    /// <summary>
    /// Adds context elements to a query-instance dialog by opening a selection dialog and copying
    /// each new pick into the dialog's ContextElements.
    /// </summary>
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstanceDialogAddContextElementCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        /// <summary>
        /// Blocks the command only when the dialog runs at runtime outside an org context. A null
        /// view model returns true, and base.CanExecute is not consulted.
        /// </summary>
        public override bool CanExecute(QueryInstanceDialogModel contextViewModel)
        {
            if (contextViewModel != null && contextViewModel.ExecutionKind == ExecutionKind.AtRuntime && !contextViewModel.IsOrgContext)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The selection dialog is removed from the factory on both accept and cancel. The local
        /// reference stays usable, so the selection is read after the removal.
        /// </summary>
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            // When the helper returns null, no dialog is shown and nothing changes.
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
                ProcessSelection(contextViewModel, dialogModel);
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
            }
        }

        public ViewModel QueryDialog(QueryInstanceDialogModel contextViewModel)
        {
            return QueryContextElementCommandHelper.QueryDialog(contextViewModel, contextViewModel.ExecutionKind, contextViewModel.IsOrgContext, contextViewModel.OwningPatternId, contextViewModel.OwningPatternHierarchicalId);
        }

        /// <summary>
        /// Adds one context element per selected entity, skipping entities already present. The
        /// check runs against ContextElements as it grows inside the loop.
        /// </summary>
        public void ProcessSelection(QueryInstanceDialogModel contextViewModel, ViewModel dialogModel)
        {
            var selectedElements = QueryContextElementCommandHelper.GetSelectedElements(dialogModel);
            // A null or empty selection leaves the context elements untouched.
            if (selectedElements == null || !selectedElements.Any())
            {
                return;
            }
            foreach (var selectedElement in selectedElements)
            {
                //clicking on the same element twice does not add it twice
                if (!contextViewModel.ContextElements.Any(e => e.ElementId != null && e.ElementId.EqualsIgnoreVersion(selectedElement.EntityId)))
                {
                    // Validation runs before the new item is created in ContextElements.
                    QueryContextElementCommandHelper.ValidateSelectedElement(contextViewModel.ExecutionKind, contextViewModel.IsOrgContext, selectedElement.EntityId);
                    var newContextElementViewModel = contextViewModel.CreateItemInContextElements(true);
                    SetContextElement(newContextElementViewModel, selectedElement);
                }
            }
        }

        /// <summary>
        /// Fills a new context element with the entity id, display name and stereotype name. A null
        /// selection clears the element with empty strings instead.
        /// </summary>
        private void SetContextElement(QueryInstanceContextElementViewModel contextViewModel, ViewModel selectedElement)
        {
            if (selectedElement == null)
            {
                contextViewModel.SetContextElement(null, string.Empty, string.Empty);
                return;
            }
            // The stereotype comes from the QueryElementContext operation. If the result is not a
            // SimpleElementViewModel, the stereotype name becomes an empty string.
            var stereotype = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryInstanceService", "QueryElementContext", selectedElement,
                Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false) as SimpleElementViewModel;
            contextViewModel.SetContextElement(selectedElement.EntityId, QueryContextElementCommandHelper.GetSelectedElementName(selectedElement), stereotype != null ? stereotype.Name : string.Empty);
        }
    }

    /// <summary>
    /// Removes the currently selected context element from a query-instance dialog.
    /// </summary>
    [CommandPosition(2200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstanceDialogDeleteContextElementCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        public override bool CanExecute(QueryInstanceDialogModel contextViewModel)
        {
            // Needs the base check to pass, a non-null dialog that is not read-only, and a
            // selected context element.
            return base.CanExecute(contextViewModel) && contextViewModel != null && !contextViewModel.IsReadOnly && contextViewModel.SelectedContextElement != null;
        }

        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            // Repeats the selection check, so Execute does nothing when no element is selected.
            if (contextViewModel.SelectedContextElement != null)
            {
                contextViewModel.RemoveItemFromContextElements(contextViewModel.SelectedContextElement);
            }
        }
    }

    /// <summary>
    /// Saves a hierarchical query dialog and then closes its view. It can run synchronously or
    /// through BeginExecute.
    /// </summary>
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryDialogSaveCommand : ViewModelCommand<HierarchicalQueryDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";
        private const string SaveNewOperationId = "SaveNew";
        private const string SaveExistingOperationId = "SaveExisting";

        public override void Execute(HierarchicalQueryDialogModel contextViewModel, object contextView)
        {
            // The dialog model leaves the factory before the save runs, even if the save later
            // throws.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);

            var parentViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                parentViewModels.Add(contextViewModel.ParentViewModel);
            }
            // A dialog without an EntityId is saved as new, with its parent view model (if any)
            // passed as context. An existing entity is saved with an empty parent list.
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.ExecuteOperation(ModelServiceId, SaveNewOperationId, contextViewModel, contextViewModel.OwnerEntityId, contextViewModel, parentViewModels);
            }
            else
            {
                ViewModelService.ExecuteOperation(ModelServiceId, SaveExistingOperationId, contextViewModel, contextViewModel.OwnerEntityId, contextViewModel, new List<ViewModel>());
            }

            // These steps run only when the save operation returns normally. If it throws, the
            // view stays open and the dirty flag is kept.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Sets IsWorking, then runs Execute on a task. The continuation reports each inner
        /// exception of a faulted task to ErrorProvider and clears IsWorking in every case. Passing
        /// a view model that is not a HierarchicalQueryDialogModel makes the cast throw inside the
        /// task, so that error is reported the same way.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((HierarchicalQueryDialogModel)contextViewModel, contextView);
            });
            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }
    }

    /// <summary>
    /// Saves the dialog as a new entity and shows a fresh dialog in the same window, instead of
    /// closing it.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryDialogSaveAndNewCommand : ViewModelCommand<HierarchicalQueryDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";
        private const string SaveNewOperationId = "SaveNewAndQueryDialog";

        /// <summary>
        /// Always uses the SaveNewAndQueryDialog operation, whether or not the dialog already has
        /// an EntityId. The window is not closed.
        /// </summary>
        public override void Execute(HierarchicalQueryDialogModel contextViewModel, object contextView)
        {
            var parentViewModels = new List<ViewModel>();
            if (contextViewModel.ParentViewModel != null)
            {
                parentViewModels.Add(contextViewModel.ParentViewModel);
            }
            // The operation must return a HierarchicalQueryDialogModel. Otherwise the `as` cast
            // yields null, the next line throws, and BeginExecute reports the exception.
            var newHierarchicalQueryDialogModel = ViewModelService.ExecuteOperation(ModelServiceId, SaveNewOperationId, contextViewModel, contextViewModel.OwnerEntityId, contextViewModel, parentViewModels) as HierarchicalQueryDialogModel;
            newHierarchicalQueryDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);

            // Copies the static dialog data to the new model, rebinds the open window to it and
            // focuses its first element, so the same window now edits the new model.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newHierarchicalQueryDialogModel);
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newHierarchicalQueryDialogModel);
            WpfViewService.PaneService.FocusFirstElement(newHierarchicalQueryDialogModel);

            // The old model leaves the factory only after the window has been rebound. An
            // exception in the earlier steps leaves it registered and dirty.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            contextViewModel.IsDirty = false;
            IsWorking = false;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
            {
                Execute((HierarchicalQueryDialogModel)contextViewModel, contextView);
            });
            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }
    }

    /// <summary>
    /// Lets the user pick an entity hierarchy and reconciles the dialog's query configuration tree
    /// with that pick.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryDialogSelectQueryHierarchyCommand : ViewModelCommand<HierarchicalQueryDialogModel>
    {
        private string ModelServiceId => "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";
        private string OperationId => "QuerySelectHierarchyDialog";

        public override bool CanExecute(HierarchicalQueryDialogModel contextViewModel)
        {
            // Only a read-only flag blocks the command, and a null dialog would throw here.
            return !contextViewModel.IsReadOnly;
        }

        public override void Execute(HierarchicalQueryDialogModel contextViewModel, object contextView)
        {
            // Asks the hierarchical query service for the selection dialog and parents it to this
            // dialog before showing it.
            var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel.OwnerEntityId, new[] { contextViewModel }, Enumerable.Empty<ViewModel>()) as SelectQueryHierarchyDialogModel;
            dialogModel.SetParentViewModel(contextViewModel);
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // The root configuration takes the identifier of the topmost selected entity. Its
                // own settings are copied first, then its children are rebuilt.
                contextViewModel.QueryConfiguration.QueryIdentifier = dialogModel.TopMostEntity.EntityIdentifier;

                // Maps entity identifiers to the configurations already placed in the tree. A
                // sub-entity that references a parent entity links to that existing configuration
                // instead of getting a duplicate.
                var queriesByIdentifier = new Dictionary<string, HierarchicalQueryConfigurationViewModel>();
                CopyEntitySettings(dialogModel.TopMostEntity, contextViewModel.QueryConfiguration);
                UpdateChildQueries(dialogModel.TopMostEntity, contextViewModel.QueryConfiguration, queriesByIdentifier);

                // After the rebuild, the dialog's flat list is regenerated, the tree is expanded,
                // the root is selected and listeners are notified.
                contextViewModel.InitQueryConfigurationAsList();
                contextViewModel.QueryConfiguration.ExpandAll();
                contextViewModel.QueryConfiguration.IsSelected = true;
                contextViewModel.OnQueryConfigurationUpdated();
            }
        }

        /// <summary>
        /// Copies the base and derived entity type and stereotype fields from the selected entity
        /// onto the configuration.
        /// </summary>
        private void CopyEntitySettings(SelectQueryHierarchyEntityViewModel selectedEntityViewModel, HierarchicalQueryConfigurationViewModel queryConfigurationViewModel)
        {
            // The comparison happens before any field is overwritten. If the configuration was on
            // type A and the entity is type B, changedEntityType is true; if both are A, it is
            // false and existing properties stay untouched.
            var changedEntityType = queryConfigurationViewModel.EntityOrWrapperTypeFullName != selectedEntityViewModel.EntityOrWrapperTypeFullName || queryConfigurationViewModel.DerivedEntityOrWrapperTypeFullName != selectedEntityViewModel.DerivedEntityOrWrapperTypeFullName;
            queryConfigurationViewModel.EntityOrWrapperTypeFullName = selectedEntityViewModel.EntityOrWrapperTypeFullName;
            queryConfigurationViewModel.ContextStereoTypeId = selectedEntityViewModel.StereoTypeId;
            queryConfigurationViewModel.ContextStereoTypeName = selectedEntityViewModel.StereoTypeName;
            queryConfigurationViewModel.StereoTypeCustomColor = selectedEntityViewModel.StereoTypeCustomColor;
            queryConfigurationViewModel.DerivedEntityOrWrapperTypeFullName = selectedEntityViewModel.DerivedEntityOrWrapperTypeFullName;
            queryConfigurationViewModel.DerivedContextStereoTypeId = selectedEntityViewModel.DerivedStereoTypeId;
            queryConfigurationViewModel.DerivedContextStereoTypeName = selectedEntityViewModel.DerivedStereoTypeName;
            queryConfigurationViewModel.DerivedContextStereoTypeCustomColor = selectedEntityViewModel.DerivedStereoTypeCustomColor;

            if (changedEntityType)
            {
                // Default properties are seeded only for a changed type whose entity is checked. A
                // null IsChecked counts as unchecked.
                if (selectedEntityViewModel.IsChecked.GetValueOrDefault())
                {
                    InitDefaultProperties(selectedEntityViewModel, queryConfigurationViewModel);
                }
            }
        }

        /// <summary>
        /// Seeds a "Name" property when the configuration has no properties yet and the entity
        /// exposes a property with that exact name. In any other case it adds nothing.
        /// </summary>
        private void InitDefaultProperties(SelectQueryHierarchyEntityViewModel selectedEntityViewModel, HierarchicalQueryConfigurationViewModel queryConfiguration)
        {
            // if all properties are empty, initialize the default "Name" property
            if (queryConfiguration.QueryProperties.Any())
            {
                return;
            }

            var descriptions = new List<LocalizationKeyInfo>();
            // The description uses the configuration's type and stereotype names as
            // CopyEntitySettings has just updated them.
            descriptions.Add(new LocalizationKeyInfo(queryConfiguration.EntityOrDerivedTypeFullName, null, queryConfiguration.EntityOrDerivedStereoTypeName));

            var namePropertyDialogViewModel = selectedEntityViewModel.Properties.FirstOrDefault(p => p.Name == "Name");
            if (namePropertyDialogViewModel == null)
            {
                return;
            }
            HierarchicalQueryConfigurationHelper.CreatePropertyInQueryConfiguration(queryConfiguration, selectedEntityViewModel, namePropertyDialogViewModel, descriptions: descriptions);
        }

        /// <summary>
        /// Reconciles one configuration's navigation infos and sub-queries with the selected
        /// sub-entities, then recurses. Every existing item starts as an orphan in one of the two
        /// snapshot lists. Each match is removed from its list, and whatever is left is deleted at
        /// the end.
        /// </summary>
        private void UpdateChildQueries(SelectQueryHierarchyEntityViewModel selectedEntityViewModel, HierarchicalQueryConfigurationViewModel queryConfigurationViewModel, Dictionary<string, HierarchicalQueryConfigurationViewModel> queriesByIdentifier)
        {
            var orphanNavigationInfos = queryConfigurationViewModel.QueryNavigationInfos.ToList();
            var subQueryNavigationInfos = queryConfigurationViewModel.SubQueries.ToList();

            // Dictionary.Add throws ArgumentException if two entities in the selection share an
            // identifier.
            queriesByIdentifier.Add(selectedEntityViewModel.EntityIdentifier, queryConfigurationViewModel);
            // Only a checked entity becomes a row; a null IsChecked gives false.
            queryConfigurationViewModel.IsRow = selectedEntityViewModel.IsChecked.GetValueOrDefault();
            // If the lazy children were never loaded, no sub-entity is matched. Every existing
            // navigation info and sub-query then remains an orphan and is removed below.
            if (selectedEntityViewModel.AreLazyChildrenLoaded)
            {
                // Both checked and partially checked (null) sub-entities are kept; only explicitly
                // unchecked ones are skipped.
                foreach (var subEntity in selectedEntityViewModel.SubEntities.Where(e => e.IsChecked != false))
                {
                    HierarchicalQueryConfigurationViewModel subQuery = null;
                    if (subEntity.ReferencedParentEntity != null)
                    {
                        // The referenced entity must already be registered by an earlier step of
                        // this traversal. Otherwise the indexer throws KeyNotFoundException.
                        subQuery = queriesByIdentifier[subEntity.ReferencedParentEntity.EntityIdentifier];
                    }

                    // `&&` binds tighter than `||`. An info matches either when it has the same
                    // path, no referenced sub-query is involved, its target is still an unclaimed
                    // sub-query and the type and stereotype names agree, or when its target equals
                    // subQuery. When subQuery is null, that second case also matches an info whose
                    // target is null.
                    var navigationInfo = orphanNavigationInfos.FirstOrDefault(ni => ni.NavigationPath == subEntity.NavigationPath &&
                                                                                    subQuery == null && subQueryNavigationInfos.Contains(ni.TargetQuery) && ni.TargetQuery.EntityOrDerivedTypeFullName == subEntity.EntityOrDerivedTypeFullName && ni.TargetQuery.EntityOrDerivedStereoTypeName == subEntity.EntityOrDerivedStereoTypeName ||
                                                                                    ni.TargetQuery == subQuery);

                    // With no matching info, a new one is created and copies the path, source
                    // property name and localization key from the sub-entity.
                    if (navigationInfo == null)
                    {
                        navigationInfo = queryConfigurationViewModel.CreateItemInQueryNavigationInfos(true);
                        navigationInfo.NavigationPath = subEntity.NavigationPath;
                        navigationInfo.SourceArtifactPropertyName = subEntity.SourceArtifactPropertyName;
                        navigationInfo.LocalizationKey = subEntity.LocalizationKey;
                    }
                    else
                    {
                        // A match that is not a reference adopts the info's existing target query.
                        // That query is renamed to the new entity identifier and taken off the
                        // orphan sub-query list, so it survives.
                        if (subQuery == null)
                        {
                            subQuery = navigationInfo.TargetQuery;
                            if (subQuery != null)
                            {
                                subQuery.QueryIdentifier = subEntity.EntityIdentifier;
                                subQueryNavigationInfos.Remove(navigationInfo.TargetQuery);
                            }
                        }
                        orphanNavigationInfos.Remove(navigationInfo);
                    }
                    // Still without a sub-query, a new one is created. It inherits the parent's
                    // owning pattern ids and receives the sub-entity's settings, which may seed a
                    // Name property.
                    if (subQuery == null)
                    {
                        subQuery = queryConfigurationViewModel.CreateItemInSubQueries(true);
                        subQuery.QueryIdentifier = subEntity.EntityIdentifier;
                        subQuery.OwningPatternId = queryConfigurationViewModel.OwningPatternId;
                        subQuery.OwningPatternHierarchicalId = queryConfigurationViewModel.OwningPatternHierarchicalId;
                        CopyEntitySettings(subEntity, subQuery);
                    }
                    navigationInfo.TargetQuery = subQuery;
                    // Only non-reference sub-queries are descended into. A reference points at an
                    // already-built configuration, so its children are not rebuilt again.
                    if (subEntity.ReferencedParentEntity == null && subQuery != null)
                    {
                        UpdateChildQueries(subEntity, subQuery, queriesByIdentifier);
                    }
                }
            }

            // Navigation infos are removed before sub-queries. Both lists hold only the items that
            // no selected sub-entity claimed.
            foreach (var orphanNavigationInfo in orphanNavigationInfos)
            {
                queryConfigurationViewModel.RemoveItemFromQueryNavigationInfos(orphanNavigationInfo);
            }
            foreach (var orphanSubQuery in subQueryNavigationInfos)
            {
                queryConfigurationViewModel.RemoveItemFromSubQueries(orphanSubQuery);
            }
        }
    }
}
