/*
 * Holds the state of one port as it appears on a port node: direction and kind flags, name, type
 * and stereotype, and the entity ids they refer to. CopyFromViewData fills it from a
 * PortNodePortViewData by assigning each property through its setter, so every changed value is
 * validated and announced with FirePropertyChanged, as a user edit would be. CopyToViewData writes
 * the values back but leaves out both stereotype values, so those only flow from view data into
 * this model. GetObservedEntityIds reports the port's own id and its type and stereotype ids,
 * skipping any that are null.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	using global::System;
	using global::System.Reflection;
	using global::System.ComponentModel;
	using global::System.Collections.Generic;
	using global::System.Collections.ObjectModel;
	using global::Ixtevo.RiaFramework.RiaViewModel;
	using global::Ixtevo.RiaFramework.RiaDiagram;
	using global::Ixtevo.RiaFramework.RiaViewData;
	using global::Ixtevo.RiaFramework.RiaFilter;
	using global::System.Threading;
	using global::System.ComponentModel.DataAnnotations;
	using global::System.Linq;
	using global::System.Windows;
	using global::System.Xml;
	using global::System.Windows.Media.Animation;
	using global::System.Windows.Media;
	using global::Ixtevo.RiaFramework.RiaResources;
	using global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	/// <summary>
	/// The <code>PortNodePortViewModel</code> defines a view model that represents the <code>PortNodePortViewData</code> view data type.
	/// </summary>
	[ViewModel(typeof(global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortNodePortViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class PortNodePortViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
	{
		private bool _isAtomic;
		private bool _in;
		private bool _out;
		private bool _isConjugated;
		private string _typeName;
		private string _name;
		private string _stereoTypeName;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _typeId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
		private bool _isQueryOnly;
		/// <summary>
		/// Each setter of this form compares first, so assigning the current value neither
		/// revalidates nor raises an event. The field is stored before Validate and Validate runs
		/// before FirePropertyChanged, so listeners see the new value and its refreshed validation
		/// state together.
		/// </summary>
		public bool IsAtomic {
			get {
				return _isAtomic;
			}
			set {
				if( _isAtomic != value ) {
					#region Conditions *Begin
					#endregion Conditions *End
					#region Event Handling *Begin
					#endregion Event Handling *End
					_isAtomic = value;
					Validate();
					FirePropertyChanged("IsAtomic");
					#region Post Change Handling *Begin
					#endregion Post Change Handling *End
				}
			}
		}

		public bool In {
			get {
				return _in;
			}
			set {
				if( _in != value ) {
					#region Conditions *Begin
					#endregion Conditions *End
					#region Event Handling *Begin
					#endregion Event Handling *End
					_in = value;
					Validate();
					FirePropertyChanged("In");
					#region Post Change Handling *Begin
					#endregion Post Change Handling *End
				}
			}
		}

		public bool Out {
			get {
				return _out;
			}
			set {
				if( _out != value ) {
					#region Conditions *Begin
					#endregion Conditions *End
					#region Event Handling *Begin
					#endregion Event Handling *End
					_out = value;
					Validate();
					FirePropertyChanged("Out");
					#region Post Change Handling *Begin
					#endregion Post Change Handling *End
				}
			}
		}

		public bool IsConjugated {
			get {
				return _isConjugated;
			}
			set {
				if( _isConjugated != value ) {
					#region Conditions *Begin
					#endregion Conditions *End
					#region Event Handling *Begin
					#endregion Event Handling *End
					_isConjugated = value;
					Validate();
					FirePropertyChanged("IsConjugated");
					#region Post Change Handling *Begin
					#endregion Post Change Handling *End
				}
			}
		}

		/// <summary>
		/// String != compares contents, so assigning an equal string held in a different instance
		/// changes nothing and raises no event.
		/// </summary>
		public string TypeName {
			get {
				return _typeName;
			}
			set {
				if( _typeName != value ) {
					#region Conditions *Begin
					#endregion Conditions *End
					#region Event Handling *Begin
					#endregion Event Handling *End
					_typeName = value;
					Validate();
					FirePropertyChanged("TypeName");
					#region Post Change Handling *Begin
					#endregion Post Change Handling *End
				}
			}
		}

		public string Name {
			get {
				return _name;
			}
			set {
				if( _name != value ) {
					#region Conditions *Begin
					#endregion Conditions *End
					#region Event Handling *Begin
					#endregion Event Handling *End
					_name = value;
					Validate();
					FirePropertyChanged("Name");
					#region Post Change Handling *Begin
					#endregion Post Change Handling *End
				}
			}
		}

		/// <summary>
		/// The setter is internal and, unlike the other setters, does not call Validate; the value
		/// comes only from view data and is not written back in CopyToViewData.
		/// </summary>
		public string StereoTypeName {
			get {
				return _stereoTypeName;
			}
			internal set {
				if( _stereoTypeName != value ) {
					#region Conditions *Begin
					#endregion Conditions *End
					#region Event Handling *Begin
					#endregion Event Handling *End
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
					#region Post Change Handling *Begin
					#endregion Post Change Handling *End
				}
			}
		}

		/// <summary>
		/// Unlike the flag setters, the id is always stored and validated, but the event fires only
		/// on a real change. Null to non-null counts as a change; otherwise EqualsIgnoreVersion
		/// decides, so an id that differs only in its version is stored silently. Null over null
		/// raises nothing.
		/// </summary>
		public Ixtevo.RiaFramework.RiaViewData.EntityId TypeId {
			get {
				return _typeId;
			}
			set {
				var oldValue = _typeId;
				_typeId = value;
				Validate();
				if( ( oldValue == null && _typeId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId) ) ) { FirePropertyChanged("TypeId"); }
			}
		}

		/// <summary>
		/// Follows the TypeId comparison rule, but the setter is internal and skips validation.
		/// </summary>
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {
			get {
				return _stereoTypeId;
			}
			internal set {
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if( ( oldValue == null && _stereoTypeId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId) ) ) { FirePropertyChanged("StereoTypeId"); }
			}
		}

		public bool IsQueryOnly {
			get {
				return _isQueryOnly;
			}
			set {
				if( _isQueryOnly != value ) {
					#region Conditions *Begin
					#endregion Conditions *End
					#region Event Handling *Begin
					#endregion Event Handling *End
					_isQueryOnly = value;
					Validate();
					FirePropertyChanged("IsQueryOnly");
					#region Post Change Handling *Begin
					#endregion Post Change Handling *End
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of a <code>PortNodePortViewModel</code>.
		/// </summary>
		public PortNodePortViewModel() {
		}

		/// <inheritdoc/>
		protected override void Validate() {
			// One check per property, each reporting under that property's name, so any setter
			// that calls Validate refreshes the errors of every property, not just its own.
			ValidateIsAtomic();
			ValidateIn();
			ValidateOut();
			ValidateIsConjugated();
			ValidateTypeName();
			ValidateName();
			ValidateStereoTypeName();
			ValidateTypeId();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
		}

		private void ValidateIsAtomic() {
			// Each check passes null as the error for its property name; to add a rule, assign a
			// message to validationError before the call.
			string validationError = null;
			SetValidationError("IsAtomic", validationError);
		}

		private void ValidateIn() {
			string validationError = null;
			SetValidationError("In", validationError);
		}

		private void ValidateOut() {
			string validationError = null;
			SetValidationError("Out", validationError);
		}

		private void ValidateIsConjugated() {
			string validationError = null;
			SetValidationError("IsConjugated", validationError);
		}

		private void ValidateTypeName() {
			string validationError = null;
			SetValidationError("TypeName", validationError);
		}

		private void ValidateName() {
			string validationError = null;
			SetValidationError("Name", validationError);
		}

		private void ValidateStereoTypeName() {
			string validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}

		private void ValidateTypeId() {
			string validationError = null;
			SetValidationError("TypeId", validationError);
		}

		private void ValidateStereoTypeId() {
			string validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}

		private void ValidateIsQueryOnly() {
			string validationError = null;
			SetValidationError("IsQueryOnly", validationError);
		}

		/// <inheritdoc/>
		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
			// The cast expects the PortNodePortViewData named in the ViewModel attribute; any
			// other view data type throws InvalidCastException here.
			var data = (global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortNodePortViewData)viewData;
			IsAtomic = data.IsAtomic;
			In = data.In;
			Out = data.Out;
			IsConjugated = data.IsConjugated;
			TypeName = data.TypeName;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			TypeId = data.TypeId;
			StereoTypeId = data.StereoTypeId;
			IsQueryOnly = data.IsQueryOnly;
		}

		/// <inheritdoc/>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
			var data = (global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortNodePortViewData)viewData;
			data.IsAtomic = IsAtomic;
			data.In = In;
			data.Out = Out;
			data.IsConjugated = IsConjugated;
			data.TypeName = TypeName;
			data.Name = Name;
			// The stereotype name and id are not copied back, so the view data keeps the
			// stereotype values it already held.
			data.TypeId = TypeId;
			data.IsQueryOnly = IsQueryOnly;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
			// As an iterator this runs on each enumeration, so it reflects the current TypeId and
			// StereoTypeId, and null ids are skipped rather than yielded.
			if (EntityId != null) yield return EntityId;
			if (TypeId != null) yield return TypeId;
			if (StereoTypeId != null) yield return StereoTypeId;
		}
	}
}
