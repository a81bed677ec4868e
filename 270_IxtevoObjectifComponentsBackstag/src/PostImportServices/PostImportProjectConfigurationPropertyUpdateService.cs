/*
 * Applies configured property values to projects created by an import.
 * CanExecutePostSystemCreationOperation only allows this for plain imports that are not a variant
 * in a project and that configure at least one property. For each inserted project, Execute loads
 * the entity and resolves its stereotype's property types. It then writes every configured setting
 * that lists the project's Ouid, using the typed setter that matches the setting's kind. A
 * property that is missing, of an incompatible type or holding an unknown enum value is logged as
 * a warning and skipped, so the import itself never fails here.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.PostImportServices
{
	public class PostImportProjectConfigurationPropertyUpdateService : PostImportServiceBase
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(PostImportProjectConfigurationPropertyUpdateService));

		public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
		{
			if (importContextBase?.Configuration == null)
			{
				return false;
			}
			if (importContextBase.Configuration.ImportType == ImportType.Import)
			{
				if (importContextBase.Configuration.IsVariantInProject)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			// If the settings or their Properties are null, the lifted int? comparison is false,
			// so a missing configuration disables the operation just like an empty one.
			return importContextBase.Configuration.CreateOrgOrProjectImportSettings?.Properties?.Count > 0;
		}

		public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
		{
			// Properties are only applied to entities in insertedEntities, so projects that were
			// updated keep their existing values.
			_logger.Info("Setting of properties of created projects started...");
			SetPropertiesOfCreatedProjects(session, importContextBase.Configuration.CreateOrgOrProjectImportSettings, insertedEntities);
			_logger.Info("Setting of properties of created projects finished.");
		}

		private void SetPropertiesOfCreatedProjects(RiaSession session, CreateOrgOrProjectImportSettings createOrgOrProjectImportSettings, IEnumerable<EntityId> insertedEntities)
		{
			// Entity types are identified by the full type-name string, so only ids whose
			// EntityTypeId equals typeof(Project).ToString() are processed.
			foreach (EntityId entityId in insertedEntities.Where((EntityId id) => id.EntityTypeId == typeof(Project).ToString()))
			{
				Project project = EntityService.QueryEntity<Project>(session, entityId);
				// A project that cannot be loaded is skipped without a log entry.
				if (project != null)
				{
					// Resolved once per project and shared by all its configured properties; keyed
					// by property name for the lookup in TryGetValidPropertyType.
					IDictionary<string, IPropertyType> availablePropertyTypes = IStereoTypeExtension.GetAllPropertyTypes(project.StereoType, project);
					// Properties is a dictionary, so each entry's Value is the setting; a setting
					// naming several projects is applied to each of them.
					foreach (var item in createOrgOrProjectImportSettings.Properties.Where((p) => IsPropertyApplicableForProject(p.Value, project)))
					{
						SetPropertyOfCreatedProject(session, project, availablePropertyTypes, item.Value);
					}
				}
			}
		}

		private static bool IsPropertyApplicableForProject(CreateOrgOrProjectConfigurationPropertySetting value, Project project)
		{
			// A null setting or a null context list means the setting applies to no project.
			return value?.ContextProjectsOrOrganizations != null && value.ContextProjectsOrOrganizations.Contains(project.Ouid);
		}

		private void SetPropertyOfCreatedProject(RiaSession session, Project project, IDictionary<string, IPropertyType> availablePropertyTypes, CreateOrgOrProjectConfigurationPropertySetting configurationProperty)
		{
			IPropertyType propertyType;
			// On failure a warning has already been logged, so returning here silently leaves the
			// property untouched.
			if (!TryGetValidPropertyType(project, configurationProperty, availablePropertyTypes, out propertyType))
			{
				return;
			}
			switch (configurationProperty.PropertyType)
			{
				case XmiConfigurationPropertyType.Boolean:
					// A missing boolean value is written as false rather than skipped.
					project.SetPropertyValueAsBool(session, configurationProperty.PropertyName, configurationProperty.ValueAsBool.GetValueOrDefault(), project);
					break;
				case XmiConfigurationPropertyType.Date:
				case XmiConfigurationPropertyType.DateMonthProperty:
					project.SetPropertyValueAsDateTime(session, configurationProperty.PropertyName, configurationProperty.ValueAsDateTime, project);
					break;
				case XmiConfigurationPropertyType.Double:
					project.SetPropertyValueAsDouble(session, configurationProperty.PropertyName, configurationProperty.ValueAsDouble, project);
					break;
				case XmiConfigurationPropertyType.Enum:
					// IsPropertyTypeCompatible has already required an enum property type, but the
					// as-cast result is still null-checked in SetEnumPropertyValue.
					SetEnumPropertyValue(session, project, configurationProperty, propertyType as IEnumPropertyType);
					break;
				case XmiConfigurationPropertyType.Link:
				// Link and picture settings are both written through the string setter from
				// ValueAsText.
				case XmiConfigurationPropertyType.PictureProperty:
				case XmiConfigurationPropertyType.String:
					project.SetPropertyValueAsString(session, configurationProperty.PropertyName, configurationProperty.ValueAsText, project);
					break;
				case XmiConfigurationPropertyType.Long:
					project.SetPropertyValueAsLong(session, configurationProperty.PropertyName, configurationProperty.ValueAsLong, project);
					break;
				default:
					return;
			}
		}

		private void SetEnumPropertyValue(RiaSession session, Project project, CreateOrgOrProjectConfigurationPropertySetting configurationProperty, IEnumPropertyType enumPropertyType)
		{
			// An empty or null enum value leaves the property unchanged without a warning.
			if (string.IsNullOrEmpty(configurationProperty.ValueAsText))
			{
				return;
			}
			if (enumPropertyType == null)
			{
				_logger.Warn("No matching enumeration property was found for configured '" + configurationProperty.PropertyName + "' property in '" + project.Name + "' project.");
				return;
			}
			// Matching is exact and case-sensitive on the value name; a null Values list also ends
			// in the not-found warning.
			IEnumPropertyTypeValue value = enumPropertyType.Values?.FirstOrDefault((v) => v.Name == configurationProperty.ValueAsText);
			if (value == null)
			{
				_logger.Warn("Value '" + configurationProperty.ValueAsText + "' of configured '" + configurationProperty.PropertyName + "' was not found in enumeration property of '" + project.Name + "' project.");
				return;
			}
			// The check above only validates the name, and the text itself is what gets stored;
			// e.g. ValueAsText "High" is written only if the enum defines a value named exactly
			// "High".
			project.SetPropertyValueAsEnumValue(session, configurationProperty.PropertyName, configurationProperty.ValueAsText, project);
		}

		bool TryGetValidPropertyType(Project project, CreateOrgOrProjectConfigurationPropertySetting configurationProperty, IDictionary<string, IPropertyType> availablePropertyTypes, out IPropertyType propertyType)
		{
			if (!availablePropertyTypes.TryGetValue(configurationProperty.PropertyName, out propertyType))
			{
				_logger.Warn("Property '" + configurationProperty.PropertyName + "' is not defined for '" + project.Name + "' project.");
				return false;
			}
			if (!IsPropertyTypeCompatible(configurationProperty, propertyType))
			{
				_logger.Warn("Property '" + configurationProperty.PropertyName + "' has different type from existing property of '" + project.Name + "' project.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each configured kind is compatible with exactly one stored property type, for example
		/// Long with PTT_NUMERICPROPERTY and PictureProperty with PTT_BYTEARRAYPROPERTY; unknown
		/// kinds are never compatible.
		/// </summary>
		private bool IsPropertyTypeCompatible(CreateOrgOrProjectConfigurationPropertySetting configurationProperty, IPropertyType propertyType)
		{
			switch (configurationProperty.PropertyType)
			{
				case XmiConfigurationPropertyType.Boolean:
					return propertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY;
				case XmiConfigurationPropertyType.Date:
					return propertyType.Type == PropertyTypeType.PTT_DATEPROPERTY;
				case XmiConfigurationPropertyType.DateMonthProperty:
					return propertyType.Type == PropertyTypeType.PTT_DATEMONTHPROPERTY;
				case XmiConfigurationPropertyType.Double:
					return propertyType.Type == PropertyTypeType.PTT_DOUBLEPROPERTY;
				case XmiConfigurationPropertyType.Enum:
					return propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY;
				case XmiConfigurationPropertyType.Link:
					return propertyType.Type == PropertyTypeType.PTT_LINKPROPERTY;
				case XmiConfigurationPropertyType.Long:
					return propertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY;
				case XmiConfigurationPropertyType.PictureProperty:
					return propertyType.Type == PropertyTypeType.PTT_BYTEARRAYPROPERTY;
				case XmiConfigurationPropertyType.String:
					// Only plain text properties qualify, so a string property with any
					// LargeTextFormat other than Undefined is rejected.
					return propertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY && propertyType.LargeTextFormat == LargeTextFormat.Undefined;
				default:
					return false;
			}
		}
	}
}
