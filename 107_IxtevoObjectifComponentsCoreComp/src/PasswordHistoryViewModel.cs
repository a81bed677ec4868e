/*
 * Validating view model for a password history record, which holds a password hash and a salt as
 * byte arrays. Both values are copied from the PasswordHistoryViewData and back to it. Each setter
 * stores a changed value, runs Validate and then raises PropertyChanged. Validate's two checks
 * each pass a null error. Only the model's own EntityId is observed.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// A NullAppModelView for instances of persistent class <see cref="Ixtevo.Objectif.CoreComponentModel.PasswordHistory"/>.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.PasswordHistoryViewData))]
    
    public partial class PasswordHistoryViewModel : ValidatingViewModel 
    {
        #region Fields

        /// <summary>
        /// Raw byte arrays. Nothing in this class inspects their contents.
        /// </summary>
        private byte[] _passwordHash;
        private byte[] _passwordSalt;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Get and set the value of the property "PasswordHash".
        /// </summary>
        public byte[] PasswordHash
        {
            get
            {
                return _passwordHash;
            }
            set
            {
                // Arrays are compared by reference. A new array with the same bytes still counts
                // as a change and triggers validation and notification. Changing the bytes inside
                // the same array does not.
                if (_passwordHash != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _passwordHash = value;
                    // Validation comes before the notification, as with the salt.
                    Validate();
                    FirePropertyChanged(nameof(PasswordHash));
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "PasswordSalt".
        /// </summary>
        public byte[] PasswordSalt
        {
            get
            {
                return _passwordSalt;
            }
            set
            {
                // Same reference comparison as for the hash: only a different array instance
                // counts as a change.
                if (_passwordSalt != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _passwordSalt = value;
                    Validate();
                    FirePropertyChanged(nameof(PasswordSalt));
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of <see cref="PasswordHistoryViewModel"/>.
        /// </summary>
        public PasswordHistoryViewModel() 
        {
        }

        #region Validation

        protected override void Validate()
        {
            // The hash is checked first, then the salt. Each call replaces only that property's
            // error.
            ValidatePasswordHash();
            ValidatePasswordSalt();
        }


        private void ValidatePasswordHash()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null, so PasswordHash carries no error whether it is null, empty or filled.
            SetValidationError(nameof(PasswordHash), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidatePasswordSalt()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Passes null, so PasswordSalt carries no error whether it is null, empty or filled.
            SetValidationError(nameof(PasswordSalt), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }
        #endregion Validation

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.PasswordHistoryViewData)viewData;
            // The hash is set before the salt. If both arrays are new instances, Validate runs
            // twice.
            PasswordHash = castedData.PasswordHash;
            PasswordSalt = castedData.PasswordSalt;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.PasswordHistoryViewData)viewData;
            // Both array references are written back to the view data as the model currently holds
            // them.
            castedData.PasswordHash = PasswordHash;
            castedData.PasswordSalt = PasswordSalt;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Neither array adds an id; only this model's own id is observed.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
