/*
 * Holds only a Name for a WinFormsHostViewData record. The name is loaded through CopyFromViewData
 * and written back through CopyToViewData. Each real change to the name runs Validate, which
 * passes a null error under "Name", and then raises PropertyChanged. The only entity id it reports
 * is its own.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    #region Using

    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierValidation;


    #endregion Using

    [ViewModel(typeof(WinFormsHostViewData))]
    public class WinFormsHostViewModel : ValidatingViewModel
    {
        #region Fields

        private string _name;

        #endregion Fields

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="WinFormsHostViewModel" /> class.
        /// </summary>
        public WinFormsHostViewModel()
            : base()
        {
          
        }
        #endregion Construction and Destruction

        protected override void Validate()
        {
            ValidateName();
        }


        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type, and the assignment
            // goes through the setter, so a changed name revalidates and notifies.
            var localViewData = (WinFormsHostViewData)viewData;
            Name = localViewData.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (WinFormsHostViewData)viewData;
            localViewData.Name = Name;
        }

        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            // Yields nothing when EntityId is null, and otherwise only that id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        /// <summary>
        /// Property Name (string) of WinFormsHostViewModel.
        /// </summary>
        /// <value>The Name.</value>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Assigning an equal string is ignored, so no validation or notification happens.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validation runs before PropertyChanged so that listeners see the updated
                    // error state.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #region Internal Validation

        /// <summary>
        /// Passes a null error under "Name", the key that matches the property name.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }
        #endregion
    }
}
