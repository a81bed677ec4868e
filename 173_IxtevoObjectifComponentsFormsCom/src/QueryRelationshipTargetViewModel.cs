/*
 * View model for one target of a query relationship: it holds the Key, Name, StereoTypeName and
 * TypeName strings, three child collections of extra query properties, enum properties and
 * relationships, and further entity ids and state values. CopyFromViewData fills it from a
 * QueryRelationshipTargetViewData and CopyToViewData writes it back, so the two methods must
 * handle the same set of fields. Every property setter re-runs the full Validate pass before
 * raising its change event. GetObservedEntityIds and GetDevianceCommandContextEntityIds report the
 * entity ids that the base view model watches and uses as command context.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;

namespace  Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[ViewModelAttribute(typeof(QueryRelationshipTargetViewData))]
    [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public partial class QueryRelationshipTargetViewModel : ValidatingViewModel, IQueryPropertyValue
    {
        #region Deviance

        /// <summary>
        /// Returns the context when a command is executed on the view model.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // The command context is always a one-element array built from TargetEntityId,
            // whatever the other ids hold.
            return new EntityId[] { TargetEntityId };
        }

        #endregion
        #region Properties

		private string _key;
		public string Key
		{
			get { return _key; }
			set
			{
				// The setter does nothing when the new string equals the stored one, so setting
				// the same value twice raises no event and runs no validation.
				if (_key != value)
				{
					var oldValue = _key;
					_key = value;
					// Validate runs the whole validation pass, not only the check for Key, and it
					// runs before FirePropertyChanged so that listeners see the updated validation
					// errors.
					Validate();

					FirePropertyChanged("Key");
				}
			}
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();

					FirePropertyChanged("Name");
				}
			}
		}

		private string _stereoTypeName;
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			set
			{
				if (_stereoTypeName != value)
				{
					var oldValue = _stereoTypeName;
					_stereoTypeName = value;
					Validate();

					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		private string _typeName;
		public string TypeName
		{
			get { return _typeName; }
			set
			{
				if (_typeName != value)
				{
					var oldValue = _typeName;
					_typeName = value;
					Validate();

					FirePropertyChanged("TypeName");
				}
			}
		}

		#endregion

		#region ChildCollectionProperties

		/// <summary>
		/// The mutable collections stay private; the constructor wraps each one in a read-only
		/// view, so outside code can observe the children but cannot add or remove them.
		/// </summary>
		private readonly ViewModelCollection<QueryPropertyViewModel> _additionalProperties = new ViewModelCollection<QueryPropertyViewModel>();

		private readonly ViewModelCollection<QueryEnumPropertyViewModel> _additionalEnumProperties = new ViewModelCollection<QueryEnumPropertyViewModel>();

		private readonly ViewModelCollection<QueryRelationshipPropertyViewModel> _additionalRelationships = new ViewModelCollection<QueryRelationshipPropertyViewModel>();

		/// <summary>
		/// A ReadOnlyObservableCollection wraps the given list without copying it, so later changes
		/// made through CopyFromViewDataCollection show up through the public properties and raise
		/// their change notifications.
		/// </summary>
		public QueryRelationshipTargetViewModel()
		{
            AdditionalProperties = new ReadOnlyObservableCollection<QueryPropertyViewModel>(_additionalProperties);
            AdditionalEnumProperties = new ReadOnlyObservableCollection<QueryEnumPropertyViewModel>(_additionalEnumProperties);
            AdditionalRelationships = new ReadOnlyObservableCollection<QueryRelationshipPropertyViewModel>(_additionalRelationships);
            // The mapper receives this instance, so it must be created here after the collections
            // are set up rather than in a field initializer.
            _properties = new RelationshipPropertySourceMapper(this);
		}
		#endregion // ChildCollectionProperties

        #region Validation

        /// <summary>
        /// The checks run in a fixed order, one for each scalar property and each child collection;
        /// adding a property means adding its check here as well.
        /// </summary>
        protected override void Validate()
        {
            ValidateKey();
            ValidateName();
            ValidateStereoTypeName();
            ValidateTypeName();
            ValidateStereoTypeHierarchy();
            ValidateTargetEntityId();
            ValidateIsRemoved();
            ValidateIsCreated();
            ValidateRelationshipEntityId();
            ValidateCurrentStateId();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateAdditionalProperties();
            ValidateAdditionalEnumProperties();
            ValidateStereoTypeIcon();
            ValidateStereoTypeId();
            ValidatePosition();
            ValidateAdditionalRelationships();
            ValidateIsReadOnlyContextRelationship();
        }

		private void ValidateKey()
		{
			// A null error clears any earlier error recorded for Key, so with this rule Key never
			// stays invalid.
			string error = null;
			SetValidationError("Key", error);
		}

		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}

		private void ValidateTypeName()
		{
			string error = null;
			SetValidationError("TypeName", error);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException if the view data is of any other type.
			var specificViewData = (QueryRelationshipTargetViewData)viewData;

			// Each assignment goes through the property setter, so every value that changes
			// triggers a full Validate and a PropertyChanged event. Loading four changed strings,
			// for example, runs Validate four times.
			Key = specificViewData.Key;
			Name = specificViewData.Name;
			StereoTypeName = specificViewData.StereoTypeName;
			TypeName = specificViewData.TypeName;
			StereoTypeHierarchy = specificViewData.StereoTypeHierarchy;
			TargetEntityId = specificViewData.TargetEntityId;
			IsRemoved = specificViewData.IsRemoved;
			IsCreated = specificViewData.IsCreated;
			RelationshipEntityId = specificViewData.RelationshipEntityId;
			CurrentStateId = specificViewData.CurrentStateId;
			CurrentStateName = specificViewData.CurrentStateName;
			CurrentStateIcon = specificViewData.CurrentStateIcon;
			StereoTypeIcon = specificViewData.StereoTypeIcon;
			StereoTypeId = specificViewData.StereoTypeId;
			Position = specificViewData.Position;
			IsReadOnlyContextRelationship = specificViewData.IsReadOnlyContextRelationship;

			// The child collections are copied after the scalar values, and each one is given this
			// instance as the parent of the child view models it builds.
			_additionalProperties.CopyFromViewDataCollection(this, specificViewData.AdditionalProperties);
            _additionalEnumProperties.CopyFromViewDataCollection(this, specificViewData.AdditionalEnumProperties);
            _additionalRelationships.CopyFromViewDataCollection(this, specificViewData.AdditionalRelationships);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// This mirrors CopyFromViewData field by field; a field added to one method without
			// the other would be lost on a round trip.
			var specificViewData = (QueryRelationshipTargetViewData)viewData;

			specificViewData.Key = Key;
			specificViewData.Name = Name;
			specificViewData.StereoTypeName = StereoTypeName;
			specificViewData.TypeName = TypeName;
			specificViewData.StereoTypeHierarchy = StereoTypeHierarchy;
			specificViewData.TargetEntityId = TargetEntityId;
			specificViewData.IsRemoved = IsRemoved;
			specificViewData.IsCreated = IsCreated;
			specificViewData.RelationshipEntityId = RelationshipEntityId;
			specificViewData.CurrentStateId = CurrentStateId;
			specificViewData.CurrentStateName = CurrentStateName;
			specificViewData.CurrentStateIcon = CurrentStateIcon;
			specificViewData.StereoTypeIcon = StereoTypeIcon;
			specificViewData.StereoTypeId = StereoTypeId;
			specificViewData.Position = Position;
			specificViewData.IsReadOnlyContextRelationship = IsReadOnlyContextRelationship;

			// Each collection is turned back into a new list of view data of the matching type,
			// which replaces the lists that were on the view data before.
			specificViewData.AdditionalProperties = _additionalProperties.GetViewDataCollection<QueryPropertyViewData>();
            specificViewData.AdditionalEnumProperties = _additionalEnumProperties.GetViewDataCollection<QueryEnumPropertyViewData>();
            specificViewData.AdditionalRelationships = _additionalRelationships.GetViewDataCollection<QueryRelationshipPropertyViewData>();
		}
        #endregion

        #region IObservingViewModel

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Ids that are null are skipped, and the iterator runs lazily, so the ids are read
            // again on every enumeration. If only EntityId and StereoTypeId are set, the sequence
            // holds those two ids in that order.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (TargetEntityId != null)
            {
                yield return TargetEntityId;
            }
            if (RelationshipEntityId != null)
            {
                yield return RelationshipEntityId;
            }
            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        #endregion // IObservingViewModel
    }
}
