using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels
{
	/// <summary>
	/// View model of the activation dialog: the activation key entered, the licence containers of
	/// this machine for the product's firm code (keyed "mask-serial"), the container chosen for
	/// update or deactivation, and the outcome of the last command.
	/// </summary>
	public class ActivationViewModel : INotifyPropertyChanged
	{
		private string _activationKey;
		private string _cmContainerId;
		private string _errorMessage;
		private string _successMessage;

		public ActivationViewModel()
		{
			AvailableCmContainers = LicenseContainerService.GetBoxes(LicenseActivationService.FirmCode);
			_cmContainerId = AvailableCmContainers.Keys.FirstOrDefault();
		}

		public Dictionary<string, string> AvailableCmContainers { get; }

		public string ActivationKey
		{
			get { return _activationKey; }
			set { SetField(ref _activationKey, value, "ActivationKey"); }
		}

		public string CmContainerId
		{
			get { return _cmContainerId; }
			set { SetField(ref _cmContainerId, value, "CmContainerId"); }
		}

		public string ErrorMessage
		{
			get { return _errorMessage; }
			set { SetField(ref _errorMessage, value, "ErrorMessage"); }
		}

		public string SuccessMessage
		{
			get { return _successMessage; }
			set { SetField(ref _successMessage, value, "SuccessMessage"); }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void SetField(ref string field, string value, string propertyName)
		{
			if (field == value)
				return;
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
