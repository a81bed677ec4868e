/*
 * Pane view model holding a list of remote service authentication child view models, loaded from
 * and written back to the pane view data. The constructor wraps the list in a read-only collection
 * and registers it with ObserveChildren. Items arrive through
 * CreateItemInRemoteServiceAuthentications or AddChild, and GetChildren exposes them to the base
 * class. InitializeViewModel fetches the pane model for this EntityId and marks it read-only when
 * write access is missing or it is a revision. Name supplies a localized header, or an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces;using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	[ViewModel(typeof(RemoteServiceAuthenticationsPaneData))]
	public class RemoteServiceAuthenticationsPaneModel : ValidatingViewModel, IExtendedInitializingView
    {
		private bool _isReadOnly;

		/// <summary>
		/// Single backing list shared by the read-only wrapper, GetChildren, AddChild and the
		/// create and remove methods.
		/// </summary>
		private readonly ViewModelCollection<RemoteServiceAuthenticationViewModel> _remoteServiceAuthentications = 
			new ViewModelCollection<RemoteServiceAuthenticationViewModel>();

		public RemoteServiceAuthenticationsPaneModel()
			: base()
		{
			// The wrapper shares the inner collection, so later adds and removes show through it.
			this.RemoteServiceAuthentications = new ReadOnlyObservableCollection<RemoteServiceAuthenticationViewModel>(_remoteServiceAuthentications);

			this.ObserveChildren(_remoteServiceAuthentications);
		}
        protected override void Validate()
		{
			ValidateRemoteServiceAuthentications();
			ValidateIsReadOnly();

		}

		/// <summary>
		/// Only the list is copied. IsReadOnly is not part of the view data, and Validate is not
		/// called here.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			RemoteServiceAuthenticationsPaneData data = (RemoteServiceAuthenticationsPaneData)viewData;

			_remoteServiceAuthentications.CopyFromViewDataCollection<RemoteServiceAuthenticationViewData>(
				this, data.RemoteServiceAuthentications);

		}
        public string Name
        {
            get
            {
				// Any localized text starting with @ yields an empty header. For example, @Key
				// gives an empty string, while Services is returned unchanged.
				string localizedText = LocalizationService.Localize("RemoteServiceAuthenticationsPaneModel_Header_Name");
                return localizedText.StartsWith("@") ? String.Empty : localizedText;
            }
        }

		protected override void CopyToViewData(ViewData viewData)
		{
			RemoteServiceAuthenticationsPaneData data = (RemoteServiceAuthenticationsPaneData)viewData;

			data.RemoteServiceAuthentications = 
				_remoteServiceAuthentications.GetViewDataCollection<RemoteServiceAuthenticationViewData>();
				
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();

			children.AddRange(_remoteServiceAuthentications.Cast<ViewModel>());

			return children;
		}

        private void ValidateRemoteServiceAuthentications()
		{
			string error = null;
			SetValidationError("RemoteServiceAuthentications", error);
		}

		/// <summary>
		/// Children under RemoteServiceAuthentications are cast and kept locally, and any other
		/// name goes to the base. Every child is then parented to this pane.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "RemoteServiceAuthentications":
					_remoteServiceAuthentications.Add((RemoteServiceAuthenticationViewModel)childViewModel);
					break;
		
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
			}

			childViewModel.SetParentViewModel(this);
		}
		public ReadOnlyObservableCollection<RemoteServiceAuthenticationViewModel> RemoteServiceAuthentications { get; private set; }

		/// <summary>
		/// true builds the item here and initializes it with this pane's EntityId and this as
		/// parent; false lets InitViewModel build it with format id 0. Both paths add the item with
		/// this as owner.
		/// </summary>
		public RemoteServiceAuthenticationViewModel CreateItemInRemoteServiceAuthentications(bool localInitialization)
		{
			RemoteServiceAuthenticationViewModel item;

			if (localInitialization)
			{
				item = new RemoteServiceAuthenticationViewModel();
				item.InitNew(this.EntityId, this);
			}
			else
			{
				item = this.InitViewModel<RemoteServiceAuthenticationViewModel>(0/*FormatId*/);
			}

			_remoteServiceAuthentications.Add(this, item);
			return item;
		}

		public void RemoveItemFromRemoteServiceAuthentications(RemoteServiceAuthenticationViewModel item)
		{
			_remoteServiceAuthentications.Remove(item);
		}
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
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
		/// Returns the model queried from ViewModelService for this EntityId rather than this
		/// instance. It is made read-only when it lacks write access or is a revision view model;
		/// IsReadOnly is never set back to false here.
		/// </summary>
		public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
		{
			var result = ViewModelService.QueryViewModel<RemoteServiceAuthenticationsPaneModel>(this.EntityId);

			if (!result.HasWriteAccessKind || result.IsRevisionViewModel)
			{
				result.IsReadOnly = true;
			}

			return result;
		}

		/// <summary>
		/// Supplies no extra serialization info.
		/// </summary>
		public XElement GetAdditionalSerializationInfo()
		{
			return null;
		}

        /// <summary>
        /// IsReadOnly has no rule, so its error is null.
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }

	}
}
