using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary>This ViewModel represents characteristic of the ViewGroup's Element stored in <see cref="ViewGroupViewData.ViewGroupLinkItems"/> collection.</summary>
	[ViewModel(typeof(ViewGroupLinkItemViewData))]
	public class ViewGroupLinkItemViewModel : ValidatingViewModel, ITreeViewModel
	{
		private long _position;
		private EntityId _elementPositionId;
		private byte[] _icon;
		private string _link;
		private string _name;
		private string _stereoTypeHierarchy;
		private bool _isReadOnly;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		/// <summary>
		/// Re-runs this item's own checks after the base propagation, so a dialog sees the current
		/// Name error even if no property has changed since loading.
		/// </summary>
		public override void PropagateDialogValidation()
		{
			base.PropagateDialogValidation();
			Validate();
		}
		/// <summary>Represents the ordering and zIndex Position of element in ViewModel.
		/// The ViewGroupViewModels's visual element handling is able to handle several child elements on same position.
		/// Therefor it is not a unique index over the complete ViewGroup. Found <see cref="ViewGroupViewModel.ViewGroupLinkItems_CollectionChanged"/>
		/// which logic has to be observed, too.</summary>
		public long Position
		{
			get { return _position; }
			set
			{
				if (_position != value)
				{
					var old = _position;
					_position = value;
					Validate();
					FirePropertyChanged(nameof(Position));
				}
			}
		}
		/// <summary>ID to the referenced Element inside the NxOM-Database.</summary>
		public EntityId ElementPositionId
		{
			get { return _elementPositionId; }
			internal set
			{
				var old = _elementPositionId;
				_elementPositionId = value;
				// Change is judged by EqualsIgnoreVersion, so an id that differs only in version
				// raises no notification. Setting null over a non-null id relies on
				// EqualsIgnoreVersion returning false for a null argument.
				if (old == null && _elementPositionId != null || old != null && !old.EqualsIgnoreVersion(_elementPositionId))
					FirePropertyChanged(nameof(ElementPositionId));
			}
		}
		/// <summary>Image which can be displayed.</summary>
		public byte[] Icon
		{
			get { return _icon; }
			set
			{
				if (_icon != value)
				{
					var old = _icon;
					_icon = value;
					Validate();
					FirePropertyChanged(nameof(Icon));
				}
			}
		}
		/// <summary>Link Content</summary>
		public string Link
		{
			get { return _link; }
			set
			{
				if (_link != value)
				{
					var old = _link;
					_link = value;
					Validate();
					FirePropertyChanged(nameof(Link));
				}
			}
		}
		/// <summary>Name typically used to display purpose</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var old = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		/// <summary>Default constructor for ViewModel Factory</summary>
		public ViewGroupLinkItemViewModel() { }
		/// <summary>
		/// Order matters only for side effects. Name is the only rule that can fail here; every
		/// other check clears its error by setting null.
		/// </summary>
		protected override void Validate()
		{
			ValidatePosition();
			ValidateElementPositionId();
			ValidateIcon();
			ValidateLink();
			ValidateName();
			ValidateStereoTypeHierarchy();
			ValidateIsReadOnly();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
		}
		private void ValidatePosition()
		{
			string error = null;
			SetValidationError(nameof(Position), error);
		}
		private void ValidateElementPositionId()
		{
			string error = null;
			SetValidationError(nameof(ElementPositionId), error);
		}
		private void ValidateIcon()
		{
			string error = null;
			SetValidationError(nameof(Icon), error);
		}
		private void ValidateLink()
		{
			string error = null;
			SetValidationError(nameof(Link), error);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			ViewGroupLinkItemViewData viewGroupLinkItemViewData = (ViewGroupLinkItemViewData)viewData;
			// Each setter below runs Validate and fires PropertyChanged when the value differs, so
			// loading one item may validate up to nine times.
			Position = viewGroupLinkItemViewData.Position;
			ElementPositionId = viewGroupLinkItemViewData.ElementPositionId;
			Icon = viewGroupLinkItemViewData.Icon;
			Link = viewGroupLinkItemViewData.Link;
			// StereoTypeHierarchy is assigned before Name, so the Name error is not settled until
			// the Name assignment.
			StereoTypeHierarchy = viewGroupLinkItemViewData.StereoTypeHierarchy;
			Name = viewGroupLinkItemViewData.Name;
			StereoTypeName = viewGroupLinkItemViewData.StereoTypeName;
			StereoTypeId = viewGroupLinkItemViewData.StereoTypeId;
		}
		/// <summary>
		/// Only Position, Icon, Link and Name are written back. ElementPositionId,
		/// StereoTypeHierarchy, StereoTypeName and StereoTypeId flow one way, from view data to
		/// this model.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ViewGroupLinkItemViewData viewGroupLinkItemViewData = (ViewGroupLinkItemViewData)viewData;
			// EntityId can not be set from Client
			viewGroupLinkItemViewData.Position = Position;
		
			viewGroupLinkItemViewData.Icon = Icon;
			viewGroupLinkItemViewData.Link = Link;
			viewGroupLinkItemViewData.Name = Name;
		}
		/// <summary>
		/// Up to three ids are observed: the item itself, the referenced element and the
		/// stereotype. Null ids are skipped and never yielded.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		
			if (ElementPositionId != null)
				yield return ElementPositionId;
		
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}
		/// <summary>Stereotype List where the StereoType is defined</summary>
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					var old = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(StereoTypeHierarchy));
				}
			}
		}
		private void ValidateStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError(nameof(StereoTypeHierarchy), error);
		}
		/// <summary>The Item is readonly because of different NoInstantiationViewOptions</summary>
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				// IsReadOnly does not call Validate, because no rule depends on it.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged(nameof(IsReadOnly));
				}
			}
		}
		private void ValidateName()
		{
			string error = null;
			// Null and "" both fail, but whitespace-only names pass, since IsNullOrEmpty is used
			// rather than IsNullOrWhiteSpace.
			if (string.IsNullOrEmpty(_name))
				error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			SetValidationError(nameof(Name), error);
		}
		private void ValidateIsReadOnly()
		{
			string error = null;
			SetValidationError(nameof(IsReadOnly), error);
		}
		/// <summary>StereoType short name of the StereoType in which the element is duplicated</summary>
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}
		/// <summary>Link to the StereoType, respective its level in the StereoType-Hierarchy, in which the Element is duplicated</summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				var old = _stereoTypeId;
				_stereoTypeId = value;
				if (old == null && _stereoTypeId != null || old != null && !old.EqualsIgnoreVersion(_stereoTypeId))
					FirePropertyChanged(nameof(StereoTypeId));
			}
		}
		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError(nameof(StereoTypeName), error);
		}
		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError(nameof(StereoTypeId), error);
		}
	}
}
