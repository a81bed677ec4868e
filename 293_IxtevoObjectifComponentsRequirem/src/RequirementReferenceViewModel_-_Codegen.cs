/*
 * Reference view model for a requirement, holding its name, the referenced requirement id,
 * stereotype name, id and hierarchy, and the two ids that mark a lock. CopyFromViewData loads
 * values from RequirementReferenceViewData through the setters, and CopyToViewData writes back
 * only the stereotype id, name and requirement id. All setters except StereoTypeName's run the
 * full Validate pass before notifying, and each per-property check passes a null error.
 * GetObservedEntityIds lists the non-null entity ids the model depends on, including the lock ids
 * that the hand-written part of the class uses to derive IsLocked.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using System.Collections.Generic;
    using System.Collections;
    using System.Windows;
    using System.Runtime.CompilerServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

    
    [ViewModel(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementReferenceViewData))]
	 [ViewModelCommandSettings((SupportedExtendedViewModelCommandKind.Generic))]
    public partial class RequirementReferenceViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
		
		/// <summary>
		/// Backing fields; the lock ids are also cleared or set through ResetLock and SetLock in
		/// the hand-written part of the class.
		/// </summary>
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		private EntityId _elementLockId;
		private EntityId _lockedByUserId;
		private string _name;
		private EntityId _requirementId;
        public string StereoTypeName 
		{
			get 
			{
				return _stereoTypeName;
			}
			// The internal setter only notifies and does not run Validate, unlike the other
			// setters in this class.
			internal set 
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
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
				// With no equality guard, every assignment stores and validates; notification
				// follows only when the id appears or changes beyond its version.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if((oldValue == null && _stereoTypeId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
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
				// The guard skips validation and notification when the same string is assigned
				// again.
				if (_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
    
        // Validation
        protected override void Validate()
        {
            // Runs all seven property checks; each passes a null error, clearing any error
            // recorded for that property name.
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateElementLockId();
            ValidateLockedByUserId();
            ValidateName();
            ValidateRequirementId();
        }

        private void ValidateStereoTypeName()
        {
			string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        } 
        private void ValidateStereoTypeId()
        {
			string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        } 
        private void ValidateStereoTypeHierarchy()
        {
			string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        } 
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for other view data types; the lock ids are
            // loaded here even though CopyToViewData never writes them back.
            var data = (RequirementReferenceViewData)viewData;
            
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            ElementLockId = data.ElementLockId;
            LockedByUserId = data.LockedByUserId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            Name = data.Name;
            RequirementId = data.RequirementId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only these three values go back to the view data; stereotype name and hierarchy and
            // both lock ids flow one way, from view data into the model.
            var data = (RequirementReferenceViewData)viewData;
            
            data.StereoTypeId = StereoTypeId;
            data.Name = Name;
            data.RequirementId = RequirementId;
        }
        
		protected override IEnumerable<EntityId> GetObservedEntityIds()
	    {
	        // Yields lazily the model's own id, then the stereotype, element lock, locking user
	        // and requirement ids, skipping any that are null.
	        if (EntityId != null)
	        {
	            yield return EntityId;
	        }
            var id0 = StereoTypeId;
            if (id0 != null)
            {
	            yield return id0;
            }
            var id2 = ElementLockId;
            if (id2 != null)
            {
	            yield return id2;
            }
            var id3 = LockedByUserId;
            if (id3 != null)
            {
	            yield return id3;
            }
            var id5 = RequirementId;
            if (id5 != null)
            {
	            yield return id5;
            }
	    }
        
        public EntityId ElementLockId 
		{
			get 
			{
				return _elementLockId;
			}
			set 
			{
				// Setting null, as ResetLock does, stores it and validates; whether that notifies
				// depends on how EqualsIgnoreVersion treats null.
				var oldValue = _elementLockId;
				_elementLockId = value;
				Validate();
				if((oldValue == null && _elementLockId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementLockId)))
				{
					FirePropertyChanged("ElementLockId");
				}
			}
		}
		private void ValidateElementLockId()
        {
			string validationError = null;
            SetValidationError("ElementLockId", validationError);
        } 
		public EntityId LockedByUserId 
		{
			get 
			{
				return _lockedByUserId;
			}
			set 
			{
				// SetLock writes this with the session user's id, so a repeated SetLock for the
				// same user, equal ignoring version, raises no notification.
				var oldValue = _lockedByUserId;
				_lockedByUserId = value;
				Validate();
				if((oldValue == null && _lockedByUserId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_lockedByUserId)))
				{
					FirePropertyChanged("LockedByUserId");
				}
			}
		}
		private void ValidateLockedByUserId()
        {
			string validationError = null;
            SetValidationError("LockedByUserId", validationError);
        } 
		public string Name 
		{
			get 
			{
				return _name;
			}
			set 
			{
				// A string equality guard, so reassigning the same name neither validates nor
				// notifies.
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		private void ValidateName()
        {
			string validationError = null;
            SetValidationError("Name", validationError);
        } 
		public EntityId RequirementId 
		{
			get 
			{
				return _requirementId;
			}
			set 
			{
				// The requirement id is also the single id yielded as deviance command context, so
				// a change here changes that context.
				var oldValue = _requirementId;
				_requirementId = value;
				Validate();
				if((oldValue == null && _requirementId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
				{
					FirePropertyChanged("RequirementId");
				}
			}
		}
		private void ValidateRequirementId()
        {
			string validationError = null;
            SetValidationError("RequirementId", validationError);
        }		
    }
}
