/*
 * Holds one use case generalization link as bindable properties and exchanges them with
 * UseCaseGeneralizationLinkSingleSemanticViewData. The two use case names and the stereotype name
 * are read-only to outside assemblies. Those three names are loaded by CopyFromViewData but never
 * copied back. The link name, the three ids and the query flag go both ways. Each validating
 * setter reruns all eight validators, and GetObservedEntityIds yields the link's own id followed
 * by any set referenced ids.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	/// <summary>
	/// The copy methods cast to the view data type named in this attribute, so any other ViewData
	/// throws InvalidCastException.
	/// </summary>
	[RiaFramework.RiaViewModel.ViewModel(typeof(UseCaseGeneralizationLinkSingleSemanticViewData))]
	public class UseCaseGeneralizationLinkSingleSemanticViewModel : RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region property backing fields

		private string _specializedUseCaseName;
		private string _generalizedUseCaseName;
		private string _name;
		private string _stereoTypeName;
		private EntityId _specializedUseCaseId;
		private EntityId _generalizedUseCaseId;
		private EntityId _stereoTypeId;
		private bool _isQueryOnly;

		#endregion

		public UseCaseGeneralizationLinkSingleSemanticViewModel()
		{
		}

		#region property SpecializedUseCaseName
		public string SpecializedUseCaseName
		{
			get {return _specializedUseCaseName;}
			// The internal setter skips Validate and only notifies on a real text change.
			// CopyToViewData does not write this name back.
			internal set {
				if (_specializedUseCaseName == value) return;
				_specializedUseCaseName = value;
				FirePropertyChanged("SpecializedUseCaseName");
			}
		}

		#endregion

		#region property GeneralizedUseCaseName
		public string GeneralizedUseCaseName
		{
			get {return _generalizedUseCaseName;}
			// This name behaves the same way: it is loaded from view data, never validated on set,
			// and never copied back.
			internal set {
				if (_generalizedUseCaseName == value) return;
				_generalizedUseCaseName = value;
				FirePropertyChanged("GeneralizedUseCaseName");
			}
		}

		#endregion

		#region property Name
		public string Name
		{
			get {return _name;}
			set {
				// Equal text returns early, so binding the same value again causes no validation
				// pass and no notification.
				if (_name == value) return;
				#pragma warning disable CS0219
				string _oldValue = _name;
				#pragma warning restore CS0219
				_name = value;
				Validate();
				FirePropertyChanged("Name");
			}
		}

		#endregion

		#region property StereoTypeName
		public string StereoTypeName
		{
			get {return _stereoTypeName;}
			// The stereotype name follows the same internal, non-validating pattern as the two use
			// case names.
			internal set {
				if (_stereoTypeName == value) return;
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}

		#endregion

		#region property SpecializedUseCaseId
		public EntityId SpecializedUseCaseId
		{
			get {return _specializedUseCaseId;}
			// This setter stores and validates unconditionally, but notifies only when the id
			// differs ignoring version. Examples: null to X notifies, X version 1 to X version 2
			// stores silently, and null to null stays silent.
			set {
				EntityId _oldValue = _specializedUseCaseId;
				_specializedUseCaseId = value;
				Validate();
				if ((_oldValue == null && _specializedUseCaseId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_specializedUseCaseId)))
				{
					FirePropertyChanged("SpecializedUseCaseId");
				}
			}
		}

		#endregion

		#region property GeneralizedUseCaseId
		public EntityId GeneralizedUseCaseId
		{
			get {return _generalizedUseCaseId;}
			set {
				EntityId _oldValue = _generalizedUseCaseId;
				_generalizedUseCaseId = value;
				// OwnerEntityId follows the generalized use case, so changing this property also
				// moves the owner, even when no change event fires.
				OwnerEntityId = value;
				Validate();
				if ((_oldValue == null && _generalizedUseCaseId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_generalizedUseCaseId)))
				{
					FirePropertyChanged("GeneralizedUseCaseId");
				}
			}
		}

		#endregion

		#region property StereoTypeId
		public EntityId StereoTypeId
		{
			get {return _stereoTypeId;}
			set {
				EntityId _oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((_oldValue == null && _stereoTypeId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		#endregion

		/// <summary>
		/// Validate reruns all eight validators, including those for the names that skip Validate
		/// on set. Each one reports a null result under its property name.
		/// </summary>
		protected override void Validate()
		{
			ValidateSpecializedUseCaseName();
			ValidateGeneralizedUseCaseName();
			ValidateName();
			ValidateStereoTypeName();
			ValidateSpecializedUseCaseId();
			ValidateGeneralizedUseCaseId();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
		}

		private void ValidateSpecializedUseCaseName()
		{
			string result = null;
			// The name string must match the property name exactly for the error to attach to it.
			SetValidationError("SpecializedUseCaseName", result);
		}

		private void ValidateGeneralizedUseCaseName()
		{
			string result = null;
			SetValidationError("GeneralizedUseCaseName", result);
		}

		private void ValidateStereoTypeName()
		{
			string result = null;
			SetValidationError("StereoTypeName", result);
		}

		private void ValidateSpecializedUseCaseId()
		{
			string result = null;
			SetValidationError("SpecializedUseCaseId", result);
		}

		private void ValidateGeneralizedUseCaseId()
		{
			string result = null;
			SetValidationError("GeneralizedUseCaseId", result);
		}

		private void ValidateStereoTypeId()
		{
			string result = null;
			SetValidationError("StereoTypeId", result);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// A wrong ViewData type throws here, before any property changes.
			UseCaseGeneralizationLinkSingleSemanticViewData useCaseGeneralizationLinkSingleSemanticViewData = (UseCaseGeneralizationLinkSingleSemanticViewData) viewData;

			// The three names go first, without validation. Then Validate runs three to five
			// times: once for each id setter, plus Name and IsQueryOnly only when they change.
			SpecializedUseCaseName = useCaseGeneralizationLinkSingleSemanticViewData.SpecializedUseCaseName;
			GeneralizedUseCaseName = useCaseGeneralizationLinkSingleSemanticViewData.GeneralizedUseCaseName;
			Name = useCaseGeneralizationLinkSingleSemanticViewData.Name;
			StereoTypeName = useCaseGeneralizationLinkSingleSemanticViewData.StereoTypeName;
			SpecializedUseCaseId = useCaseGeneralizationLinkSingleSemanticViewData.SpecializedUseCaseId;
			GeneralizedUseCaseId = useCaseGeneralizationLinkSingleSemanticViewData.GeneralizedUseCaseId;
			StereoTypeId = useCaseGeneralizationLinkSingleSemanticViewData.StereoTypeId;
			IsQueryOnly = useCaseGeneralizationLinkSingleSemanticViewData.IsQueryOnly;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			UseCaseGeneralizationLinkSingleSemanticViewData useCaseGeneralizationLinkSingleSemanticViewData = (UseCaseGeneralizationLinkSingleSemanticViewData) viewData;

			// Only five values are written back; the three display names stay as the view data
			// already had them.
			useCaseGeneralizationLinkSingleSemanticViewData.Name = Name;
			useCaseGeneralizationLinkSingleSemanticViewData.SpecializedUseCaseId = SpecializedUseCaseId;
			useCaseGeneralizationLinkSingleSemanticViewData.GeneralizedUseCaseId = GeneralizedUseCaseId;
			useCaseGeneralizationLinkSingleSemanticViewData.StereoTypeId = StereoTypeId;
			useCaseGeneralizationLinkSingleSemanticViewData.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// The sequence is lazy and re-reads the properties on each enumeration. Null ids are
		/// skipped but not deduplicated, so equal specialized and generalized ids are yielded
		/// twice.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (SpecializedUseCaseId != null)
			{
				yield return SpecializedUseCaseId;
			}
			if (GeneralizedUseCaseId != null)
			{
				yield return GeneralizedUseCaseId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		private void ValidateName()
		{
			string result = null;
			SetValidationError("Name", result);
		}

		#region property IsQueryOnly
		public bool IsQueryOnly
		{
			get {return _isQueryOnly;}
			set {
				// Setting the current flag returns early with no validation and no notification.
				if (_isQueryOnly == value) return;
				#pragma warning disable CS0219
				bool _oldValue = _isQueryOnly;
				#pragma warning restore CS0219
				_isQueryOnly = value;
				Validate();
				FirePropertyChanged("IsQueryOnly");
			}
		}

		#endregion

		private void ValidateIsQueryOnly()
		{
			string result = null;
			SetValidationError("IsQueryOnly", result);
		}

	}
}
