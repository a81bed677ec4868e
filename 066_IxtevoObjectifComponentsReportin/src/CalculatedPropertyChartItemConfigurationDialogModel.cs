/*
 * Holds the state of a dialog that configures a calculated-property chart item: a context element
 * id, a list of chosen property models and one currently selected property. Items enter the list
 * through CreateItemInSelectedProperties, AddChild or CopyFromViewData, and leave it through
 * RemoveItemFromSelectedProperties. Every change to the list raises CollectionChanged, which
 * reruns Validate so the empty-list error stays current. CopyFromViewData and CopyToViewData move
 * the id and the list between this model and its view data. GetObservedEntityIds yields the
 * model's own EntityId and the context element id when they are set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
	/// <summary>
	/// Diese Klasse enthaelt die Eigenschaften des CalculatedPropertyChartItemConfigurationDialogModel.
	/// </summary>

	[ViewModel( typeof( CalculatedPropertyChartItemConfigurationDialogData ) )]
	public class CalculatedPropertyChartItemConfigurationDialogModel : ValidatingViewModel
	{
		/// <summary>
		/// The backing list is readonly and reaches callers only through the read-only wrapper, so
		/// outside code must use the create and remove methods to change it.
		/// </summary>
		private readonly ViewModelCollection<CalculatedPropertyChartItemConfigurationPropertyModel> _selectedProperties =
			new ViewModelCollection<CalculatedPropertyChartItemConfigurationPropertyModel>();

		private EntityId _contextElementId;
		private CalculatedPropertyChartItemConfigurationPropertyModel _selectedProperty;


		/// <summary>
		/// Erstellt ein neues <see cref="CalculatedPropertyChartItemConfigurationDialogModel"/>.
		/// </summary>
		public CalculatedPropertyChartItemConfigurationDialogModel()
		{
			// The wrapper is built once over the same backing list, so it shows every later add or
			// remove without being rebuilt.
			SelectedProperties = new ReadOnlyObservableCollection<CalculatedPropertyChartItemConfigurationPropertyModel>( _selectedProperties );

			// Rerunning validation on every collection change keeps the empty-list error in step
			// with adds, removes and copies from view data.
			_selectedProperties.CollectionChanged += ( s, e ) => Validate();
		}

		public ReadOnlyObservableCollection<CalculatedPropertyChartItemConfigurationPropertyModel> SelectedProperties { get; private set; }

		/// <summary>
		/// Erstellt ein neues Item in der Collection SelectedProperties.
		/// </summary>
		public CalculatedPropertyChartItemConfigurationPropertyModel CreateItemInSelectedProperties( bool localInitialization )
		{
			CalculatedPropertyChartItemConfigurationPropertyModel item;
			// With true the item is built and initialized here against this model's EntityId; with
			// false its construction is left to ViewModelService.
			if ( localInitialization )
			{
				item = new CalculatedPropertyChartItemConfigurationPropertyModel();
				item.InitNew( EntityId, this );
			}
			else
			{
				item = ViewModelService.InitViewModel<CalculatedPropertyChartItemConfigurationPropertyModel>( this );
			}
			// Adding raises CollectionChanged and so runs Validate before the item is returned.
			_selectedProperties.Add( this, item );
			return item;
		}

		/// <summary>
		/// Entfernt das Item <paramref name="item"/> aus der Collection SelectedProperties.
		/// </summary>
		public void RemoveItemFromSelectedProperties( CalculatedPropertyChartItemConfigurationPropertyModel item )
		{
			_selectedProperties.Remove( item );
		}

		protected override void Validate()
		{
			ValidateSelectedProperties();
			ValidateContextElementId();
			ValidateSelectedProperty();
		}

		private void ValidateSelectedProperties()
		{
			string information = null;


			// With zero selected properties the localized message becomes the error for
			// SelectedProperties; with one or more, information stays null.
			if ( _selectedProperties == null ||
			     !_selectedProperties.Any() )
			{
				information = LocalizationManager.Instance.LocalizeString( "CalculatedPropertyChartItemConfigurationDialog_Validate_PropertiesEmpty", true, false, false );
			}


			SetValidationError( "SelectedProperties",
			                    information );
		}


		#region ModelTree

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();

			// The children are the base children followed by every selected property model, in
			// list order.
			children.AddRange( _selectedProperties.Cast<ViewModel>() );

			return children;
		}

		protected override void AddChild( ViewModel childViewModel,
		                                  string propertyName )
		{
			switch ( propertyName )
			{
				case "SelectedProperties":
					// Only the "SelectedProperties" name routes a child into the list, and the
					// cast throws when that child is of another type.
					_selectedProperties.Add( (CalculatedPropertyChartItemConfigurationPropertyModel) childViewModel );
					break;

				default:
					base.AddChild( childViewModel,
					               propertyName );
					break;
			}
			// The parent is set after either branch, so children handed to the base class also get
			// this model as parent.
			childViewModel.SetParentViewModel( this );
		}

		protected override void CopyFromViewData( ViewData viewData )
		{
			var dialogViewData = (CalculatedPropertyChartItemConfigurationDialogData) viewData;
			// Assigning through the property runs Validate and may raise a change notification.
			ContextElementId = dialogViewData.ContextElementId;


			_selectedProperties.CopyFromViewDataCollection( this, dialogViewData.SelectedProperties );

			// Validate runs once more after both copies, so the errors reflect the final state
			// even when the collection copy raised no change.
			Validate();
		}

		protected override void CopyToViewData( ViewData viewData )
		{
			var dialogViewData = (CalculatedPropertyChartItemConfigurationDialogData) viewData;
			dialogViewData.ContextElementId = ContextElementId;

			dialogViewData.SelectedProperties = _selectedProperties.GetViewDataCollection<CalculatedPropertyChartItemConfigurationPropertyData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ( EntityId != null )
			{
				yield return EntityId;
			}

			if ( ContextElementId != null )
			{
				yield return ContextElementId;
			}
		}

		#endregion ModelTree


		#region Properties

		public CalculatedPropertyChartItemConfigurationPropertyModel SelectedProperty
		{
			get => _selectedProperty;

			set
			{
				// There is no equality check: every assignment validates and notifies, even when
				// the value is the same.
				_selectedProperty = value;

				Validate();

				FirePropertyChanged( nameof( SelectedProperty ) );
			}
		}

		public EntityId ContextElementId
		{
			get => _contextElementId;

			set
			{
				var oldValue = _contextElementId;

				_contextElementId = value;

				Validate();

				// Validate has already run before this check. Null to a non-null id notifies and
				// null to null does not. From a non-null id the outcome rests on
				// EqualsIgnoreVersion, so an id it treats as equal raises no notification.
				if ( ( oldValue == null && _contextElementId != null ) ||
				     ( oldValue != null && !oldValue.EqualsIgnoreVersion( _contextElementId ) ) )
				{
					FirePropertyChanged( nameof( ContextElementId ) );
				}
			}
		}

		private void ValidateContextElementId()
		{
			// The information is always null, so SetValidationError never receives an error text
			// for ContextElementId.
			string information = null;

			SetValidationError( nameof( ContextElementId ),
			                    information );
		}

		private void ValidateSelectedProperty()
		{
			// The same holds for SelectedProperty: it is always given null.
			string information = null;

			SetValidationError( nameof( SelectedProperty ),
			                    information );
		}

		#endregion Properties
	}
}
