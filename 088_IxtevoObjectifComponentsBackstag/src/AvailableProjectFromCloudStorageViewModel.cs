/*
 * Holds one project entry offered for import from cloud storage: its name, base URL, path of its
 * XMI file on the server and the kind of project to import. Each setter acts only when the value
 * differs from the current one. It then stores the value, reruns the whole validation pass and
 * raises a change notification for that property. The two copy methods move the same four values
 * between this view model and its view data, which the region names as undo and redo support. The
 * entry observes only its own entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>
	/// The attribute binds this model to AvailableProjectFromCloudStorageViewData, the type both
	/// copy methods cast to. Passing view data of any other type makes those casts throw
	/// InvalidCastException.
	/// </summary>
	[ViewModel(typeof(AvailableProjectFromCloudStorageViewData))]
	public class AvailableProjectFromCloudStorageViewModel : ValidatingViewModel
	{
		#region Properties

		private string _name;

		public string Name
		{
			get { return _name; }
			set
			{
				// Strings compare by value here, so assigning an equal string, or null over null,
				// neither validates nor notifies.
				if (_name != value)
				{
					// Remove old values
					string oldName = _name;
					// Set new view model value
					_name = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		private string _baseUrl;

		public string BaseUrl
		{
			get { return _baseUrl; }
			set
			{
				if (_baseUrl != value)
				{
					// Remove old values
					string oldDescription = _baseUrl;
					// Set new view model value
					_baseUrl = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("BaseUrl");
				}
			}
		}

		#endregion Properties

		#region Validations

		/// <summary>
		/// Runs all four property validators, so a change to any one property refreshes the errors
		/// recorded for every property. The setters call this before FirePropertyChanged, so
		/// listeners read errors that already match the new value.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateBaseUrl();
			ValidateXMIFilePathOnServer();
			ValidateProjectKindToImport();
		}

		private void ValidateName()
		{
			string validationError = null;

			SetValidationError("Name", validationError);
		}
		private void ValidateBaseUrl()
		{
			string validationError = null;

			SetValidationError("BaseUrl", validationError);
		}
		#endregion Validations

		#region Redo/Undo Infrastructure
		/// <summary>
		/// Assigns through the public setters rather than the fields, so each changed value is
		/// validated and announced. Values equal to the current ones are skipped.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AvailableProjectFromCloudStorageViewData availableProjectFromCloudStorageViewData = (AvailableProjectFromCloudStorageViewData)viewData;
			Name = availableProjectFromCloudStorageViewData.Name;
			BaseUrl = availableProjectFromCloudStorageViewData.BaseUrl;
			XMIFilePathOnServer = availableProjectFromCloudStorageViewData.XMIFilePathOnServer;
			ProjectKindToImport = availableProjectFromCloudStorageViewData.ProjectKindToImport;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			AvailableProjectFromCloudStorageViewData availableProjectFromCloudStorageViewData = (AvailableProjectFromCloudStorageViewData)viewData;
			availableProjectFromCloudStorageViewData.Name = Name;
			availableProjectFromCloudStorageViewData.BaseUrl = BaseUrl;
			availableProjectFromCloudStorageViewData.XMIFilePathOnServer = XMIFilePathOnServer;
			availableProjectFromCloudStorageViewData.ProjectKindToImport = ProjectKindToImport;
		}
		#endregion Redo/Undo Infrastructure

		#region Observer Infrastructure
		/// <summary>
		/// Yields the entry's own id, or nothing while EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion Observer Infrastructure

		#region Properties
		#region XMIFilePathOnServer

		private string _xMIFilePathOnServer;

		public string XMIFilePathOnServer
		{
			get { return _xMIFilePathOnServer; }
			set
			{
				if (_xMIFilePathOnServer != value)
				{
					// Remove old values
					string oldXMIFilePathOnServer = _xMIFilePathOnServer;
					// Set new view model value
					_xMIFilePathOnServer = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("XMIFilePathOnServer");
				}
			}
		}
		#endregion XMIFilePathOnServer
		#region ProjectKindToImport

		private ProjectKind _projectKindToImport;

		public ProjectKind ProjectKindToImport
		{
			get { return _projectKindToImport; }
			set
			{
				if (_projectKindToImport != value)
				{
					// Remove old values
					ProjectKind oldProjectKindToImport = _projectKindToImport;
					// Set new view model value
					_projectKindToImport = value;
					// Fire change listeners
					Validate();
					FirePropertyChanged("ProjectKindToImport");
				}
			}
		}
		#endregion ProjectKindToImport

		#endregion Properties

		#region Validations

		private void ValidateXMIFilePathOnServer()
		{
			string validationError = null;

			SetValidationError(nameof(XMIFilePathOnServer), validationError);
		}
		private void ValidateProjectKindToImport()
		{
			string validationError = null;

			SetValidationError("ProjectKindToImport", validationError);
		}
		#endregion Validations
	}
}
