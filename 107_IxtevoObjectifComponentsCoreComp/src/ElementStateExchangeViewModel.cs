/*
 * Holds an element's stereotype and current state for an exchange: names, ids, a hierarchy string,
 * and two child lists of user properties and property types. Data arrives from
 * ElementStateExchangeViewData through CopyFromViewData and goes back through CopyToViewData,
 * which writes only the two ids and the property list. Children reach the lists either through
 * AddChild by property name or through the CreateItemIn methods, and GetChildren reports both
 * lists after the base children. Setting either id or the hierarchy reruns Validate, and the
 * non-null ids, together with the element's own EntityId, decide which entities are observed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// Main view model of the element status.
	/// </summary>
	[ViewModel(typeof(ElementStateExchangeViewData))]
	public class ElementStateExchangeViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Backing list exposed read-only as AllProperties; it is the only list handed to
		/// ObserveChildren in the constructor.
		/// </summary>
		private readonly ViewModelCollection<UserPropertyViewModel> _allProperties = new ViewModelCollection<UserPropertyViewModel>();

		private readonly ViewModelCollection<PropertyTypeViewModel> _propertyTypes = new ViewModelCollection<PropertyTypeViewModel>();

		public ElementStateExchangeViewModel()
		{
			// The read-only wrappers sit over the private lists, so callers see later additions
			// but must use the CreateItemIn and RemoveItemFrom methods to change them.
			AllProperties = new ReadOnlyObservableCollection<UserPropertyViewModel>(_allProperties);
			PropertyTypes = new ReadOnlyObservableCollection<PropertyTypeViewModel>(_propertyTypes);

			ObserveChildren(_allProperties);
		}

		/// <summary>
		/// Runs each field check in turn; each check writes its result under the property name it
		/// covers through SetValidationError.
		/// </summary>
		protected override void Validate()
		{
			ValidateStereoTypeName();
			ValidateCurrentStateName();
			ValidateStereoTypeId();
			ValidateCurrentStateId();
			ValidateAllProperties();
			ValidatePropertyTypes();
			ValidateStereoTypeHierarchy();
		}

		private void ValidateStereoTypeName()
		{
			string validationError = null;

			SetValidationError("StereoTypeName", validationError);
		}

		private void ValidateCurrentStateName()
		{
			string validationError = null;

			SetValidationError("CurrentStateName", validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;

			SetValidationError("StereoTypeId", validationError);
		}

		private void ValidateCurrentStateId()
		{
			string validationError = null;

			SetValidationError("CurrentStateId", validationError);
		}

		private void ValidateAllProperties()
		{
			string validationError = null;

			SetValidationError("AllProperties", validationError);
		}

		private void ValidatePropertyTypes()
		{
			string validationError = null;

			SetValidationError("PropertyTypes", validationError);
		}

		/// <summary>
		/// Base children come first, then all user properties, then all property types, each in
		/// list order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();

			result.AddRange(_allProperties.Cast<ViewModel>());
			result.AddRange(_propertyTypes.Cast<ViewModel>());

			return result;
		}

		/// <summary>
		/// Routes a child by the property it belongs to; the casts throw InvalidCastException if
		/// the child's type does not match the named list. Every child, including those passed to
		/// the base, gets this model as parent afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "AllProperties")
				_allProperties.Add((UserPropertyViewModel)childViewModel);
			else if (propertyName == "PropertyTypes")
				_propertyTypes.Add((PropertyTypeViewModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// The scalars are assigned through their setters, so the id and hierarchy assignments each
		/// rerun Validate and may raise PropertyChanged; the two lists are then refilled from the
		/// view data collections.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ElementStateExchangeViewData typedViewData = (ElementStateExchangeViewData)viewData;

			StereoTypeName = typedViewData.StereoTypeName;
			CurrentStateName = typedViewData.CurrentStateName;
			StereoTypeId = typedViewData.StereoTypeId;
			CurrentStateId = typedViewData.CurrentStateId;
			StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
			_allProperties.CopyFromViewDataCollection(this, typedViewData.AllProperties);
			_propertyTypes.CopyFromViewDataCollection(this, typedViewData.PropertyTypes);
		}

		/// <summary>
		/// Writes back only StereoTypeId, CurrentStateId and the user properties; the names, the
		/// hierarchy and the property types are left as they are in the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ElementStateExchangeViewData typedViewData = (ElementStateExchangeViewData)viewData;

			typedViewData.StereoTypeId = StereoTypeId;
			typedViewData.CurrentStateId = CurrentStateId;

			typedViewData.AllProperties = _allProperties.GetViewDataCollection<UserPropertyViewData>();
		}

		/// <summary>
		/// Yields the element's own id, then the stereotype id, then the state id, skipping any
		/// that is null, so the sequence holds zero to three ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;

			if (StereoTypeId != null)
				yield return StereoTypeId;

			if (CurrentStateId != null)
				yield return CurrentStateId;
		}

		#region StereoTypeName

		private string _stereoTypeName;

		/// <summary>
		/// Name of the type for this property.
		/// Name of the element type if state is chosen by the present user.
		/// Otherwise, the varying part of the type name of the element type.
		/// </summary>
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// Internal setter with no validation; it raises PropertyChanged only when the string
			// differs by ordinal comparison.
			internal set
			{
				if (_stereoTypeName == value)
					return;
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}

		#endregion

		#region CurrentStateName

		private string _currentStateName;

		/// <summary>
		/// Name of the current state of this element.
		/// </summary>
		public string CurrentStateName
		{
			get { return _currentStateName; }
			internal set
			{
				if (_currentStateName == value)
					return;
				_currentStateName = value;
				FirePropertyChanged("CurrentStateName");
			}
		}

		#endregion

		#region StereoTypeId

		private EntityId _stereoTypeId;

		/// <summary>
		/// Target type for the exchange.
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			// The new id is always stored and Validate always runs, but PropertyChanged fires only
			// on a change that ignores version. Going from null to an id fires. When the same
			// entity arrives at another version and EqualsIgnoreVersion returns true, the id is
			// stored without an event.
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();

				if (oldValue == null && _stereoTypeId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
					FirePropertyChanged("StereoTypeId");
			}
		}

		#endregion

		#region CurrentStateId

		private EntityId _currentStateId;

		/// <summary>
		/// Target state for the exchange.
		/// </summary>
		public EntityId CurrentStateId
		{
			get { return _currentStateId; }
			// Same rule as StereoTypeId: store the id, validate, then notify only on a change that
			// EqualsIgnoreVersion does not treat as equal.
			set
			{
				EntityId oldValue = _currentStateId;
				_currentStateId = value;
				Validate();

				if (oldValue == null && _currentStateId != null ||
					oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId))
					FirePropertyChanged("CurrentStateId");
			}
		}

		#endregion

		#region AllProperties
		public ReadOnlyObservableCollection<UserPropertyViewModel> AllProperties { get; private set; }

		/// <summary>
		/// With localInitialization, the child is built here and InitNew gets this model's EntityId
		/// and this model as parent; otherwise ViewModelService creates it. Either way it is
		/// appended to the list and returned to the caller for further setup.
		/// </summary>
		public UserPropertyViewModel CreateItemInAllProperties( bool localInitialization )
		{
			UserPropertyViewModel childViewModel = null;
				if ( localInitialization )
				{
					childViewModel = new UserPropertyViewModel();
					childViewModel.InitNew( EntityId, this );
				}
				else
				{
					childViewModel = ViewModelService.InitViewModel<UserPropertyViewModel>( this );
				}
				_allProperties.Add( this, childViewModel );
				return childViewModel;
		}

		public void RemoveItemFromAllProperties( UserPropertyViewModel item )
		{
			_allProperties.Remove(item);
		}
		#endregion

		#region PropertyTypes

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            // Unlike the id setters, this one validates and notifies only when the string differs,
            // so assigning the same value does nothing.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;

                    _stereoTypeHierarchy = value;
                    Validate();

                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private string _stereoTypeHierarchy;

        public ReadOnlyObservableCollection<PropertyTypeViewModel> PropertyTypes { get; private set; }

		/// <summary>
		/// Mirrors CreateItemInAllProperties for the property-type list: local construction with
		/// InitNew, or creation by ViewModelService, then append and return.
		/// </summary>
		public PropertyTypeViewModel CreateItemInPropertyTypes( bool localInitialization )
		{
			PropertyTypeViewModel childViewModel = null;
				if ( localInitialization )
				{
					childViewModel = new PropertyTypeViewModel();
					childViewModel.InitNew( EntityId, this );
				}
				else
				{
					childViewModel = ViewModelService.InitViewModel<PropertyTypeViewModel>( this );
				}
				_propertyTypes.Add( this, childViewModel );
				return childViewModel;
		}

		public void RemoveItemFromPropertyTypes( PropertyTypeViewModel item )
		{
			_propertyTypes.Remove(item);
		}
		#endregion

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;

            SetValidationError("StereoTypeHierarchy", validationError);
        }
	}
}
