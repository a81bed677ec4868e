/*
 * Holds one actor generalization link as bindable properties and moves its values to and from
 * ActorGeneralizationLinkSingleSemanticViewData. CopyFromViewData fills the properties through
 * their setters, so incoming values pass through the same validation and change notification as
 * user edits. CopyToViewData writes the editable values back. Every setter that stores a value,
 * except StereoTypeName, reruns Validate over all properties. GetObservedEntityIds reports the
 * link's own id plus whichever referenced ids are set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	/// <summary>
	/// Both copy methods cast to the view data type named here, so passing any other ViewData
	/// throws InvalidCastException.
	/// </summary>
	[RiaFramework.RiaViewModel.ViewModel(typeof(ActorGeneralizationLinkSingleSemanticViewData))]
	public class ActorGeneralizationLinkSingleSemanticViewModel : RiaFramework.RiaViewModel.ValidatingViewModel
	{
		#region property backing fields

		private string _name;
		private string _stereoTypeName;
		private EntityId _specializedActorId;
		private EntityId _generalizedActorId;
		private EntityId _stereoTypeId;
		private bool _isQueryOnly;

		#endregion

		public ActorGeneralizationLinkSingleSemanticViewModel()
		{
		}

		#region property Name
		public string Name
		{
			// Property names below are passed as string literals to FirePropertyChanged and
			// SetValidationError, so renaming a property means updating those strings too.
			get {return _name;}
			set {
				// String == compares text, so assigning equal text returns before validating or
				// notifying.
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
			// StereoTypeName can only be set from this assembly, skips Validate, and is never
			// written back by CopyToViewData; it only flows in from view data.
			internal set {
				if (_stereoTypeName == value) return;
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}

		#endregion

		#region property SpecializedActorId
		public EntityId SpecializedActorId
		{
			get {return _specializedActorId;}
			// Unlike the Name setter, the id setters always store and validate, and only the
			// notification depends on a change ignoring version. Examples: null to X notifies; X
			// version 1 to X version 2 stores silently; null to null stores silently.
			set {
				EntityId _oldValue = _specializedActorId;
				_specializedActorId = value;
				Validate();
				if ((_oldValue == null && _specializedActorId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_specializedActorId)))
				{
					FirePropertyChanged("SpecializedActorId");
				}
			}
		}

		#endregion

		#region property GeneralizedActorId
		public EntityId GeneralizedActorId
		{
			get {return _generalizedActorId;}
			set {
				EntityId _oldValue = _generalizedActorId;
				_generalizedActorId = value;
				// The owner tracks the generalized actor, so each assignment here also rewrites
				// OwnerEntityId before validation runs.
				OwnerEntityId = value;
				Validate();
				if ((_oldValue == null && _generalizedActorId != null) || (_oldValue != null && !_oldValue.EqualsIgnoreVersion(_generalizedActorId)))
				{
					FirePropertyChanged("GeneralizedActorId");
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
		/// Every validator runs on every call, whatever property changed; each one reports a null
		/// result under its property's name.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateSpecializedActorId();
			ValidateGeneralizedActorId();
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

		private void ValidateSpecializedActorId()
		{
			string result = null;
			SetValidationError("SpecializedActorId", result);
		}

		private void ValidateGeneralizedActorId()
		{
			string result = null;
			SetValidationError("GeneralizedActorId", result);
		}

		private void ValidateStereoTypeId()
		{
			string result = null;
			SetValidationError("StereoTypeId", result);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// A wrong ViewData type fails here, before any property is touched.
			ActorGeneralizationLinkSingleSemanticViewData actorGeneralizationLinkSingleSemanticViewData = (ActorGeneralizationLinkSingleSemanticViewData) viewData;

			// While this runs, Validate fires three to five times: once for each of the three id
			// setters, plus Name and IsQueryOnly only if they change.
			Name = actorGeneralizationLinkSingleSemanticViewData.Name;
			StereoTypeName = actorGeneralizationLinkSingleSemanticViewData.StereoTypeName;
			SpecializedActorId = actorGeneralizationLinkSingleSemanticViewData.SpecializedActorId;
			GeneralizedActorId = actorGeneralizationLinkSingleSemanticViewData.GeneralizedActorId;
			StereoTypeId = actorGeneralizationLinkSingleSemanticViewData.StereoTypeId;
			IsQueryOnly = actorGeneralizationLinkSingleSemanticViewData.IsQueryOnly;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ActorGeneralizationLinkSingleSemanticViewData actorGeneralizationLinkSingleSemanticViewData = (ActorGeneralizationLinkSingleSemanticViewData) viewData;

			// StereoTypeName is left out; the view data keeps whatever it already held.
			actorGeneralizationLinkSingleSemanticViewData.Name = Name;
			actorGeneralizationLinkSingleSemanticViewData.SpecializedActorId = SpecializedActorId;
			actorGeneralizationLinkSingleSemanticViewData.GeneralizedActorId = GeneralizedActorId;
			actorGeneralizationLinkSingleSemanticViewData.StereoTypeId = StereoTypeId;
			actorGeneralizationLinkSingleSemanticViewData.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// The iterator is lazy, so each enumeration reads the current property values. Nulls are
		/// skipped and duplicates are not removed: if both actor ids are equal, that id is yielded
		/// twice.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (SpecializedActorId != null)
			{
				yield return SpecializedActorId;
			}
			if (GeneralizedActorId != null)
			{
				yield return GeneralizedActorId;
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
				// The same early return as Name applies, so setting the current flag neither
				// validates nor notifies.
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
