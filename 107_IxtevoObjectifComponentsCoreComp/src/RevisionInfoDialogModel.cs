/*
 * Backs a dialog that collects a revision description and two options: creating a revision even
 * without changes, and publishing it. It also derives whether publishing is offered at all.
 * CopyFromViewData loads the description and options through their setters, then computes
 * IsPublishAvailable from the view data's entity type. CopyToViewData writes back only the
 * description and the two options; availability is never copied out. Validate covers all four
 * properties, and the dialog observes only its own EntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for the revision info dialog.
    /// </summary>
    [ViewModel(typeof(RevisionInfoDialogData))]
    public class RevisionInfoDialogModel : ValidatingViewModel
    {
        #region Constructor

        public RevisionInfoDialogModel()
        {
        }

        #endregion

        #region External Interface

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    string oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs the four checks in a fixed order; each passes null for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidateCreateRevisionForUnchangedEntities();
            ValidatePublishRevision();
            ValidateIsPublishAvailable();
        }

        private void ValidateDescription()
        {
            string validationError = null;
            
            SetValidationError("Description", validationError);
        }

        #endregion

        #region ViewData handling

        protected override void CopyFromViewData(ViewData viewData)
        {
            RevisionInfoDialogData vvm = (RevisionInfoDialogData)viewData;
            Description = vvm.Description;
            CreateRevisionForUnchangedEntities = vvm.CreateRevisionForUnchangedEntities;
            PublishRevision = vvm.PublishRevision;

            // Publishing is offered only when the view data's EntityId is non-null and its
            // EntityTypeId equals the full Project type name exactly. A null id or any other type
            // gives false. This reads viewData.EntityId rather than the view model's own EntityId.
            IsPublishAvailable = viewData.EntityId != null && viewData.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
        }

        /// <summary>
        /// Yields the dialog's own id when set, otherwise nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }       

        /// <summary>
        /// IsPublishAvailable is left out because it is recomputed from the entity type on every
        /// CopyFromViewData.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            RevisionInfoDialogData vvm = (RevisionInfoDialogData)viewData;
            vvm.Description = Description;
            vvm.CreateRevisionForUnchangedEntities = CreateRevisionForUnchangedEntities;
            vvm.PublishRevision = PublishRevision;
        }

        #endregion

        #region Public Properties 

        private bool _createRevisionForUnchangedEntities;

        /// <summary>
        /// Determines, whether the revision should be created when no changes exist,
        /// or it should be rejected with an error message.
        /// </summary>
        public bool CreateRevisionForUnchangedEntities
        {
            get { return _createRevisionForUnchangedEntities; }
            set
            {
                // A changed value is stored, Validate runs, and then the notification fires.
                // Re-assigning the same value does nothing. PublishRevision follows the same
                // pattern.
                if (_createRevisionForUnchangedEntities != value)
                {
                    bool oldValue = _createRevisionForUnchangedEntities;
                    _createRevisionForUnchangedEntities = value;
                    Validate();
                    FirePropertyChanged("CreateRevisionForUnchangedEntities");
                }
            }
        }

        private void ValidateCreateRevisionForUnchangedEntities()
        {
            string validationError = null;
            SetValidationError("CreateRevisionForUnchangedEntities", validationError);
        }

        private bool _publishRevision;

        /// <summary>
        /// Determines, whether the revision should be published.
        /// </summary> 
        public bool PublishRevision
        {
            get { return _publishRevision; }
            set
            {
                if (_publishRevision != value)
                {
                    bool oldValue = _publishRevision;
                    _publishRevision = value;
                    Validate();
                    FirePropertyChanged("PublishRevision");
                }
            }
        }

        private void ValidatePublishRevision()
        {
            string validationError = null;
            SetValidationError("PublishRevision", validationError);
        }

        private bool _isPublishAvailable;

        /// <summary>
        /// Determines, whether the "Publish" button is available depending on context.
        /// </summary> 
        public bool IsPublishAvailable
        {
            get { return _isPublishAvailable; }
            set
            {
                // Unlike the other setters, this one does not call Validate. An unchanged value
                // returns before notifying.
                if (_isPublishAvailable == value)
                    return;
                _isPublishAvailable = value;
                FirePropertyChanged("IsPublishAvailable");
            }
        }

        private void ValidateIsPublishAvailable()
        {
            string validationError = null;
            SetValidationError("IsPublishAvailable", validationError);
        }

        #endregion // Public Properties 
    }
}
