#pragma warning disable 0649

using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    /// <summary>
    /// Pane view model that lists the configured tracker connections and turns read-only when the
    /// user may not write or is looking at a revision.
    /// </summary>
    [ViewModel(typeof(RestApiConfigurationsPaneData))]
    public class RestApiConfigurationsPaneModel : ValidatingViewModel, IExtendedInitializingView  
    {
        
        private readonly ViewModelCollection<RestApiConfigurationViewModel> _restApiConfigurations
            = new ViewModelCollection<RestApiConfigurationViewModel>();

        private bool _isReadOnly;
        
		public ReadOnlyObservableCollection<RestApiConfigurationViewModel> RestApiConfigurations	{ get; private set; }
		
		/// <summary>
		/// Creates the new item for RestApiConfigurations and initializes it by default.		
		/// </summary>
		/// <returns>The new RestApiConfigurationViewModel.</returns>
        public RestApiConfigurationViewModel CreateItemInRestApiConfigurations(bool localInitialization)
		{
			RestApiConfigurationViewModel viewModel;
            // if localInitialization then reset all properties in the view model
            // we have to call InitNew for the view model so all events corresponding to setting the properties
            // are fired in the view. This is important so we have a copy of all values in the binary diff.
            // we are also calling SetParentViewModel inside for the viewModel
            if (localInitialization)
            {
                // A locally created item goes through InitNew so that every property set fires its
                // event in the view and lands in the binary diff; InitNew also sets the parent.
                viewModel = new RestApiConfigurationViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<RestApiConfigurationViewModel>(this);
            }
            // The item is only added after it has been initialized, so the collection never holds
            // a half-initialized view model.
            _restApiConfigurations.Add(this, viewModel);
		
			return viewModel;
		}

		/// <summary>
		/// Removes an item of RestApiConfigurations.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromRestApiConfigurations(RestApiConfigurationViewModel item)
		{
			_restApiConfigurations.Remove(item);
		}
				
        public RestApiConfigurationsPaneModel()
        {

			// Exposed as a read-only wrapper over the private collection, so items can only be
			// added or removed through the create and remove methods.
			RestApiConfigurations = new ReadOnlyObservableCollection <RestApiConfigurationViewModel> (_restApiConfigurations);


			ObserveChildren(_restApiConfigurations);


        }

        protected override void Validate()
        {
            ValidateRestApiConfigurations();
            ValidateIsReadOnly();
        }

        
		private void ValidateRestApiConfigurations()
		{
			string validationError = null;
			SetValidationError("RestApiConfigurations", validationError);
		}

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Configuration items are added to the base children so that framework traversal also
            // reaches them.
            children.AddRange(_restApiConfigurations.Cast<ViewModel>());
            return children;
        }
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {

			// This name must match the property name the framework passes for this collection; any
			// other name goes to the base class.
			if(propertyName == "RestApiConfigurations")
			{
			   this._restApiConfigurations.Add((RestApiConfigurationViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// when a value is set for a local viewmodel its parent has to be set - otherwise the delegate calls will fail (there are no RefreshConditionalValueDescriptions)
			childViewModel.SetParentViewModel(this);

        }

        protected override void CopyFromViewData(ViewData viewData)
        {
			//  copy collection

			RestApiConfigurationsPaneData restApiConfigurationsPaneData = (RestApiConfigurationsPaneData)viewData;

			//  copy restApiConfigurations
	        _restApiConfigurations.CopyFromViewDataCollection <RestApiConfigurationViewData>(this, restApiConfigurationsPaneData.RestApiConfigurations);


        }

        protected override void CopyToViewData(ViewData viewData)
        {
			//  copy collection

			RestApiConfigurationsPaneData restApiConfigurationsPaneData = (RestApiConfigurationsPaneData)viewData;

			//  copy restApiConfigurations
	        restApiConfigurationsPaneData.RestApiConfigurations = _restApiConfigurations.GetViewDataCollection<RestApiConfigurationViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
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
		/// Returns the instance registered for this entity rather than this object, and sets it to
		/// read-only when write access is missing or the view is a revision.
		/// </summary>
		public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
		{
            var viewModel = ViewModelService.QueryViewModel<RestApiConfigurationsPaneModel>(EntityId);
		    if (!viewModel.HasWriteAccessKind || viewModel.IsRevisionViewModel)
		    {
		        viewModel.IsReadOnly = true;
		    }

			return viewModel;
		}
		
		public XElement GetAdditionalSerializationInfo()
		{
		    // This pane keeps no additional serialization state.
		    return null;
		}
		
		private void ValidateIsReadOnly()
		{
		    string validationError = null;
		    SetValidationError("IsReadOnly", validationError);
		}

    }
}
