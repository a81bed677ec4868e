/*
 * Holds a setting's name and its IsNotOpenDialog flag, copying both from and back to the view
 * data. Each setter revalidates and notifies only when its value changes. Validation sets a null
 * error for both properties, so every run clears them.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SelectTargetSettingViewData))]
    public class SelectTargetSettingViewModel : ValidatingViewModel
    {

        #region Properties

        string _name;
        public string Name
        {
            get { return _name; }
            // Validate runs before the notification, so the validation state is current when
            // listeners react.
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }


        #endregion

        #region Validation
        /// <summary>
        /// Covers both properties; each validator sets a null error for its own property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateIsNotOpenDialog();
        }
        

        void ValidateName()
        {
            String validationError = null;
            SetValidationError("Name", validationError);
		}
		#endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectTargetSettingViewData)viewData;

            // Both assignments go through the setters, so each changed value triggers Validate
            // once.
            Name = data.Name;
            IsNotOpenDialog = data.IsNotOpenDialog;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SelectTargetSettingViewData)viewData;

			data.Name = Name;
            data.IsNotOpenDialog = IsNotOpenDialog;
        }

        /// <summary>
        /// Yields only the own id, and nothing when it is null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        bool _isNotOpenDialog;

        public bool IsNotOpenDialog
        {
            get { return _isNotOpenDialog; }
            
            // Notifies and revalidates only on an actual change of the flag.
            set
            {
                if (_isNotOpenDialog != value)
                {
                    bool oldValue = _isNotOpenDialog;
                    _isNotOpenDialog = value;
                    
                    Validate();
                    FirePropertyChanged("IsNotOpenDialog");
                }
            }
        }

        private void ValidateIsNotOpenDialog()
        {
            String validationError = null;
            SetValidationError("IsNotOpenDialog", validationError);
        }


    }
}
