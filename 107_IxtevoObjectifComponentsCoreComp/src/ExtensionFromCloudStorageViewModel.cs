/*
 * Holds the Name and BaseUrl of one extension offered from cloud storage, and lives as an item in
 * the import dialog's cloud list. Each setter ignores an unchanged value, stores the new one,
 * re-runs Validate and then raises a change notice. Values move in and out through the paired view
 * data copy methods.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof (ExtensionFromCloudStorageViewData))]
	public class ExtensionFromCloudStorageViewModel : ValidatingViewModel
	{
		private string _name;
		private string _baseUrl;

		/// <summary>
		/// The guard compares strings by value, so null and empty count as different values.
		/// Validate runs before the notice, so validation is refreshed before the change is
		/// announced.
		/// </summary>
		public string Name
		{
			get => _name;
			set
			{
				if (_name == value)
					return;
				var name = _name;
				_name = value;
				Validate();
				FirePropertyChanged(nameof (Name));
			}
		}

		public string BaseUrl
		{
			get => _baseUrl;
			set
			{
				if (_baseUrl == value)
					return;
				var baseUrl = _baseUrl;
				_baseUrl = value;
				Validate();
				FirePropertyChanged(nameof (BaseUrl));
			}
		}

		public ExtensionFromCloudStorageViewModel()
		{
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateBaseUrl();
		}

		private void ValidateName()
		{
			string message = null;
			SetValidationError("Name", message);
		}

		private void ValidateBaseUrl()
		{
			string message = null;
			SetValidationError("BaseUrl", message);
		}

		/// <summary>
		/// The values are assigned through the properties rather than the fields, so each copied
		/// value is validated and announced.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var extensionFromCloudStorageViewData = (ExtensionFromCloudStorageViewData)viewData;
			Name = extensionFromCloudStorageViewData.Name;
			BaseUrl = extensionFromCloudStorageViewData.BaseUrl;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var extensionFromCloudStorageViewData = (ExtensionFromCloudStorageViewData)viewData;
			extensionFromCloudStorageViewData.Name = Name;
			extensionFromCloudStorageViewData.BaseUrl = BaseUrl;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
	}
}
