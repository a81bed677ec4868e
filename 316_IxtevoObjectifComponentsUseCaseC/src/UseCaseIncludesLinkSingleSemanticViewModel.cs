/*
 * Holds one use case includes link as bindable properties and exchanges them with
 * UseCaseIncludesLinkSingleSemanticViewData. CopyFromViewData loads every field through the
 * setters, while CopyToViewData returns everything except the stereotype name. Each setter that
 * stores a value, apart from the stereotype name, reruns all six validators. The including use
 * case becomes the owner entity. GetObservedEntityIds yields the link's own id and any set use
 * case or stereotype ids.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	/// <summary>
	/// Both copy methods cast to the view data type named here; any other ViewData throws
	/// InvalidCastException.
	/// </summary>
	[RiaFramework.RiaViewModel.ViewModel(typeof(UseCaseIncludesLinkSingleSemanticViewData))]
	public class UseCaseIncludesLinkSingleSemanticViewModel : RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region property backing fields

		private string _name;
		private string _stereoTypeName;
		private EntityId _includingUseCaseId;
		private EntityId _includedUseCaseId;
		private EntityId _stereoTypeId;
		private bool _isQueryOnly;

		#endregion

		public UseCaseIncludesLinkSingleSemanticViewModel()
		{
		}

		#region property Name
		public string Name
		{
			get {return _name;}
			set {
				// Equal text returns early, so no validation or notification happens.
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
			// The stereotype name is only settable inside this assembly, is not validated on set,
			// and is not copied back to view data.
			internal set {
				if (_stereoTypeName == value) return;
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}

		#endregion

		#region property IncludingUseCaseId
		public EntityId IncludingUseCaseId
		{
			get {return _includingUseCaseId;}
			set {
				EntityId _oldValue = _includingUseCaseId;
				_includingUseCaseId = value;
				// Ownership follows the including side of the link, not the included one. Each
				// assignment here rewrites OwnerEntityId whether or not a change event fires.
				OwnerEntityId = value;
				Validate();
				// This is a version-insensitive change test. Null to X notifies; X version 1 to X
				// version 2 stores the new version silently; null to null stays silent.
				if ((_oldValue == null && _includingUseCaseId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_includingUseCaseId)))
				{
					FirePropertyChanged("IncludingUseCaseId");
				}
			}
		}

		#endregion

		#region property IncludedUseCaseId
		public EntityId IncludedUseCaseId
		{
			get {return _includedUseCaseId;}
			set {
				EntityId _oldValue = _includedUseCaseId;
				_includedUseCaseId = value;
				Validate();
				if ((_oldValue == null && _includedUseCaseId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_includedUseCaseId)))
				{
					FirePropertyChanged("IncludedUseCaseId");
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
		/// Each call runs all six validators, regardless of which property changed. Each validator
		/// reports a null result under its property's name.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateIncludingUseCaseId();
			ValidateIncludedUseCaseId();
			ValidateStereoTypeId();
			ValidateIsQueryOnly();
		}

		private void ValidateName()
		{
			string result = null;
			SetValidationError("Name", result);
		}

		private void ValidateStereoTypeName()
		{
			string result = null;
			SetValidationError("StereoTypeName", result);
		}

		private void ValidateIncludingUseCaseId()
		{
			string result = null;
			SetValidationError("IncludingUseCaseId", result);
		}

		private void ValidateIncludedUseCaseId()
		{
			string result = null;
			SetValidationError("IncludedUseCaseId", result);
		}

		private void ValidateStereoTypeId()
		{
			string result = null;
			SetValidationError("StereoTypeId", result);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// A wrong ViewData type fails here, before any property is assigned.
			UseCaseIncludesLinkSingleSemanticViewData useCaseIncludesLinkSingleSemanticViewData = (UseCaseIncludesLinkSingleSemanticViewData) viewData;

			// During the load, Validate runs three to five times: once per id setter, plus Name
			// and IsQueryOnly only when they change.
			Name = useCaseIncludesLinkSingleSemanticViewData.Name;
			StereoTypeName = useCaseIncludesLinkSingleSemanticViewData.StereoTypeName;
			IncludingUseCaseId = useCaseIncludesLinkSingleSemanticViewData.IncludingUseCaseId;
			IncludedUseCaseId = useCaseIncludesLinkSingleSemanticViewData.IncludedUseCaseId;
			StereoTypeId = useCaseIncludesLinkSingleSemanticViewData.StereoTypeId;
			IsQueryOnly = useCaseIncludesLinkSingleSemanticViewData.IsQueryOnly;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			UseCaseIncludesLinkSingleSemanticViewData useCaseIncludesLinkSingleSemanticViewData = (UseCaseIncludesLinkSingleSemanticViewData) viewData;

			// StereoTypeName is skipped, so the target keeps its existing stereotype name.
			useCaseIncludesLinkSingleSemanticViewData.Name = Name;
			useCaseIncludesLinkSingleSemanticViewData.IncludingUseCaseId = IncludingUseCaseId;
			useCaseIncludesLinkSingleSemanticViewData.IncludedUseCaseId = IncludedUseCaseId;
			useCaseIncludesLinkSingleSemanticViewData.StereoTypeId = StereoTypeId;
			useCaseIncludesLinkSingleSemanticViewData.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// The sequence is lazy, so it reflects the property values at enumeration time. Nulls are
		/// skipped without deduplication: a use case that includes itself yields the same id twice.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (IncludingUseCaseId != null)
			{
				yield return IncludingUseCaseId;
			}
			if (IncludedUseCaseId != null)
			{
				yield return IncludedUseCaseId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		#region property IsQueryOnly
		public bool IsQueryOnly
		{
			get {return _isQueryOnly;}
			set {
				// Assigning the current flag returns early without validating or notifying.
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
