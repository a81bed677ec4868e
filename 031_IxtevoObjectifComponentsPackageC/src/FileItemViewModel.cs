/*
 * Holds one file item's name, element id, position and stereotype name, id and hierarchy for
 * binding, and moves them to and from a FileItemViewData. CopyFromViewData fills the properties
 * through their setters, so each load can rerun Validate and raise change events. CopyToViewData
 * writes back only the name, element id, stereotype id and position. GetObservedEntityIds reports
 * the item's own id plus its element and stereotype ids when they are set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	///     Provides the view model for the file item object
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof (Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.FileItemViewData))]
	public class FileItemViewModel : ValidatingViewModel
    {
		#region  property SubElements and handling -----------------------
		/// <summary>
		/// Created with the object and exposed through a getter only, so the instance is never
		/// replaced; this class adds no lists to it.
		/// </summary>
		private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
		public ObservableCompositeList SubElements {
			get {
				return _subElements;
			}
		}
		#endregion  property SubElements and handling

		#region Properties ---------

		/// <summary>
		///     Gets or sets the Name instance property.
		/// </summary>
		/// <value>The Name property.</value>
		private string _name;
		public string Name {
			get {
				return _name;
			}
			// Plain string equality guards the setter, so assigning the same text does nothing.
			// Otherwise the field is stored before Validate runs, so the validators and then the
			// change listeners see the new value.
			set {
				if (_name != value) {
					string oldValue = _name;
					_name = value;
					Validate ();
					FirePropertyChanged ("Name");
				}
			}
		}

		/// <summary>
		///     Gets or sets the ElementId instance property.
		/// </summary>
		/// <value>The ElementId property.</value>
		private EntityId _elementId;
		public EntityId ElementId {
			get {
				return _elementId;
			}
			// Unlike Name, this setter always stores the value and revalidates; only the
			// notification is guarded. The guard ignores version: an id for the same entity at a
			// newer version updates the field silently, null to an id notifies, and null to null
			// does not.
			set {
				EntityId oldValue = _elementId;
				_elementId = value;
				Validate ();
				if (oldValue == null && _elementId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_elementId))) {
					FirePropertyChanged ("ElementId");
				}
			}
		}

		/// <summary>
		///     Gets or sets the Position instance property.
		/// </summary>
		/// <value>The Position property.</value>
		private long _position;
		public long Position {
			get {
				return _position;
			}
			set {
				if (_position != value) {
					long oldValue = _position;
					_position = value;
					Validate ();
					FirePropertyChanged ("Position");
				}
			}
		}

		/// <summary>
		///     Gets or sets the StereoTypeName instance property.
		/// </summary>
		/// <value>The StereoTypeName property.</value>
		private string _stereoTypeName;
		public string StereoTypeName {
			get {
				return _stereoTypeName;
			}
			// Internal, and the only setter here that skips Validate; it is loaded from view data
			// but not written back.
			internal set {
				if (_stereoTypeName != value) {
					_stereoTypeName = value;
					FirePropertyChanged ("StereoTypeName");
				}
			}
		}

		/// <summary>
		///     Gets or sets the StereoTypeId instance property.
		/// </summary>
		/// <value>The StereoTypeId property.</value>
		private EntityId _stereoTypeId;
		public EntityId StereoTypeId {
			get {
				return _stereoTypeId;
			}
			set {
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate ();
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
					FirePropertyChanged ("StereoTypeId");
				}
			}
		}


        /// <summary>
        /// Runs all six validators whenever any validated setter changes a value, so one change
        /// refreshes every property's error entry; each passes a null message.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElementId();
            ValidatePosition();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

		private void ValidateElementId()
		{
			string errorMessage = null;
			SetValidationError("ElementId", errorMessage);
		}

		private void ValidatePosition()
		{
			string errorMessage = null;
			SetValidationError("Position", errorMessage);
		}

		private void ValidateStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
		}

		#endregion Properties

		#region Data handling -----------
		/// <summary>
		/// Each assignment goes through a setter, so a single load can run Validate several times
		/// and raise one change event per differing value.
		/// </summary>
		protected override void CopyFromViewData (ViewData viewData)
		{
			FileItemViewData data = (FileItemViewData)viewData;
			Name = data.Name;
			ElementId = data.ElementId;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			Position = data.Position;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
		}

		protected override void CopyToViewData (ViewData viewData)
		{
			FileItemViewData data = (FileItemViewData)viewData;

			data.Name = Name;
			data.ElementId = ElementId;
			data.StereoTypeId = StereoTypeId;
			data.Position = Position;
		}

		/// <summary>
		/// Lazy iterator: the null checks run at enumeration, so an item with an element id but no
		/// stereotype yields its own id and the element id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null) {
				yield return EntityId;
			}

			if (ElementId != null) {
				yield return ElementId;
			}

			if (StereoTypeId != null) {
				yield return StereoTypeId;
			}

		}
		#endregion Data handling

		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError("Name", errorMessage);
		}
		#region  StereoTypeHierarchy property and handling ------------------

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy {
			get {
				return _stereoTypeHierarchy;
			}
			set {
				if (_stereoTypeHierarchy != value) {
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate ();
					FirePropertyChanged ("StereoTypeHierarchy");
				}
			}
		}


		private void ValidateStereoTypeHierarchy()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeHierarchy", errorMessage);
		} 
		#endregion  StereoTypeHierarchy property and handling

    }
}
