/*
 * Maps imported ReqIF types onto the dialog's target model: each specification, requirement,
 * relation group and relationship type gets a stereotype, each attribute definition gets a
 * property, and each enumeration value gets an enum value, with any missing target created on the
 * fly. When the tab control loads, every mapping row goes through FillStereotypeRow. It first
 * reuses a saved SpecTypeMappingViewModel matched by identifier and UUID, then an exact or prefix
 * name match, and only then creates a new item. Later selection changes run the same filling again
 * for the affected row, and text typed into an editable combobox becomes a selection, or a new
 * item, when the combobox loses focus. The _isInitializing flag is shared by the loading pass and
 * the selection handler so that changes made while filling are not handled a second time.
 */
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Resources.Views;

public partial class ReqIfImportDialogMappingView
{
    /// <summary>
    /// Bundles the inputs that differ between the four ReqIF type kinds (saved mappings, the
    /// factory for new stereotypes, the existing stereotype tree and the domain element properties)
    /// so that FillStereotypeRow and GetOrCreateMappedStereotype can serve every kind through one
    /// code path.
    /// </summary>
    private class MappingRowData<SpecType>
        where SpecType : ViewModel, IIdentifiableViewModel
    {
        public IEnumerable<SpecTypeMappingViewModel> AvailableSpecTypeMappings { get; set; }
        /// <summary>
        /// Called with true by GetOrCreateMappedStereotype to add a stereotype to the kind's
        /// stereotype views; the returned item is then named after the spec type.
        /// </summary>
        public Func<bool, ReqIfStereoTypeViewModel> CreateStereotypeItemFunc { get; set; }
        public IEnumerable<ReqIfStereoTypeViewModel> ExistingStereotypeViews { get; set; }
        public IEnumerable<ReqIfDomainElementPropertyViewModel> ExistingDomainElementProperties { get; set; }
    }

    /// <summary>
    /// Set while TabControl_Loaded fills the rows; StereotypeOrProperty_SelectionChanged returns at
    /// once while it is true, so selections made programmatically during filling are not processed
    /// again.
    /// </summary>
    private bool _isInitializing;
    /// <summary>
    /// Turns free text typed into an editable stereotype, property or enum value combobox into a
    /// selection when focus leaves it. An existing item whose name matches the text, ignoring case,
    /// is selected; otherwise a new item of the fitting kind is created, named with the text, and
    /// selected. The row type in the combobox's DataContext decides which of the three branches
    /// runs.
    /// </summary>
    public void StereotypeOrPropertyComboboxLostFocus(object sender, RoutedEventArgs e)
    {
        ComboBox comboBox = (ComboBox)sender;
        string comboBoxText = comboBox.Text;

        // If the current selection already carries the typed name, compared without regard to
        // case, nothing has changed; the three checks cover stereotypes, property types or domain
        // element properties, and enum values.
        if (comboBox.SelectedItem is ReqIfStereoTypeViewModel selectedStereotype
            && AreEqual(selectedStereotype.Name, comboBoxText))
        {
            return;
        }
        
        if (comboBox.SelectedItem is ReqIfPropertyTypeViewModel selectedPropertyType
            && AreEqual(selectedPropertyType.Name, comboBoxText)
            || comboBox.SelectedItem is ReqIfDomainElementPropertyViewModel selectedDomainElementProperty
            && AreEqual(selectedDomainElementProperty.Name, comboBoxText))
        {
            return;
        }

        if (comboBox.SelectedItem is ReqIfEnumValueViewModel selectedEnumValue
            && AreEqual(selectedEnumValue.Name, comboBoxText))
        {
            return;
        }

        // Empty or whitespace-only text clears the selection instead of creating an item with a
        // blank name.
        if (string.IsNullOrWhiteSpace(comboBoxText))
        {
            comboBox.SelectedItem = null;
            return;
        }

        // If stereotype or property does not exist in combbobox items => add new one to combobox items and set it as selected item (see CsMig-16387)
        if (comboBox.DataContext is SpecTypeMappingRowModel specItemRow)
        {
            // A spec type row's parent is the dialog view model, which owns the stereotype
            // collections that a new item is added to.
            ReqIfImportDialogMappingViewModel dialog = (ReqIfImportDialogMappingViewModel)specItemRow.ParentViewModel;
            
            // Check if stereotype item already exists in itemssource
            ReqIfStereoTypeViewModel existingStereotypeNameItem = comboBox.ItemsSource
                .OfType<ReqIfStereoTypeViewModel>()
                .FirstOrDefault(cur => AreEqual(comboBoxText, cur.Name));
            // An item already offered by the combobox is reused when its name matches ignoring
            // case, so typing "task" selects an existing "Task".
            if (existingStereotypeNameItem != null)
            {
                comboBox.SelectedItem = existingStereotypeNameItem;
                return;
            }
            
            // No stereotype with this name was found => add stereotype to StereotypeViews and select it
            // Determine what kind of stereotype should be around
            ReqIfStereoTypeViewModel createdStereotypeNameItem = null;
            // The concrete ReqIF type of the row decides which of the four stereotype collections
            // receives the new item; for example, a SpecObjectTypeViewModel row adds to the
            // requirement stereotypes.
            if (specItemRow.ReqIfObject is SpecificationTypeViewModel)
            {
                createdStereotypeNameItem = dialog.CreateItemInSpecificationStereoTypeViews(true);
            }
            else if (specItemRow.ReqIfObject is SpecObjectTypeViewModel)
            {
                createdStereotypeNameItem = dialog.CreateItemInRequirementStereoTypeViews(true);
            }
            else if (specItemRow.ReqIfObject is SpecRelationTypeViewModel)
            {
                createdStereotypeNameItem = dialog.CreateItemInRelationshipStereoTypeViews(true);
            }
            else if (specItemRow.ReqIfObject is RelationGroupTypeViewModel)
            {
                createdStereotypeNameItem = dialog.CreateItemInRelationGroupStereoTypeViews(true);
            }
            
            // The new stereotype takes the typed text verbatim, with no uniqueness suffix, unlike
            // the properties created in the attribute branch.
            createdStereotypeNameItem.SetName(comboBoxText);
            comboBox.SelectedItem = createdStereotypeNameItem;
        }
        else if (comboBox.DataContext is AttributeDefinitionMappingRowModel attributeRow)
        {
            // An attribute row's parent is its spec type row, whose parent in turn is the dialog;
            // both casts rely on that nesting.
            SpecTypeMappingRowModel specRow = (SpecTypeMappingRowModel)attributeRow.ParentViewModel;
            ReqIfImportDialogMappingViewModel dialog = (ReqIfImportDialogMappingViewModel)specRow.ParentViewModel;

            // A property can only be created on a stereotype, so while the spec type has no
            // stereotype the typed text is left as it is.
            if (specRow.StereoType == null)
            {
                return;
            }

            // Check if property already exists in itemssource
            ReqIfPropertyTypeViewModel existingReqIfPropertyTypeViewModel = comboBox.ItemsSource
                .OfType<ReqIfPropertyTypeViewModel>()
                .FirstOrDefault(cur => AreEqual(cur.Name, comboBoxText));
            ReqIfDomainElementPropertyViewModel existingReqIfDomainElementPropertyViewModel = comboBox.ItemsSource
                .OfType<ReqIfDomainElementPropertyViewModel>()
                .FirstOrDefault(cur => AreEqual(cur.Name, comboBoxText));
            // A stereotype property type wins over a domain element property when both carry the
            // typed name.
            if (existingReqIfPropertyTypeViewModel != null)
            {
                comboBox.SelectedItem = existingReqIfPropertyTypeViewModel;
                return;
            }
            if (existingReqIfDomainElementPropertyViewModel != null)
            {
                comboBox.SelectedItem = existingReqIfDomainElementPropertyViewModel;
                return;
            }

            // No property with this name was found => add property to PropertyViews and select it
            // Determine collection of properties to add new property to
            IEnumerable<ReqIfDomainElementPropertyViewModel> allProperties = Enumerable.Empty<ReqIfDomainElementPropertyViewModel>();
            // The domain element properties of the row's kind are used only to keep the new
            // property's name unique; if the type matches none of the four kinds, the empty
            // default applies.
            if (specRow.ReqIfObject is SpecificationTypeViewModel)
            {
                allProperties = dialog.SpecificationPropertyViews;
            }
            else if (specRow.ReqIfObject is SpecObjectTypeViewModel)
            {
                allProperties = dialog.RequirementPropertyViews;
            }
            else if (specRow.ReqIfObject is SpecRelationTypeViewModel)
            {
                allProperties = dialog.RelationshipPropertyViews;
            }
            else if (specRow.ReqIfObject is RelationGroupTypeViewModel)
            {
                allProperties = dialog.RelationGroupPropertyViews;
            }

            // The typed text is only the base name: GetUniqueName appends " (1)", " (2)" and so on
            // if it clashes, ignoring case, with a property type of the stereotype or a domain
            // element property of this kind.
            comboBox.SelectedItem = CreateStereotypeProperty(attributeRow.ReqIfObject, comboBoxText, specRow.StereoType, allProperties);
        }
        // Set selected item for enum values in attribute row
        else if (comboBox.DataContext is EnumValueMappingRowModel enumItemRow)
        {
            // An enum value row belongs to an attribute row, and enum values can only be added
            // once that attribute has a property.
            AttributeDefinitionMappingRowModel enumAttributeRow = (AttributeDefinitionMappingRowModel)enumItemRow.ParentViewModel;
            if (enumAttributeRow.Property == null)
            {
                return;
            }

            // Check if enumValue already exists in itemssource
            ReqIfEnumValueViewModel existingEnumValueNameItem = comboBox.ItemsSource
                .OfType<ReqIfEnumValueViewModel>()
                .FirstOrDefault(cur => AreEqual(cur.Name, comboBoxText));
            if (existingEnumValueNameItem != null)
            {
                comboBox.SelectedItem = existingEnumValueNameItem;
                return;
            }

            // No enum value with this name was found => add enum value to Property.EnumValues and select it
            if (enumAttributeRow.Property is ReqIfPropertyTypeViewModel propertyType)
            {
                ReqIfEnumValueViewModel createdEnumValueNameItem = propertyType.CreateItemInEnumValues(true);
                createdEnumValueNameItem.SetName(comboBoxText);
                comboBox.SelectedItem = createdEnumValueNameItem;
            }
        }
    }

    /// <summary>
    /// Compares names ignoring case under invariant culture rules and treats null and empty as the
    /// same value: AreEqual(null, "") is true, AreEqual("", "a") is false and AreEqual("Status",
    /// "STATUS") is true. Spaces count here, unlike in the ToLowerNoBlanks-based matching.
    /// </summary>
    private bool AreEqual(string source, string target)
    {
        if (string.IsNullOrEmpty(source) && string.IsNullOrEmpty(target))
        {
            return true;
        }
        
        if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target))
        {
            return false;
        }
        
        return source.Equals(target, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Runs the automatic mapping for every row of all four tabs once the tab control has loaded;
    /// if its DataContext is not the dialog view model, the rows are left untouched.
    /// </summary>
    private void TabControl_Loaded(object sender, RoutedEventArgs e)
    {
        ReqIfImportDialogMappingViewModel viewModel = ((FrameworkElement)sender).DataContext as ReqIfImportDialogMappingViewModel;
        if (viewModel is null)
        {
            return;
        }

        try
        {
            // Set before any row is touched and cleared in the finally block, so the selection
            // handler stays suppressed for the whole pass and is enabled again even if filling
            // throws.
            _isInitializing = true;
            // spec type row items
            MappingRowData<SpecificationTypeViewModel> specificationMappingRowData = new()
            {
                AvailableSpecTypeMappings = viewModel.AvailableSpecTypeMappings,
                CreateStereotypeItemFunc = viewModel.CreateItemInSpecificationStereoTypeViews,
                ExistingDomainElementProperties = viewModel.SpecificationPropertyViews,
                ExistingStereotypeViews = viewModel.SpecificationStereoTypeViews,
            };

            MappingRowData<SpecObjectTypeViewModel> requirementMappingRowData = new()
            {
                AvailableSpecTypeMappings = viewModel.AvailableSpecTypeMappings,
                CreateStereotypeItemFunc = viewModel.CreateItemInRequirementStereoTypeViews,
                ExistingDomainElementProperties = viewModel.RequirementPropertyViews,
                ExistingStereotypeViews = viewModel.RequirementStereoTypeViews,
            };

            MappingRowData<RelationGroupTypeViewModel> relationGroupMappingRowData = new()
            {
                AvailableSpecTypeMappings = viewModel.AvailableSpecTypeMappings,
                CreateStereotypeItemFunc = viewModel.CreateItemInRelationGroupStereoTypeViews,
                ExistingDomainElementProperties = viewModel.RelationGroupPropertyViews,
                ExistingStereotypeViews = viewModel.RelationGroupStereoTypeViews,
            };

            MappingRowData<SpecRelationTypeViewModel> relationshipMappingRowData = new()
            {
                AvailableSpecTypeMappings = viewModel.AvailableSpecTypeMappings,
                CreateStereotypeItemFunc = viewModel.CreateItemInRelationshipStereoTypeViews,
                ExistingDomainElementProperties = viewModel.RelationshipPropertyViews,
                ExistingStereotypeViews = viewModel.RelationshipStereoTypeViews,
            };

            // Each kind is filled with its own MappingRowData; the four bundles differ in the
            // stereotype factory, stereotype tree and domain element properties, while the list of
            // saved spec type mappings is shared.
            foreach (SpecTypeMappingRowModel stereotypeRow in viewModel.SpecificationMappingRows)
            {
                FillStereotypeRow(stereotypeRow, specificationMappingRowData);
            }

            foreach (SpecTypeMappingRowModel stereotypeRow in viewModel.RequirementMappingRows)
            {
                FillStereotypeRow(stereotypeRow, requirementMappingRowData);
            }

            foreach (SpecTypeMappingRowModel stereotypeRow in viewModel.RelationGroupMappingRows)
            {
                FillStereotypeRow(stereotypeRow, relationGroupMappingRowData);
            }

            foreach (SpecTypeMappingRowModel stereotypeRow in viewModel.RelationshipMappingRows)
            {
                FillStereotypeRow(stereotypeRow, relationshipMappingRowData);
            }
        }
        finally
        {
            _isInitializing = false;
        }
    }

    /// <summary>
    /// Compares a Guid with its string form; a string that does not parse as a Guid never matches,
    /// so a null or malformed StereotypeUuid makes the result false.
    /// </summary>
    private bool AreEqual(Guid guid, string guidString)
    {
        return Guid.TryParse(guidString, out Guid parsedGuid) && guid == parsedGuid;
    }

    /// <summary>
    /// Queues the action on the application's dispatcher at Background priority from a newly
    /// started task, so the caller returns at once and the action runs later on the UI thread,
    /// after work of higher priority such as rendering. Values the action reads through its closure
    /// are evaluated when it runs, not when it is queued.
    /// </summary>
    private void ExecuteAndRender(Action action)
    {
        if (action is null)
        {
            return;
        }
        
        new Task(() =>
                 {
                     Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                                                           new Action(() =>
                                                                      {
                                                                          action();
                                                                      }));
                     // Yields the rest of the worker thread's time slice once the blocking
                     // dispatcher call has returned.
                     Thread.Sleep(0);
                 }).Start();
    }

    /// <summary>
    /// Fills one spec type row: it finds the saved mapping for the spec type, sets the row's
    /// selection flag, assigns a stereotype if none is set, then gives every attribute row a
    /// property and fills that row's enum rows. The selection handler also calls it after the user
    /// picks another stereotype; in that case the chosen StereoType is kept, and the mapping lookup
    /// must then match its UUID as well.
    /// </summary>
    private void FillStereotypeRow<SpecType>(SpecTypeMappingRowModel stereotypeRow,
                                             MappingRowData<SpecType> rowData)
        where SpecType : ViewModel, IIdentifiableViewModel
    {
        IIdentifiableViewModel specType = (IIdentifiableViewModel)stereotypeRow.ReqIfObject;
        // With a stereotype already set, only a mapping saved for this spec type and that
        // stereotype counts; otherwise the first mapping for the spec type is used.
        SpecTypeMappingViewModel specTypeMapping = FindSpecTypeMapping(rowData.AvailableSpecTypeMappings, specType.Identifier, stereotypeRow.StereoType);

        // Only a row without attribute rows takes its selection from the mapping here: it is
        // selected unless a saved mapping exists with mapping disabled.
        if (!stereotypeRow.AttributeDefinitionMappingRows.Any())
        {
            // Deferred through ExecuteAndRender, so IsSelected is set on the UI thread no earlier
            // than after the current handler has returned.
            ExecuteAndRender(() => { stereotypeRow.IsSelected = specTypeMapping is null || specTypeMapping.IsMappingEnabled; });
        }

        // If no StereoType is assigned yet, try to find the most fitting stereotype in the dialog.
        if (stereotypeRow.StereoType is null)
        {
            // Resolution order: the stereotype named by the saved mapping's UUID, then a
            // stereotype named like the spec type, then a new one.
            stereotypeRow.StereoType = GetOrCreateMappedStereotype(specType, rowData, specTypeMapping);
        }

        // Get property for each attribute.
        List<ViewModel> assignedProperties = new();
        // assignedProperties collects the properties handed to earlier attribute rows of this spec
        // type, so a later attribute that resolves to the same property gets a newly created one
        // instead.
        foreach (AttributeDefinitionMappingRowModel attributeRow in stereotypeRow.AttributeDefinitionMappingRows)
        {
            AttributeDefinitionViewModel attributeDefinition = attributeRow.ReqIfObject;

            // Try to find mapped attribute definition.
            AttributeDefinitionMappingViewModel attributeMapping = null;
            // An attribute is selected unless its saved mapping exists and is disabled; without
            // any saved spec type mapping, every attribute starts selected.
            if (specTypeMapping is not null)
            {
                attributeMapping = specTypeMapping.AttributeDefinitionMappings
                    .FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == attributeDefinition.Identifier);
                ExecuteAndRender(() => { attributeRow.IsSelected = attributeMapping is null || attributeMapping.IsMappingEnabled; });
            }
            else
            {
                ExecuteAndRender(() => { attributeRow.IsSelected = true; });
            }

            // Get or create mapped property.
            attributeRow.Property = GetOrCreateMappedProperty(stereotypeRow.StereoType, specType, attributeDefinition, rowData.ExistingDomainElementProperties, attributeMapping, assignedProperties);
            if (attributeRow.Property is not null)
            {
                assignedProperties.Add(attributeRow.Property);
            }
            
            // Enum rows are filled after the property is assigned, since enum values are looked up
            // on that property.
            FillEnumRows(attributeRow, attributeMapping);
        }
    }

    /// <summary>
    /// Gives each enum value row of an attribute an enum value, but only when the attribute is
    /// mapped to a ReqIfPropertyTypeViewModel; for any other property, or none, the enum rows stay
    /// unchanged. A saved enum value mapping is matched by the ReqIF enum value's identifier.
    /// </summary>
    private void FillEnumRows(AttributeDefinitionMappingRowModel attributeRow, AttributeDefinitionMappingViewModel attributeMapping)
    {
        // Get enum value for each enum item
        if (attributeRow.Property is ReqIfPropertyTypeViewModel reqIfMappedPropertyType)
        {
            foreach (EnumValueMappingRowModel enumRow in attributeRow.EnumValueMappingRows)
            {
                EnumValueMappingViewModel enumValueMapping = null;
                if (attributeMapping is not null)
                {
                    enumValueMapping = attributeMapping.EnumValueMappings
                        .FirstOrDefault(cur => cur.EnumValueIdentifier == enumRow.ReqIfObject.Identifier);
                }

                enumRow.EnumValue = GetOrCreateMappedEnumValue(enumValueMapping, enumRow.ReqIfObject, reqIfMappedPropertyType);
            }
        }
    }

    /// <summary>
    /// Picks the saved mapping for a spec type identifier. Example: with saved mappings (Req, A)
    /// and (Req, B), an assigned stereotype B returns (Req, B); no assigned stereotype returns the
    /// first, (Req, A); and an assigned stereotype C returns null.
    /// </summary>
    private SpecTypeMappingViewModel FindSpecTypeMapping(IEnumerable<SpecTypeMappingViewModel> availableSpecTypeMappings,
                                                         string specTypeIdentifier,
                                                         ReqIfStereoTypeViewModel assignedStereotype)
    {
        if (assignedStereotype is not null)
        {
            return availableSpecTypeMappings
                .FirstOrDefault(cur => cur.SpecTypeIdentifier == specTypeIdentifier
                                    && AreEqual(assignedStereotype.Uuid, cur.StereotypeUuid));
        }
        else
        {
            return availableSpecTypeMappings.FirstOrDefault(cur => cur.SpecTypeIdentifier == specTypeIdentifier);
        }
    }

    /// <summary>
    /// Resolves the enum value for one ReqIF enumeration value. The saved mapping's target UUID is
    /// looked up among the property type's enum values. If the mapping is missing, its UUID does
    /// not parse, or no value has that UUID, the closest value by name is used or a new one is
    /// created.
    /// </summary>
    private ReqIfEnumValueViewModel GetOrCreateMappedEnumValue(EnumValueMappingViewModel enumValueMapping, DatatypeDefinitionEnumerationValueModel enumValue, ReqIfPropertyTypeViewModel propertyType)
    {
        // Try to find mapped enum property.
        ReqIfEnumValueViewModel mappedEnumValue = null;
        if (enumValueMapping is not null
            && Guid.TryParse(enumValueMapping.EnumPropertyTypeValueUuid, out Guid targetUuid))
        {
            mappedEnumValue = propertyType.EnumValues.FirstOrDefault(cur => cur.Uuid == targetUuid);
        }

        // If no mapped enum property was found => get closest mapped enum property or create new one.
        mappedEnumValue ??= GetClosestOrCreateEnumValue(propertyType, enumValue);
        return mappedEnumValue;
    }

    private ReqIfEnumValueViewModel GetClosestOrCreateEnumValue(ReqIfPropertyTypeViewModel propertyType, DatatypeDefinitionEnumerationValueModel enumValue)
    {
        // Without a property type or a source value there is nothing to match against and nothing
        // to add to.
        if (propertyType is null
            || enumValue is null)
        {
            return null;
        }

        // Check if a enumValue with the same name already exists.
        string identifierNoBlanks = ToLowerNoBlanks(enumValue.Identifier);
        // Names are compared after lower-casing and removing spaces. A value with identifier
        // "IN_PROGRESS" and long name "In Progress" matches an existing "in progress" through the
        // long name; underscores are kept, so the identifier alone would not match.
        string longNameNoBlanks = ToLowerNoBlanks(enumValue.LongName);
        foreach (ReqIfEnumValueViewModel curEnumValue in propertyType.EnumValues)
        {
            string curNameNoBlanks = ToLowerNoBlanks(curEnumValue.Name);
            if (curNameNoBlanks == identifierNoBlanks || curNameNoBlanks == longNameNoBlanks)
            {
                return curEnumValue;
            }
        }

        // Create new property.
        ReqIfEnumValueViewModel newEnumValue = propertyType.CreateItemInEnumValues(true);
        // The new value is named after the long name, falling back to the identifier when the long
        // name is null or empty.
        newEnumValue.SetName(string.IsNullOrEmpty(enumValue.LongName) ? enumValue.Identifier : enumValue.LongName);
        return newEnumValue;
    }

    /// <summary>
    /// Chooses the property for one attribute definition. It tries, in order: the saved mapping (by
    /// domain element property name, or else by property type UUID on the stereotype and its
    /// ancestors), an exact name match, a prefix match, and finally a newly created property type
    /// on the stereotype. A mapped property is kept only if its type is valid for the attribute's
    /// type, and a property already used by an earlier attribute is replaced by a new one.
    /// </summary>
    private ViewModel GetOrCreateMappedProperty(ReqIfStereoTypeViewModel mappedStereotype,
                                                IIdentifiableViewModel specType,
                                                AttributeDefinitionViewModel attributeDefinition,
                                                IEnumerable<ReqIfDomainElementPropertyViewModel> sourceDomainElementProperties,
                                                AttributeDefinitionMappingViewModel propertyMapping,
                                                IEnumerable<ViewModel> assignedProperties)
    {
        ViewModel mappedProperty = null;

        // Try to find mapped property.
        if (propertyMapping is not null)
        {
            // A saved mapping names either a domain element property, matched here by exact,
            // case-sensitive name, or a property type, identified by UUID.
            if (!string.IsNullOrEmpty(propertyMapping.PropertyName))
            {
                mappedProperty = sourceDomainElementProperties.FirstOrDefault(cur => cur.Name == propertyMapping.PropertyName);
            }
            else
            {
                if (Guid.TryParse(propertyMapping.PropertyTypeUuid, out Guid propertyTypeUuid))
                {
                    mappedProperty = FindPropertyTypeRecursive(mappedStereotype, propertyTypeUuid, false);
                }
            }
        }

        // Check if mapped property -> see (CsMig-16493)
        ReqIfAttributeType attributeType = (ReqIfAttributeType)attributeDefinition.AttributeType;
        // A property counts as valid only if ReqIfViewModelService.IsValidPropertyType accepts its
        // property type for the attribute's type; a null result, or one of any other view model
        // type, is invalid.
        bool isValidProperty =
            (mappedProperty is ReqIfPropertyTypeViewModel domainElemPropType
             && ReqIfViewModelService.IsValidPropertyType(attributeType, (ReqIfPropertyType)domainElemPropType.PropertyType))
            || (mappedProperty is ReqIfDomainElementPropertyViewModel reqIfElemPropType
                && ReqIfViewModelService.IsValidPropertyType(attributeType, (ReqIfPropertyType)reqIfElemPropType.PropertyType));
        
        // If no mapped property was found or property is invalid => get closest mapped property or create new one.
        if (mappedProperty is null || !isValidProperty)
        {
            // Each step runs only if the previous one returned null, so a property is created only
            // when neither an exact nor a prefix match exists on the stereotype chain or among the
            // domain element properties.
            mappedProperty = GetExactPropertyRecursive(attributeDefinition, mappedStereotype, sourceDomainElementProperties)
                             ?? GetClosestPropertyRecursive(attributeDefinition, mappedStereotype, sourceDomainElementProperties)
                             ?? CreateStereotypeProperty(attributeDefinition, mappedStereotype, sourceDomainElementProperties);
        }
        
        // Avoid that a property is used twice.
        if (assignedProperties.Contains(mappedProperty))
        {
            // Example: two attributes with different identifiers but the same long name "Owner"
            // both resolve to an existing "Owner" property; the second gets a new property, named
            // "Owner (1)" by GetUniqueName.
            mappedProperty = CreateStereotypeProperty(attributeDefinition, mappedStereotype, sourceDomainElementProperties);
        }

        return mappedProperty;
    }

    /// <summary>
    /// Finds the property type with the specified uuid on the given stereotype or one of its parent stereotypes.
    /// </summary>
    /// <param name="stereotype">The stereotype to process.</param>
    /// <param name="propertyTypeUuid">The Uuid of the property to look for.</param>
    /// <param name="ignoreNewProperties">Determines whether properties with no entity id (properties that do not exist in the database) should be ignored.</param>
    /// <returns>The property type if found; otherwise, null.</returns>
    private ViewModel FindPropertyTypeRecursive(ReqIfStereoTypeViewModel stereotype,
                                                Guid propertyTypeUuid,
                                                bool ignoreNewProperties)
    {
        // The recursion ends above the top of the stereotype hierarchy.
        if (stereotype is null)
        {
            return null;
        }

        // The first level uses the caller's flag; every ancestor level is searched with
        // ignoreNewProperties set, so on parent stereotypes only property types that have an
        // EntityId are found.
        ViewModel result = stereotype.PropertyTypes.FirstOrDefault(cur => cur.Uuid == propertyTypeUuid
                                                                          && (!ignoreNewProperties || cur.EntityId != null));
        result ??= FindPropertyTypeRecursive(stereotype.SuperStereotype, propertyTypeUuid, true);

        return result;
    }

    /// <summary>
    /// Creates a property type named after the attribute's long name, or after its identifier when
    /// the long name is null, empty or only whitespace.
    /// </summary>
    private ViewModel CreateStereotypeProperty(AttributeDefinitionViewModel attributeDefinition,
                                               ReqIfStereoTypeViewModel stereotype,
                                               IEnumerable<ReqIfDomainElementPropertyViewModel> existingDomainElementProperties)
    {
        string name = !string.IsNullOrWhiteSpace(attributeDefinition.LongName)
            ? attributeDefinition.LongName
            : attributeDefinition.Identifier;
        return CreateStereotypeProperty(attributeDefinition, name, stereotype, existingDomainElementProperties);
    }

    /// <summary>
    /// Adds a new property type to the stereotype through CreatePropertyTypeWithInit. Its init
    /// callback sets a name that is unique among the stereotype's own property types and the given
    /// domain element properties, and the property type that
    /// ReqIfViewModelService.GetBestPropertyType picks for the attribute's type. Property types of
    /// parent stereotypes are not part of the uniqueness check.
    /// </summary>
    private ViewModel CreateStereotypeProperty(AttributeDefinitionViewModel attributeDefinition,
                                               string newName,
                                               ReqIfStereoTypeViewModel stereotype,
                                               IEnumerable<ReqIfDomainElementPropertyViewModel> existingDomainElementProperties)
    {
        // Create new property.
        List<string> existingPropertyNames = stereotype.PropertyTypes.Select(cur => cur.Name).ToList();
        existingPropertyNames.AddRange(existingDomainElementProperties.Select(cur => cur.Name));
        return stereotype.CreatePropertyTypeWithInit(newPT =>
        {
            newPT.SetName(GetUniqueName(newName, existingPropertyNames));
            newPT.SetPropertyType(ReqIfViewModelService.GetBestPropertyType((ReqIfAttributeType)attributeDefinition.AttributeType));
        }, true);
    }

    /// <summary>
    /// Returns the name unchanged if no existing name equals it, ignoring case; otherwise it tries
    /// "name (1)", "name (2)" and so on until one is free. Example: with "Status" and "status (1)"
    /// taken, "Status" becomes "Status (2)".
    /// </summary>
    private string GetUniqueName(string newName,
                                 IEnumerable<string> existingNames)
    {
        if (existingNames.All(cur => !AreEqual(cur, newName)))
        {
            return newName;
        }

        int counter = 0;
        while (true)
        {
            string curName = $"{newName} ({counter + 1})";
            if (existingNames.All(cur => !AreEqual(cur, curName)))
            {
                return curName;
            }

            counter++;
        }
    }

    /// <summary>
    /// Looks for a property whose name equals the attribute's identifier or long name once both
    /// sides are lower-cased and stripped of spaces. A matching domain element property wins over a
    /// matching property type of this stereotype. If neither exists, the search continues on the
    /// parent stereotype, where only property types with an EntityId are considered.
    /// </summary>
    private ViewModel GetExactPropertyRecursive(AttributeDefinitionViewModel attributeDefinition,
                                                ReqIfStereoTypeViewModel stereotype,
                                                IEnumerable<ReqIfDomainElementPropertyViewModel> existingDomainElementProperties,
                                                bool ignoreNewProperties = false)
    {
        if (stereotype is null)
        {
            return null;
        }

        bool isCurrentStateAttribute = !string.IsNullOrEmpty(attributeDefinition.Identifier)
                                       && ReqIfViewModelService.IsCurrentStateAttribute(attributeDefinition.Identifier);
        ReqIfAttributeType attributeType = (ReqIfAttributeType)attributeDefinition.AttributeType;
        string identifierNoBlanks = ToLowerNoBlanks(attributeDefinition.Identifier);
        string longNameNoBlanks = ToLowerNoBlanks(attributeDefinition.LongName);

        // First search through property types of passed stereotype.
        ReqIfPropertyTypeViewModel matchingPropertyType = stereotype.PropertyTypes
            .FirstOrDefault(cur =>
            {
                // Ignore property types with no entity id (property types that do not exist in the database).
                if (ignoreNewProperties && cur.EntityId == null)
                {
                    return false;
                }

                // Property type must be valid for the passed attribute type (see CsMig-16493).
                if (!ReqIfViewModelService.IsValidPropertyType(attributeType, (ReqIfPropertyType)cur.PropertyType))
                {
                    return false;
                }

                // An attribute that ReqIfViewModelService reports as a current-state attribute
                // matches only a property type flagged IsCurrentState, whatever its name, and any
                // other attribute never matches such a property type; domain element properties
                // are not subject to this rule.
                if (isCurrentStateAttribute)
                {
                    return cur.IsCurrentState;
                }
                
                if (cur.IsCurrentState)
                {
                    return false;
                }

                string curNameNoBlanks = ToLowerNoBlanks(cur.Name);
                // Example: identifier "DUE_DATE" and long name "Due Date" match a property type
                // named "duedate" or "Due date" through the long name.
                return AreEqual(curNameNoBlanks, identifierNoBlanks)
                       || AreEqual(curNameNoBlanks, longNameNoBlanks);
            });

        // Then search through items in ExistingDomainElementProperties.
        ViewModel matchingProperty = existingDomainElementProperties
            .FirstOrDefault(cur =>
            {
                // Property type must be valid for the passed attribute type (see CsMig-16493).
                if (!ReqIfViewModelService.IsValidPropertyType(attributeType, (ReqIfPropertyType)cur.PropertyType))
                {
                    return false;
                }

                string curNameNoBlanks = ToLowerNoBlanks(cur.Name);
                return curNameNoBlanks == identifierNoBlanks
                       || curNameNoBlanks == longNameNoBlanks;
            });

        // The stereotype's own property type is used only when no domain element property matched.
        matchingProperty ??= matchingPropertyType;
        // The same domain element properties are searched again on each ancestor level, but that
        // level is reached only when they held no match here.
        matchingProperty ??= GetExactPropertyRecursive(attributeDefinition, stereotype.SuperStereotype, existingDomainElementProperties, ignoreNewProperties: true);

        return matchingProperty;
    }

    /// <summary>
    /// Works like GetExactPropertyRecursive, except that the stereotype's property types only need
    /// to start with the normalised identifier or long name; domain element properties still need
    /// an exact normalised match and again take precedence.
    /// </summary>
    private ViewModel GetClosestPropertyRecursive(AttributeDefinitionViewModel attributeDefinition,
                                                  ReqIfStereoTypeViewModel stereotype,
                                                  IEnumerable<ReqIfDomainElementPropertyViewModel> existingDomainElementProperties,
                                                  bool ignoreNewProperties = false)
    {
        if (stereotype is null)
        {
            return null;
        }

        bool isCurrentStateAttribute = !string.IsNullOrEmpty(attributeDefinition.Identifier)
                                       && ReqIfViewModelService.IsCurrentStateAttribute(attributeDefinition.Identifier);
        ReqIfAttributeType attributeType = (ReqIfAttributeType)attributeDefinition.AttributeType;
        string identifierNoBlanks = ToLowerNoBlanks(attributeDefinition.Identifier);
        string longNameNoBlanks = ToLowerNoBlanks(attributeDefinition.LongName);

        // First search through property types of passed stereotype.
        List<ReqIfPropertyTypeViewModel> matchingPropertyTypes = stereotype.PropertyTypes
            .Where(cur =>
            {
                // Ignore property types with no entity id (property types that do not exist in the database).
                if (ignoreNewProperties && cur.EntityId == null)
                {
                    return false;
                }

                // Property type must be valid for the passed attribute type (see CsMig-16493).
                if (!ReqIfViewModelService.IsValidPropertyType(attributeType, (ReqIfPropertyType)cur.PropertyType))
                {
                    return false;
                }

                if (isCurrentStateAttribute)
                {
                    return cur.IsCurrentState;
                }
                
                if (cur.IsCurrentState)
                {
                    return false;
                }

                string curNameNoBlanks = ToLowerNoBlanks(cur.Name);
                // Example: long name "Priority" normalises to "priority", which is a prefix of
                // both "priority" and "prioritylevel"; the shorter one is chosen below. An empty
                // identifier or long name normalises to an empty string, which every name starts
                // with, so in that case every valid, non-current-state property type qualifies.
                return curNameNoBlanks.StartsWith(identifierNoBlanks)
                       || curNameNoBlanks.StartsWith(longNameNoBlanks);
            })
            .ToList();

        // If multiple results are found, try to find the property whose name is closest to the identifier or long name.
        int minPropertyTypeNameLength = matchingPropertyTypes.Any() ? matchingPropertyTypes.Min(cur => cur.Name.Length) : -1;
        ReqIfPropertyTypeViewModel matchingPropertyType = matchingPropertyTypes.FirstOrDefault(cur => cur.Name.Length == minPropertyTypeNameLength);

        // Then search through items in ExistingDomainElementProperties.
        ViewModel matchingProperty = existingDomainElementProperties
            .FirstOrDefault(cur =>
            {
                // Property type must be valid for the passed attribute type (see CsMig-16493).
                if (!ReqIfViewModelService.IsValidPropertyType(attributeType, (ReqIfPropertyType)cur.PropertyType))
                {
                    return false;
                }

                string curNameNoBlanks = ToLowerNoBlanks(cur.Name);
                return curNameNoBlanks == identifierNoBlanks
                       || curNameNoBlanks == longNameNoBlanks;
            });

        matchingProperty ??= matchingPropertyType;
        // Ancestors are searched with ignoreNewProperties set, as in the exact search.
        matchingProperty ??= GetClosestPropertyRecursive(attributeDefinition, stereotype.SuperStereotype, existingDomainElementProperties, ignoreNewProperties: true);

        return matchingProperty;
    }

    /// <summary>
    /// Resolves a stereotype for a spec type row. It first searches the whole stereotype tree for
    /// the saved mapping's stereotype UUID, then for a stereotype whose normalised name equals the
    /// spec type's identifier or long name. Failing both, it creates a new stereotype through the
    /// kind's factory, named after the long name or, if that is empty, the identifier.
    /// </summary>
    private ReqIfStereoTypeViewModel GetOrCreateMappedStereotype<SpecType>(IIdentifiableViewModel specType,
                                                                           MappingRowData<SpecType> rowData,
                                                                           SpecTypeMappingViewModel specTypeMapping)
        where SpecType : ViewModel, IIdentifiableViewModel
    {
        if (specType is null)
        {
            return null;
        }

        ReqIfStereoTypeViewModel mappedStereotype = null;
        if (specTypeMapping is not null)
        {
            mappedStereotype = FindStereotypeRecursive(rowData.ExistingStereotypeViews, specTypeMapping.StereotypeUuid);
        }

        if (mappedStereotype is null)
        {
            ReqIfStereoTypeViewModel closestStereotype = GetClosestStereotype(specType, rowData.ExistingStereotypeViews);
            if (closestStereotype is not null)
            {
                mappedStereotype = closestStereotype;
            }
            else
            {
                mappedStereotype = rowData.CreateStereotypeItemFunc(true);
                mappedStereotype.SetName(string.IsNullOrEmpty(specType.LongName) ? specType.Identifier : specType.LongName);
            }
        }

        return mappedStereotype;
    }

    /// <summary>
    /// Depth-first, pre-order search of the stereotype tree by UUID: each stereotype is checked
    /// before its SubStereotypes, and the first hit is returned. A string that is not a Guid
    /// returns null without walking the tree.
    /// </summary>
    private ReqIfStereoTypeViewModel FindStereotypeRecursive(IEnumerable<ReqIfStereoTypeViewModel> stereotypes, string uuid)
    {
        if (!Guid.TryParse(uuid, out Guid uuidGuid))
        {
            return null;
        }

        foreach (ReqIfStereoTypeViewModel stereotype in stereotypes)
        {
            if (stereotype.Uuid == uuidGuid)
            {
                return stereotype;
            }

            ReqIfStereoTypeViewModel result = FindStereotypeRecursive(stereotype.SubStereotypes, uuid);
            if (result is not null)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Depth-first, pre-order search for the first stereotype whose name, lower-cased and without
    /// spaces, equals the spec type's identifier or long name; a parent is therefore preferred over
    /// a same-named substereotype, and an earlier branch over a later one.
    /// </summary>
    private ReqIfStereoTypeViewModel GetClosestStereotype(IIdentifiableViewModel specType,
                                                          IEnumerable<ReqIfStereoTypeViewModel> stereotypes)
    {
        string identifierNoBlanks = ToLowerNoBlanks(specType.Identifier);
        string longNameNoBlanks = ToLowerNoBlanks(specType.LongName);
        foreach (ReqIfStereoTypeViewModel curStereotype in stereotypes)
        {
            string curNameNoBlanks = ToLowerNoBlanks(curStereotype.Name);
            if (curNameNoBlanks == identifierNoBlanks || curNameNoBlanks == longNameNoBlanks)
            {
                return curStereotype;
            }

            ReqIfStereoTypeViewModel subRes = GetClosestStereotype(specType, curStereotype.SubStereotypes);
            if (subRes is not null)
            {
                return subRes;
            }
        }

        return null;
    }

    /// <summary>
    /// Normalises names for matching: "Due Date" becomes "duedate", and null and empty both become
    /// an empty string. Only the space character is removed, and ToLower uses the current culture.
    /// </summary>
    private string ToLowerNoBlanks(string text)
    {
        return !string.IsNullOrEmpty(text) ? text.Replace(" ", "").ToLower() : string.Empty;
    }

    /// <summary>
    /// Runs automatic mapping again after the user picks something in a combobox. For a spec type
    /// row, the whole row is refilled with the data of its kind; for an attribute row that has enum
    /// values, only the enum rows are refilled against the attribute's current property.
    /// </summary>
    private void StereotypeOrProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // ComboBoxEx.InstanceAdded is thrown a lot -> ignore the events since there is no need for a reaction -> (see CsMig-16408)
        if (_isInitializing)
        {
            return;
        }

        // A selection change that only removes items, such as clearing the combobox, triggers no
        // remapping.
        if (e.AddedItems == null
            || e.AddedItems.Count == 0)
        {
            return;
        }

        ComboBox comboBox = (ComboBox)sender;
        // The dialog view model is found by walking up the parents of the row's view model;
        // without it, the collections needed for remapping cannot be reached.
        ReqIfImportDialogMappingViewModel dialog = ViewModelNavigationService.FindParentViewModel<ReqIfImportDialogMappingViewModel>(comboBox.DataContext as ViewModel);
        if (dialog is null)
        {
            return;
        }
        
        // Handle selection changed for spec types -> (CsMig-16387, CsMig-16398)
        if (comboBox.DataContext is SpecTypeMappingRowModel specRow)
        {
            // These are the same four bundles as in TabControl_Loaded, taking their collections
            // from the dialog found through the parent chain.
            if (specRow.ReqIfObject is SpecificationTypeViewModel)
            {
                MappingRowData<SpecificationTypeViewModel> specificationMappingRowData = new()
                {
                    AvailableSpecTypeMappings = dialog.AvailableSpecTypeMappings,
                    CreateStereotypeItemFunc = dialog.CreateItemInSpecificationStereoTypeViews,
                    ExistingDomainElementProperties = dialog.SpecificationPropertyViews,
                    ExistingStereotypeViews = dialog.SpecificationStereoTypeViews,
                };
                FillStereotypeRow(specRow, specificationMappingRowData);
            }
            else if (specRow.ReqIfObject is SpecObjectTypeViewModel)
            {
                MappingRowData<SpecObjectTypeViewModel> requirementMappingRowData = new()
                {
                    AvailableSpecTypeMappings = dialog.AvailableSpecTypeMappings,
                    CreateStereotypeItemFunc = dialog.CreateItemInRequirementStereoTypeViews,
                    ExistingDomainElementProperties = dialog.RequirementPropertyViews,
                    ExistingStereotypeViews = dialog.RequirementStereoTypeViews,
                };
                FillStereotypeRow(specRow, requirementMappingRowData);
            }
            else if (specRow.ReqIfObject is RelationGroupTypeViewModel)
            {
                MappingRowData<RelationGroupTypeViewModel> relationGroupMappingRowData = new()
                {
                    AvailableSpecTypeMappings = dialog.AvailableSpecTypeMappings,
                    CreateStereotypeItemFunc = dialog.CreateItemInRelationGroupStereoTypeViews,
                    ExistingDomainElementProperties = dialog.RelationGroupPropertyViews,
                    ExistingStereotypeViews = dialog.RelationGroupStereoTypeViews,
                };
                FillStereotypeRow(specRow, relationGroupMappingRowData);
            }
            else if (specRow.ReqIfObject is SpecRelationTypeViewModel)
            {
                MappingRowData<SpecRelationTypeViewModel> relationshipMappingRowData = new()
                {
                    AvailableSpecTypeMappings = dialog.AvailableSpecTypeMappings,
                    CreateStereotypeItemFunc = dialog.CreateItemInRelationshipStereoTypeViews,
                    ExistingDomainElementProperties = dialog.RelationshipPropertyViews,
                    ExistingStereotypeViews = dialog.RelationshipStereoTypeViews,
                };
                FillStereotypeRow(specRow, relationshipMappingRowData);
            }
        }
        // Handle selection changed of attributes/enum types -> (CsMig-16387, CsMig-16398)
        else if (comboBox.DataContext is AttributeDefinitionMappingRowModel attributeRow)
        {
            // The saved attribute mapping is looked up again with the row's current stereotype,
            // the same way FillStereotypeRow does, before the enum rows are refilled.
            if (attributeRow.EnumValueMappingRows != null
                && attributeRow.EnumValueMappingRows.Any())
            {
                SpecTypeMappingRowModel stereotypeRow = (SpecTypeMappingRowModel)attributeRow.ParentViewModel;
                string specTypeIdentifier = ((IIdentifiableViewModel)stereotypeRow.ReqIfObject).Identifier;
                SpecTypeMappingViewModel specTypeMapping = FindSpecTypeMapping(dialog.AvailableSpecTypeMappings, specTypeIdentifier, stereotypeRow.StereoType);
                AttributeDefinitionMappingViewModel attributeMapping = specTypeMapping?.AttributeDefinitionMappings.FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == attributeRow.ReqIfObject.Identifier);
                FillEnumRows(attributeRow, attributeMapping);
            }
        }
    }

    /// <summary>
    /// Pressing Return in the combobox, or in an element inside it, moves keyboard focus onto the
    /// combobox itself.
    /// </summary>
    private void StereotypeOrPropertyComboBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return
            && e.OriginalSource is FrameworkElement)
        {
            ((ComboBox)sender).Focus();
        }
    }
}
