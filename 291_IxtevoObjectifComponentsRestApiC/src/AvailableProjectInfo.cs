/*
 * Holds a project name and an import selection flag for data binding. Each setter stores and
 * notifies only when the new value differs from the stored one, so assigning the same value raises
 * no PropertyChanged event.
 */
using System.ComponentModel;
using System.Xml.XPath;
using System.Windows;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces;using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	using System.ComponentModel;

	public class AvailableProjectInfo : INotifyPropertyChanged
	{
		private bool _isSelectedForImport;
		private string _projectName;

		/// <summary>
		/// The inequality check keeps repeated assignments of the same flag from raising duplicate
		/// change notifications.
		/// </summary>
		public bool IsSelectedForImport
		{
			get => _isSelectedForImport;
			set
			{
				if (_isSelectedForImport != value)
				{
					_isSelectedForImport = value;
					OnPropertyChanged(nameof(IsSelectedForImport));
				}
			}
		}

		public string ProjectName
		{
			get => _projectName;
			set
			{
				if (_projectName != value)
				{
					_projectName = value;
					OnPropertyChanged(nameof(ProjectName));
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Being public, this can also be raised from outside the class; with no subscribers the
		/// null-conditional call skips the invoke entirely.
		/// </summary>
		public void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
