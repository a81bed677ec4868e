/*
 * Reads and writes per-user form settings. They are stored as domain elements that point at a
 * form, carry the FormSettings subtype name and are owned by a database user. The getters all go
 * through GetFormSettings and fall back to null or zero when no such element exists.
 * UpdateFormSettings deletes the stored record when the dialog holds only default values, no
 * list-view settings and no filters; otherwise it creates or overwrites the record and then runs
 * cleanup. Cleanup deserializes the stored tab-position and list-view strings, drops entries whose
 * control no longer matches the form layout, and serializes the rest back.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Settings;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    public class FormSettingServices
    {
        public static string GetFormTabPositionSettings(RiaSession session, DatabaseUser databaseUser, Form form)
        {
            FormSettings formSettings = GetFormSettings(session, databaseUser, form);

            return formSettings == null ? null : formSettings.TabPositions;
        }

        /// <summary>
        /// With no stored settings this returns zero sizes, null tab positions and both maximized
        /// flags false, which HasDefaultDialogSettings treats as default.
        /// </summary>
        public static DialogSettingsViewData GetDialogSettings(RiaSession session, DatabaseUser databaseUser, Form form)
        {
            FormSettings settings = GetFormSettings(session, databaseUser, form);
            var hasSettings = settings != null;

            return new DialogSettingsViewData
            {
                Width = hasSettings ? settings.Width : 0,
                Height = hasSettings ? settings.Height : 0,
                WebClientWidth = hasSettings ? settings.WebClientWidth : 0,
                WebClientHeight = hasSettings ? settings.WebClientHeight : 0,
                TabPositionSettings = hasSettings ? settings.TabPositions : null,
                IsMaximized = hasSettings && settings.IsMaximized,
                WebIsMaximized = hasSettings && settings.WebClientIsMaximized
            };
        }

        public static string GetFormListViewSettings(RiaSession session, DatabaseUser databaseUser, Form form)
        {
            FormSettings formSettings = GetFormSettings(session, databaseUser, form);

            return formSettings == null ? null : formSettings.ListViewSettings;
        }

        public static string GetFormQueryInstanceFilterSettings(RiaSession session, DatabaseUser databaseUser, Form form)
        {
            FormSettings formSettings = GetFormSettings(session, databaseUser, form);

            return formSettings == null ? null : formSettings.QueryInstanceFilterConditions;
        }

        public static FormSettings GetFormSettings(RiaSession session, DatabaseUser databaseUser, Form form)
        {
            // The match is on form, FormSettings subtype name and owner. If several elements
            // match, only the first returned is wrapped, and no ordering is applied.
            IDomainElement element = session.GetNHibernateSession().CreateCriteria<IDomainElement>()
                            .Add(NHibernate.Criterion.Restrictions.Eq("ReferencedElement", form))
                            .Add(NHibernate.Criterion.Restrictions.Eq("SubtypeName", typeof(FormSettings).FullName))
                            .Add(NHibernate.Criterion.Restrictions.Eq("Owner", databaseUser))
                            .List<IDomainElement>().FirstOrDefault();

            return element == null ? null : new FormSettings(session, element);
        }

        public static void UpdateFormSettings(RiaSession session, Form form, FormDialogData formDialogData, IEnumerable<Filter> queryFilters)
        {
            DatabaseUser databaseUser = session.GetDatabaseUser();
            var setting = GetFormSettings(session, databaseUser, form);
            // A null DialogSettings is replaced by an empty view data, so the assignments below
            // read zeros and nulls instead of dereferencing null.
            var dialogSettings = formDialogData.DialogSettings ?? new DialogSettingsViewData();

            // This test reads the raw DialogSettings, where null counts as default. A record is
            // removed only when the dialog, the list view and the filters are all empty. For
            // example, a 0x0 dialog with no list-view string and a null or empty filter sequence
            // deletes any existing record and skips cleanup.
            if (HasDefaultDialogSettings(formDialogData.DialogSettings) && string.IsNullOrEmpty(formDialogData.ListViewSettings))
            {
                if (queryFilters == null || !queryFilters.Any())
                {
                    setting?.Instance.Remove();
                    return;
                }
            }

            // A new record gets an empty name, the global FormSettings stereotype and the current
            // user as owner, which are the fields GetFormSettings filters on.
            if (setting == null)
            {
                setting = new FormSettings(session)
                {
                    Name = string.Empty,
                    StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof (FormSettings)),
                    DatabaseUser = databaseUser,
                    Form = form,
                    TabPositions = dialogSettings.TabPositionSettings,
                    Width = dialogSettings.Width,
                    Height = dialogSettings.Height,
                    IsMaximized = dialogSettings.IsMaximized,
                    WebClientIsMaximized = dialogSettings.WebIsMaximized,
                    WebClientWidth = dialogSettings.WebClientWidth,
                    WebClientHeight = dialogSettings.WebClientHeight,
                    ListViewSettings = formDialogData.ListViewSettings,
                    QueryInstanceFilterConditions = Filter.SerializeFiltersToXml(queryFilters)
                };
                session.SaveOrUpdate(setting);
            }
            else
            {
                setting.TabPositions = dialogSettings.TabPositionSettings;
                setting.Width = dialogSettings.Width;
                setting.Height = dialogSettings.Height;
                setting.IsMaximized = dialogSettings.IsMaximized;
                setting.WebClientIsMaximized = dialogSettings.WebIsMaximized;
                setting.WebClientWidth = dialogSettings.WebClientWidth;
                setting.WebClientHeight = dialogSettings.WebClientHeight;
                setting.ListViewSettings = formDialogData.ListViewSettings;
                // Filter conditions are serialized again on every save, replacing the stored value
                // rather than merging with it.
                setting.QueryInstanceFilterConditions = Filter.SerializeFiltersToXml(queryFilters);

                session.SaveOrUpdate(setting);
            }

            // Cleanup runs over all of the current user's settings records. Records whose Form is
            // null are removed whatever form is passed; tab and list-view pruning touches only
            // records of this form.
            CleanupFormSettings(session, session.GetDatabaseUser(), form, formDialogData.Layout);
        }

        /// <summary>
        /// Returns true for null input. Otherwise it returns true only when there are no tab
        /// positions, neither maximized flag is set, the web client size is 0x0, and the desktop
        /// width or height is zero. Example: Width 800 with Height 0 counts as default, while
        /// WebClientWidth 800 with WebClientHeight 0 does not.
        /// </summary>
        private static bool HasDefaultDialogSettings(DialogSettingsViewData dialogSettings)
        {
            if (null == dialogSettings)
            {
                return true;
            }

            if (!string.IsNullOrWhiteSpace(dialogSettings.TabPositionSettings))
            {
                return false;
            }

            if (dialogSettings.IsMaximized)
            {
                return false;
            }

            if (dialogSettings.WebIsMaximized)
            {
                return false;
            }

            if (dialogSettings.WebClientWidth != 0 || dialogSettings.WebClientHeight != 0)
            {
                return false;
            }

            return dialogSettings.Width == 0 || dialogSettings.Height == 0;
        }

        /// <summary>
        /// Walks every settings record the form returns. Unlike the overload below, a null layout
        /// is not rejected here, but CleanupFormSetting returns early on it.
        /// </summary>
        public static void CleanupFormSettings(RiaSession session, Form form, FormLayoutViewData layout)
        {
            // remove settings for TabControls which no longer exists or no longer tracks the same type. Note that instantiated
            // clients must be reloaded after making these changes
            if (form == null)
            {
                return;
            }

            var settings = form.GetFormSettings(session);
            foreach (var setting in settings)
            {
                CleanupFormSetting(session, form, setting, layout);
            }
        }

        public static void CleanupFormSettings(RiaSession session, DatabaseUser databaseUser, Form form, FormLayoutViewData layout)
        {
            // remove settings for TabControls which no longer exists or no longer tracks the same type. Note that instantiated
            // clients must be reloaded after making these changes
            if (null == session || null == databaseUser || null == form || null == layout)
            {
                return;
            }

            var settings = databaseUser.GetFormSettings(session);
            foreach (var setting in settings)
            {
                CleanupFormSetting(session, form, setting, layout);
            }
        }

        /// <summary>
        /// The setting's strings are updated here but SaveOrUpdate is not called.
        /// </summary>
        private static void CleanupFormSetting(RiaSession session, Form form, FormSettings setting, FormLayoutViewData layout)
        {
            if (null == session || null == setting || null == layout || null == form)
            {
                return;
            }
            // A record whose form is gone is deleted outright, whichever form is being cleaned.
            if (setting.Form == null)
            {
                setting.Instance.Remove();
                return;
            }
            // A tab entry survives only when a tab control in the layout has the same Name and the
            // same TabOrderHash; a changed name or hash discards it. Only records belonging to the
            // passed form are pruned.
            var tabPositions = TabPositionSettings.Deserialize(setting.TabPositions);

            if (tabPositions != null && tabPositions.TabControls.Any() && setting.Form.Equals(form))
            {
                // ToList takes a copy, so removing from TabControls inside the loop does not break
                // the enumeration.
                foreach (var tabControlSetting in tabPositions.TabControls.ToList())
                {
                    if (!
                            layout.TryFindChildren(child => child is FormControlTabControlViewData)
                                .Cast<FormControlTabControlViewData>().Any(
                                    control =>
                                        control.Name == tabControlSetting.Name && control.TabOrderHash == tabControlSetting.TabOrderHash))
                    {

                        tabPositions.TabControls.Remove(tabControlSetting);
                    }
                }
                setting.TabPositions = tabPositions.Serialize();
            }

            // A list-view entry is matched by control name plus the query instance id of the
            // form's FormReference for that control. When no reference exists the lookup yields
            // null, which matches only a stored null id.
            var listViewSettings = ListViewSettings.Deserialize(setting.ListViewSettings);

            if (listViewSettings != null && listViewSettings.ListViews.Any() && setting.Form.Equals(form))
            {
                foreach (var listViewSetting in listViewSettings.ListViews.ToList())
                {
                    // Both references controls and referring-elements controls are candidates, and
                    // the layout is searched again for each stored entry.
                    var listViewControls = layout.TryFindChildren(child => child is FormControlReferencesViewData).ToList();
                    listViewControls.AddRange(
                        layout.TryFindChildren(child => child is FormControlReferringElementsViewData)
                            .Cast<FormControlReferringElementsViewData>());

                    if (!listViewControls.Any(
                            control =>
                                control.Name == listViewSetting.Name && GetQueryInstanceIdOfListView(control, form) == listViewSetting.QueryInstanceId))
                    {
                        listViewSettings.ListViews.Remove(listViewSetting);
                    }
                }
                setting.ListViewSettings = listViewSettings.Serialize();
            }
        }

        /// <summary>
        /// Returns null for null input, for a control of neither list-view kind, or when no
        /// FormReference carries the control's name. Otherwise it returns the first matching
        /// reference's query instance id as a string.
        /// </summary>
        private static string GetQueryInstanceIdOfListView(FormControlViewData control, Form form)
        {
            if (control == null || form == null)
            {
                return null;
            }

            if (!(control is FormControlReferencesViewData) && !(control is FormControlReferringElementsViewData))
            {
                return null;
            }

            FormReference reference = form.FormReferences.FirstOrDefault(formRef => formRef.ControlName == control.Name);
            if (reference == null)
            {
                return null;
            }

            return reference.QueryInstance.Id.ToString();
        }
    }
}
