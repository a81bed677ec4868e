/*
 * Keeps one piece of text, the template content, for a DescriptionTemplateViewData record. The
 * framework loads the text through CopyFromViewData and writes it back through CopyToViewData.
 * Each real change to the text revalidates the view model and then raises PropertyChanged. The
 * only entity id it reports is its own.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    #region Using

    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    #endregion Using

    [ViewModel(typeof(DescriptionTemplateViewData))]
    public class DescriptionTemplateViewModel : ValidatingViewModel
    {
        #region Fields

        private string _templateContent;

        #endregion Fields

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionTemplateViewModel" /> class.
        /// </summary>
        public DescriptionTemplateViewModel()
            : base()
        {
          
        }
        #endregion Construction and Destruction

        /// <summary>
        /// Property TemplateContent (string) of DescriptionTemplateViewModel.
        /// </summary>
        /// <value>The TemplateContent.</value>
        public string TemplateContent
        {
            get
            {
                return _templateContent;
            }

            set
            {
                // String != compares by value, so assigning an equal string skips validation and
                // notification.
                if (_templateContent != value)
                {
                    string oldValue = _templateContent;
                    _templateContent = value;
                    // Validation runs before the notification, so handlers that read the
                    // validation state already see the errors for the new text.
                    Validate();
                    FirePropertyChanged("TemplateContent");
                }
            }
        }

        protected override void Validate()
        {
            ValidateTemplateContent();
        }

        #region Internal Validation

        private void ValidateTemplateContent()
        {
            string validationError = null;

            // Passes a null error under the key "TemplateContent", the same name the setter
            // raises.
            SetValidationError("TemplateContent", validationError);
        }
        #endregion


        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a ViewData of another type is passed.
            var localViewData = (DescriptionTemplateViewData)viewData;
            // Assigns through the setter, so a load that changes the text also revalidates and
            // raises PropertyChanged.
            TemplateContent = localViewData.TemplateContent;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (DescriptionTemplateViewData)viewData;
            localViewData.TemplateContent = TemplateContent;
        }

        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            // With no EntityId the sequence is empty; otherwise it holds exactly that one id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
    }
}
