using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	/// <summary>
	/// Class representing an <see cref="ProcessStateMachineDialogStateViewData"/> ViewModel object.
	/// </summary>
	[ViewModel(typeof(ProcessStateMachineDialogStateViewData))]
	public class ProcessStateMachineDialogStateViewModel : ValidatingViewModel
	{
		#region Private Fields

		/// <summary>
		/// the ProcessStateMachineDialogState's Icon
		/// </summary>
		private byte[] _icon;

		/// <summary>
		/// the ProcessStateMachineDialogState's Position
		/// </summary>
		private long _position;

		#region Name

		/// <summary>
		/// StateName
		/// </summary>
		private string _name;

		#endregion //Name

		#endregion

		#region Getters/Setters

		/// <summary>
		/// The state icon represented as a byte array.
		/// </summary>
		public byte[] Icon
		{
			get
			{
				return _icon;
			}
			// Icon and Name are set only inside the assembly, mainly from CopyFromViewData, and
			// are not written back to the view data.
			internal set 
			{ 
				// Byte arrays compare by reference, so a new array with the same content still
				// raises a change.
				if(_icon != value)
				{
					_icon = value;
					// ReSharper disable ExplicitCallerInfoArgument
					FirePropertyChanged("Icon");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		/// <summary>
		/// The state's position
		/// </summary>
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
					var oldValue = _position; 
					_position = value;
					// ReSharper disable ExplicitCallerInfoArgument
					Validate();
					FirePropertyChanged("Position");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		#region Name

		/// <summary>
		/// StateName
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			internal set 
			{ 
				if(_name != value)
				{
					_name = value;
					// ReSharper disable ExplicitCallerInfoArgument
					FirePropertyChanged("Name");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		#endregion //Name
		#endregion

		#region Validation

		/// <summary>
		/// This method checks the state of all properties and sets single validation errors.
		/// </summary>
		protected override void Validate()
		{
			ValidateIcon();
			ValidatePosition();
			ValidateName();
		}

		/// <summary>
		///   Perform the validation of the <see cref="Icon"/> property and set error s.
		/// </summary>
		private void ValidateIcon()
		{
			string errorText = null;
			SetValidationError("Icon", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="Position"/> property and set error s.
		/// </summary>
		private void ValidatePosition()
		{
			string errorText = null;
			SetValidationError("Position", errorText);
		}

		#region Name

		/// <summary>
		///   Perform the validation of the <see cref="Name"/> property and set error s.
		/// </summary>
		private void ValidateName()
		{
			string errorText = null;
			SetValidationError("Name", errorText);
		}

		#endregion //Name
		#endregion

		#region ViewModel/ViewData copying

		/// <summary>
		/// Copies the data of the given view data to this view model.
		/// </summary>
		/// <param name="viewData">The view data from which to copy the properties from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var _viewData = (ProcessStateMachineDialogStateViewData)viewData;

			Icon = _viewData.Icon;
			Position = _viewData.Position;

			#region Name

			Name = _viewData.Name;

			#endregion //Name
		}

		/// <summary>
		/// Copies the data of this view model to the given view data.
		/// </summary>
		/// <param name="viewData">The view data to copy the properties to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			// Only Position is written back; Icon and Name flow from view data to model only.
			var _viewData = (ProcessStateMachineDialogStateViewData)viewData;

			_viewData.Position = Position;

		}

		/// <summary>
		/// Gets the entity-ids of entities contained in this view model that should be observered for changes when the view model is an active instance.
		/// </summary>
		/// <returns>An enumerable of entity-ids that should be observed.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
	}
}
