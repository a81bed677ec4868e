/*
 * Backs a target selection dialog for test cases with per-user settings. The query operation
 * builds the dialog's view data from the current user's stored setting for this project,
 * organization and setting name, listing the stored elements with the most recent first. It then
 * appends the owning package of the context element when the filter allows it, and preselects the
 * first entry. The update operation hands the chosen target to SettingService, which stores it
 * under the same setting name.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    /// <summary>
    /// Service for settings of target selection.
    /// </summary>
    public class TestCaseSettingService : IModelService
    {
        /// <summary>
        /// Execute the operation with the given id.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="session">The <see cref="RiaSession"/>.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input <see cref="ViewData"/> items.</param>
        /// <param name="filter">The PDM <see cref="Filter"/>.</param>
        /// <returns>The <see cref="ViewData"/> with values for the service operation.</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;
            // Operation ids are the method names, and anything else throws.
            if (operationId == nameof(QuerySelectTargetWithOptionForTestCaseSettings))
            {
                viewData = this.QuerySelectTargetWithOptionForTestCaseSettings(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == nameof(UpdateSelectTargetWithOptionForTestCaseSettings))
            {
                viewData = this.UpdateSelectTargetWithOptionForTestCaseSettings(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return viewData;
        }
        
        /// <summary>
        /// Write the settings for target selection to the <see cref="ViewData"/>.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input <see cref="ViewData"/> items.</param>
        /// <param name="filter">The PDM <see cref="Filter"/>.</param>
        /// <returns>The <see cref="ViewData"/> with values for the service operation.</returns>
        public ViewData QuerySelectTargetWithOptionForTestCaseSettings(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            SettingService settingService = new SettingService();
            // A context that is not an element is rejected with an ArgumentException rather than a
            // null result.
            IElement element = settingService.CastContextAsIElement(contextEntity);
            if (element == null)
            {
                throw new ArgumentException("Context entity is not element.", nameof(contextEntity));
            }

            Project currentProject = session.GetProjectOrDefault();
            Organization currentOrganization = session.GetOrganizationOrDefault();
            DatabaseUser databaseUser = session.GetDatabaseUser();

            SelectTargetForDeriveTestCaseDialogData selectTargetDialogData =
                ViewDataServiceFactory.QueryViewData<SelectTargetForDeriveTestCaseDialogData>(session, contextEntity);
            selectTargetDialogData.SettingName = settingService.GetSettingName(session, element, inputViewDatas);
            // Only a setting with the same project, organization and setting name counts. With
            // none, or with an empty uuid string, the list starts without stored items.
            SelectTargetSettings selectTargetSettings = databaseUser.GetSelectTargetSettings(session)
                .Where(s => s.Project == currentProject && s.Organization == currentOrganization)
                .FirstOrDefault(s => s.SettingKey == selectTargetDialogData.SettingName);

            // Existing Settings
            if (selectTargetSettings != null && selectTargetSettings.SettingElementUuids.Length > 0)
            {
                // Setting Item ordering (recently selected first)
                IEnumerable<string> elementUuids = selectTargetSettings.SettingElementUuids.Split('|')
                    .Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().Reverse();

                // Setting Items
                List<IElement> orderedSettingItems = new List<IElement>();

                // Blank entries from doubled or trailing separators are dropped, and Distinct
                // keeps each uuid at its first place before Reverse. Example: "a|b|a|c" gives a,
                // b, c and then c, b, a, so a repeated uuid is ordered by its earliest occurrence.
                foreach (string elementUuid in elementUuids)
                {
                    Guid elementUuidGuid = Guid.Empty;

                    // Strings that are not GUIDs are skipped silently, as are uuids with no
                    // matching element.
                    if (Guid.TryParse(elementUuid, out elementUuidGuid))
                    {
                        // Each uuid costs one criteria query on IElement by Uuid, and the first
                        // match is used.
                        IElement settingItem = session.GetNHibernateSession().CreateCriteria(typeof(IElement))
                            .Add(Restrictions.Eq("Uuid", elementUuidGuid)).List<IElement>().FirstOrDefault();
                        if (settingItem != null)
                        {
                            orderedSettingItems.Add(settingItem);
                        }
                    }
                }

                // ViewData Items
                selectTargetDialogData.SelectTargetDialogSettingElementView =
                    new ViewDataCollection<SelectTargetDialogSettingElementViewData>();
                // Stored items keep the order built above. Each carries its entity id, its name
                // and the name of its element context.
                foreach (IElement orderedSettingItem in orderedSettingItems)
                {
                    SelectTargetDialogSettingElementViewData settingItemForView =
                        new SelectTargetDialogSettingElementViewData()
                        {
                            TargetId = session.GetEntityId(orderedSettingItem),
                            TargetName = orderedSettingItem.Name,
                            TargetContextName = orderedSettingItem.GetElementContext(session).Name
                        };
                    selectTargetDialogData.SelectTargetDialogSettingElementView.Add(settingItemForView);
                }
            }

            // Action Item (context)
            IElement actionItem = settingService.GetClosestOwnerPackage(element) ?? element.Owner;
            // When that candidate is a Project or Activity, a package context offers itself
            // instead, and any other element offers nothing.
            if (actionItem is Project || actionItem is Activity)
            {
                if (element is IPackage package)
                {
                    actionItem = element; // Use Package itself
                }
                else
                {
                    actionItem = null;
                }
            }

            // Existing Action Item (current context)
            if (actionItem != null)
            {
                EntityId ownerEntityId = session.GetEntityId(actionItem);
                // The candidate is added only when it is not already listed, comparing entity ids
                // while ignoring version. FilterService must also return at least one item for it
                // with the pattern "*" and the given filter. It is placed after the stored items.
                if (!selectTargetDialogData.SelectTargetDialogSettingElementView.Items.Any(se => se.TargetId.EqualsIgnoreVersion(ownerEntityId)) &&
                    FilterService.GetItems(session, new IElement[] {actionItem}, "*", filter).Any())
                {
                    SelectTargetDialogSettingElementViewData actionItemForView =
                        new SelectTargetDialogSettingElementViewData()
                        {
                            TargetId = ownerEntityId,
                            TargetName = actionItem.Name,
                            TargetContextName = actionItem.GetElementContext(session).Name
                        };
                    selectTargetDialogData.SelectTargetDialogSettingElementView.Items.Add(actionItemForView);
                }
            }
            
            // Set first as selected
            if (selectTargetDialogData.SelectTargetDialogSettingElementView.Items.Any())
            {
                // Because the first entry is preselected, a stored setting wins over the context
                // package, which comes first only when there are no stored items. With an empty
                // list, SelectedTargetId stays as the factory set it.
                selectTargetDialogData.SelectedTargetId = selectTargetDialogData.SelectTargetDialogSettingElementView.Items.First().TargetId;
            }
            
            return selectTargetDialogData;
        }
        
        /// <summary>
        /// Execute the select target with option for test case settings operation.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/>.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input <see cref="ViewData"/> items.</param>
        /// <param name="filter">The PDM <see cref="Filter"/>.</param>
        /// <returns>The <see cref="ViewData"/> with values for the service operation.</returns>
        public ViewData UpdateSelectTargetWithOptionForTestCaseSettings(RiaSession session,
            object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first SelectTargetForDeriveTestCaseDialogData in the input is used. Without
            // one, or without a setting name, nothing is stored and null is returned.
            SelectTargetForDeriveTestCaseDialogData selectTargetDialogData =
                inputViewDatas.OfType<SelectTargetForDeriveTestCaseDialogData>().FirstOrDefault();

            if (selectTargetDialogData == null || string.IsNullOrWhiteSpace(selectTargetDialogData.SettingName))
            {
                return null;
            }

            SettingService settingService = new SettingService();
            // SettingService stores SelectedTargetId under the setting name, and its result is
            // returned unchanged.
            return settingService.UpdateSelectTargetSettings(session, selectTargetDialogData.SettingName,
                selectTargetDialogData.SelectedTargetId, false, false);
        }
    }
}
