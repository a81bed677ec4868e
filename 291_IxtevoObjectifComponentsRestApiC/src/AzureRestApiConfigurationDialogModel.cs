/*
 * Backs a dialog that edits a REST API connection tied to an Azure project. CopyFromViewData loads
 * the plain fields from AzureRestApiConfigurationDialogData. InitConfiguration then parses the
 * serialized AdditionalConfiguration string into RestApiConfiguration and pulls the Azure project
 * id and name out of it, and a final Validate pass runs. When a setter changes a value it reruns
 * the whole Validate pass, which resets the error entry of every property; only Url, Name,
 * Password, TargetPackageName and AzureProjectName can report an error. CopyToViewData writes the
 * fields back, puts the Azure project into RestApiConfiguration and stores its serialization as
 * the outgoing AdditionalConfiguration. UpdateAzureMappingsInConfiguration replaces the artifact
 * mappings inside that object, so they are part of the next CopyToViewData.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	[ViewModel(typeof(AzureRestApiConfigurationDialogData))]
	public class AzureRestApiConfigurationDialogModel : ValidatingViewModel
	{
		#region Properties

		private string _application;
		private string _login;
		private string _url;
		private string _additionalConfiguration;
		private string _targetPackageName;
		private EntityId _projectId;
		private EntityId _targetPackageId;
		private string _name;
		private string _password;

		/// <summary>
		/// Parsed form of AdditionalConfiguration. The constructor, InitConfiguration and the two
		/// Update methods assign or fill it, and CopyToViewData serializes it. This object, not the
		/// raw string property, decides what AdditionalConfiguration holds in the view data on the
		/// way out.
		/// </summary>
		internal AdditionalRestApiConfiguration RestApiConfiguration { get; private set; }

		public string Application
		{
			get { return _application; }
			set
			{
				if (_application != value)
				{
					_application = value;
					Validate();
					FirePropertyChanged("Application");
				}
			}
		}

		public string Login
		{
			get { return _login; }
			set
			{
				if (_login != value)
				{
					_login = value;
					Validate();
					FirePropertyChanged("Login");
				}
			}
		}

		public string Url
		{
			get { return _url; }
			set
			{
				if (_url != value)
				{
					_url = value;
					Validate();
					FirePropertyChanged("Url");
				}
			}
		}

		public string AdditionalConfiguration
		{
			get { return _additionalConfiguration; }
			set
			{
				if (_additionalConfiguration != value)
				{
					_additionalConfiguration = value;
					Validate();
					FirePropertyChanged("AdditionalConfiguration");
				}
            }
		}

		public string TargetPackageName
		{
			get { return _targetPackageName; }
			set
			{
				if (_targetPackageName != value)
				{
					_targetPackageName = value;
					Validate();
					FirePropertyChanged("TargetPackageName");
				}
			}
		}

		/// <summary>
		/// Stores the new value before comparing. A change is raised only on a move from null to
		/// non-null, or when the old id is not EqualsIgnoreVersion to the new one, so a
		/// version-only difference stays silent. Unlike the other setters it never calls Validate.
		/// </summary>
		public EntityId ProjectId
		{
			get { return _projectId; }
			internal set
			{
				EntityId originalValue = _projectId;
				_projectId = value;
				if ((originalValue == null && _projectId != null) ||
					(originalValue != null && !originalValue.EqualsIgnoreVersion(_projectId)))
				{
					FirePropertyChanged("ProjectId");
				}
			}
		}

		public EntityId TargetPackageId
		{
			get { return _targetPackageId; }
			// Validate runs before the change check, so the TargetPackageName error is refreshed
			// even when the id is equal ignoring version and no notification follows.
			set
			{
				EntityId originalValue = _targetPackageId;
				_targetPackageId = value;
				Validate();
				if ((originalValue == null && _targetPackageId != null) ||
					(originalValue != null && !originalValue.EqualsIgnoreVersion(_targetPackageId)))
				{
					FirePropertyChanged("TargetPackageId");
				}
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public string Password
		{
			get { return _password; }
			set
			{
				if (_password != value)
				{
					_password = value;
					Validate();
					FirePropertyChanged("Password");
				}
			}
		}

		#endregion

		public AzureRestApiConfigurationDialogModel()
		{
			RestApiConfiguration = new AdditionalRestApiConfiguration();
		}

		#region Validation

		/// <summary>
		/// Calls every per-property validator. Each one sets or clears its own entry, so properties
		/// with no rule get a null error on every pass. Each validator reads only fields, so the
		/// order of these calls does not change the outcome.
		/// </summary>
		protected override void Validate()
		{
			ValidateApplication();
			ValidateLogin();
			ValidateUrl();
			ValidateAdditionalConfiguration();
			ValidateTargetPackageName();
			ValidateProjectId();
			ValidateTargetPackageId();
			ValidateName();
			ValidatePassword();
			ValidateRestApiConfiguration();
			ValidateIsLoadingFromAzure();
			ValidateLoadingFromAzureFailed();
			ValidateOperationStatus();
			ValidateIsReadOnly();
			ValidateAzureProjectName();
			ValidateAzureProjectId();
			ValidateIsAttachmentSynchronizationEnabled();
			ValidateDirectoryProductName();
			ValidateDirectoryProductId();
		}

		private void ValidateApplication()
		{
			string errorString = null;
			SetValidationError("Application", errorString);
		}

		private void ValidateLogin()
		{
			string errorString = null;
			SetValidationError("Login", errorString);
		}

		private void ValidateUrl()
		{
			string errorString = null;

			// Only null or empty fails here; a whitespace-only URL passes.
			if (string.IsNullOrEmpty(_url))
			{
				errorString = LocalizationService.Localize("RestApiConfigurationDialog_Validation_UrlIsEmpty");
			}

			SetValidationError("Url", errorString);
		}

		private void ValidateAdditionalConfiguration()
		{
			string errorString = null;
			SetValidationError("AdditionalConfiguration", errorString);
		}

		private void ValidateTargetPackageName()
		{
			string errorString = null;

			// The error is stored under TargetPackageName but depends on the id. A typed name
			// without a selected TargetPackageId still fails.
			if (_targetPackageId == null)
			{
				errorString = LocalizationService.Localize("RestApiConfigurationDialog_Validation_NoTargetSelected");
			}

			SetValidationError("TargetPackageName", errorString);
		}

		private void ValidateProjectId()
		{
			string errorString = null;
			SetValidationError("ProjectId", errorString);
		}

		private void ValidateTargetPackageId()
		{
			string errorString = null;
			SetValidationError("TargetPackageId", errorString);
		}

		private void ValidateName()
		{
			string errorString = null;

			// Same empty check as Url: null or "" fails, and whitespace passes.
			if (string.IsNullOrEmpty(_name))
			{
				errorString = LocalizationService.Localize("RestApiConfigurationDialog_Validation_NameIsEmpty");
			}

			SetValidationError("Name", errorString);
		}

		private void ValidatePassword()
		{
			string errorString = null;

			if (string.IsNullOrEmpty(_password))
			{
				errorString = LocalizationService.Localize("RestApiConfigurationDialog_Validation_PasswordIsEmpty");
			}

			SetValidationError("Password", errorString);
		}

		#endregion

		#region CopyFrom / CopyTo

		protected override void CopyFromViewData(ViewData viewData)
		{
			AzureRestApiConfigurationDialogData data = (AzureRestApiConfigurationDialogData)viewData;
			Application = data.Application;
			Login = data.Login;
			Url = data.Url;
			AdditionalConfiguration = data.AdditionalConfiguration;
			TargetPackageName = data.TargetPackageName;
			// ProjectId has an internal setter that does no validation. The explicit Validate
			// below covers it.
			ProjectId = data.ProjectId;
			TargetPackageId = data.TargetPackageId;
			Name = data.Name;
			Password = data.Password;
			IsAttachmentSynchronizationEnabled = data.IsAttachmentSynchronizationEnabled;
			DirectoryProductName = data.DirectoryProductName;
			DirectoryProductId = data.DirectoryProductId;
			
			// Must follow the AdditionalConfiguration assignment because it parses that string.
			// The Validate call after it matters when every guarded setter saw an unchanged value
			// and so skipped its own validation.
			InitConfiguration();
			Validate();
		}

		private void InitConfiguration()
		{
			// Resets first, so a configuration parsed earlier does not survive a blank or
			// unparsable string. On those early returns AzureProjectId and AzureProjectName keep
			// whatever values they held before.
			RestApiConfiguration = new AdditionalRestApiConfiguration();
			if (string.IsNullOrWhiteSpace(AdditionalConfiguration))
			{
				// Nothing to do
				return;
			}
			
			// A null result is treated as a parse failure, and the empty configuration created
			// above stays in place.
			AdditionalRestApiConfiguration currentConfiguration = AdditionalRestApiConfiguration.CreateFromSerializedString(AdditionalConfiguration);
			if (currentConfiguration == null)
			{
				// Error loading configuration. Don't continue
				return;
			}

			RestApiConfiguration = currentConfiguration;
			AzureProjectId = currentConfiguration.ProjectId;
			AzureProjectName = currentConfiguration.ProjectName;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// ProjectId is read from the data on load but is not written back here.
			AzureRestApiConfigurationDialogData data = (AzureRestApiConfigurationDialogData)viewData;
			data.Application = Application;
			data.Login = Login;
			data.Url = Url;
			// This value is replaced at the end of the method by the serialized
			// RestApiConfiguration.
			data.AdditionalConfiguration = AdditionalConfiguration;
			data.TargetPackageName = TargetPackageName;
			data.TargetPackageId = TargetPackageId;
			data.Name = Name;
			data.IsAttachmentSynchronizationEnabled = IsAttachmentSynchronizationEnabled;
			data.DirectoryProductName = DirectoryProductName;
			data.DirectoryProductId = DirectoryProductId;
			data.Password = Password;

			// Must run before Serialize so that the current Azure project id and name are part of
			// the serialized text.
			UpdateAzureProjectInConfiguration();
			data.AdditionalConfiguration = RestApiConfiguration.Serialize();
		}

		private void UpdateAzureProjectInConfiguration()
		{
			if (RestApiConfiguration == null)
			{
				RestApiConfiguration = new AdditionalRestApiConfiguration();
			}
			
			RestApiConfiguration.ProjectId = AzureProjectId;
			RestApiConfiguration.ProjectName = AzureProjectName;
		}

		/// <summary>
		/// Rebuilds ArtifactMappings from the three-level tree of the mapping dialog: artifact,
		/// then property, then value. At each level an entry whose mapped target is null or
		/// IsEmptyValue is skipped together with all its children. Example: one artifact with a
		/// mapped stereotype and two property mappings, one mapped and one empty, yields one
		/// artifact configuration holding one property configuration. An artifact configuration is
		/// added before its children are looked at, so a mapped artifact with no mapped properties
		/// still appears with an empty PropertyMappings list.
		/// </summary>
		internal void UpdateAzureMappingsInConfiguration(RestApiPropertyMappingDialogModel dialogModel)
		{
			if (RestApiConfiguration == null)
			{
				RestApiConfiguration = new AdditionalRestApiConfiguration();
			}
			RestApiConfiguration.ArtifactMappings = new List<RestApiArtifactMappingConfiguration>();

			foreach (RestApiArtifactMappingViewModel artifactMapping in dialogModel.ArtifactMappings)
			{
				if (artifactMapping.MappedStereoType != null && !artifactMapping.MappedStereoType.IsEmptyValue)
				{
					RestApiArtifactMappingConfiguration artifactMappingConfiguration = new RestApiArtifactMappingConfiguration();
					artifactMappingConfiguration.SourceKey = artifactMapping.SourceKey;
					artifactMappingConfiguration.SourceName = artifactMapping.SourceName;
					artifactMappingConfiguration.MappedStereoTypeName = artifactMapping.MappedStereoType.Name;
					artifactMappingConfiguration.PropertyMappings = new List<RestApiArtifactPropertyMappingConfiguration>();
					RestApiConfiguration.ArtifactMappings.Add(artifactMappingConfiguration);
					foreach (RestApiArtifactPropertyMappingViewModel artifactPropertyMapping in artifactMapping.PropertyMappings)
					{
						if (artifactPropertyMapping.MappedPropertyType != null && !artifactPropertyMapping.MappedPropertyType.IsEmptyValue)
						{
							RestApiArtifactPropertyMappingConfiguration artifactPropertyMappingConfiguration =
								new RestApiArtifactPropertyMappingConfiguration();
							artifactPropertyMappingConfiguration.SourceKey = artifactPropertyMapping.SourceKey;
							artifactPropertyMappingConfiguration.SourceName = artifactPropertyMapping.SourceName;
							artifactPropertyMappingConfiguration.MappedPropertyName = artifactPropertyMapping.MappedPropertyType.Name;
							artifactPropertyMappingConfiguration.PropertyTypeKind = artifactPropertyMapping.MappedPropertyType.PropertyTypeKind;
							artifactPropertyMappingConfiguration.MappedPropertyIsBuiltIn = artifactPropertyMapping.MappedPropertyType.IsBuiltIn;
							artifactPropertyMappingConfiguration.SynchronizationDirection = artifactPropertyMapping.SynchronizationDirection;
							artifactPropertyMappingConfiguration.PropertyValueMappings = new List<RestApiArtifactPropertyValueMappingConfiguration>();
							artifactMappingConfiguration.PropertyMappings.Add(artifactPropertyMappingConfiguration);
							foreach (RestApiArtifactPropertyValueMappingViewModel artifactPropertyValueMapping in artifactPropertyMapping.PropertyValueMappings)
							{
								if (artifactPropertyValueMapping.MappedPropertyTypeValue != null && !artifactPropertyValueMapping.MappedPropertyTypeValue.IsEmptyValue)
								{
									RestApiArtifactPropertyValueMappingConfiguration artifactPropertyValueMappingConfiguration =
										new RestApiArtifactPropertyValueMappingConfiguration();
									artifactPropertyValueMappingConfiguration.SourceKey = artifactPropertyValueMapping.SourceKey;
									artifactPropertyValueMappingConfiguration.MappedPropertyValueName = artifactPropertyValueMapping.MappedPropertyTypeValue.Name;
									artifactPropertyMappingConfiguration.PropertyValueMappings.Add(artifactPropertyValueMappingConfiguration);
								}
							}
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Lazily yields the model's own entity id, then ProjectId, TargetPackageId and
		/// DirectoryProductId, skipping any that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (base.EntityId != null)
			{
				yield return base.EntityId;
			}

			if (ProjectId != null)
			{
				yield return ProjectId;
			}

			if (TargetPackageId != null)
			{
				yield return TargetPackageId;
			}

			if (DirectoryProductId != null)
			{
				yield return DirectoryProductId;
			}
		}

		private bool _isLoadingFromAzure;
		private bool _loadingFromAzureFailed;
		private string _operationStatus;
		private bool _isReadOnly;
		private string _azureProjectName;
		private string _azureProjectId;
		private bool _isAttachmentSynchronizationEnabled;
		private string _directoryProductName;
		private EntityId _directoryProductId;

		public bool IsLoadingFromAzure
		{
			get
			{
				return _isLoadingFromAzure;
			}
			set
			{
				if (_isLoadingFromAzure == value)
				{
					return;
				}

				_isLoadingFromAzure = value;
				FirePropertyChanged("IsLoadingFromAzure");
			}
		}
		/// <summary>
		/// This setter has no equality guard, so every assignment raises a change notification,
		/// even one that repeats the current value.
		/// </summary>
		public bool LoadingFromAzureFailed
		{
			get
			{
				return _loadingFromAzureFailed;
			}
			set
			{
				_loadingFromAzureFailed = value;
				FirePropertyChanged("LoadingFromAzureFailed");
			}
		}

		/// <summary>
		/// Like LoadingFromAzureFailed, every assignment raises a change notification.
		/// </summary>
		public string OperationStatus
		{
			get
			{
				return _operationStatus;
			}
			set
			{
				_operationStatus = value;
				FirePropertyChanged("OperationStatus");
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		/// <summary>
		/// There is no equality guard here: each assignment validates and notifies.
		/// InitConfiguration sets this property on every successful parse.
		/// </summary>
		public string AzureProjectName
		{
			get
			{
				return _azureProjectName;
			}
			set
			{
				_azureProjectName = value;
				Validate();
				FirePropertyChanged("AzureProjectName");
			}
		}

		public string AzureProjectId
		{
			get
			{
				return _azureProjectId;
			}
			set
			{
				_azureProjectId = value;
				Validate();
				FirePropertyChanged("AzureProjectId");
			}
		}

		private void ValidateRestApiConfiguration()
		{
			string errorString = null;
			SetValidationError("RestApiConfiguration", errorString);
		}

		private void ValidateIsLoadingFromAzure()
		{
			string errorString = null;
			SetValidationError("IsLoadingFromAzure", errorString);
		}

		private void ValidateLoadingFromAzureFailed()
		{
			string errorString = null;
			SetValidationError("LoadingFromAzureFailed", errorString);
		}

		private void ValidateOperationStatus()
		{
			string errorString = null;
			SetValidationError("OperationStatus", errorString);
		}

		private void ValidateIsReadOnly()
		{
			string errorString = null;
			SetValidationError("IsReadOnly", errorString);
		}

		private void ValidateAzureProjectName()
		{
			string errorString = null;

			// Fails when either the id or the name is null or empty, but the error is stored only
			// under AzureProjectName.
			if (String.IsNullOrEmpty(_azureProjectId) || String.IsNullOrEmpty(_azureProjectName))
			{
				errorString = LocalizationService.Localize("RestApiConfigurationDialog_Validation_NoProjectSelected");
			}

			SetValidationError("AzureProjectName", errorString);
		}
		
		private void ValidateAzureProjectId()
		{
			string errorString = null;
			SetValidationError("AzureProjectId", errorString);
		}

		public bool IsAttachmentSynchronizationEnabled
		{
			get { return _isAttachmentSynchronizationEnabled; }
			set
			{

				if (_isAttachmentSynchronizationEnabled != value)
				{
					_isAttachmentSynchronizationEnabled = value;
					Validate();
					FirePropertyChanged("IsAttachmentSynchronizationEnabled");
				}
			}
		}

		public string DirectoryProductName
		{
			get { return _directoryProductName; }
			set
			{

				if (_directoryProductName != value)
				{
					_directoryProductName = value;
					Validate();
					FirePropertyChanged("DirectoryProductName");
				}
			}
		}

		/// <summary>
		/// Same pattern as TargetPackageId: it stores the value, validates, then raises a change
		/// only for a null-to-value move or an id that differs ignoring version.
		/// </summary>
		public EntityId DirectoryProductId
		{
			get { return _directoryProductId; }
			set
			{
				EntityId originalValue = _directoryProductId;
				_directoryProductId = value;
				Validate();
				if ((originalValue == null && _directoryProductId != null) ||
					(originalValue != null && !originalValue.EqualsIgnoreVersion(_directoryProductId)))
				{
					FirePropertyChanged("DirectoryProductId");
				}
			}
		}

		private void ValidateIsAttachmentSynchronizationEnabled()
		{
			string errorString = null;
			SetValidationError("IsAttachmentSynchronizationEnabled", errorString);
		}

		private void ValidateDirectoryProductName()
		{
			string errorString = null;
			SetValidationError("DirectoryProductName", errorString);
		}

		private void ValidateDirectoryProductId()
		{
			string errorString = null;
			SetValidationError("DirectoryProductId", errorString);
		}
	}
}
