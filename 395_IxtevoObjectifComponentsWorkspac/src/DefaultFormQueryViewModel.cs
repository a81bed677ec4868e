/*
 * Carries a stereotype id, its name and a QueryFormForCreate flag between a
 * DefaultFormQueryViewData and bindable properties. Setters store the value, run Validate and
 * notify on a real change. CopyFromViewData and CopyToViewData move the three values across, and
 * GetObservedEntityIds reports the item's own id and the stereotype id when it is set.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    
    // NOTE: Do not change anything in this code as it is generated!
    /// <summary>
    /// The DefaultFormQueryViewModel is a ViewModel for DefaultFormQueryViewData.
    /// </summary>
    [ViewModelAttribute(typeof(DefaultFormQueryViewData))]
    public class DefaultFormQueryViewModel : ValidatingViewModel
    {
        private Boolean _queryFormForCreate;
        private EntityId _stereoTypeId;
        private String _stereoTypeName;

        public Boolean QueryFormForCreate
        {
            get { return _queryFormForCreate;}
            set
            {
                // The bool compares by value, so setting the same flag again does nothing.
                if (_queryFormForCreate != value)
                {
                
                    _queryFormForCreate = value;
                    
                    Validate();
                    FirePropertyChanged("QueryFormForCreate");
                }
            }
        }
        
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId;}
            set
            {
                // Stores and validates on every assignment, but notifies only when the id really
                // changes, ignoring version; going from null to any id counts as a change.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null 
                || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// Strings compare by value, so assigning an equal string is ignored.
        /// </summary>
        public String StereoTypeName
        {
            get { return _stereoTypeName;}
            set
            {
                if (_stereoTypeName != value)
                {
                
                    _stereoTypeName = value;
                    
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        #region Initialization
        public DefaultFormQueryViewModel()
        {
        }

        #region ViewData handling
        /// <summary>
        /// Goes through the setters, so each changed value validates and notifies, and the id is
        /// set last. An argument that is not a DefaultFormQueryViewData makes the cast throw.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DefaultFormQueryViewData defaultFormQueryViewData = (DefaultFormQueryViewData) viewData;
            StereoTypeName = defaultFormQueryViewData.StereoTypeName;
            QueryFormForCreate = defaultFormQueryViewData.QueryFormForCreate;
            StereoTypeId = defaultFormQueryViewData.StereoTypeId;
        }
        
        /// <summary>
        /// Writes the three values straight onto the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            DefaultFormQueryViewData defaultFormQueryViewData = (DefaultFormQueryViewData) viewData;
            defaultFormQueryViewData.StereoTypeName = StereoTypeName;
            defaultFormQueryViewData.QueryFormForCreate = QueryFormForCreate;
            defaultFormQueryViewData.StereoTypeId = StereoTypeId;
        }
        
        /// <summary>
        /// Lazily yields EntityId, then StereoTypeId, skipping nulls; with both null the sequence
        /// is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        #endregion ViewData handling
        
        /// <summary>
        /// Every setter calls this, and each of the three checks records a null error for its
        /// property.
        /// </summary>
        protected override void Validate()
        {
            ValidateStereoTypeName();
            ValidateQueryFormForCreate();
            ValidateStereoTypeId();
        }
        
        private void ValidateQueryFormForCreate()
        {
            String error = null;
            SetValidationError("QueryFormForCreate", error);
        }
        
        private void ValidateStereoTypeId()
        {
            String error = null;
            SetValidationError("StereoTypeId", error);
        }
        
        private void ValidateStereoTypeName()
        {
            String error = null;
            SetValidationError("StereoTypeName", error);
        }
        #endregion Initialization
    }
}
