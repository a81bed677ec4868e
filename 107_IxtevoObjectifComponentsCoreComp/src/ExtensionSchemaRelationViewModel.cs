/*
 * Represents a relation from one extension schema entity to another. It holds the associated
 * ExtensionSchemaEntityViewModel as its child, together with the IsMultiple and IsSubset flags.
 * The display name, localized name and sub-element list are all read through the associated
 * entity. The entity's own property changes are handed in here and raised again under this
 * relation's property names. Check-box changes flow down to the entity through SetIsChecked and,
 * when asked, back up to a parent entity view model through UpdateParentCheckState.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(ExtensionSchemaRelationViewData))]
	public class ExtensionSchemaRelationViewModel : ValidatingViewModel
	{
		#region Constructor

		public ExtensionSchemaRelationViewModel()
		{
			// The relation subscribes to its own notifications so that any change of
			// AssociatedEntity also raises SubElements, which is derived from it.
			PropertyChanged += OnPropertyChanged;
		}

		#endregion Constructor

		#region Private Fields

		ExtensionSchemaEntityViewModel _associatedEntity;
		bool _isMultiple;
		bool _isSubset;

		#endregion Private Fields

		#region ViewModel Properties

		/// <summary>
		/// Schema entity associated to this relation
		/// </summary>
		public ExtensionSchemaEntityViewModel AssociatedEntity
		{
			get { return _associatedEntity; }
			set
			{
				if (_associatedEntity == value)
					return;

				_associatedEntity = value;

				// A non-null new entity gets this relation as its parent before validation and the
				// change notification run.
				if (_associatedEntity != null)
					_associatedEntity.SetParentViewModel(this);

				Validate();
				FirePropertyChanged(nameof(AssociatedEntity));
			}
		}

	    /// <summary>
	    /// Get display name for this relation based upon associated entity
	    /// </summary>
	    public string DisplayName => AssociatedEntity != null ? AssociatedEntity.LocalizedName : string.Empty;

		/// <summary>
		/// Null when there is no associated entity; otherwise it is the entity's own list.
		/// </summary>
		public IList SubElements => AssociatedEntity?.SubElements;

		/// <summary>
		/// Is the relation a plural form.
		/// </summary>
		public bool IsMultiple
		{
			get { return _isMultiple; }
			set
			{
				if (_isMultiple == value)
					return;

				var oldValue = _isMultiple;
				_isMultiple = value;

				Validate();
				FirePropertyChanged(nameof(IsMultiple));
			}
		}

		/// <summary>
		/// Is the relation a subset.
		/// </summary>
		public bool IsSubset
		{
			get { return _isSubset; }
			set
			{
				if (_isSubset == value)
					return;

				var oldValue = _isSubset;
				_isSubset = value;

				Validate();
				FirePropertyChanged(nameof(IsSubset));
			}
		}

		/// <summary>
		/// Get localized name for this relation based upon associated entity
		/// </summary>
		public string LocalizedName => (AssociatedEntity != null)
			? LocalizationService.Localize(AssociatedEntity.LocalizationKey).ToString()
			: string.Empty;
		#endregion ViewModel Properties

		#region Children management

		/// <summary>
		/// For AssociatedEntity the field is written directly, which skips the setter's validation
		/// and notifications; any other property name goes to the base class. In both cases the
		/// child gets this relation as its parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(AssociatedEntity))
			{
				_associatedEntity = (ExtensionSchemaEntityViewModel) childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		#endregion Children management

		#region ViewData management

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ExtensionSchemaRelationViewData) viewData;

			IsMultiple = data.IsMultiple;
			IsSubset = data.IsSubset;
			// A null entity in the view data clears the relation. Otherwise the factory returns an
			// existing or new entity view model for this parent, and the setter then parents it.
			AssociatedEntity = data.AssociatedEntity == null
				? null
				: ViewModelFactory.GetOrCreate<ExtensionSchemaEntityViewModel>(this, data.AssociatedEntity);
		}

		protected override void CopyToViewData(ViewData viewData)
  		{
			var data = (ExtensionSchemaRelationViewData) viewData;

			data.IsMultiple = IsMultiple;
			data.IsSubset = IsSubset;
			// Exports the entity as its own view data, or null when there is none.
			data.AssociatedEntity = (AssociatedEntity != null ? AssociatedEntity.GetViewData<ExtensionSchemaEntityViewData>() : null);
		}

		#endregion ViewData management

		#region Children ViewModels copy

		/// <summary>
		/// Appends the associated entity to the children list built by the base class.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_associatedEntity);
			return children;
		}

		#endregion Children ViewModels copy

		#region Observed object management

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion Observed object management

		#region Validation

		/// <summary>
		/// The validators run in the order IsMultiple, IsSubset, AssociatedEntity, and each passes
		/// a null message.
		/// </summary>
		protected override void Validate()
		{
			ValidateIsMultiple();
			ValidateIsSubset();
			ValidateAssociatedEntity();
		}

		void ValidateAssociatedEntity()
		{
			string message = null;
			SetValidationError(nameof(AssociatedEntity), message);
		}

		void ValidateIsMultiple()
		{
			string message = null;
			SetValidationError(nameof(IsMultiple), message);
		}

		void ValidateIsSubset()
		{
			string message = null;
			SetValidationError(nameof(IsSubset), message);
		}

		#endregion Validation

		#region Local interface

		public void SetIsChecked(bool? value, bool updateParent)
		{
			// With no entity nothing happens at all, not even the parent update; the nullable
			// value lets the entity's check state be true, false or null.
			if (AssociatedEntity == null)
				return;

		    AssociatedEntity.IsChecked = value;
			if (updateParent)
			    UpdateParentCheckState();
		}

		internal void VerifyCheckState()
		{
		    if (AssociatedEntity == null)
		        return;

		    // Re-applies the entity's current IsChecked, so the lasting effect is the forced
		    // parent update; for example, an entity state of null leads to SetIsChecked(null,
		    // true) and then UpdateParentCheckState.
		    SetIsChecked(AssociatedEntity.IsChecked, true);
		}

	    internal void AssociatedEntityPropertyChanged(string associatedEntityPropertyName)
	    {
	        // Takes the name of an entity property that changed; only LocalizedName and
	        // SubElements are mapped, and every other name is ignored.
	        switch (associatedEntityPropertyName)
	        {
	            case nameof(AssociatedEntity.LocalizedName):
	                FirePropertyChanged(nameof(DisplayName)); // Bubble up the relevant property change
	                break;
	            case nameof(AssociatedEntity.SubElements):
	                FirePropertyChanged(nameof(SubElements)); // Bubble up the relevant property change
	                break;
	        }
	    }

		#region Private methods

		void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Reacts only to this relation's own AssociatedEntity notification.
			if (e.PropertyName == nameof(AssociatedEntity))
			{
				FirePropertyChanged(nameof(SubElements));
			}
		}

		void UpdateParentCheckState()
		{
			// Returns early unless the parent is an ExtensionSchemaEntityViewModel; otherwise it
			// calls that parent's VerifyCheckState and InitCheckedReferenceableSubSchemasDeep in
			// that order.
			if (!(ParentViewModel is ExtensionSchemaEntityViewModel entity))
				return;

		    entity.VerifyCheckState();
            entity.InitCheckedReferenceableSubSchemasDeep();
		}

		#endregion Private methods

		#endregion Local interface
	}
}
