/*
 * Attaches query results to a tree of form-control view models. ReplaceExistingQueriedProperties
 * merges a new query result into an existing one by key and then calls InsertQueriedProperties.
 * InsertQueriedProperties walks the control tree and fills each control's QueriedProperties list:
 * for each requested binding name, AddQueriedProperty finds a matching plain, relationship or enum
 * query property. It also assigns data extensions through reflection. While a control is being
 * filled, its IsQueriedPropertiesCollectionChanging flag is raised, and
 * FireBindablePropertiesChanged runs once the flag is lowered.
 * ClearValuesExistingQueriedProperties blanks named entries in place, and
 * FireBindablePropertiesChangedRecursive sends change notifications through nested panels.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using CoreComponent.CoreViewModels;
    using CoreComponent.CoreViewServices;
    using CoreComponent.CoreViewDatas.Enumerations;
    using Designer;
    using EntityComponent.EntityEnums;
    using FormsCommon.Enums;
    using FormsCommon;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Riaservice = Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// Holds no state of its own; every member works only on its arguments and on the shared
    /// OutputProvider.Instance and LocalizationService.
    /// </summary>
    public static class QueriedPropertiesService
    {
        /// <summary>
        /// Reduces the requested properties to their PropertyName strings and hands them to the
        /// params overload, which does the actual clearing.
        /// </summary>
        public static void ClearValuesExistingQueriedProperties(this FormControlViewModel formControl, QueryPropertiesViewModel oldProperties, RequestedPropertiesViewModel propertiesToClear)
        {
            //Clears the old queried properties so that validation works on the new object
            formControl.ClearValuesExistingQueriedProperties(oldProperties, propertiesToClear.RequestedProperties.Select(prop => prop.PropertyName).ToArray());
        }

        /// <summary>
        /// Matches names to Key with exact string equality across the plain, enum and relationship
        /// collections. Matching entries stay in their collections but lose their context entity,
        /// context stereotype and value. An empty propertyNames array leaves everything unchanged,
        /// and names with no matching key are ignored.
        /// </summary>
        public static void ClearValuesExistingQueriedProperties(this FormControlViewModel formControl, QueryPropertiesViewModel oldProperties, params string[] propertyNames)
        {
            // Enumerates a ToList copy, so the live collection itself is not being enumerated
            // while its items are modified.
            foreach (QueryPropertyViewModel oldQueryProperty in oldProperties.Properties.ToList())
            {
                if (propertyNames.Contains(oldQueryProperty.Key))
                {
                    oldQueryProperty.ContextEntityId = null;
                    oldQueryProperty.ContextStereoTypeId = null;
                    oldQueryProperty.Value = null;
                }
            }

            foreach (QueryEnumPropertyViewModel oldQueryEnumProperty in oldProperties.EnumProperties.ToList())
            {
                if (propertyNames.Contains(oldQueryEnumProperty.Key))
                {
                    oldQueryEnumProperty.ContextEntityId = null;
                    oldQueryEnumProperty.ContextStereoTypeId = null;
                    oldQueryEnumProperty.SelectedValue = null;
                }
            }

            foreach (QueryRelationshipPropertyViewModel oldQueryRelationshipProperty in oldProperties.Relationships.ToList())
            {
                if (propertyNames.Contains(oldQueryRelationshipProperty.Key))
                {
                    oldQueryRelationshipProperty.ContextEntityId = null;
                    oldQueryRelationshipProperty.ContextStereoTypeId = null;
                    // A relationship has no single value, so its targets and sources are emptied
                    // instead.
                    oldQueryRelationshipProperty.ClearTargets();
                    oldQueryRelationshipProperty.ClearSources();
                }
            }
        }

        /// <summary>
        /// Works depth first: the panel notifies first, then each child in order. Only panels are
        /// descended into; any other child, such as a tab control, gets one call and its own
        /// children are not visited.
        /// </summary>
        public static void FireBindablePropertiesChangedRecursive(this FormControlPanelViewModel formPanel)
        {
            formPanel.FireBindablePropertiesChanged();
            foreach (FormControlViewModel control in formPanel.Controls)
            {
                FormControlPanelViewModel controlPanel = control as FormControlPanelViewModel;
                if (controlPanel != null)
                {
                    controlPanel.FireBindablePropertiesChangedRecursive();
                }
                else
                {
                    control.FireBindablePropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Merges newProperties into oldProperties by key, category by category. An old entry with
        /// the same key is removed and detached from its parent before the new one is appended.
        /// Example: old A, B and new B', C give old A, B', C. When isSaveAndNewContext is true,
        /// keys equal to "StereoType", keys starting with "StereoType." and owner properties are
        /// skipped, so their old entries survive. The merged set is then pushed into the control
        /// tree.
        /// </summary>
        public static void ReplaceExistingQueriedProperties(this FormControlViewModel formControl, QueryPropertiesViewModel oldProperties, QueryPropertiesViewModel newProperties, bool isSaveAndNewContext = false)
        {
            //Update to new content - by first deleting and then adding
            foreach (QueryPropertyViewModel newQueryProperty in newProperties.Properties)
            {
                // Do not overwrite properties that where added on save and new.
                if (!isSaveAndNewContext || (newQueryProperty.Key != "StereoType" && !newQueryProperty.Key.StartsWith("StereoType.") && !newQueryProperty.IsOwnerProperty))
                {
                    // FirstOrDefault removes only the first old entry with this key, so any
                    // further entries with the same key remain beside the new one.
                    QueryPropertyViewModel propToRemove = oldProperties.Properties.FirstOrDefault(prop => prop.Key == newQueryProperty.Key);
                    if (propToRemove != null)
                    {
                        oldProperties.RemoveItemFromProperties(propToRemove);
                        propToRemove.SetParentViewModel(null);
                    }
                    oldProperties.AddItemToProperties(newQueryProperty);
                }
            }

            foreach (QueryEnumPropertyViewModel newQueryEnumProperty in newProperties.EnumProperties)
            {
                // Do not overwrite properties that where added on save and new.
                if (!isSaveAndNewContext || (newQueryEnumProperty.Key != "StereoType" && !newQueryEnumProperty.Key.StartsWith("StereoType.") && !newQueryEnumProperty.IsOwnerProperty))
                {
                    QueryEnumPropertyViewModel propToRemove = oldProperties.EnumProperties.FirstOrDefault(prop => prop.Key == newQueryEnumProperty.Key);
                    if (propToRemove != null)
                    {
                        oldProperties.RemoveItemFromEnumProperties(propToRemove);
                        propToRemove.SetParentViewModel(null);
                    }
                    oldProperties.AddItemToEnumProperties(newQueryEnumProperty);
                }
            }

            // The loop body removes each relationship from newProperties, so it enumerates a copy;
            // enumerating the live collection while removing from it would fail.
            foreach (QueryRelationshipPropertyViewModel newQueryRelationshipProperty in newProperties.Relationships.ToList())
            {
                // Do not overwrite properties that where added on save and new.
                if (!isSaveAndNewContext || (newQueryRelationshipProperty.Key != "StereoType" && !newQueryRelationshipProperty.Key.StartsWith("StereoType.") && !newQueryRelationshipProperty.IsOwnerProperty))
                {
                    QueryRelationshipPropertyViewModel propToRemove = oldProperties.Relationships.FirstOrDefault(prop => prop.Key == newQueryRelationshipProperty.Key);
                    if (propToRemove != null)
                    {
                        oldProperties.RemoveItemFromRelationships(propToRemove);
                        propToRemove.SetParentViewModel(null);
                    }
                    // Each relationship is detached from the new set before it joins the old one.
                    // Plain and enum properties are added without being removed from
                    // newProperties.
                    newProperties.RemoveItemFromRelationships(newQueryRelationshipProperty);
                    oldProperties.AddItemToRelationships(newQueryRelationshipProperty);
                }
            }

            // Uses the default clearExistingProperties of true, so the control's list is rebuilt
            // from the merged set and not appended to.
            InsertQueriedProperties(formControl, oldProperties);
        }

        /// <summary>
        /// Fills this control, then recurses. The order is: clear the list if requested, add
        /// always-requested bindings, add attribute-marked bindable properties, assign data
        /// extensions, handle customizable collections, then visit panel children, tab pages or the
        /// state combo box. Recursive calls use the default clear flag, so every descendant's list
        /// is reset.
        /// </summary>
        public static void InsertQueriedProperties(this FormControlViewModel formControl, QueryPropertiesViewModel queriedProperties, bool clearExistingProperties = true)
        {
            formControl.IsQueriedPropertiesCollectionChanging = true;
            try
            {
                if (clearExistingProperties)
                {
                    formControl.QueriedProperties.Clear();
                }

                // A name can arrive both here and from GetBindableProperties. The stereotype check
                // in AddQueriedProperty keeps a second pass from adding the same entry twice.
                foreach (BindingViewModel requestedBinding in formControl.AlwaysRequestedProperties)
                {
                    AddQueriedProperty(queriedProperties, formControl, requestedBinding.Name);
                }

                foreach (PropertyInfo bindingProperty in GetBindableProperties(formControl))
                {
                    AddQueriedProperty(queriedProperties, formControl, bindingProperty.Name);
                }

                // Applies to each public property whose type derives from
                // FormDataExtensionViewModel and carries exactly one ViewModelAttribute, inherited
                // ones included. The extension is looked up by property name together with the
                // full name of the attribute's view data type. If it is missing or its Data is
                // null, an error is logged and the property is left untouched.
                foreach (PropertyInfo propertyInfo in formControl.GetType().GetProperties())
                {
                    if (typeof(FormDataExtensionViewModel).IsAssignableFrom(propertyInfo.PropertyType))
                    {
                        var viewModelAttributes = propertyInfo.PropertyType.GetCustomAttributes(typeof(ViewModelAttribute), true).Cast<ViewModelAttribute>();
                        if (viewModelAttributes.Count() == 1)
                        {
                            Type viewDataType = viewModelAttributes.Single().ViewDataType;
                            QueryDataExtensionModel dataExtension = queriedProperties.DataExtensions.FirstOrDefault(ext => ext.Key == propertyInfo.Name && ext.ViewDataTypeFullName == viewDataType.FullName);
                            if (dataExtension == null || dataExtension.Data == null)
                            {
                                OutputProvider.Instance.AddMessage(Riaservice.MessageType.Error, LocalizationService.Localize(string.Format("_MESSAGE_|FormDialog_Exception_DataExtensionNotFound|{0}|{1}", propertyInfo.Name, formControl.LocalizedControlTypeName)));
                            }
                            else
                            {
                                // Data that is not a ViewData sets the property to null. Otherwise
                                // a view model is obtained from the factory with formControl as
                                // its owner.
                                propertyInfo.SetValue(formControl, dataExtension.Data is ViewData ? ViewModelFactory.GetOrCreate(formControl, (ViewData)dataExtension.Data) : null, null);
                            }
                        }
                    }
                }

                // Items in the customizable collections that are not form controls are skipped.
                // Those that are get the same insertion as child controls.
                foreach (IEnumerable viewModels in CustomizableCollectionAttribute.GetCollections(formControl))
                {
                    foreach (object viewModel in viewModels)
                    {
                        FormControlViewModel formControlViewModel = viewModel as FormControlViewModel;
                        if (formControlViewModel != null)
                        {
                            formControlViewModel.InsertQueriedProperties(queriedProperties);
                        }
                    }
                }

                // The casts form an exclusive chain: a panel visits its Controls, a tab control
                // its TabPages, and a state control its RaiseEventComboBox. Any other control has
                // no children to visit.
                FormControlPanelViewModel formPanel = formControl as FormControlPanelViewModel;
                if (formPanel != null)
                {
                    foreach (FormControlViewModel childControl in formPanel.Controls)
                    {
                        childControl.InsertQueriedProperties(queriedProperties);
                    }
                }
                else
                {
                    FormControlTabControlViewModel formTabControl = formControl as FormControlTabControlViewModel;
                    if (formTabControl != null)
                    {
                        foreach (FormControlTabPageViewModel childPage in formTabControl.TabPages)
                        {
                            childPage.InsertQueriedProperties(queriedProperties);
                        }
                    }
                    else
                    {
                        FormControlStateViewModel formState = formControl as FormControlStateViewModel;
                        if (formState != null)
                        {
                            formState.RaiseEventComboBox.InsertQueriedProperties(queriedProperties);
                        }
                    }
                }
            }
            finally
            {
                // Runs even when an exception escapes, so the flag is always lowered and listeners
                // are told that the bindable properties changed.
                formControl.IsQueriedPropertiesCollectionChanging = false;
                formControl.FireBindablePropertiesChanged();
            }
        }

        /// <summary>
        /// The binding part runs only when Bindings exists and a binding is found for propertyName.
        /// It searches plain properties, then relationships, then enum properties, and returns
        /// after the first category that produced a match. An entry is added only if the control
        /// has no entry of the same category and key with the same AvailableInStereoTypeId, so a
        /// key can appear once per stereotype. The conditions part at the end runs independently of
        /// the binding part.
        /// </summary>
        private static void AddQueriedProperty(QueryPropertiesViewModel queriedProperties, FormControlViewModel formControl, string propertyName)
        {
            if (formControl.Bindings != null)
            {
                BindingViewModel binding;
                if (formControl.TryFindBindingByKey(propertyName, out binding))
                {
                    QueryPropertyViewModel propMatch;
                    bool propAdded = false;
                    // A relationship-kind binding breaks out before propAdded is set, so the
                    // search falls through to the relationship collection.
                    foreach (QueryPropertyViewModel prop in queriedProperties.Properties.Where(queryProperty => queryProperty.Key == binding.Name))
                    {
                        propMatch = prop;

                        if (binding.RelationshipPropertyKind != RelationshipPropertyKind.None)
                        {
                            break;
                        }

                        // Copied into a local so the lambda below captures this iteration's match.
                        QueryPropertyViewModel match = propMatch;
                        // Example: if an "Amount" entry for stereotype 5 already exists, a match
                        // for stereotype 5 is skipped and one for stereotype 7 is added. With no
                        // existing entry, All on an empty sequence is true, so the match is added.
                        if (formControl.QueriedProperties.Where(queriedProp => queriedProp.QueryProperty is QueryPropertyViewModel && queriedProp.PropertyName == match.Key).Select(prop2 => prop2.QueryProperty).Cast<QueryPropertyViewModel>().All(enumProp => enumProp.AvailableInStereoTypeId != propMatch.AvailableInStereoTypeId))
                        {
                            formControl.QueriedProperties.Add(new QueriedProperty(binding.Name, propMatch));
                        }

                        propAdded = true;
                    }

                    if (propAdded) return;

                    QueryRelationshipPropertyViewModel propRelationshipMatch;
                    // Takes relationships with the binding's key. For associations, and for
                    // compositions bound through a link table, ContextIsSource must also equal the
                    // binding's, so only that side is taken; any other relationship type matches
                    // in either direction.
                    foreach (QueryRelationshipPropertyViewModel propRelationship in queriedProperties.Relationships.Where(queryRelProperty => queryRelProperty.Key == binding.Name && (!(queryRelProperty.RelationshipType == RelationshipType.Association || (queryRelProperty.RelationshipType == RelationshipType.Composition && binding.RelationshipPropertyKind == RelationshipPropertyKind.FromLinkTable)) || queryRelProperty.ContextIsSource == binding.ContextIsSource)))
                    {
                        propRelationshipMatch = propRelationship;
                        // A binding of kind None breaks out here without setting propAdded, so it
                        // falls through to the enum search.
                        if (binding.RelationshipPropertyKind == RelationshipPropertyKind.None)
                        {
                            break;
                        }

                        // For a relationship created at the start, every existing target and
                        // source is flagged IsCreated.
                        if (propRelationshipMatch.InitiallyCreated)
                        {
                            if (propRelationshipMatch.Targets != null)
                            {
                                foreach (QueryRelationshipTargetViewModel target in propRelationshipMatch.Targets)
                                {
                                    target.IsCreated = true;
                                }
                            }

                            if (propRelationshipMatch.Sources != null)
                            {
                                foreach (QueryRelationshipTargetViewModel source in propRelationshipMatch.Sources)
                                {
                                    source.IsCreated = true;
                                }
                            }
                        }

                        QueryRelationshipPropertyViewModel match = propRelationshipMatch;
                        if (formControl.QueriedProperties.Where(queriedProp => queriedProp.QueryProperty is QueryRelationshipPropertyViewModel && queriedProp.PropertyName == match.Key).Select(prop2 => prop2.QueryProperty).Cast<QueryRelationshipPropertyViewModel>().All(enumProp => enumProp.AvailableInStereoTypeId != propRelationshipMatch.AvailableInStereoTypeId))
                        {
                            formControl.QueriedProperties.Add(new QueriedProperty(binding.Name, propRelationshipMatch));
                        }

                        // Also registers the companion "<name>.Name" plain property if the query
                        // has one, e.g. "Customer.Name" for binding "Customer". Unlike the main
                        // entry, it is skipped when any entry with that name already exists,
                        // whatever its stereotype.
                        QueryPropertyViewModel propName = queriedProperties.Properties.FirstOrDefault(prop => prop.Key == binding.Name + ".Name");

                        if (propName != null && formControl.QueriedProperties.All(queriedProp => queriedProp.PropertyName != propName.Key))
                        {
                            formControl.QueriedProperties.Add(new QueriedProperty(binding.Name + ".Name", propName));
                        }

                        propAdded = true;
                    }

                    if (propAdded) return;

                    QueryEnumPropertyViewModel enumPropMatch;
                    foreach (QueryEnumPropertyViewModel enumQueryProperty in queriedProperties.EnumProperties.Where(enumQueryProperty => enumQueryProperty.Key == binding.Name))
                    {
                        enumPropMatch = enumQueryProperty;

                        // A relationship-kind binding breaks out without a match here, which leads
                        // to the silent-return checks below.
                        if (binding.RelationshipPropertyKind != RelationshipPropertyKind.None)
                        {
                            break;
                        }

                        QueryEnumPropertyViewModel match = enumPropMatch;
                        if (formControl.QueriedProperties.Where(queriedProp => queriedProp.QueryProperty is QueryEnumPropertyViewModel && queriedProp.PropertyName == match.Key).Select(prop2 => prop2.QueryProperty).Cast<QueryEnumPropertyViewModel>().All(enumProp => enumProp.AvailableInStereoTypeId != enumPropMatch.AvailableInStereoTypeId))
                        {
                            formControl.QueriedProperties.Add(new QueriedProperty(binding.Name, enumPropMatch));
                        }

                        // Combo boxes get extra items and a sort order that depend on the enum's
                        // type name and on the top-most dialog's usage kind; anything that is not
                        // a FormDialogModel counts as FormUsageKind.None.
                        FormControlComboBoxViewModel comboBox = formControl as FormControlComboBoxViewModel;
                        if (comboBox != null)
                        {
                            FormDialogModel formDialog = comboBox.TopMostViewModel as FormDialogModel;
                            FormUsageKind topMostFormKind = formDialog != null ? formDialog.FormUsageKind : FormUsageKind.None;

                            // Outside query-filter editing, a state enum gets a localized
                            // NoSelection item at index zero with Position -1 and is sorted by
                            // Position, then Value. The existence check keeps repeated inserts
                            // from adding the item twice, and the item is selected only if nothing
                            // is selected yet.
                            if (topMostFormKind != FormUsageKind.EditQueryFilter && enumPropMatch.TypeName.EndsWith("IState"))
                            {
                                if (enumPropMatch.AvailableValues.All(availVal => availVal.Key != QueryPropertySpecialValues.NoSelection))
                                {
                                    var noSelectionItem = enumPropMatch.CreateItemInAvailableValuesAtIndexZero(true);
                                    noSelectionItem.Key = QueryPropertySpecialValues.NoSelection;
                                    noSelectionItem.Value = LocalizationService.Localize("Dialog_Label_NoAction");
                                    noSelectionItem.Position = -1L;

                                    if (enumPropMatch.SelectedValue == null)
                                    {
                                        enumPropMatch.SelectedValue = noSelectionItem;
                                    }
                                }

                                comboBox.SortingParameter = "Position|Value";
                            }
                            else if (topMostFormKind != FormUsageKind.EditQueryFilter && enumPropMatch.TypeName.EndsWith("IStereoType"))
                            {
                                comboBox.SortingParameter = "Value";
                            }
                            else
                            {
                                // Every other case lands here, including state and stereotype
                                // enums while editing a query filter. && binds tighter than ||, so
                                // PleaseSelect is added either for a mandatory combo in a dialog
                                // created with form context, or in any filter dialog.
                                if (formDialog != null)
                                {
                                    if (formDialog.IsCreateWithFormContext && comboBox.IsMandatory || topMostFormKind == FormUsageKind.EditQueryFilter)
                                    {
                                        if (enumPropMatch.AvailableValues.All(availVal => availVal.Key != QueryPropertySpecialValues.PleaseSelect))
                                        {
                                            var pleaseSelectItem = enumPropMatch.CreateItemInAvailableValuesAtIndexZero(true);
                                            pleaseSelectItem.Key = QueryPropertySpecialValues.PleaseSelect;
                                            pleaseSelectItem.Value = LocalizationService.Localize("Dialog_Label_PleaseSelect");

                                            // Outside filter editing, PleaseSelect replaces any
                                            // current selection. In a filter dialog it is chosen
                                            // only when nothing is selected.
                                            if (enumPropMatch.SelectedValue == null || topMostFormKind != FormUsageKind.EditQueryFilter)
                                            {
                                                enumPropMatch.SelectedValue = pleaseSelectItem;
                                            }
                                        }
                                    }
                                }

                                // A null sorting parameter clears any sort set on an earlier pass.
                                comboBox.SortingParameter = null;
                            }
                        }

                        propAdded = true;
                    }

                    if (propAdded) return;

                    // No category matched. The name is split on dots with empty parts dropped, and
                    // some names return without an error. Because && binds tighter than ||, a
                    // two-part name like "Customer.City" is accepted when "Customer" is a
                    // relationship key. A name of any length is accepted when its first part is a
                    // plain property whose EntityId and Value are both null.
                    string[] splitPropertyKey = binding.Name.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    if ((splitPropertyKey.Length == 2 &&
                         queriedProperties.Relationships.Any(
                             rship => rship.Key == splitPropertyKey.First()) ||
                         queriedProperties.Properties.Any(prop => prop.Key == splitPropertyKey.First() && prop.EntityId == null && prop.Value == null)))
                    {
                        return;
                    }

                    if ((splitPropertyKey.Length == 1 || splitPropertyKey.Length == 2))
                    {
                        // One- or two-part names starting with "CurrentState" are also accepted
                        // without a match.
                        if (splitPropertyKey[0] == "CurrentState")
                        {
                            return;
                        }
                    }

                    // Every remaining unmatched binding name produces one localized error message,
                    // and the method goes on to the conditions part.
                    OutputProvider.Instance.AddMessage(Riaservice.MessageType.Error, LocalizationService.Localize("_MESSAGE_|FormDialog_Exception_QueryPropertyNotFound|" + binding.Name));
                }
            }

            // Runs even when Bindings is null. It uses only the first condition group whose Name
            // equals propertyName, and resolves each BoundPropertyName in the same plain,
            // relationship, enum order with the same stereotype check. This part has no
            // binding-kind checks, no combo box handling and no silent fallbacks.
            if (formControl.Conditions != null && formControl.Conditions.Any(target => target.Name == propertyName))
            {
                foreach (ConditionViewModel condition in formControl.Conditions.First(target => target.Name == propertyName).Conditions)
                {
                    bool conditionAdded = false;
                    foreach (QueryPropertyViewModel prop in queriedProperties.Properties.Where(queryProperty => queryProperty.Key == condition.BoundPropertyName))
                    {
                        if (formControl.QueriedProperties.Where(queriedProp => queriedProp.QueryProperty is QueryPropertyViewModel && queriedProp.PropertyName == prop.Key).Select(prop2 => prop2.QueryProperty).Cast<QueryPropertyViewModel>().All(enumProp => enumProp.AvailableInStereoTypeId != prop.AvailableInStereoTypeId))
                        {
                            formControl.QueriedProperties.Add(new QueriedProperty(condition.BoundPropertyName, prop));
                        }

                        conditionAdded = true;
                    }

                    if (conditionAdded) continue;

                    foreach (QueryRelationshipPropertyViewModel prop in queriedProperties.Relationships.Where(queryRelProperty => queryRelProperty.Key == condition.BoundPropertyName))
                    {
                        if (formControl.QueriedProperties.Where(queriedProp => queriedProp.QueryProperty is QueryRelationshipPropertyViewModel && queriedProp.PropertyName == prop.Key).Select(prop2 => prop2.QueryProperty).Cast<QueryRelationshipPropertyViewModel>().All(enumProp => enumProp.AvailableInStereoTypeId != prop.AvailableInStereoTypeId))
                        {
                            formControl.QueriedProperties.Add(new QueriedProperty(condition.BoundPropertyName, prop));
                        }

                        conditionAdded = true;
                    }

                    if (conditionAdded) continue;

                    // The enum matches are copied with ToList before the loop adds to the
                    // control's list.
                    foreach (QueryEnumPropertyViewModel enumQueryProperty in queriedProperties.EnumProperties.Where(enumQueryProperty => enumQueryProperty.Key == condition.BoundPropertyName).ToList())
                    {
                        if (formControl.QueriedProperties.Where(queriedProp => queriedProp.QueryProperty is QueryEnumPropertyViewModel && queriedProp.PropertyName == enumQueryProperty.Key).Select(prop2 => prop2.QueryProperty).Cast<QueryEnumPropertyViewModel>().All(enumProp => enumProp.AvailableInStereoTypeId != enumQueryProperty.AvailableInStereoTypeId))
                        {
                            formControl.QueriedProperties.Add(new QueriedProperty(condition.BoundPropertyName, enumQueryProperty));
                        }

                        conditionAdded = true;
                    }

                    // A bound name found in none of the three collections logs an error and
                    // processing moves on to the next condition.
                    if (!conditionAdded)
                    {
                        OutputProvider.Instance.AddMessage(Riaservice.MessageType.Error, LocalizationService.Localize("_MESSAGE_|FormDialog_Exception_QueryPropertyNotFound|" + condition.BoundPropertyName));
                    }
                }
            }
        }

        /// <summary>
        /// Returns each property of the control's runtime type, as reported by ReflectionService,
        /// whose CustomizablePropertyAttribute has the Property or Condition flag in ValueSource.
        /// The property is added once per qualifying attribute, so a property with two such
        /// attributes appears twice. The result is a list built eagerly.
        /// </summary>
        private static IEnumerable<PropertyInfo> GetBindableProperties(FormControlViewModel formControl)
        {
            List<PropertyInfo> propertyInfos = new List<PropertyInfo>();

            foreach (PropertyInfo propertyInfo in ReflectionService.GetProperties(formControl.GetType()))
            {
                foreach (object attribute in ReflectionService.GetCustomAttributes(propertyInfo, true))
                {
                    CustomizablePropertyAttribute customizablePropertyAttribute = attribute as CustomizablePropertyAttribute;
                    if (customizablePropertyAttribute != null)
                    {
                        if (customizablePropertyAttribute.ValueSource.HasFlag(ValueSourceKind.Property) || customizablePropertyAttribute.ValueSource.HasFlag(ValueSourceKind.Condition))
                        {
                            propertyInfos.Add(propertyInfo);
                        }
                    }
                }
            }

            return propertyInfos;
        }
    }
}
