/*
 * Holds the client-side state of one item in a view group reference tree: its name, position,
 * stereotype name and hierarchy, and three entity ids. CopyFromViewData loads these from a
 * ViewGroupReferenceTreeItemViewData through the property setters, and CopyToViewData writes
 * values back into that type. Most setters rerun Validate and raise a change notification, while
 * the id setters compare with EqualsIgnoreVersion. GetObservedEntityIds exposes the non-null ids,
 * and the type reports itself as a reference view model.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	[ViewModel(typeof(ViewGroupReferenceTreeItemViewData))]
	public class ViewGroupReferenceTreeItemViewModel : ValidatingViewModel
	{
		#region Fields

		private string      _name;
		private string      _stereoTypeName;
		private long        _position;
		private EntityId    _serverElementId;
		private EntityId    _stereoTypeId;
		private EntityId    _elementPositionId;
		private string      _stereoTypeHierarchy;

		#endregion Fields

		#region Public Properties

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			// The internal setter stores and notifies but, unlike the other setters, never calls
			// Validate.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public long Position
		{
			get
			{
				return _position;
			}
			set
			{
				if (_position != value)
				{
					long oldValue = _position;
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}

		public EntityId ServerElementId
		{
			get
			{
				return _serverElementId;
			}
			set
			{
				// Validate runs on every assignment. A notification fires for null to an id, or
				// when the old id is not EqualsIgnoreVersion to the new one, so null to null and
				// version-only changes stay silent.
				EntityId oldValue = _serverElementId;
				_serverElementId = value;
				Validate();
				if (oldValue == null &&  _serverElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId) )
				{
					FirePropertyChanged("ServerElementId");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				// Follows the ServerElementId pattern, including silent version-only changes.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if (oldValue == null &&  _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId) )
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public EntityId ElementPositionId
		{
			get
			{
				return _elementPositionId;
			}
			set
			{
				EntityId oldValue = _elementPositionId;
				_elementPositionId = value;
				Validate();
				if (oldValue == null &&  _elementPositionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId) )
				{
					FirePropertyChanged("ElementPositionId");
				}
			}
		}

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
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

		#endregion Public Properties

		#region Constructors

		public ViewGroupReferenceTreeItemViewModel()
			: base()
		{
		}

		#endregion Constructors

		#region Private Methods

		/// <summary>
		/// Calls all seven validators, including ValidateStereoTypeName, even though that
		/// property's own setter never triggers this method.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidatePosition();
			ValidateServerElementId();
			ValidateStereoTypeId();
			ValidateElementPositionId();
			ValidateStereoTypeHierarchy();
		}

		/// <summary>
		/// Each validator passes a null message, so no rule is checked for any property.
		/// </summary>
		private void ValidateName()
		{
			string message = null;
			SetValidationError("Name", message);
		}

		private void ValidateStereoTypeName()
		{
			string message = null;
			SetValidationError("StereoTypeName", message);
		}

		private void ValidatePosition()
		{
			string message = null;
			SetValidationError("Position", message);
		}

		private void ValidateServerElementId()
		{
			string message = null;
			SetValidationError("ServerElementId", message);
		}

		private void ValidateStereoTypeId()
		{
			string message = null;
			SetValidationError("StereoTypeId", message);
		}

		private void ValidateElementPositionId()
		{
			string message = null;
			SetValidationError("ElementPositionId", message);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string message = null;
			SetValidationError("StereoTypeHierarchy", message);
		}

		#endregion Private Methods

		#region Protected Methods

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Cast throws InvalidCastException for any other ViewData type.
			var realViewData = (ViewGroupReferenceTreeItemViewData)viewData;

			Name = realViewData.Name;
			// StereoTypeName goes through its internal setter, so this step notifies without
			// validating; the other six assignments each rerun Validate.
			StereoTypeName = realViewData.StereoTypeName;
			Position = realViewData.Position;
			ServerElementId = realViewData.ServerElementId;
			StereoTypeId = realViewData.StereoTypeId;
			ElementPositionId = realViewData.ElementPositionId;
			StereoTypeHierarchy = realViewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// This method is used by the framework to copy the state of the view model to the RiaFramework.RiaViewData. This method can be used when the View Model is
		/// send to the server.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var realViewData = (ViewGroupReferenceTreeItemViewData)viewData;
			realViewData.Name = Name;
			realViewData.Position = Position;
			realViewData.ServerElementId = ServerElementId;
			realViewData.StereoTypeId = StereoTypeId;
			realViewData.ElementPositionId = ElementPositionId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields up to four ids in a fixed order (own id, server element, stereotype, element
			// position), skipping nulls. Name, Position and the string properties add nothing.
			if (EntityId != null)
				yield return EntityId;
			if (ServerElementId != null)
				yield return ServerElementId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
			if (ElementPositionId != null)
				yield return ElementPositionId;
		}

		public override bool IsReferenceViewModel 
		{ 
			get 
			{ 
				// Fixed true for every instance of this type, overriding the base property.
				return true;	
			} 
		}

		#endregion Protected Methods
	}
}
