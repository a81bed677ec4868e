/*
 * Validating dialog view model that holds a login and a password entered by the user. Both values
 * are copied from ReAuthenticationDialogData and written back to it. Each setter ignores an equal
 * value; otherwise it stores the new value, reruns Validate and raises PropertyChanged. Validate's
 * two checks each pass a null error. Only the model's own EntityId is observed.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// A dialogview for instances of persistent class <see cref="Ixtevo.Objectif.CoreComponentModel.ReAuthenticationDialog"/>.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ReAuthenticationDialogData))]
    
    public partial class ReAuthenticationDialogModel : ValidatingViewModel 
    {
        #region Fields

        private string _login;
        private string _password;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Get and set the value of the property "Login".
        /// </summary>
        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                // String comparison is by content, so re-entering the same login causes no
                // validation or notification.
                if (_login != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _login = value;
                    // Validate runs before PropertyChanged, so bound error displays are current
                    // when the change arrives.
                    Validate();
                    FirePropertyChanged(nameof(Login));
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "Password".
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                // Same content comparison as Login, so an unchanged password is ignored.
                if (_password != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _password = value;
                    // The password goes through the same validate-then-notify order as the login.
                    Validate();
                    FirePropertyChanged(nameof(Password));
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of <see cref="ReAuthenticationDialogModel"/>.
        /// </summary>
        public ReAuthenticationDialogModel() 
        {
        }

        #region Validation

        protected override void Validate()
        {
            ValidateLogin();
            // Login is checked first, then Password. Each check overwrites only its own property's
            // error.
            ValidatePassword();
        }


        private void ValidateLogin()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null, so an empty or null login gets no error here.
            SetValidationError(nameof(Login), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidatePassword()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null, so an empty or null password gets no error here.
            SetValidationError(nameof(Password), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }
        #endregion Validation

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ReAuthenticationDialogData)viewData;
            // Goes through the setters, so each changed value validates and notifies. When both
            // change, Validate runs twice.
            Login = castedData.Login;
            Password = castedData.Password;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ReAuthenticationDialogData)viewData;
            // Both current values are written back, including null ones.
            castedData.Login = Login;
            castedData.Password = Password;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                // A dialog not yet bound to an entity observes nothing.
                yield return EntityId;
            }
        }
    }
}
