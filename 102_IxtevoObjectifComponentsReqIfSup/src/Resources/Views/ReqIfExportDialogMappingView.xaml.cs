using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Resources.Views
{
	/// <summary>
	/// Interaction logic for ReqIfExportDialogMappingView.xaml
	/// </summary>
	public partial class ReqIfExportDialogMappingView : ResourceDictionary
	{
		/// <summary>
		/// Set while the tab first fills its rows, so SelectionChanged ignores the selections that
		/// filling causes.
		/// </summary>
		bool _isInitializing = false;

		/// <summary>
		/// Applies text the user typed into an editable combo box when it loses focus. The order
		/// is: a selection that already matches, then clearing on empty text, then an existing item
		/// with the same name, then a new item named after the text.
		/// </summary>
		public void ReqIfObjectComboboxLostFocus(object sender, RoutedEventArgs e)
		{
			var comboBox = (ComboBox)sender;
			if (comboBox.ItemsSource == null)
			{
				return;
			}

			string comboBoxText = comboBox.Text;
			// The text equals the selected item's LongName or Identifier exactly, so nothing needs
			// to change. A selection this check does not recognize falls through and is matched
			// again by name.
			if (IsProperlyMapped(comboBox.SelectedItem, comboBoxText))
			{
				return;
			}

			if (string.IsNullOrEmpty(comboBoxText))
			{
				comboBox.SelectedItem = null;
				return;
			}

			if (comboBox.DataContext is SpecTypeMappingRowModel stereotypeRow)
			{
				var mappingViewModel = stereotypeRow.ParentViewModel as ReqIfExportDialogMappingViewModel;
				if (mappingViewModel == null)
				{
					return;
				}

				// The item types are tried in a fixed order. If the same name occurs in several
				// type families, the earlier family wins.
				object chosenSpecType = comboBox.ItemsSource.OfType<SpecObjectTypeViewModel>().FirstOrDefault(cur => AreEqual(comboBoxText, cur.LongName));
				chosenSpecType = chosenSpecType ?? comboBox.ItemsSource.OfType<SpecificationTypeViewModel>().FirstOrDefault(cur => AreEqual(comboBoxText, cur.LongName));
				chosenSpecType = chosenSpecType ?? comboBox.ItemsSource.OfType<SpecRelationTypeViewModel>().FirstOrDefault(cur => AreEqual(comboBoxText, cur.LongName));
				chosenSpecType = chosenSpecType ?? comboBox.ItemsSource.OfType<RelationGroupTypeViewModel>().FirstOrDefault(cur => AreEqual(comboBoxText, cur.LongName));
				if (chosenSpecType != null)
				{
					comboBox.SelectedItem = chosenSpecType;
					return;
				}

				// The Tag set in XAML decides which type family receives a new item. An unknown or
				// missing Tag creates nothing and leaves the selection as it is.
				var tag = comboBox.Tag as string;
				if (tag == "SpecObjectSelection")
				{
					// create item in spec object types
					var newSpecType = CreateItemInSpecObjectTypesWithDesc(mappingViewModel.ReqIfFileView);
					newSpecType.LongName = comboBoxText;
					comboBox.SelectedItem = newSpecType;
				}
				else if (tag == "SpecificationSelection")
				{
					// create item in spec types
					var newSpecType = CreateItemInSpecificationTypesWithDesc(mappingViewModel.ReqIfFileView);
					newSpecType.LongName = comboBoxText;
					comboBox.SelectedItem = newSpecType;
				}
				else if (tag == "SpecRelationSelection")
				{
					// create item in spec relation types
					var newSpecType = CreateItemInSpecRelationTypesWithDesc(mappingViewModel.ReqIfFileView);
					newSpecType.LongName = comboBoxText;
					comboBox.SelectedItem = newSpecType;
				}
				else if (tag == "RelationGroupSelection")
				{
					var newSpecType = CreateItemInRelationGroupTypesWithDesc(mappingViewModel.ReqIfFileView);
					newSpecType.LongName = comboBoxText;
					comboBox.SelectedItem = newSpecType;
				}
			}
			else if (comboBox.DataContext is AttributeDefinitionMappingRowModel attributeRow)
			{
				var mappingRow = attributeRow.ParentViewModel as SpecTypeMappingRowModel;
				if (mappingRow == null || mappingRow.ReqIfObject == null)
				{
					return;
				}

				// AttributeDefinition can only exist in types
				var chosenAttributeDefinition = comboBox.ItemsSource.OfType<AttributeDefinitionViewModel>().FirstOrDefault(cur => AreEqual(cur.LongName, comboBoxText));
				// An existing attribute definition takes precedence over a property with the same
				// name.
				var chosenProperty = comboBox.ItemsSource.OfType<ReqIfDomainElementPropertyViewModel>().FirstOrDefault(cur => AreEqual(cur.Name, comboBoxText));

				if (chosenAttributeDefinition != null)
				{
					comboBox.SelectedItem = chosenAttributeDefinition;
				}
				else if (chosenProperty != null)
				{
					comboBox.SelectedItem = chosenProperty;
				}
				else
				{
					// create new attribute definition
					var propertyType = attributeRow.Property as ReqIfPropertyTypeViewModel;
					bool createEnumType = propertyType != null && propertyType.EnumValues.Any();
					bool isCurrentState = propertyType != null && propertyType.IsCurrentState;
					comboBox.SelectedItem = CreateAttributeDefinition(mappingRow.ReqIfObject, comboBoxText, attributeRow.Property, createEnumType, isCurrentState);
				}
			}
			else if (comboBox.DataContext is EnumValueMappingRowModel enumRow)
			{
				var mappingRow = enumRow.ParentViewModel as AttributeDefinitionMappingRowModel;
				if (mappingRow == null || mappingRow.ReqIfObject == null)
				{
					return;
				}

				// enums can only exist in types
				var chosenAttributeDefinition = comboBox.ItemsSource.OfType<DatatypeDefinitionEnumerationValueModel>().FirstOrDefault(cur => AreEqual(cur.LongName, comboBoxText));
				if (chosenAttributeDefinition != null)
				{
					comboBox.SelectedItem = chosenAttributeDefinition;
				}
				else
				{
					// create new enum value
					var newAttribute = mappingRow.ReqIfObject.EnumType.CreateItemInValues(true);
					newAttribute.LongName = comboBoxText;
					comboBox.SelectedItem = newAttribute;
				}
			}
		}

		private void TabControl_Loaded(object sender, RoutedEventArgs e)
		{
			var mappingViewModel = (sender as FrameworkElement).DataContext as ReqIfExportDialogMappingViewModel;
			if (mappingViewModel == null)
			{
				return;
			}

			// The flag is reset in finally, so a failure during the fill cannot leave later user
			// selections ignored.
			try
			{
				// mappingViewModel should not be null, because the ui-elements are only rendered if there is a active view model
				_isInitializing = true;

				MappingRowData<SpecificationTypeViewModel> specMappingRowData = new MappingRowData<SpecificationTypeViewModel>
				{
					ExistingSpecTypeMappings = mappingViewModel.ExistingSpecTypeMappings,
					CreateSpecTypeItemFunc = () => CreateItemInSpecificationTypesWithDesc(mappingViewModel.ReqIfFileView),
					ExistingSpecTypes = mappingViewModel.ReqIfFileView.SpecificationTypes,
					GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions,
					CreateEnumerationDataType = () => mappingViewModel.ReqIfFileView.CreateItemInEnumerations(true),
					CreateAttributeDefinition = (specType) => specType.CreateItemInAttributeDefinitions(true),
				};

				MappingRowData<SpecObjectTypeViewModel> specObjectMappingRowData = new MappingRowData<SpecObjectTypeViewModel>
				{
					ExistingSpecTypeMappings = mappingViewModel.ExistingSpecTypeMappings,
					CreateSpecTypeItemFunc = () => CreateItemInSpecObjectTypesWithDesc(mappingViewModel.ReqIfFileView),
					ExistingSpecTypes = mappingViewModel.ReqIfFileView.SpecObjectTypes,
					GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions,
					CreateEnumerationDataType = () => mappingViewModel.ReqIfFileView.CreateItemInEnumerations(true),
					CreateAttributeDefinition = (specType) => specType.CreateItemInAttributeDefinitions(true),
				};

				MappingRowData<RelationGroupTypeViewModel> relGroupMappingRowData = new MappingRowData<RelationGroupTypeViewModel>
				{
					ExistingSpecTypeMappings = mappingViewModel.ExistingSpecTypeMappings,
					CreateSpecTypeItemFunc = () => CreateItemInRelationGroupTypesWithDesc(mappingViewModel.ReqIfFileView),
					ExistingSpecTypes = mappingViewModel.ReqIfFileView.RelationGroupTypes,
					GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions,
					CreateEnumerationDataType = () => mappingViewModel.ReqIfFileView.CreateItemInEnumerations(true),
					CreateAttributeDefinition = (specType) => specType.CreateItemInAttributeDefinitions(true),
				};

				MappingRowData<SpecRelationTypeViewModel> specRelationMappingRowData = new MappingRowData<SpecRelationTypeViewModel>
				{
					ExistingSpecTypeMappings = mappingViewModel.ExistingSpecTypeMappings,
					CreateSpecTypeItemFunc = () => CreateItemInSpecRelationTypesWithDesc(mappingViewModel.ReqIfFileView),
					ExistingSpecTypes = mappingViewModel.ReqIfFileView.SpecRelationTypes,
					GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions,
					CreateEnumerationDataType = () => mappingViewModel.ReqIfFileView.CreateItemInEnumerations(true),
					CreateAttributeDefinition = (specType) => specType.CreateItemInAttributeDefinitions(true),
				};

				// Each row group maps to one ReqIF type family. The generic data decides which
				// type collection is searched and created into.
				foreach (var stereotypeRow in mappingViewModel.SpecificationMappingRows)
				{
					FillStereotypeRow(stereotypeRow, specMappingRowData);
				}

				foreach (var stereotypeRow in mappingViewModel.RequirementMappingRows)
				{
					FillStereotypeRow(stereotypeRow, specObjectMappingRowData);
				}

				foreach (var stereotypeRow in mappingViewModel.RelationGroupMappingRows)
				{
					FillStereotypeRow(stereotypeRow, relGroupMappingRowData);
				}

				foreach (var stereotypeRow in mappingViewModel.RelationshipMappingRows)
				{
					FillStereotypeRow(stereotypeRow, specRelationMappingRowData);
				}
			}
			finally
			{
				_isInitializing = false;
			}
		}

		/// <summary>
		/// Specification, spec object and spec relation types each get an initial description
		/// attribute. Relation group types do not.
		/// </summary>
		private SpecificationTypeViewModel CreateItemInSpecificationTypesWithDesc(ReqIfFileViewModel reqIfFileView)
		{
			var newSpecType = reqIfFileView.CreateItemInSpecificationTypes(true);
			ReqIfViewModelService.InitReqIfDescAttribute(newSpecType.CreateItemInAttributeDefinitions(true));
			return newSpecType;
		}

		private SpecObjectTypeViewModel CreateItemInSpecObjectTypesWithDesc(ReqIfFileViewModel reqIfFileView)
		{
			var newSpecType = reqIfFileView.CreateItemInSpecObjectTypes(true);
			ReqIfViewModelService.InitReqIfDescAttribute(newSpecType.CreateItemInAttributeDefinitions(true));
			return newSpecType;
		}

		private RelationGroupTypeViewModel CreateItemInRelationGroupTypesWithDesc(ReqIfFileViewModel reqIfFileView)
		{
			return reqIfFileView.CreateItemInRelationGroupTypes(true);
		}

		private SpecRelationTypeViewModel CreateItemInSpecRelationTypesWithDesc(ReqIfFileViewModel reqIfFileView)
		{
			var newSpecType = reqIfFileView.CreateItemInSpecRelationTypes(true);
			ReqIfViewModelService.InitReqIfDescAttribute(newSpecType.CreateItemInAttributeDefinitions(true));
			return newSpecType;
		}

		private void FillStereotypeRow<SpecType>(SpecTypeMappingRowModel stereotypeRow, MappingRowData<SpecType> rowData)
			where SpecType : ViewModel, IIdentifiableViewModel
		{
			// Rows that are not yet assigned, or whose object is not identifiable, pass an empty
			// identifier, which falls back to a Uuid-only mapping lookup.
			string assignedSpecTypeIdentifier = stereotypeRow.ReqIfObject is IIdentifiableViewModel
				? ((IIdentifiableViewModel)stereotypeRow.ReqIfObject).Identifier : string.Empty;

			var specTypeMapping = FindSpecTypeMapping(rowData.ExistingSpecTypeMappings, stereotypeRow.StereoType, assignedSpecTypeIdentifier);
			// Without attribute rows, the row's own selection is set here. When rows exist, their
			// IsSelected values are set in the loop below.
			if (!stereotypeRow.AttributeDefinitionMappingRows.Any())
			{
				// AttributeDefinitionMappings will be rendered after this method is performed
				// to let the rendering and selecting happen, we need to async invoke IsSelected = True;
				ExecuteAndRender(
					() => stereotypeRow.IsSelected = specTypeMapping == null || specTypeMapping.IsMappingEnabled);
			}

			// stereotypeRow can happen to have a reqIfObject (specObject, specType, relationType or relationGroup type)
			// if this is the case, than we take that one to be sure we are taking the mapping object which is realy used
			// otherwise we are free to search for a mapped type (if a mapping exist) or search for the closest type (or create a new one, if we don't find any to suit)
			SpecType specType = null;
			if (stereotypeRow.ReqIfObject is SpecType)
			{
				specType = (SpecType)stereotypeRow.ReqIfObject;
			}
			else
			{
				specType = GetOrCreateMappedReqIfObject(stereotypeRow.StereoType, rowData, specTypeMapping);
				// setting stereotypeRow.ReqIfObject to null will cause setting the selected values (for attributes and enums) to be reseted (stereotypeValues.ReqIfObject = null)
				// but that mean that we also need to (re)set all mapping values, which are not reset if the selected object is the same as before
				// so we set the ReqIfObject to the item which exists in the AllObject collection for sure, to keep the mapping itself
				stereotypeRow.ReqIfObject = specType;
			}

			// to track attributes which are already assigned to this spec type
			var assignedAttributeDefinitions = new List<AttributeDefinitionViewModel>();

			foreach (var attributeRow in stereotypeRow.AttributeDefinitionMappingRows)
			{
				if (attributeRow.Property is ReqIfDomainElementPropertyViewModel)
				{
					// get and set to ReqIfObject for later fill of enum type mappings
					var property = (attributeRow.Property as ReqIfDomainElementPropertyViewModel);
					AttributeDefinitionMappingViewModel attributeMapping = null;
					if (specTypeMapping != null)
					{
						// A saved mapping that is enabled is preferred over a disabled one for the
						// same property. A disabled one is still used, so its chosen definition is
						// kept while the row stays unselected.
						attributeMapping = specTypeMapping.AttributeDefinitionMappings.FirstOrDefault(cur => cur.IsMappingEnabled && AreEqual(property.Name, cur.PropertyName))
							?? specTypeMapping.AttributeDefinitionMappings.FirstOrDefault(cur => AreEqual(property.Name, cur.PropertyName));

						// AttributeDefinitionMappings will be rendered after this method is performed
						// to let the rendering and selecting happen, we need to async invoke IsSelected = True;
						bool isAttributeMappingEnabled = attributeMapping != null && attributeMapping.IsMappingEnabled;
						ExecuteAndRender(() => attributeRow.IsSelected = isAttributeMappingEnabled);
					}
					else
					{
						ExecuteAndRender(() => attributeRow.IsSelected = true);
					}

					// Domain element properties never get an enum type or the current-state flag,
					// so their rows get no enum value mapping.
					attributeRow.ReqIfObject = GetOrCreateMappedReqIfAttribute(
						property.Name, (ReqIfPropertyType)(int)property.PropertyType, rowData, specType, attributeMapping, false, false, assignedAttributeDefinitions);
				}
				else if (attributeRow.Property is ReqIfPropertyTypeViewModel)
				{
					// ... fill the attribute row with the (mapped, closest match, or new element) and get & set the chosen attribute definition to the row model
					var propertyType = attributeRow.Property as ReqIfPropertyTypeViewModel;

					// now map the AttributeDefinition and it's possible enums
					AttributeDefinitionMappingViewModel attributeMapping = null;
					if (specTypeMapping != null)
					{
						attributeMapping = specTypeMapping.AttributeDefinitionMappings.FirstOrDefault(cur => cur.IsMappingEnabled && AreEqual(propertyType.Uuid, cur.PropertyTypeUuid))
							?? specTypeMapping.AttributeDefinitionMappings.FirstOrDefault(cur => AreEqual(propertyType.Uuid, cur.PropertyTypeUuid));

						// AttributeDefinitionMappings will be rendered after this method is performed
						// to let the rendering and selecting happen, we need to async invoke IsSelected = True;
						bool isAttributeMappingEnabled = attributeMapping != null && attributeMapping.IsMappingEnabled;
						ExecuteAndRender(() => attributeRow.IsSelected = isAttributeMappingEnabled);
					}
					else
					{
						ExecuteAndRender(() => attributeRow.IsSelected = true);
					}

					bool isEnumType = propertyType.EnumValues.Any();
					attributeRow.ReqIfObject = GetOrCreateMappedReqIfAttribute(
						propertyType.Name, (ReqIfPropertyType)(int)propertyType.PropertyType, rowData, specType,
						attributeMapping, isEnumType, propertyType.IsCurrentState, assignedAttributeDefinitions);
					// This must run after ReqIfObject is assigned above, because FillEnumRows
					// reads the chosen definition's EnumType.
					FillEnumRows(attributeRow, attributeMapping);
				}

				// Collected after each row so that later rows in this stereotype avoid reusing the
				// same definition.
				if (attributeRow.ReqIfObject != null)
				{
					assignedAttributeDefinitions.Add(attributeRow.ReqIfObject);
				}
			}
		}

		private void FillEnumRows(AttributeDefinitionMappingRowModel attributeRow, AttributeDefinitionMappingViewModel attributeMapping)
		{
			// fill the values from the AttributeDefinition
			if (attributeRow.Property is ReqIfPropertyTypeViewModel)
			{
				var attributeDefinition = attributeRow.ReqIfObject;
				foreach (var enumValueRow in attributeRow.EnumValueMappingRows)
				{
					enumValueRow.ReqIfObject = GetOrCreateMappedReqIfEnumValue(attributeMapping, enumValueRow.EnumValue, attributeDefinition.EnumType);
				}
			}
		}

		private DatatypeDefinitionEnumerationValueModel GetOrCreateMappedReqIfEnumValue(
			AttributeDefinitionMappingViewModel propertyMapping, ReqIfEnumValueViewModel enumValue, DatatypeDefinitionEnumerationModel enumType)
		{
			DatatypeDefinitionEnumerationValueModel chosenEnumType = null;
			if (propertyMapping != null)
			{
				var existingEnumValueMapping = propertyMapping.EnumValueMappings.FirstOrDefault(cur => cur.EnumPropertyTypeValueUuid == enumValue.Uuid.ToString());
				if (existingEnumValueMapping != null)
				{
					chosenEnumType = enumType.Values.FirstOrDefault(cur => cur.Identifier == existingEnumValueMapping.EnumValueIdentifier);
				}
			}

			// if no matching mapping for the enumvalue was found and there are existing EnumValues
			// search for equal enumVal. If not, take enum value with closest name
			// if the enum type is null, we will not get a new item, so we will not enter the body
			if (chosenEnumType == null)
			{
				chosenEnumType = GetOrCreateClosestEnumValue(enumValue, enumType);
			}

			return chosenEnumType;
		}

		/// <summary>
		/// A null enum type, meaning the definition is not an enumeration, returns null and creates
		/// nothing. Otherwise a value is matched by normalized name or appended.
		/// </summary>
		private DatatypeDefinitionEnumerationValueModel GetOrCreateClosestEnumValue(ReqIfEnumValueViewModel enumValue, DatatypeDefinitionEnumerationModel enumType)
		{
			if (enumType == null)
			{
				return null;
			}

			// search for a matching one
			string enumValueComparer = ToLowerNoBlanks(enumValue.Name);
			foreach (var enumValueModel in enumType.Values)
			{
				if (ToLowerNoBlanks(enumValueModel.LongName) == enumValueComparer)
				{
					return enumValueModel;
				}
			}

			var newEnum = enumType.CreateItemInValues(true);
			newEnum.LongName = enumValue.Name;

			return newEnum;
		}

		private AttributeDefinitionViewModel GetOrCreateMappedReqIfAttribute<SpecType>(
			string propertyName, ReqIfPropertyType propertyType, MappingRowData<SpecType> rowData, SpecType specType,
			AttributeDefinitionMappingViewModel attributeMapping, bool createEnumType, bool isCurrentState,
			IEnumerable<AttributeDefinitionViewModel> assignedAttributeDefinitions)
			where SpecType : ViewModel, IIdentifiableViewModel
		{
			AttributeDefinitionViewModel chosenAttributeDefinition = null;
			if (attributeMapping != null)
			{
				var mappedIdentifier = attributeMapping.AttributeDefinitionIdentifier;
				// Saved mappings refer to definitions by Identifier. If the identifier is not
				// found in the spec type, the value stays null and the fallback applies.
				chosenAttributeDefinition = rowData.GetAttributeDefinitionsFunc(specType).FirstOrDefault(cur => cur.Identifier == mappedIdentifier);
			}

			// only chose mapped or existing AttributeDefinition, if the attribute type is valid
			if (chosenAttributeDefinition != null && ReqIfViewModelService.IsValidPropertyType((ReqIfAttributeType)chosenAttributeDefinition.AttributeType, propertyType))
			{
				return chosenAttributeDefinition;
			}

			// chose closest attribute (only if nothing is mapped), or create a new one
			chosenAttributeDefinition =
				GetClosestAttributeDefinition(propertyName, rowData.GetAttributeDefinitionsFunc(specType), createEnumType)
				?? CreateAttributeDefinition(specType, propertyName, propertyType, rowData.GetAttributeDefinitionsFunc(specType), createEnumType, isCurrentState);

			// only chose attribute, which is not used for another one (we don't want the same attribute for different propertys)
			if (assignedAttributeDefinitions.Contains(chosenAttributeDefinition))
			{
				// only if there is also a attribute with the same identifier after export/import to xml ... don't know why this happens ... 
				chosenAttributeDefinition = CreateAttributeDefinition(specType, propertyName, propertyType, rowData.GetAttributeDefinitionsFunc(specType), createEnumType, isCurrentState);
			}

			return chosenAttributeDefinition;
		}

		/// <summary>
		/// Matches either LongName or Identifier against the normalized property name. The
		/// enum-ness must also agree, so an enum property never reuses a plain attribute, and the
		/// reverse holds too.
		/// </summary>
		private AttributeDefinitionViewModel GetClosestAttributeDefinition(string propertyName, IEnumerable<AttributeDefinitionViewModel> attributeDefinitions, bool isEnum)
		{
			// search for an AttributeDefinition with the equal name (no case)
			string propertyNameNoBlanks = ToLowerNoBlanks(propertyName);
			return attributeDefinitions.FirstOrDefault(cur =>
			{
				string curAttrDefName = ToLowerNoBlanks(cur.LongName);
				string curAttrDefIdentifier = ToLowerNoBlanks(cur.Identifier);
				bool curAttrIsEnum = cur.EnumType != null;

				return (curAttrDefName == propertyNameNoBlanks || curAttrDefIdentifier == propertyNameNoBlanks) && isEnum == curAttrIsEnum;
			});
		}

		/// <summary>
		/// Resolution order is: the saved mapping by identifier, then a name or identifier match
		/// among existing types, then a new type named after the stereotype. Because of this, the
		/// result is never null.
		/// </summary>
		private SpecType GetOrCreateMappedReqIfObject<SpecType>(ReqIfStereoTypeViewModel stereotype, MappingRowData<SpecType> rowData, SpecTypeMappingViewModel specTypeMapping)
			where SpecType : ViewModel, IIdentifiableViewModel
		{
			SpecType specType = default;
			if (specTypeMapping != null)
			{
				// get the specType and set it to ReqIfObject
				var mappedIdentifier = specTypeMapping.SpecTypeIdentifier;
				specType = rowData.ExistingSpecTypes.FirstOrDefault(cur => cur.Identifier == mappedIdentifier);
			}

			if (specType == null)
			{
				// search for a closest match - this will take relationType, if there is no SpecObjectType and sucht like that
				specType = FindClosestSpecType(stereotype.Name, rowData.ExistingSpecTypes);
				if (specType == null)
				{
					specType = rowData.CreateSpecTypeItemFunc();
					specType.LongName = stereotype.Name;
				}
			}

			return specType;
		}

		/// <summary>
		/// Fins the closest SpecType in a mapping datacontext
		/// </summary>
		private SpecType FindClosestSpecType<SpecType>(string stereotypeName, IEnumerable<SpecType> existingSpecTypes)
			where SpecType : ViewModel, IIdentifiableViewModel
		{
			// search for an SpecType with the equal name (no case)
			string stereotypeNameNoBlanks = ToLowerNoBlanks(stereotypeName);
			return existingSpecTypes.FirstOrDefault(specType =>
			{
				string curSpecTypeName = ToLowerNoBlanks(specType.LongName);
				string curSpecTypeIdentifier = ToLowerNoBlanks(specType.Identifier);

				return curSpecTypeName == stereotypeNameNoBlanks || curSpecTypeIdentifier == stereotypeNameNoBlanks;
			});
		}

		/// <summary>
		/// Normalization used for the closest-name matches: spaces are removed and the text is
		/// lowered with the current culture. "Safety Level" and "safetylevel" compare equal. Null
		/// and empty both map to an empty string, so two unnamed items match each other.
		/// </summary>
		private string ToLowerNoBlanks(string text)
		{
			return !string.IsNullOrEmpty(text) ? text.Replace(" ", "").ToLower() : string.Empty;
		}

		/// <summary>
		/// Finds the correct Mapping by the given name, or the first mapping of the given stereotype, if no assignedSpecTypeIdentifier is null
		/// </summary>
		private SpecTypeMappingViewModel FindSpecTypeMapping(IEnumerable<SpecTypeMappingViewModel> availableSpecTypeMappings, ReqIfStereoTypeViewModel stereotype, string assignedSpecTypeIdentifier)
		{
			// first search for the already assigned row
			if (!string.IsNullOrEmpty(assignedSpecTypeIdentifier))
			{
				// when the already assigned row was found, the identifier of the stereotype must match with the identifier of the mapped object
				return availableSpecTypeMappings.FirstOrDefault(cur => cur.SpecTypeIdentifier == assignedSpecTypeIdentifier && AreEqual(stereotype.Uuid, cur.StereotypeUuid));
			}

			// only return the first item, if no assigned sectype identifier was set
			return availableSpecTypeMappings.FirstOrDefault(cur => AreEqual(stereotype.Uuid, cur.StereotypeUuid));
		}

		/// <summary>
		/// An unparsable or null guidString yields false instead of throwing.
		/// </summary>
		private bool AreEqual(Guid guid, string guidString)
		{
			return Guid.TryParse(guidString, out Guid guid2) && guid == guid2;
		}

		private bool IsProperlyMapped(object mappedItem, string name)
		{
			if (mappedItem == null)
			{
				return false;
			}

			if (mappedItem is AttributeDefinitionViewModel)
			{
				return ((AttributeDefinitionViewModel)mappedItem).LongName == name || ((AttributeDefinitionViewModel)mappedItem).Identifier == name;
			}

			if (mappedItem is SpecObjectTypeViewModel)
			{
				return ((SpecObjectTypeViewModel)mappedItem).LongName == name || ((SpecObjectTypeViewModel)mappedItem).Identifier == name;
			}

			if (mappedItem is SpecificationTypeViewModel)
			{
				return ((SpecificationTypeViewModel)mappedItem).LongName == name || ((SpecificationTypeViewModel)mappedItem).Identifier == name;
			}

			if (mappedItem is RelationGroupTypeViewModel)
			{
				return ((RelationGroupTypeViewModel)mappedItem).LongName == name || ((RelationGroupTypeViewModel)mappedItem).Identifier == name;
			}

			if (mappedItem is SpecRelationTypeViewModel)
			{
				return ((SpecRelationTypeViewModel)mappedItem).LongName == name || ((SpecRelationTypeViewModel)mappedItem).Identifier == name;
			}

			return false;
		}

		private AttributeDefinitionViewModel CreateAttributeDefinition(ViewModel specTypeViewModel, string name, ViewModel property, bool createEnumType, bool isCurrentState)
		{
			// Reads PropertyType and AttributeDefinitions by reflection, because the property and
			// spec type arrive as plain ViewModel. A missing member makes GetProperty return null,
			// and the call then throws.
			var propertyType = (ReqIfPropertyType)(int)property.GetType().GetProperty("PropertyType").GetValue(property, null);
			var existingAttributeDefinition = (IEnumerable<AttributeDefinitionViewModel>)specTypeViewModel.GetType().GetProperty("AttributeDefinitions").GetValue(specTypeViewModel, null);

			return CreateAttributeDefinition(specTypeViewModel, name, propertyType, existingAttributeDefinition, createEnumType, isCurrentState);
		}

		private AttributeDefinitionViewModel CreateAttributeDefinition(ViewModel specTypeViewModel, string name, ReqIfPropertyType propertyType, IEnumerable<AttributeDefinitionViewModel> existingAttributeDefinitions, bool createEnumType, bool isCurrentState)
		{
			AttributeDefinitionViewModel newAttribute = null;
			// The names are captured before creation, so GetUniqueName compares only against
			// definitions that existed before this one.
			var existingAttributeNames = existingAttributeDefinitions.Select(cur => cur.LongName).ToList();
			Action<AttributeDefinitionViewModel> init = (newAD) =>
			{
				// we have to init the longname (so it can be mapped)
				newAD.LongName = GetUniqueName(name, existingAttributeNames);
				newAD.AttributeType = ReqIfViewModelService.GetBestAttributeType(propertyType);
			};
			// The spec type classes share no shown base that exposes
			// CreateItemInAttributeDefinitionsWithInit, so the method is looked up by reflection.
			// The init delegate runs inside creation, so LongName and AttributeType are already
			// set when the new item is added.
			newAttribute = (AttributeDefinitionViewModel)specTypeViewModel.GetType().GetMethod("CreateItemInAttributeDefinitionsWithInit").Invoke(specTypeViewModel, new object[] { init, true });
			newAttribute.IsCurrentState = isCurrentState;

			if (createEnumType)
			{
				var reqIfFileViewModel = (ReqIfFileViewModel)specTypeViewModel.ParentViewModel;
				newAttribute.EnumType = reqIfFileViewModel.CreateItemInEnumerations(true);
				newAttribute.EnumType.LongName = name;
			}

			return newAttribute;
		}

		/// <summary>
		/// Appends " (n)" starting at 1 until no existing name matches case-insensitively. For
		/// example, with "Prio" and "Prio (1)" present, "Prio" becomes "Prio (2)". The loop always
		/// ends, because existingNames is a finite snapshot.
		/// </summary>
		private string GetUniqueName(string newName, IEnumerable<string> existingNames)
		{
			// if the name is unique, everything is fine
			if (existingNames.All(cur => !AreEqual(cur, newName)))
			{
				return newName;
			}

			// try to find the new unique name, by numbering the newName
			int counter = 0;
			while (true)
			{
				string nameTest = $"{newName} ({counter + 1})";
				if (existingNames.All(cur => !AreEqual(cur, nameTest)))
				{
					return nameTest;
				}
				counter++;
			}
		}

		/// <summary>
		/// Two null or empty strings count as equal, and one empty string never matches a non-empty
		/// one. Otherwise the comparison ignores case under the invariant culture.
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

		private void StereotypeOrProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// do not react to the intial changes of the combobox items
			if (_isInitializing)
			{
				return;
			}

			// we only handle user selection changes, so we have only items which are added
			if (e.AddedItems == null || e.AddedItems.Count == 0)
			{
				return;
			}

			var comboBox = (ComboBox)sender;
			var mappingViewModel = ViewModelNavigationService.FindParentViewModel<ReqIfExportDialogMappingViewModel>(comboBox.DataContext as ViewModel);
			if (mappingViewModel == null)
			{
				return;
			}

			// The spec type generic is chosen from the type now selected, so choosing a type from
			// another family refills the row with that family's collections.
			if (comboBox.DataContext is SpecTypeMappingRowModel)
			{
				// build the search functions for the needed type
				var stereotypeRow = (SpecTypeMappingRowModel)comboBox.DataContext;

				if (stereotypeRow.ReqIfObject is SpecificationTypeViewModel)
				{
					// prepare data for MappingRowData initialization
					var specMappingRowData = new MappingRowData<SpecificationTypeViewModel>
					{
						ExistingSpecTypeMappings = mappingViewModel.ExistingSpecTypeMappings,
						CreateSpecTypeItemFunc = () => CreateItemInSpecificationTypesWithDesc(mappingViewModel.ReqIfFileView),
						ExistingSpecTypes = mappingViewModel.ReqIfFileView.SpecificationTypes,
						GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions,
						CreateEnumerationDataType = () => mappingViewModel.ReqIfFileView.CreateItemInEnumerations(true),
						CreateAttributeDefinition = (specType) => specType.CreateItemInAttributeDefinitions(true),
					};
					FillStereotypeRow(stereotypeRow, specMappingRowData);
				}
				else if (stereotypeRow.ReqIfObject is SpecObjectTypeViewModel)
				{
					// prepare data for MappingRowData initialization
					var specObjectMappingRowData = new MappingRowData<SpecObjectTypeViewModel>
					{
						ExistingSpecTypeMappings = mappingViewModel.ExistingSpecTypeMappings,
						CreateSpecTypeItemFunc = () => CreateItemInSpecObjectTypesWithDesc(mappingViewModel.ReqIfFileView),
						ExistingSpecTypes = mappingViewModel.ReqIfFileView.SpecObjectTypes,
						GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions,
						CreateEnumerationDataType = () => mappingViewModel.ReqIfFileView.CreateItemInEnumerations(true),
						CreateAttributeDefinition = (specType) => specType.CreateItemInAttributeDefinitions(true),
					};
					FillStereotypeRow(stereotypeRow, specObjectMappingRowData);
				}
				else if (stereotypeRow.ReqIfObject is RelationGroupTypeViewModel)
				{
					// prepare data for MappingRowData initialization
					var relGroupMappingRowData = new MappingRowData<RelationGroupTypeViewModel>
					{
						ExistingSpecTypeMappings = mappingViewModel.ExistingSpecTypeMappings,
						CreateSpecTypeItemFunc = () => CreateItemInRelationGroupTypesWithDesc(mappingViewModel.ReqIfFileView),
						ExistingSpecTypes = mappingViewModel.ReqIfFileView.RelationGroupTypes,
						GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions,
						CreateEnumerationDataType = () => mappingViewModel.ReqIfFileView.CreateItemInEnumerations(true),
						CreateAttributeDefinition = (specType) => specType.CreateItemInAttributeDefinitions(true),
					};
					FillStereotypeRow(stereotypeRow, relGroupMappingRowData);
				}
				else if (stereotypeRow.ReqIfObject is SpecRelationTypeViewModel)
				{
					// prepare data for MappingRowData initialization
					var specRelationMappingRowData = new MappingRowData<SpecRelationTypeViewModel>
					{
						ExistingSpecTypeMappings = mappingViewModel.ExistingSpecTypeMappings,
						CreateSpecTypeItemFunc = () => CreateItemInSpecRelationTypesWithDesc(mappingViewModel.ReqIfFileView),
						ExistingSpecTypes = mappingViewModel.ReqIfFileView.SpecRelationTypes,
						GetAttributeDefinitionsFunc = (specType) => specType.AttributeDefinitions,
						CreateEnumerationDataType = () => mappingViewModel.ReqIfFileView.CreateItemInEnumerations(true),
						CreateAttributeDefinition = (specType) => specType.CreateItemInAttributeDefinitions(true),
					};
					FillStereotypeRow(stereotypeRow, specRelationMappingRowData);
				}
			}
			else if (comboBox.DataContext is AttributeDefinitionMappingRowModel)
			{
				// if an attributeDefinition was selected
				var attributeRow = (AttributeDefinitionMappingRowModel)comboBox.DataContext;
				// Without enum rows there is nothing to refill for a new attribute selection.
				if (attributeRow.EnumValueMappingRows == null || !attributeRow.EnumValueMappingRows.Any())
				{
					// the enum values will only be filled if the attrributeDefiniton has values
					return;
				}

				var stereotypeRow = (SpecTypeMappingRowModel)attributeRow.ParentViewModel;
				string specTypeIdentifier = stereotypeRow.ReqIfObject is IIdentifiableViewModel
					? ((IIdentifiableViewModel)stereotypeRow.ReqIfObject).Identifier : string.Empty;

				var specTypeMapping = FindSpecTypeMapping(mappingViewModel.ExistingSpecTypeMappings, stereotypeRow.StereoType, specTypeIdentifier);
				// Here the saved mapping is found through the selected definition's identifier,
				// not through the property, so picking an unmapped definition refills the enum
				// values by name only.
				var attributeMapping = specTypeMapping == null ? null : specTypeMapping.AttributeDefinitionMappings.FirstOrDefault(cur => cur.AttributeDefinitionIdentifier == attributeRow.ReqIfObject.Identifier);
				FillEnumRows(attributeRow, attributeMapping);
			}
		}

		private void StereotypeOrPropertyComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			// have to do that, if the user enters a new item an presses the enter key
			if (e.Key == Key.Return && e.OriginalSource is FrameworkElement)
			{
				((ComboBox)sender).Focus();
			}
		}

		private void ExecuteAndRender(Action action)
		{
			if (action == null)
			{
				return;
			}

			// Runs the action on a background task that queues it on the UI dispatcher at
			// Background priority, so it executes after the pending layout and render work. The
			// rows created during this fill are then realized before IsSelected is set. The caller
			// does not wait, and the order relative to later synchronous code is not guaranteed.
			new Task(() =>
			{
				Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => action()));
				Thread.Sleep(0);
			}).Start();
		}

		/// <summary>
		/// Bundles the per-family collections and factories, so that one generic fill routine
		/// serves all four ReqIF type kinds.
		/// </summary>
		private class MappingRowData<SpecType>
			where SpecType : ViewModel, IIdentifiableViewModel
		{
			public IEnumerable<SpecTypeMappingViewModel> ExistingSpecTypeMappings { get; set; }

			public IEnumerable<SpecType> ExistingSpecTypes { get; set; }

			public Func<SpecType> CreateSpecTypeItemFunc { get; set; }

			public Func<SpecType, IEnumerable<AttributeDefinitionViewModel>> GetAttributeDefinitionsFunc { get; set; }

			public Func<DatatypeDefinitionEnumerationModel> CreateEnumerationDataType { get; set; }

			public Func<SpecType, AttributeDefinitionViewModel> CreateAttributeDefinition { get; set; }
		}
	}
}
