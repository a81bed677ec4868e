/*
 * Holds one relationship type for an AI assistant: the relationship's entity or wrapper type name,
 * its stereotype id, name and hierarchy, and the type names and stereotype hierarchies of its
 * source and target ends. CopyFromViewData fills the properties from an
 * AvailableAiAssistantRelationshipTypeViewData and then derives DisplayName. CopyToViewData writes
 * every property back except DisplayName, which is rebuilt on each load. Every setter except
 * DisplayName's runs Validate before raising its change notification. RelationshipKey is computed
 * on each read by the static BuildRelationshipKey, so it is never stored and raises no
 * notification of its own.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
	[ViewModel(typeof(AvailableAiAssistantRelationshipTypeViewData))]
	public class AvailableAiAssistantRelationshipTypeViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Within this class it is set only by SetDisplayName. Unlike the other setters it skips
		/// Validate, and it raises a notification only when the text actually differs.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return this._displayName;
			}
			set
			{
				if (this._displayName == value)
				{
					return;
				}
				this._displayName = value;
				this.FirePropertyChanged("DisplayName");
			}
		}

		public string RelationshipEntityOrWrapperTypeFullName
		{
			get
			{
				return this._relationshipEntityOrWrapperTypeFullName;
			}
			set
			{
				if (this._relationshipEntityOrWrapperTypeFullName != value)
				{
					this._relationshipEntityOrWrapperTypeFullName = value;
					this.Validate();
					this.FirePropertyChanged("RelationshipEntityOrWrapperTypeFullName");
				}
			}
		}

		/// <summary>
		/// Built on every read from RelationshipEntityOrWrapperTypeFullName and
		/// RelationshipStereoTypeId. This class raises no notification for it when either of those
		/// changes.
		/// </summary>
		public string RelationshipKey
		{
			get
			{
				return AvailableAiAssistantRelationshipTypeViewModel.BuildRelationshipKey(this.RelationshipEntityOrWrapperTypeFullName, this.RelationshipStereoTypeId);
			}
		}

		public EntityId RelationshipStereoTypeId
		{
			get
			{
				return this._relationshipStereoTypeId;
			}
			// The new id is always stored and validated, but the notification depends on a
			// version-insensitive comparison with the old id. Null to non-null notifies, null to
			// null does not, and an id that differs from the old one only in version is stored
			// without a notification.
			set
			{
				EntityId relationshipStereoTypeId = this._relationshipStereoTypeId;
				this._relationshipStereoTypeId = value;
				this.Validate();
				if ((relationshipStereoTypeId == null && this._relationshipStereoTypeId != null) || (relationshipStereoTypeId != null && !relationshipStereoTypeId.EqualsIgnoreVersion(this._relationshipStereoTypeId)))
				{
					this.FirePropertyChanged("RelationshipStereoTypeId");
				}
			}
		}

		public string RelationshipStereoTypeName
		{
			get
			{
				return this._relationshipStereoTypeName;
			}
			set
			{
				if (this._relationshipStereoTypeName != value)
				{
					this._relationshipStereoTypeName = value;
					this.Validate();
					this.FirePropertyChanged("RelationshipStereoTypeName");
				}
			}
		}

		public string RelationshipStereoTypeHierarchy
		{
			get
			{
				return this._relationshipStereoTypeHierarchy;
			}
			set
			{
				if (this._relationshipStereoTypeHierarchy != value)
				{
					this._relationshipStereoTypeHierarchy = value;
					this.Validate();
					this.FirePropertyChanged("RelationshipStereoTypeHierarchy");
				}
			}
		}

		/// <summary>
		/// Chooses the label. For the ArtifactRelationship entity type the stereotype name is used
		/// directly. For any other type, the localized meta resource found under
		/// "_METALOCALIZATIONKEY_" plus the type name is used, falling back to the stereotype name.
		/// The type name must be non-null here because Equals is called on it.
		/// </summary>
		private void SetDisplayName()
		{
			if (this.RelationshipEntityOrWrapperTypeFullName.Equals("Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship"))
			{
				this.DisplayName = this.RelationshipStereoTypeName;
				return;
			}
			string localizationKey = "_METALOCALIZATIONKEY_" + this.RelationshipEntityOrWrapperTypeFullName;
			string localizedMetaResource = LocalizationManager.Instance.GetLocalizedMetaResource(localizationKey);
			// A result starting with "@" is not shown. Control falls through to the stereotype
			// name below, so a type "X.Y" whose lookup returns such a string gets
			// RelationshipStereoTypeName as its DisplayName.
			if (!localizedMetaResource.StartsWith("@"))
			{
				this.DisplayName = localizedMetaResource;
				return;
			}
			this.DisplayName = this.RelationshipStereoTypeName;
		}

		public string SourceEntityTypeOrWrapperFullName
		{
			get
			{
				return this._sourceEntityTypeOrWrapperFullName;
			}
			set
			{
				if (this._sourceEntityTypeOrWrapperFullName != value)
				{
					this._sourceEntityTypeOrWrapperFullName = value;
					this.Validate();
					this.FirePropertyChanged("SourceEntityTypeOrWrapperFullName");
				}
			}
		}

		public string SourceEntityTypeOrWrapperStereoTypeHierarchy
		{
			get
			{
				return this._sourceEntityTypeOrWrapperStereoTypeHierarchy;
			}
			set
			{
				if (this._sourceEntityTypeOrWrapperStereoTypeHierarchy != value)
				{
					this._sourceEntityTypeOrWrapperStereoTypeHierarchy = value;
					this.Validate();
					this.FirePropertyChanged("SourceEntityTypeOrWrapperStereoTypeHierarchy");
				}
			}
		}

		public string TargetEntityTypeOrWrapperFullName
		{
			get
			{
				return this._targetEntityTypeOrWrapperFullName;
			}
			set
			{
				if (this._targetEntityTypeOrWrapperFullName != value)
				{
					this._targetEntityTypeOrWrapperFullName = value;
					this.Validate();
					this.FirePropertyChanged("TargetEntityTypeOrWrapperFullName");
				}
			}
		}

		public string TargetEntityTypeOrWrapperStereoTypeHierarchy
		{
			get
			{
				return this._targetEntityTypeOrWrapperStereoTypeHierarchy;
			}
			set
			{
				if (this._targetEntityTypeOrWrapperStereoTypeHierarchy != value)
				{
					this._targetEntityTypeOrWrapperStereoTypeHierarchy = value;
					this.Validate();
					this.FirePropertyChanged("TargetEntityTypeOrWrapperStereoTypeHierarchy");
				}
			}
		}

		public AvailableAiAssistantRelationshipTypeViewModel()
		{
		}

		/// <summary>
		/// Properties are copied before SetDisplayName because it reads
		/// RelationshipEntityOrWrapperTypeFullName and RelationshipStereoTypeName; calling it
		/// earlier would label the item from the previous values. Each setter in between may run
		/// Validate and raise a notification, so one load can trigger up to eight validations.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AvailableAiAssistantRelationshipTypeViewData availableAiAssistantRelationshipTypeViewData = (AvailableAiAssistantRelationshipTypeViewData)viewData;
			this.RelationshipEntityOrWrapperTypeFullName = availableAiAssistantRelationshipTypeViewData.RelationshipEntityOrWrapperTypeFullName;
			this.RelationshipStereoTypeId = availableAiAssistantRelationshipTypeViewData.RelationshipStereoTypeId;
			this.RelationshipStereoTypeName = availableAiAssistantRelationshipTypeViewData.RelationshipStereoTypeName;
			this.RelationshipStereoTypeHierarchy = availableAiAssistantRelationshipTypeViewData.RelationshipStereoTypeHierarchy;
			this.SourceEntityTypeOrWrapperFullName = availableAiAssistantRelationshipTypeViewData.SourceEntityTypeOrWrapperFullName;
			this.SourceEntityTypeOrWrapperStereoTypeHierarchy = availableAiAssistantRelationshipTypeViewData.SourceEntityTypeOrWrapperStereoTypeHierarchy;
			this.TargetEntityTypeOrWrapperFullName = availableAiAssistantRelationshipTypeViewData.TargetEntityTypeOrWrapperFullName;
			this.TargetEntityTypeOrWrapperStereoTypeHierarchy = availableAiAssistantRelationshipTypeViewData.TargetEntityTypeOrWrapperStereoTypeHierarchy;
			this.SetDisplayName();
		}

		/// <summary>
		/// DisplayName is not written back. It is recomputed from the copied fields on the next
		/// CopyFromViewData.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			AvailableAiAssistantRelationshipTypeViewData availableAiAssistantRelationshipTypeViewData = (AvailableAiAssistantRelationshipTypeViewData)viewData;
			availableAiAssistantRelationshipTypeViewData.RelationshipEntityOrWrapperTypeFullName = this.RelationshipEntityOrWrapperTypeFullName;
			availableAiAssistantRelationshipTypeViewData.RelationshipStereoTypeId = this.RelationshipStereoTypeId;
			availableAiAssistantRelationshipTypeViewData.RelationshipStereoTypeName = this.RelationshipStereoTypeName;
			availableAiAssistantRelationshipTypeViewData.RelationshipStereoTypeHierarchy = this.RelationshipStereoTypeHierarchy;
			availableAiAssistantRelationshipTypeViewData.SourceEntityTypeOrWrapperFullName = this.SourceEntityTypeOrWrapperFullName;
			availableAiAssistantRelationshipTypeViewData.SourceEntityTypeOrWrapperStereoTypeHierarchy = this.SourceEntityTypeOrWrapperStereoTypeHierarchy;
			availableAiAssistantRelationshipTypeViewData.TargetEntityTypeOrWrapperFullName = this.TargetEntityTypeOrWrapperFullName;
			availableAiAssistantRelationshipTypeViewData.TargetEntityTypeOrWrapperStereoTypeHierarchy = this.TargetEntityTypeOrWrapperStereoTypeHierarchy;
		}

		/// <summary>
		/// Yields this view model's own EntityId and then RelationshipStereoTypeId, skipping either
		/// when null, so the sequence holds zero, one or two ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (base.EntityId != null)
			{
				yield return base.EntityId;
			}
			if (this.RelationshipStereoTypeId != null)
			{
				yield return this.RelationshipStereoTypeId;
			}
		}

		/// <summary>
		/// Runs the nine property validators in a fixed order. Each passes a null error under its
		/// own property name, so as written this class reports no property as invalid.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateRelationshipEntityOrWrapperTypeFullName();
			this.ValidateRelationshipStereoTypeId();
			this.ValidateRelationshipStereoTypeName();
			this.ValidateRelationshipStereoTypeHierarchy();
			this.ValidateSourceEntityTypeOrWrapperFullName();
			this.ValidateSourceEntityTypeOrWrapperStereoTypeHierarchy();
			this.ValidateTargetEntityTypeOrWrapperFullName();
			this.ValidateTargetEntityTypeOrWrapperStereoTypeHierarchy();
			this.ValidateDisplayName();
		}

		private void ValidateRelationshipEntityOrWrapperTypeFullName()
		{
			string error = null;
			base.SetValidationError("RelationshipEntityOrWrapperTypeFullName", error);
		}

		private void ValidateRelationshipStereoTypeId()
		{
			string error = null;
			base.SetValidationError("RelationshipStereoTypeId", error);
		}

		private void ValidateRelationshipStereoTypeName()
		{
			string error = null;
			base.SetValidationError("RelationshipStereoTypeName", error);
		}

		private void ValidateRelationshipStereoTypeHierarchy()
		{
			string error = null;
			base.SetValidationError("RelationshipStereoTypeHierarchy", error);
		}

		private void ValidateSourceEntityTypeOrWrapperFullName()
		{
			string error = null;
			base.SetValidationError("SourceEntityTypeOrWrapperFullName", error);
		}

		private void ValidateSourceEntityTypeOrWrapperStereoTypeHierarchy()
		{
			string error = null;
			base.SetValidationError("SourceEntityTypeOrWrapperStereoTypeHierarchy", error);
		}

		private void ValidateTargetEntityTypeOrWrapperFullName()
		{
			string error = null;
			base.SetValidationError("TargetEntityTypeOrWrapperFullName", error);
		}

		private void ValidateTargetEntityTypeOrWrapperStereoTypeHierarchy()
		{
			string error = null;
			base.SetValidationError("TargetEntityTypeOrWrapperStereoTypeHierarchy", error);
		}

		private void ValidateDisplayName()
		{
			string error = null;
			base.SetValidationError("DisplayName", error);
		}

		/// <summary>
		/// Returns an empty string only when the type name is null or empty and the id is null.
		/// Otherwise it joins both with "|", and string.Format renders a null argument as empty.
		/// Example: ("A.B", null) gives "A.B|", while (null, null) gives "".
		/// </summary>
		public static string BuildRelationshipKey(string relationshipEntityOrWrapperTypeFullName, EntityId relationshipStereoTypeId)
		{
			if (string.IsNullOrEmpty(relationshipEntityOrWrapperTypeFullName) && relationshipStereoTypeId == null)
			{
				return string.Empty;
			}
			return string.Format("{0}|{1}", relationshipEntityOrWrapperTypeFullName, relationshipStereoTypeId);
		}

		/// <summary>
		/// Backing fields for the properties above. Only the setters write them in this class, so
		/// every change passes through the setter's equality check and notification logic.
		/// </summary>
		private string _displayName;

		private string _relationshipEntityOrWrapperTypeFullName;

		private EntityId _relationshipStereoTypeId;

		private string _relationshipStereoTypeName;

		private string _relationshipStereoTypeHierarchy;

		private string _sourceEntityTypeOrWrapperFullName;

		private string _sourceEntityTypeOrWrapperStereoTypeHierarchy;

		private string _targetEntityTypeOrWrapperFullName;

		private string _targetEntityTypeOrWrapperStereoTypeHierarchy;
	}
}
