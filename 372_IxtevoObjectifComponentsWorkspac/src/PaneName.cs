/*
 * Builds and checks names for docking panes from the view model's type, the current workspace
 * context and the view model's ids. Names are underscore-separated segments whose second segment
 * encodes the context as ORG, PRJ or PRF plus the context's id, or NA0 when there is none.
 * GetContextPartOfName derives that segment from ApplicationService on every call, so the same
 * view model gets a different name after the context changes. GetUniquePaneName appends a fresh
 * GUID, while CheckContextPartOfPaneName tells whether an existing name belongs to the current
 * context.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml
{
    /// <summary>
    /// Contains methods of handling unique pane names
    /// </summary>
    static class PaneName
    {
        // identifier was splitted to 4 parts
        // <view_model_name>_<context_data>_<view_model_id>_<pane_instance_id>
        // <test_lab_type_of_node>_[ORG|PRJ]<context_id>_<test_lab_node_id>_<actual_node_id>
        public const string PANE_NAME_SEPARATOR = "_";

        /// <summary>
        /// Suffix that GetUniquePaneName appends when allowInDocumentHost is true.
        /// </summary>
        public const string ALLOWED_IN_DOCUMENT_HOST_STRING = "AllowedInDocumentHost";

        static string SanitizePaneName(string paneName)
        {
            // the name should start with character or symbol, not with number
            Regex pattern = new Regex("^[^a-zA-Z_]");
            // Only the first character is tested; anything other than a letter or underscore gets
            // an underscore prefix. For example, "1a-b" becomes "_1a-b", then "_1a_b" after the
            // replace below. The test runs before the replace, so "-x" ends up as "__x".
            if (pattern.IsMatch(paneName.Substring(0, 1)))
            {
                paneName = $"_{paneName}";
            }

            paneName = Regex.Replace(paneName, @"[^0-9a-zA-Z_]", "_");
            return paneName;
        }

        private static ViewModel GetContextViewModel()
        {
            var workspaceViewModel = ApplicationService.WorkspaceMenu?.ToWorkspaceMenuViewModel();

            // Organization is checked before project here. An active profile replaces the project
            // only when no organization and a project are active, so a profile with no project
            // yields null.
            var activeOrganization = workspaceViewModel?.ActiveOrganization;
            if (activeOrganization != null)
            {
                return activeOrganization;
            }

            var activeProject = workspaceViewModel?.ActiveProject;
            if (activeProject != null)
            {
                if (ApplicationService.ActiveProfile != null)
                {
                    return ApplicationService.ActiveProfile.ToViewModel();
                }

                return activeProject;
            }

            return null;
        }

        private static string GetContextPartOfName()
        {
            var context = GetContextViewModel();
            if (context != null)
            {
                if (context is WorkspaceOrganizationViewModel)
                {
                    // For example, an organization with Id 5 gives "ORG5".
                    return $"ORG{context.Id}";
                }
                else if (context is ProjectViewModel projectViewModel)
                {
                    return $"PRJ{context.Id}";
                }
                else if (context is ProfileViewModel)
                {
                    return $"PRF{context.Id}";
                }
            }
            else
            {
                // No context gives NA0, which CheckContextPartOfPaneName never accepts.
                return $"NA0";
            }

            // Reached only for a context view model of any other type.
            throw new Exception($"Unknown context '{context?.GetType().FullName}' for pane name");
        }

        /// <summary>
        /// Gets the common part of the pane name.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="addIdsFromViewModel">if set to <c>true</c> add ids from view model.</param>
        /// <returns></returns>
        public static string GetPaneCommonNamePart(ViewModel viewModel, bool addIdsFromViewModel)
        {
            // Trace: type NoteViewModel, organization 5, Id 12 and no query ids give
            // "NoteViewModel_ORG5_12_"; every segment ends with the separator.
            string paneName = $"{SanitizePaneName(viewModel.GetType().Name)}{PANE_NAME_SEPARATOR}";

            paneName += $"{SanitizePaneName(GetContextPartOfName())}{PANE_NAME_SEPARATOR}";

            if (addIdsFromViewModel)
            {
                // opened pane should be unique
                // so append view model instance
                if (viewModel.Id != null)
                {
                    // The Id and both query ids are appended unsanitized. Without an Id, the
                    // InstanceId is used instead so that separate instances still get different
                    // names.
                    paneName += $"{viewModel.Id}{PANE_NAME_SEPARATOR}";
                }
                else
                {
                    paneName += $"{SanitizePaneName($"Instance{viewModel.InstanceId}")}{PANE_NAME_SEPARATOR}";
                }

                if (viewModel.QueryId != null)
                {
                    paneName += $"{viewModel.QueryId.Id}{PANE_NAME_SEPARATOR}";
                }

                if (viewModel.DynamicQueryContextEntityId != null)
                {
                    paneName += $"{viewModel.DynamicQueryContextEntityId.Id}{PANE_NAME_SEPARATOR}";
                }
            }

            return paneName;
        }

        /// <summary>
        /// Gets the unique name of the pane.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="allowInDocumentHost">specifies whether the document host can be used as document container</param>
        /// <returns></returns>
        public static string GetUniquePaneName(ViewModel viewModel, bool allowInDocumentHost)
        {
            // The GUID part begins with a separator and its hyphens become underscores, so a
            // double underscore precedes the GUID. A new GUID on each call makes every result
            // differ, even for the same view model.
            return GetPaneCommonNamePart(viewModel, true) + $"{SanitizePaneName($"{PANE_NAME_SEPARATOR}{Guid.NewGuid().ToString()}")}" + (allowInDocumentHost ? $"{PANE_NAME_SEPARATOR}{ALLOWED_IN_DOCUMENT_HOST_STRING}" : string.Empty);
        }

        private static string UpgradePaneName(string paneName)
        {
            // Splits on every underscore, so a type name or id that contains underscores yields
            // extra segments, and index 1 is simply the second of them.
            var paneNameParts = paneName.Split(new[] { PANE_NAME_SEPARATOR }, StringSplitOptions.None).ToList();
            if (paneNameParts.Count > 1)
            {
                // only new identifier was checked
                string currentContext = GetContextPartOfName();
                // The pattern is unanchored, so it matches a context code anywhere in the segment;
                // SYS and NA also count as codes here.
                var regex = new Regex(@"(ORG|PRJ|SYS|PRF|NA)\d+");

                if (regex.IsMatch(paneNameParts[1]))
                {
                    // A name that already carries a code gets the current context instead; for
                    // example, "A_ORG5_7" under project 3 with no organization or profile becomes
                    // "A_PRJ3_7".
                    if (paneNameParts[1] != currentContext)
                    {
                        // new identifier match, but for another context -> change context to current
                        paneNameParts[1] = currentContext;
                    }
                }
                else
                {
                    // new identifier unmatched, switch to new format
                    paneNameParts.Insert(1, currentContext);
                }
            }

            // Rejoins the segments with underscores. No separator is added while the accumulator
            // is still empty, so leading empty segments from a name that starts with an underscore
            // are dropped.
            return paneNameParts.Aggregate(string.Empty, (agg, part) => agg != string.Empty ? agg + PANE_NAME_SEPARATOR + part : part);
        }

        public static bool CheckContextPartOfPaneName(string paneName)
        {
            var paneNameParts = paneName.Split(new[] { PANE_NAME_SEPARATOR }, StringSplitOptions.None).ToList();
            if (paneNameParts.Count > 1)
            {
                // only new identifier was checked
                string currentContext = GetContextPartOfName();
                Regex regex = new Regex(@"(ORG|PRJ|SYS|PRF)\d+");
                // Equality with the current context already implies a match for ORG, PRJ and PRF,
                // so the regex only serves to exclude NA0, and with no context this returns false.
                // A name without any underscore also returns false.
                return regex.IsMatch(paneNameParts[1]) && paneNameParts[1] == currentContext;
            }

            return false;
        }
    }
}
