using System;
using System.Windows.Forms;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// Turns the user's effective import and export rights into a yes/no check and applies flag
    /// toggles to a stored rights value, limited by what the product offers.
    /// </summary>
    public static class ExportImportRightsService
    {
        /// <summary>
        /// Sets or clears one flag in contextRights depending on isExportImportFlagChecked. Each
        /// single-flag case goes through AddValue or RemoveValue, so the product limits always
        /// apply. All is handled as a whole: on gives All and off gives None.
        /// </summary>
        public static ExportImportRights CalculateExportImportRights(ExportImportRights contextRights, ExportImportRights contextRightsFlag, bool isExportImportFlagChecked)
        {
            switch (contextRightsFlag)
            {
                case ExportImportRights.SxmiImport:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.SxmiImport) : AddValue(contextRights, ExportImportRights.SxmiImport);
                case ExportImportRights.JiraImport:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.JiraImport) : AddValue(contextRights, ExportImportRights.JiraImport);
                case ExportImportRights.SxmiExport:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.SxmiExport) : AddValue(contextRights, ExportImportRights.SxmiExport);
                case ExportImportRights.JiraExport:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.JiraExport) : AddValue(contextRights, ExportImportRights.JiraExport);
                case ExportImportRights.ImportDoors:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.ImportDoors) : AddValue(contextRights, ExportImportRights.ImportDoors);
                case ExportImportRights.UpdateFromDoors:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.UpdateFromDoors) : AddValue(contextRights, ExportImportRights.UpdateFromDoors);
                case ExportImportRights.ImportTestCasesPolarion:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.ImportTestCasesPolarion) : AddValue(contextRights, ExportImportRights.ImportTestCasesPolarion);
                case ExportImportRights.ExportToFileTestCasesPolarion:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.ExportToFileTestCasesPolarion) : AddValue(contextRights, ExportImportRights.ExportToFileTestCasesPolarion);
                case ExportImportRights.ImportCsv:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.ImportCsv) : AddValue(contextRights, ExportImportRights.ImportCsv);
                case ExportImportRights.ExportToCsv:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.ExportToCsv) : AddValue(contextRights, ExportImportRights.ExportToCsv);
                case ExportImportRights.ImportDoorsNG:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.ImportDoorsNG) : AddValue(contextRights, ExportImportRights.ImportDoorsNG);
                case ExportImportRights.UpdateFromDoorsNG:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.UpdateFromDoorsNG) : AddValue(contextRights, ExportImportRights.UpdateFromDoorsNG);
                case ExportImportRights.ImportStrada:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.ImportStrada) : AddValue(contextRights, ExportImportRights.ImportStrada);
                case ExportImportRights.ExportToStrada:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.ExportToStrada) : AddValue(contextRights, ExportImportRights.ExportToStrada);
                case ExportImportRights.InformationTransferHeaven:
                    return isExportImportFlagChecked == false ? RemoveValue(contextRights, ExportImportRights.InformationTransferHeaven) : AddValue(contextRights, ExportImportRights.InformationTransferHeaven);
                // Toggling All skips the product comparison, so it returns All even when the product
                // lacks ImportStrada.
                case ExportImportRights.All:
                    return isExportImportFlagChecked == false ? ExportImportRights.None : ExportImportRights.All;
                default:
                    return isExportImportFlagChecked == false ? contextRights : ExportImportRights.None;
            }
        }

        /// <summary>
        /// Picks the narrowest scope that has rights set. With an active project it uses project
        /// rights, then organization rights, then database user rights. With only an organization
        /// it uses organization rights, then database rights. Otherwise it uses database rights
        /// alone.
        /// </summary>
        public static bool HasNecessaryExportImportRights(ExportImportRights necessaryRights)
        {
            ExportImportRights? exportImportRightOfUser = WorkspaceService.GetActiveDatabaseUserExportImportRights();
            ExportImportRights? exportImportRightOfUserInOrganization = WorkspaceService.GetActiveUserExportImportRights();

            var contextRights = WorkspaceService.GetActiveProject() != null
                ? WorkspaceService.GetActiveProjectUserExportImportRights() ?? exportImportRightOfUserInOrganization ?? exportImportRightOfUser
                : (WorkspaceService.GetActiveOrganization() != null ? exportImportRightOfUserInOrganization ?? exportImportRightOfUser : exportImportRightOfUser);

            // If no scope has rights set, this throws a message keyed by the required right rather
            // than returning false, so callers have to expect an exception.
            if (contextRights == null) throw new Exception("_MESSAGE_|ExportImportRights_MissingRights|" + necessaryRights);

            return IncludesValue(contextRights.Value, necessaryRights);
        }

        /// <summary>
        /// True when any bit of expectedRightsFlag is set. A combined flag passes if just one of
        /// its parts is present, and a value of None never passes.
        /// </summary>
        public static bool IncludesValue(ExportImportRights exportImportRights, ExportImportRights expectedRightsFlag)
        {
            return (exportImportRights & expectedRightsFlag) > 0;
        }

        /// <summary>
        /// Adds the flag - if permitted.
        /// </summary>
        /// <param name="exportImportRights"></param>
        /// <param name="exportImportRightsFlag"></param>
        /// <returns></returns>
        private static ExportImportRights AddValue(ExportImportRights exportImportRights, ExportImportRights exportImportRightsFlag)
        {
            // A flag of None clears all rights instead of leaving the value unchanged.
            if (exportImportRightsFlag == ExportImportRights.None)
                return ExportImportRights.None;

            var productExportImportRights = GetProductExportImportRights();

            var combinedExportImportRights = exportImportRights | exportImportRightsFlag;

            // When the combined value equals the full product set exactly, it is collapsed to
            // All, so a full set is always stored as All.
            if (combinedExportImportRights != productExportImportRights)
            {
                return combinedExportImportRights;
            }

            else
            {
                return ExportImportRights.All;
            }
        }

        /// <summary>
        /// Removes the flag - if permitted.
        /// </summary>
        /// <param name="exportImportRights"></param>
        /// <param name="exportImportRightsToRemove"></param>
        /// <returns></returns>
        private static ExportImportRights RemoveValue(ExportImportRights exportImportRights, ExportImportRights exportImportRightsToRemove)
        {
            var productExportImportRights = GetProductExportImportRights();

            var combinedExportImportRights = exportImportRights & ~exportImportRightsToRemove;

            // If no right the product offers is left after removal, the result is None. Leftover
            // bits outside the product set don't count. For example, without the activity
            // component, a value holding only ImportStrada becomes None.
            if ((combinedExportImportRights & productExportImportRights) != ExportImportRights.None)
            {
                return combinedExportImportRights;
            }
            else
            {
                return ExportImportRights.None;
            }
        }

        /// <summary>
        /// Maps the two booleans to one required right: import plus Jira gives JiraImport, import
        /// alone gives SxmiImport, export plus Jira gives JiraExport, and export alone gives SxmiExport.
        /// </summary>
        public static bool HasRestApiExportImportRights(bool isImport, bool isJiraExportImport)
        {
            var requiredRights = isImport
                                     ? isJiraExportImport
                                           ? ExportImportRights.JiraImport
                                           : ExportImportRights.SxmiImport
                                     : isJiraExportImport
                                           ? ExportImportRights.JiraExport
                                           : ExportImportRights.SxmiExport;

            return HasNecessaryExportImportRights(requiredRights);
        }

        /// <summary>
        /// ImportStrada is offered only when the activity component is part of the product.
        /// Otherwise the product set is All minus ImportStrada.
        /// </summary>
        public static ExportImportRights GetProductExportImportRights()
        {
            return ProfileService.IsComponentAvailableInProduct("Ixtevo.Objectif.Components.ActivityComponent")
                                        ? ExportImportRights.All
                                        : ExportImportRights.All &
                                          ~ExportImportRights.ImportStrada;
        }
    }
}
