/*
 * View model for one entity-property row in a context-element property selection dialog, holding
 * its name, localization key, kinds, check state, expand state and a list of sub elements. The
 * shown name comes from localizing LocalizationKey and falls back to PropertyName. ToggleSelection
 * handles the user's check action: inside a SelectContextElementPropertyDialogModel, checking
 * first calls the dialog's TopMostEntity, then checks this row and asks the parent entity view
 * model to update its check state. Each setter acts only on a real change, reruns Validate and
 * notifies, and every validator passes null.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
	/// <summary>
	/// Diese Klasse enthaelt die Eigenschaften des SelectContextElementPropertyDialogEntityPropertyViewModel.
	/// </summary>

	[ViewModel( typeof( SelectContextElementPropertyDialogEntityPropertyViewData ) )]
	public class SelectContextElementPropertyDialogEntityPropertyViewModel : ValidatingViewModel
	{
		private string _propertyName;


		private bool _isChecked;


		private string _localizationKey;

		private string _calculatedPropertyFullTypeName;


		private QueryPropertyKind _propertyKind;


		private PropertyTypeKind _propertyTypeKind;

		private bool _isExpanded;

		/// <summary>
		/// The list is created in the constructor, so SubElements is never null. CopyFromViewData
		/// does not fill it.
		/// </summary>
		private ObservableCompositeList _subElements;

		public SelectContextElementPropertyDialogEntityPropertyViewModel()
		{
			InitSubElements();
		}

		/// <summary>
		/// String interpolation turns a null LocalizedName into "", so Name is never null.
		/// </summary>
		public string Name => $"{LocalizedName}";

		public string LocalizedName
		{
			get
			{
				var localized = LocalizationManager.Instance.LocalizeString( LocalizationKey, false, false, false );
				// If the lookup returns null, empty or the key itself, PropertyName is shown. For
				// example, key "Prop_Cost" coming back as "Prop_Cost" displays PropertyName; any
				// other text is shown as given.
				return !string.IsNullOrEmpty( localized ) && !localized.Equals( LocalizationKey ) ? localized : PropertyName;
			}
		}

		/// <summary>
		/// The sort position is fixed at 0 for every row.
		/// </summary>
		public long DialogSortPosition => 0;

		#region Properties

		public string PropertyName
		{
			get => _propertyName;

			set
			{
				if ( _propertyName != value )
				{
					var oldValue = _propertyName;

					_propertyName = value;
					// LocalizedName and Name are derived from PropertyName through the fallback,
					// so both are notified before PropertyName itself.
					FirePropertyChanged( nameof( LocalizedName ) );
					FirePropertyChanged( nameof( Name ) );
					Validate();

					FirePropertyChanged( nameof( PropertyName ) );
				}
			}
		}

		/// <summary>
		/// The setter changes only this row; callers that also need the parent entity updated use
		/// SetIsChecked with updateParent true.
		/// </summary>
		public bool IsChecked
		{
			get => _isChecked;

			set
			{
				if ( _isChecked != value )
				{
					var oldValue = _isChecked;

					_isChecked = value;

					Validate();

					FirePropertyChanged( nameof( IsChecked ) );
				}
			}
		}

		public string LocalizationKey
		{
			get => _localizationKey;

			set
			{
				if ( _localizationKey != value )
				{
					var oldValue = _localizationKey;

					_localizationKey = value;

					Validate();

					FirePropertyChanged( nameof( LocalizationKey ) );
				}
			}
		}

		public string CalculatedPropertyFullTypeName
		{
			get => _calculatedPropertyFullTypeName;

			set
			{
				if ( _calculatedPropertyFullTypeName != value )
				{
					var oldValue = _calculatedPropertyFullTypeName;

					_calculatedPropertyFullTypeName = value;

					Validate();

					FirePropertyChanged( nameof( CalculatedPropertyFullTypeName ) );
				}
			}
		}

		public QueryPropertyKind PropertyKind
		{
			get => _propertyKind;

			set
			{
				if ( _propertyKind != value )
				{
					var oldValue = _propertyKind;

					_propertyKind = value;

					Validate();

					FirePropertyChanged( nameof( PropertyKind ) );
				}
			}
		}

		public PropertyTypeKind PropertyTypeKind
		{
			get => _propertyTypeKind;

			set
			{
				if ( _propertyTypeKind != value )
				{
					var oldValue = _propertyTypeKind;

					_propertyTypeKind = value;

					Validate();

					FirePropertyChanged( nameof( PropertyTypeKind ) );
				}
			}
		}

		/// <summary>
		/// Validiert die Eigenschaften der SelectContextElementPropertyDialogEntityPropertyViewModel
		/// </summary>
		protected override void Validate()
		{
			ValidatePropertyName();
			ValidateIsChecked();
			ValidateLocalizationKey();
			ValidateCalculatedPropertyFullTypeName();
			ValidatePropertyKind();
			ValidatePropertyTypeKind();
			ValidateIsExpanded();
		}

		private void ValidatePropertyName()
		{
			string information = null;

			SetValidationError( "PropertyName",
			                    information );
		}

		private void ValidateIsChecked()
		{
			string information = null;

			SetValidationError( "IsChecked",
			                    information );
		}

		private void ValidateLocalizationKey()
		{
			string information = null;

			SetValidationError( "LocalizationKey",
			                    information );
		}

		private void ValidateCalculatedPropertyFullTypeName()
		{
			string information = null;

			SetValidationError( "CalculatedPropertyFullTypeName",
			                    information );
		}

		private void ValidatePropertyKind()
		{
			string information = null;

			SetValidationError( "PropertyKind",
			                    information );
		}


		private void ValidatePropertyTypeKind()
		{
			string information = null;

			SetValidationError( "PropertyTypeKind",
			                    information );
		}


		protected override void CopyFromViewData( ViewData viewData )
		{
			var selectContextElementPropertyDialogEntityPropertyViewData = (SelectContextElementPropertyDialogEntityPropertyViewData) viewData;

			// Each assignment goes through its setter, so each changed value triggers a full
			// Validate and its own notification, in this order.
			PropertyName = selectContextElementPropertyDialogEntityPropertyViewData.PropertyName;

			IsChecked = selectContextElementPropertyDialogEntityPropertyViewData.IsChecked;


			LocalizationKey = selectContextElementPropertyDialogEntityPropertyViewData.LocalizationKey;


			CalculatedPropertyFullTypeName = selectContextElementPropertyDialogEntityPropertyViewData.CalculatedPropertyFullTypeName;


			PropertyKind = selectContextElementPropertyDialogEntityPropertyViewData.PropertyKind;


			PropertyTypeKind = selectContextElementPropertyDialogEntityPropertyViewData.PropertyTypeKind;


			// This only notifies; SubElements keeps its existing list.
			FirePropertyChanged( nameof( SubElements ) );
		}


		/// <summary>
		/// updateParent decides whether the parent entity view model updates its check state after
		/// this row changes.
		/// </summary>
		private void SetIsChecked( bool value,
		                           bool updateParent )
		{
			IsChecked = value;

			if ( updateParent )
			{
				UpdateParentCheckState();
			}
		}

		/// <summary>
		/// The as cast yields null when there is no parent or it is of another type, and then no
		/// call is made.
		/// </summary>
		private void UpdateParentCheckState()
		{
			( ParentViewModel as SelectContextElementPropertyDialogEntityViewModel )?.UpdateCheckState();
		}

		protected override void CopyToViewData( ViewData viewData )
		{
			var selectContextElementPropertyDialogEntityPropertyViewData = (SelectContextElementPropertyDialogEntityPropertyViewData) viewData;

			selectContextElementPropertyDialogEntityPropertyViewData.PropertyName = PropertyName;

			selectContextElementPropertyDialogEntityPropertyViewData.IsChecked = IsChecked;


			selectContextElementPropertyDialogEntityPropertyViewData.LocalizationKey = LocalizationKey;


			selectContextElementPropertyDialogEntityPropertyViewData.CalculatedPropertyFullTypeName = CalculatedPropertyFullTypeName;


			selectContextElementPropertyDialogEntityPropertyViewData.PropertyKind = PropertyKind;


			selectContextElementPropertyDialogEntityPropertyViewData.PropertyTypeKind = PropertyTypeKind;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ( EntityId != null )
			{
				yield return EntityId;
			}
		}

		public void ToggleSelection()
		{
			// This model itself or the nearest ancestor of the dialog type is looked up; outside
			// such a dialog the result is null.
			var parentDialog = GetThisOrParentViewModelOfType<SelectContextElementPropertyDialogModel>();

			// Only an unchecked row inside the dialog takes this path. Example: clicking an
			// unchecked row calls SetIsChecked(false, false, true) on the top-most entity, checks
			// this row, updates the parent and returns.
			if ( parentDialog != null && !IsChecked )
			{
				// Wenn parentDialog nicht null ist, erzwingen wir die Trickle-Down-Logik manuell für den Root-Knoten
				parentDialog.TopMostEntity.SetIsChecked( false, false, true );

				// Die bisher vorhandene Logik wird ausgeführt. Also immer nur eine Property mittels SetIsChecked am vorhandenen Entity.
				SetIsChecked( true, true );
				return;
			}

			// Reached for a checked row, or for any row when no dialog is found. A checked row
			// becomes unchecked, and outside a dialog the state flips either way; the parent is
			// updated each time.
			SetIsChecked( !IsChecked, true );
		}

		#endregion Properties

		#region SubElements

		public bool IsExpanded
		{
			get => _isExpanded;

			set
			{
				if ( _isExpanded != value )
				{
					var oldValue = _isExpanded;

					// Expanding or collapsing also reruns the full Validate.
					_isExpanded = value;

					Validate();

					FirePropertyChanged( nameof( IsExpanded ) );
				}
			}
		}

		public ObservableCompositeList SubElements => _subElements;

		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
		}


		private void ValidateIsExpanded()
		{
			string information = null;

			// As with the other validators, IsExpanded always gets null.
			SetValidationError( "IsExpanded",
			                    information );
		}

		#endregion SubElements
	}
}
