/*
 * Opens the property-selection dialog for the selected row query and merges the checked tree back
 * into the query configuration. Execute snapshots the current query properties into a list that
 * the recursive MergePropertySelection shares across all levels. Each checked property that
 * matches an entry is taken out of that list, unmatched ones are created, and whatever is left is
 * deleted afterwards. Joins are reconciled per level the same way: matching joins are reused,
 * missing ones created, and those no checked sub-entity used are removed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for selecting properties in the query configuration.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryDialogSelectQueryPropertiesCommand : ViewModelCommand<HierarchicalQueryDialogModel>
    {
        /// <summary>
        /// Service and operation ids passed to ExecuteOperation to build the selection dialog.
        /// </summary>
        private string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";
            }
        }

        private string OperationId
        {
            get
            {
                return "QuerySelectPropertiesDialog";
            }
        }

        /// <inheritdoc/>
        public override bool CanExecute(HierarchicalQueryDialogModel contextViewModel)
        {
            // Property selection is offered only in an editable dialog whose selected query
            // configuration is a row.
            return base.CanExecute(contextViewModel) && !
                    contextViewModel.IsReadOnly && contextViewModel.SelectedHierarchicalQuery != null && contextViewModel.SelectedHierarchicalQuery.IsRow;
        }

        /// <inheritdoc/>
        public override void Execute(HierarchicalQueryDialogModel contextViewModel, object contextView)
        {
            HierarchicalQueryConfigurationViewModel queryConfiguration = contextViewModel.SelectedHierarchicalQuery;
            if (queryConfiguration == null)
                return;
            // The service builds the dialog from the configuration and the owner entity id; it is
            // then parented to this dialog model before it is shown.
            SelectQueryHierarchyPropertiesDialogModel dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, queryConfiguration, contextViewModel.OwnerEntityId, new ViewModel[] { queryConfiguration }, new ViewModel[0], false, null) as SelectQueryHierarchyPropertiesDialogModel;
            dialogModel.SetParentViewModel(contextViewModel);
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // The localization chain starts with the root entity's type and stereotype names;
                // each sub-entity level appends its own key and navigation path.
                List<LocalizationKeyInfo> localizationKeyInfos = new List<LocalizationKeyInfo>();
                localizationKeyInfos.Add(new LocalizationKeyInfo(queryConfiguration.EntityOrDerivedTypeFullName, null,
                                queryConfiguration.EntityOrDerivedStereoTypeName));
                // This is a copy of the properties taken before merging. Entries matched during
                // the merge are removed from it, so afterwards it holds only properties no longer
                // checked, which the loop below deletes.
                List<HierarchicalQueryPropertyViewModel> existingProperties = queryConfiguration.QueryProperties.ToList();
                MergePropertySelection(queryConfiguration, existingProperties, dialogModel.TopMostEntity, localizationKeyInfos, null);
                foreach (var existingProperty in existingProperties)
                {
                    queryConfiguration.RemoveItemFromQueryProperties(existingProperty);
                }
                contextViewModel.OnQueryConfigurationUpdated();
            }
        }

        /// <summary>
        /// Handles one level of the selection tree. A null parentQueryJoin means the top level,
        /// whose joins come from the configuration; otherwise the parent join's joins are used and
        /// properties are keyed by its QueryJoinIdentifier.
        /// </summary>
        private void MergePropertySelection(HierarchicalQueryConfigurationViewModel queryConfiguration, List<HierarchicalQueryPropertyViewModel> existingProperties,
            SelectQueryHierarchyEntityViewModel queryEntity, List<LocalizationKeyInfo> parentLocalizationKeyInfos,
            HierarchicalQueryJoinViewModel? parentQueryJoin)
        {
            List<HierarchicalQueryJoinViewModel> usedQueryJoins = new List<HierarchicalQueryJoinViewModel>();
            List<HierarchicalQueryJoinViewModel> queryJoins;
            if (parentQueryJoin == null)
            {
                queryJoins = queryConfiguration.QueryJoins.ToList();
            }
            else
            {
                queryJoins = parentQueryJoin.QueryJoins.ToList();
            }

            // When this entity's lazy children are not loaded, nothing at this level is matched,
            // so every join here counts as unused in the final loop and its properties stay in
            // existingProperties.
            if (queryEntity.AreLazyChildrenLoaded)
            {
                foreach (var property in queryEntity.Properties.Where(p => p.IsChecked))
                {
                    string? queryJoinIdentifier = parentQueryJoin?.QueryJoinIdentifier;
                    // A property matches on name, kind and join identifier, so the same property
                    // reached through two joins stays two entries; top-level properties match only
                    // entries whose identifier is null.
                    HierarchicalQueryPropertyViewModel? existingProperty =
                        existingProperties.FirstOrDefault(p => p.PropertyName == property.PropertyName && p.PropertyKind == property.PropertyKind && p.QueryJoinIdentifier == queryJoinIdentifier);
                    if (existingProperty != null)
                    {
                        existingProperties.Remove(existingProperty);
                    }
                    else
                    {
                        existingProperty = HierarchicalQueryConfigurationHelper.CreatePropertyInQueryConfiguration(queryConfiguration, queryEntity, property, queryJoinIdentifier, parentLocalizationKeyInfos);
                    }
                }

                // The test IsChecked != false also takes sub-entities whose IsChecked is null, not
                // just checked ones.
                foreach (var subEntity in queryEntity.SubEntities.Where(p => p.IsChecked != false))
                {
                    // Each sub-entity gets its own copy of the chain, so siblings do not see each
                    // other's keys.
                    List<LocalizationKeyInfo> subEntityLocalizationKeyInfos = new List<LocalizationKeyInfo>(parentLocalizationKeyInfos);
                    subEntityLocalizationKeyInfos.Add(new LocalizationKeyInfo(subEntity.LocalizationKey, subEntity.NavigationPath, null));

                    // An existing join is reused only when navigation path, entity or wrapper
                    // type, stereotype and both derived names all agree.
                    HierarchicalQueryJoinViewModel? queryJoin =
                        queryJoins.FirstOrDefault(join => join.NavigationProperty == subEntity.NavigationPath && join.EntityOrWrapperTypeFullName == subEntity.EntityOrWrapperTypeFullName &&
                                         join.ContextStereoTypeName == subEntity.StereoTypeName && join.DerivedEntityOrWrapperTypeFullName == subEntity.DerivedEntityOrWrapperTypeFullName &&
                                         join.DerivedContextStereoTypeName == subEntity.DerivedStereoTypeName);
                    if (queryJoin == null)
                    {
                        if (parentQueryJoin == null)
                        {
                            queryJoin = queryConfiguration.CreateItemInQueryJoins(true);
                        }
                        else
                        {
                            queryJoin = parentQueryJoin.CreateItemInQueryJoins(true);
                        }
                        // A fresh GUID identifies the new join, and properties created below it
                        // carry this identifier.
                        queryJoin.QueryJoinIdentifier = Guid.NewGuid().ToString();
                        queryJoin.NavigationProperty = subEntity.NavigationPath;
                        queryJoin.SourceArtifactPropertyName = subEntity.SourceArtifactPropertyName;
                        queryJoin.ContextStereoTypeName = subEntity.StereoTypeName;
                        queryJoin.EntityOrWrapperTypeFullName = subEntity.EntityOrWrapperTypeFullName;
                        queryJoin.DerivedContextStereoTypeName = subEntity.DerivedStereoTypeName;
                        queryJoin.DerivedEntityOrWrapperTypeFullName = subEntity.DerivedEntityOrWrapperTypeFullName;
                        // Adding the new join to the local list lets a later sibling with
                        // identical keys reuse it instead of creating a second join.
                        queryJoins.Add(queryJoin);
                    }
                    usedQueryJoins.Add(queryJoin);
                    MergePropertySelection(queryConfiguration, existingProperties, subEntity, subEntityLocalizationKeyInfos, queryJoin);
                }
            }

            // Joins at this level that no checked sub-entity matched are removed from the
            // configuration or from the parent join.
            foreach (var unusedQueryJoin in queryJoins.Where(join => !usedQueryJoins.Contains(join)).ToList())
            {
                if (parentQueryJoin == null)
                {
                    queryConfiguration.RemoveItemFromQueryJoins(unusedQueryJoin);
                }
                else
                {
                    parentQueryJoin.RemoveItemFromQueryJoins(unusedQueryJoin);
                }
            }
        }
    }
}
