/*
 * A compartment view model that mirrors four values from its view data: position, height,
 * visibility and the first-visible flag. Each setter ignores a value equal to the current one.
 * Otherwise it stores the value, re-runs the whole validation pass and then raises PropertyChanged
 * under the property's name. CopyFromViewData goes through those setters, and CopyToViewData
 * writes the four values straight back. The only observed entity id is the model's own.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModelAttribute(typeof(BlockNodeBlockAggregationCompartmentViewData))]
	public class BlockNodeBlockAggregationCompartmentViewModel : ValidatingViewModel, ICompartmentViewModel
	{
		#region Properties
		
		private long _position;
		public long Position
		{
			get { return _position; }
			set
			{
				// An equal value skips storing, validation and notification, so assigning the
				// current height again raises no PropertyChanged.
				if (_position != value)
				{
					var oldValue = _position;
					
					_position = value;
					
					// All four per-property checks run here, not just this one, and they finish
					// before the change notification is raised.
					Validate();
					
					FirePropertyChanged("Position");
				}
			}
		}
		
		private double _height;
		public double Height
		{
			get { return _height; }
			set
			{
				if (_height != value)
				{
					var oldValue = _height;
					
					_height = value;
					
					Validate();
					
					FirePropertyChanged("Height");
				}
			}
		}
		
		private bool _isVisible;
		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				if (_isVisible != value)
				{
					var oldValue = _isVisible;
					
					_isVisible = value;
					
					Validate();
					
					FirePropertyChanged("IsVisible");
				}
			}
		}
		
		private bool _isFirstVisibleCompartment;
		public bool IsFirstVisibleCompartment
		{
			get { return _isFirstVisibleCompartment; }
			set
			{
				if (_isFirstVisibleCompartment != value)
				{
					var oldValue = _isFirstVisibleCompartment;
					
					_isFirstVisibleCompartment = value;
					
					Validate();
					
					FirePropertyChanged("IsFirstVisibleCompartment");
				}
			}
		}
		
		#endregion Properties
		#region Validation
		
		/// <summary>
		/// Each check records a result under its property's name through SetValidationError; in the
		/// shown checks that result is null for each of the four properties.
		/// </summary>
		protected override void Validate()
		{
			ValidatePosition();
			ValidateHeight();
			ValidateIsVisible();
			ValidateIsFirstVisibleCompartment();
		}
		
		private void ValidatePosition()
		{
			string validationError = null;
			
			SetValidationError("Position", validationError);
		}
		
		private void ValidateHeight()
		{
			string validationError = null;
			
			SetValidationError("Height", validationError);
		}
		
		private void ValidateIsVisible()
		{
			string validationError = null;
			
			SetValidationError("IsVisible", validationError);
		}
		
		private void ValidateIsFirstVisibleCompartment()
		{
			string validationError = null;
			
			SetValidationError("IsFirstVisibleCompartment", validationError);
		}
		
		#endregion Validation
		#region CopyViewDataHelpers
		
		/// <summary>
		/// The cast throws InvalidCastException for any other ViewData type. Each differing value
		/// then passes through its setter, so one copy can trigger up to four validation passes and
		/// four notifications.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (BlockNodeBlockAggregationCompartmentViewData)viewData;
			
			Position = data.Position;
			Height = data.Height;
			IsVisible = data.IsVisible;
			IsFirstVisibleCompartment = data.IsFirstVisibleCompartment;
		}
		
		/// <summary>
		/// Writes into the caller's object in place; nothing is allocated or returned.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (BlockNodeBlockAggregationCompartmentViewData)viewData;

			data.Position = Position;
			data.Height = Height;
			data.IsVisible = IsVisible;
			data.IsFirstVisibleCompartment = IsFirstVisibleCompartment;
		}
		
		#endregion CopyViewDataHelpers
		#region EntityIdHelper
		
		/// <summary>
		/// Yields nothing while EntityId is null; otherwise it yields that single id.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}

		#endregion EntityIdHelper
	}
}
