/*
 * View model for one process configuration type. Its scalar properties are copied from view data,
 * and it owns two child lists, static parameters and input parameters, which outside code sees
 * only through read-only wrappers. Watchers on both lists re-raise changes. When a static
 * parameter changes on the configuration whose Id is "PropertyGuard", the "Value" input is reset
 * to a default that fits the selected property's value kind. Clone deep-copies the children and
 * re-parents them to the copy. SaveAsXml and LoadConfigurationType move parameter values out to
 * and back in from a ConfigurationType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessConfigurationTypeData))]
	public class ProcessConfigurationTypeModel: ViewModel, System.ICloneable
	{
		private string _id;
		private string _fullTypeName;
		private bool _isUsed;
		private bool _allowMultiple;
		/// <summary>
		/// Private backing list. StaticParameterList wraps it read-only, so every add or remove
		/// goes through this field or the Create/Remove/AddChild methods.
		/// </summary>
		private ViewModelCollection<StaticParameterListModel> _staticParameterList = new ViewModelCollection<StaticParameterListModel>();
		/// <summary>
		/// Held by reference: the setter compares references, not contents, and Clone hands the
		/// same list instance to the copy.
		/// </summary>
		private System.Collections.Generic.List<Ixtevo.Objectif.Components.EntityComponent.EntityEnums.InvokeType> _supportedInvokeTypes;
		private ViewModelCollection<InputParameterModel> _inputParameter = new ViewModelCollection<InputParameterModel>();
		public ProcessConfigurationTypeModel()
		{
			// Each wrapper is built once over its backing list, so later changes to the list show
			// through it without reassigning the property.
			StaticParameterList = new ReadOnlyObservableCollection<StaticParameterListModel>(_staticParameterList);
			InputParameter = new ReadOnlyObservableCollection<InputParameterModel>(_inputParameter);

			// Registers with the input list's Observe a callback, keyed to "Value", that raises
			// the InputParameter change notification.
			_inputParameter.Observe(this, delegate() { FirePropertyChanged("InputParameter"); }, "Value" );
        // Registers with the static list's Observe a callback, keyed to
        // "StaticParameterListValues", that runs HandleStaticParametersChanged.
        _staticParameterList.Observe( this,() => HandleStaticParametersChanged(), "StaticParameterListValues" );



		}

		public string Id
		{
			get { return _id; }
			internal set
			{
				if(_id != value)
				{
					_id = value;
					FirePropertyChanged( "Id" );
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			#pragma warning disable RS0030
			// A direct cast: view data of any other type throws InvalidCastException here.
			var processConfigurationTypeViewData = (Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ProcessConfigurationTypeData)viewData;
			#pragma warning restore RS0030

			Id = processConfigurationTypeViewData.Id;
			FullTypeName = processConfigurationTypeViewData.FullTypeName;
			IsUsed = processConfigurationTypeViewData.IsUsed;
			AllowMultiple = processConfigurationTypeViewData.AllowMultiple;
			SupportedInvokeTypes = processConfigurationTypeViewData.SupportedInvokeTypes;
			// The child lists are filled after the scalar properties, so Id is already set by the
			// time children are copied in.
			_staticParameterList.CopyFromViewDataCollection< Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.StaticParameterListData >( this, processConfigurationTypeViewData.StaticParameterList );
			_inputParameter.CopyFromViewDataCollection< Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.InputParameterData >( this, processConfigurationTypeViewData.InputParameter );
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		public ReadOnlyObservableCollection< ProcessStateMachineViewModels.StaticParameterListModel> StaticParameterList { get; private set; }
		
		/// <summary>
		/// When localInitialization is true, the item is built here and initialised with this
		/// model's EntityId and this model as parent. Otherwise ViewModelService creates it with
		/// this model as parent. Either way it is added to the backing list and returned.
		/// </summary>
		public ProcessStateMachineViewModels.StaticParameterListModel CreateItemInStaticParameterList( bool localInitialization )
		{
			StaticParameterListModel item;
			if( localInitialization )
			{
				item = new StaticParameterListModel();
				item.InitNew( EntityId, this );
			}
			else
			{
				item = ViewModelService.InitViewModel<StaticParameterListModel>( this);
			}
			_staticParameterList.Add( this, item );
			return item;
		}

		public void RemoveItemFromStaticParameterList( StaticParameterListModel item )
		{
			_staticParameterList.Remove( item );
		}
		/// <summary>
		/// Static parameters are appended after the base children, followed by the input
		/// parameters.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List< ViewModel > viewModels = base.GetChildren();
			viewModels.AddRange(_staticParameterList.Cast<ViewModel>());
			viewModels.AddRange(_inputParameter.Cast<ViewModel>());
			return viewModels;
		}
		/// <summary>
		/// Picks the target list by property name and sends unknown names to the base class. In
		/// every case the child's parent is then set to this model. A name that matches but a child
		/// of the wrong type throws at the cast.
		/// </summary>
		protected override void AddChild( ViewModel childViewModel, string propertyName )
		{
			if ( propertyName == "StaticParameterList" )
			{
				_staticParameterList.Add((Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.StaticParameterListModel)childViewModel);
			}
			else
			if ( propertyName == "InputParameter" )
			{
				_inputParameter.Add((Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.InputParameterModel)childViewModel);
			}
			else
			{
				base.AddChild( childViewModel, propertyName );
			}

			childViewModel.SetParentViewModel( this );
		}
		public string FullTypeName
		{
			get { return _fullTypeName; }
			internal set
			{
				if(_fullTypeName != value)
				{
					_fullTypeName = value;
					FirePropertyChanged( "FullTypeName" );
				}
			}
		}

		public bool IsUsed
		{
			get { return _isUsed; }
			internal set
			{
				if(_isUsed != value)
				{
					_isUsed = value;
					FirePropertyChanged( "IsUsed" );
				}
			}
		}

		public bool AllowMultiple
		{
			get { return _allowMultiple; }
			internal set
			{
				if(_allowMultiple != value)
				{
					_allowMultiple = value;
					FirePropertyChanged( "AllowMultiple" );
				}
			}
		}

        /// <summary>
        /// Every lookup below takes the first match by Id. A missing link anywhere in the chain
        /// (ContextEntity, its selected value, the "Property" sub-parameter, its selected value,
        /// the "Value" input) makes the method return with nothing changed.
        /// </summary>
        private void HandleStaticParametersChanged()
        {
                if (Id != "PropertyGuard") // NON-NLS
                {
                    return;
                }

                var contextEntityParameter = StaticParameterList.FirstOrDefault(para => para.Id == "ContextEntity"); // NON-NLS
                if (contextEntityParameter == null || contextEntityParameter.SelectedValue == null)
                {
                    return;
                }

                var propertyParameter = contextEntityParameter.SelectedValue.SubParameter.FirstOrDefault(para => para.Id == "Property"); // NON-NLS
                if (propertyParameter == null || propertyParameter.SelectedValue == null)
                {
                    return;
                }

                var propertyParameterSelectedValue = propertyParameter.SelectedValue;
                var valueParameter = InputParameter.FirstOrDefault(para => para.Id == "Value"); // NON-NLS
                if (valueParameter == null)
                {
                    return;
                }

                // Value is stored as text. For example, Number gives "0", Boolean gives "False",
                // and Text and the enum or reference kinds give null. Any kind not listed here
                // leaves Value untouched.
                switch (propertyParameterSelectedValue.ValueKind)
                {
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.Text:
                        valueParameter.Value = null;
                        break;
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.Number:
                        valueParameter.Value = 0.ToString();
                        break;
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.Double:
                        // A double zero formats as "0", the same text as the Number case.
                        valueParameter.Value = 0.0.ToString();
                        break;
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.Boolean:
                        valueParameter.Value = false.ToString();
                        break;
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.Enum:
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.UserDefinedEnum:
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.UserDefinedReference:
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.RawEnum:
                    case Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas.ConfigurationParameterValueKind.CollectionSetMethod:
                        valueParameter.Value = null;
                        break;
                }
        }

        public void RefreshProperties()
        {
            // Raises a change notification with a null property name, then passes the refresh to
            // the parent if it is an action or guard view model. Any other parent gets nothing.
            FirePropertyChanged(null);

            if (ParentViewModel is ProcessActionViewModel)
            {
                (ParentViewModel as ProcessActionViewModel).RefreshProperties();
            }
            else if (ParentViewModel is ProcessGuardViewModel)
            {
                (ParentViewModel as ProcessGuardViewModel).RefreshProperties();
            }
        }

#line hidden        
/// <summary>
/// Copies the backing fields directly, so the copy raises no change notifications. The copy gets
/// the same parent, each child is cloned and re-parented to the copy, and EntityId is not copied.
/// </summary>
public object Clone()
        {
            var result = new ProcessConfigurationTypeModel();
            result._allowMultiple = _allowMultiple;
            result._fullTypeName = _fullTypeName;
            result._id = _id;
            result._isUsed = _isUsed;
            result._supportedInvokeTypes = _supportedInvokeTypes;
            result.SetParentViewModel(ParentViewModel);

            foreach (var param in _staticParameterList)
            {
                var cloneParam = (StaticParameterListModel)param.Clone();
                cloneParam.SetParentViewModel(result);
                result._staticParameterList.Add(cloneParam);
            }

            foreach (var param in _inputParameter)
            {
                var cloneParam = (InputParameterModel)param.Clone();
                cloneParam.SetParentViewModel(result);
                result._inputParameter.Add(cloneParam);
            }

            return result;
        }

#line default
        /// <summary>
        /// All parameters write into one ConfigurationType, static parameters first and then
        /// inputs, and that object is serialized once at the end.
        /// </summary>
        public string SaveAsXml()
        {
            Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration.ConfigurationType configType = new Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration.ConfigurationType();

            foreach (var param in _staticParameterList)
            {
                param.SaveParameter(configType);
            }

            foreach (var param in _inputParameter)
            {
                param.SaveParameter(configType);
            }

            return configType.SerializeToXml();
        }

        /// <summary>
        /// Each incoming parameter is matched by Id, first against static parameters and then
        /// against inputs. Parameters with no match are ignored, and local parameters absent from
        /// the type keep their current values.
        /// </summary>
        public void LoadConfigurationType(Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration.ConfigurationType type)
        {
            foreach (var newParam in type.Parameter)
            {
                var paramListParam = StaticParameterList.FirstOrDefault(pl => pl.Id == newParam.Id);
                if (paramListParam != null)
                {
                    paramListParam.LoadParameter(newParam);
                }
                else
                {
                    var inputParam = InputParameter.FirstOrDefault(pl => pl.Id == newParam.Id);
                    if (inputParam != null)
                    {
                        inputParam.LoadParameter(newParam);
                    }
                }
            }
        }

        /// <summary>
        /// Public wrapper around the internal setter, so the IsUsed notification fires only on a
        /// real change.
        /// </summary>
        public void SetIsUsed(bool isUsed)
        {
            IsUsed = isUsed;
        }
		public System.Collections.Generic.List< Ixtevo.Objectif.Components.EntityComponent.EntityEnums.InvokeType > SupportedInvokeTypes
		{
			get { return _supportedInvokeTypes; }
			internal set
			{
				if(_supportedInvokeTypes != value)
				{
					_supportedInvokeTypes = value;
					FirePropertyChanged( "SupportedInvokeTypes" );
				}
			}
		}

		public ReadOnlyObservableCollection< ProcessStateMachineViewModels.InputParameterModel> InputParameter { get; private set; }
		
		/// <summary>
		/// Builds the item the same way as CreateItemInStaticParameterList, but for the input
		/// parameter list.
		/// </summary>
		public ProcessStateMachineViewModels.InputParameterModel CreateItemInInputParameter( bool localInitialization )
		{
			InputParameterModel item;
			if( localInitialization )
			{
				item = new InputParameterModel();
				item.InitNew( EntityId, this );
			}
			else
			{
				item = ViewModelService.InitViewModel<InputParameterModel>( this);
			}
			_inputParameter.Add( this, item );
			return item;
		}

		public void RemoveItemFromInputParameter( InputParameterModel item )
		{
			_inputParameter.Remove( item );
		}
	}
}
