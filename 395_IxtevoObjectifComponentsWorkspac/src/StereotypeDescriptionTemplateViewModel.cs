using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// Edits one description document template entry of a stereotype, holding the template's id and
    /// display name.
    /// </summary>
    [ViewModel(typeof(StereotypeDescriptionTemplateViewData))]
    public class StereotypeDescriptionTemplateViewModel : ValidatingViewModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the description document template
        /// </summary>
        /// <value>
        /// The name of the description document template
        /// </value>
        public string DescriptionDocumentTemplateName
        {
            get { return _descriptionDocumentTemplateName; }
            set
            {
                if (_descriptionDocumentTemplateName != value)
                {
                    var oldValue = _descriptionDocumentTemplateName;
                    _descriptionDocumentTemplateName = value;
                    Validate();
                    // Validation runs before the change notification, so listeners already see the
                    // updated error state.
                    FirePropertyChanged("DescriptionDocumentTemplateName");
                }
            }
        }

        private string _descriptionDocumentTemplateName;

        /// <summary>
        /// Gets or sets the id of the description document template
        /// </summary>
        /// <value>
        /// The id of the description document template
        /// </value>
        public EntityId DescriptionDocumentTemplateId
        {
            get { return _descriptionDocumentTemplateId; }
            set {
                // This setter has no early-out. The field is written and validated on every
                // assignment, but the change event is filtered by the comparison below.
                var oldValue = _descriptionDocumentTemplateId;
                _descriptionDocumentTemplateId = value;
                Validate();
                // Ids are compared ignoring version, so a new version of the same template raises
                // no change event. Setting a non-null id to null also raises none, because
                // EqualsIgnoreVersion is called on the old value.
                if ((oldValue == null && _descriptionDocumentTemplateId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_descriptionDocumentTemplateId)))
                {
                    FirePropertyChanged("DescriptionDocumentTemplateId");
                }
            }
        }

        private EntityId _descriptionDocumentTemplateId;

        #endregion

        #region Public methods

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescriptionDocumentTemplateName();
            ValidateDescriptionDocumentTemplateId();
        }

        /// <summary>
        /// Validates the description document template name.
        /// </summary>
        private void ValidateDescriptionDocumentTemplateName()
        {
            string error = null;

            // No name rule exists yet; passing null still clears any error stored earlier under
            // this key.
            SetValidationError("DescriptionDocumentTemplateName", error);
        }

        /// <summary>
        /// Validates the description document template id
        /// </summary>
        private void ValidateDescriptionDocumentTemplateId()
        {
            string error = null;

            SetValidationError("DescriptionDocumentTemplateId", error);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Copies the view model from the specified ViewData.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (StereotypeDescriptionTemplateViewData)viewData;
            DescriptionDocumentTemplateName = typedViewData.DescriptionDocumentTemplateName;
            DescriptionDocumentTemplateId = typedViewData.DescriptionDocumentTemplateId;
        }

        /// <summary>
        /// Copies the view model to the specified ViewData.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (StereotypeDescriptionTemplateViewData)viewData;
            typedViewData.DescriptionDocumentTemplateName = DescriptionDocumentTemplateName;
            typedViewData.DescriptionDocumentTemplateId = DescriptionDocumentTemplateId;
        }

        /// <summary>
        /// Gets the observed entity ids.
        /// </summary>
        /// <returns>The <see cref="EntityId" />s to observe</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The template id is observed as well as this entry's own id, so changes to the
            // referenced template reach this view model. Null ids are skipped.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (DescriptionDocumentTemplateId != null)
            {
                yield return DescriptionDocumentTemplateId;
            }
        }
        #endregion
    }
}
