/*
 * Holds an upload dialog's Content string and SystemUuid for binding, filled from
 * UploadDocumentDialogData. Content has an internal setter that notifies without validating, while
 * the public SystemUuid setter reruns Validate over both properties before notifying. Writing back
 * to view data sets Content.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    [ViewModel(typeof(UploadDocumentDialogData))]
    public class UploadDocumentDialogModel : ValidatingViewModel
    {
        #region Fields to back GUI properties

        private String _content;
        private Guid _systemUuid;

        #endregion

        #region GUI properties

        public String Content
        {
            get { return _content; }
            internal set
            {
                // A changed value raises PropertyChanged; unlike SystemUuid's setter, this one
                // does not call Validate itself.
                if (_content != value)
                {
                    _content = value;
                    FirePropertyChanged("Content");
                }
            }
        }
        public Guid SystemUuid
        {
            get { return _systemUuid; }
            set
            {
                // Guid is a value type, so this compares the identifiers themselves; assigning the
                // same Guid, including Guid.Empty twice, does nothing.
                if (_systemUuid != value)
                {
                    var oldValue = _systemUuid;
                    _systemUuid = value;
                    Validate();
                    FirePropertyChanged("SystemUuid");
                }
            }
        }

        #endregion

        /// <summary>
        /// Validates the view model. The GUI properties shouldn't be validated in their setters
        /// for performance and code readability reasons, but either in this method, or separately
        /// in the ViewModel subclasses, if the validation cost is low (i.e. low time-consumption).
        /// </summary>
        protected override void Validate()
        {
            // Both checks run together, so a SystemUuid change also refreshes the Content error
            // key.
            ValidateContent();
            ValidateSystemUuid();
        }

        private void ValidateContent()
        {
            String error = null;
            SetValidationError("Content", error);
        }
        private void ValidateSystemUuid()
        {
            String error = null;
            SetValidationError("SystemUuid", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type.
            var me = (UploadDocumentDialogData)viewData;
            Content = me.Content;
            // Going through the public setter means a different uuid triggers validation and a
            // change event.
            SystemUuid = me.SystemUuid;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var me = (UploadDocumentDialogData)viewData;
            me.Content = Content;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields EntityId when set, otherwise an empty sequence.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
