/*
 * Holds one element's position, identifier, stub flag and timestamp as a bindable view model,
 * filled from and written back to an ElementPositionViewData. Each setter ignores an unchanged
 * value. On a change it stores the value, reruns Validate across all four properties and then
 * raises PropertyChanged with the property name. Listeners therefore read the new value with its
 * validation state already set.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// Pairs this view model with ElementPositionViewData, which is the type both copy methods cast
	/// their argument to.
	/// </summary>
	[ViewModelAttribute(typeof(ElementPositionViewData))]
	
	public class ElementPositionViewModel : ValidatingViewModel
	{
		private long _position;
		private Guid _uuid;
		private bool _stub;
		private DateTime _timeStamp;
		
		public ElementPositionViewModel()
		{
		}
		
		public long Position 
		{
			get
			{
				return _position;
			}
			set
			{
				if(_position != value)
				{
					long _old = _position;
					_position = value;
					
					Validate();
					
					FirePropertyChanged("Position");
				}
			}
		}
		
		public Guid Uuid 
		{
			get
			{
				return _uuid;
			}
			set
			{
				if(_uuid != value)
				{
					Guid _old = _uuid;
					_uuid = value;
					
					Validate();
					
					FirePropertyChanged("Uuid");
				}
			}
		}
		
		public bool Stub 
		{
			get
			{
				return _stub;
			}
			set
			{
				if(_stub != value)
				{
					bool _old = _stub;
					_stub = value;
					
					Validate();
					
					FirePropertyChanged("Stub");
				}
			}
		}
		
		public DateTime TimeStamp 
		{
			get
			{
				return _timeStamp;
			}
			set
			{
				if(_timeStamp != value)
				{
					DateTime _old = _timeStamp;
					_timeStamp = value;
					
					Validate();
					
					FirePropertyChanged("TimeStamp");
				}
			}
		}
		
		/// <summary>
		/// Every per-property check runs, not just the one for the changed property, so any setter
		/// refreshes the error state of all four properties.
		/// </summary>
		protected override void Validate()
		{
			ValidatePosition();
			ValidateUuid();
			ValidateStub();
			ValidateTimeStamp();
		}
		
		/// <summary>
		/// Passes a null error, which clears whatever error is recorded for Position. The other
		/// three checks below do the same for their own property.
		/// </summary>
		private void ValidatePosition()
		{
				string validationError = null; 
			
				SetValidationError("Position", validationError);
		}
		
		private void ValidateUuid()
		{
				string validationError = null; 
			
				SetValidationError("Uuid", validationError);
		}
		
		private void ValidateStub()
		{
				string validationError = null; 
			
				SetValidationError("Stub", validationError);
		}
		
		private void ValidateTimeStamp()
		{
				string validationError = null; 
			
				SetValidationError("TimeStamp", validationError);
		}
		
		/// <summary>
		/// Assigns through the setters rather than the fields, so each value that differs raises
		/// Validate and a PropertyChanged event, while equal values raise nothing. A ViewData of
		/// another type makes the cast throw InvalidCastException.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ElementPositionViewData data = (ElementPositionViewData)viewData;
			Position = data.Position;
			Uuid = data.Uuid;
			Stub = data.Stub;
			TimeStamp = data.TimeStamp;
		}
		
		/// <summary>
		/// Writes the four current values straight into the data object with no change check and no
		/// events.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ElementPositionViewData data = (ElementPositionViewData)viewData;
			data.Position = Position;
			data.Uuid = Uuid;
			data.Stub = Stub;
			data.TimeStamp = TimeStamp;
		}
		
		/// <summary>
		/// An iterator that yields nothing while EntityId is null and otherwise yields exactly that
		/// one id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
		}
	}
}
