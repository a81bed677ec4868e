/*
 * Holds the choices for a check-in query: an upload path, the entity id of a root directory, and
 * whether new files are included. Each setter re-runs Validate, which checks all three properties,
 * and the root directory id is also added to the observed entity ids next to the model's own id.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Both copy methods cast to QueryCheckInFilesViewData, so any other ViewData passed in throws
    /// InvalidCastException.
    /// </summary>
    [ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryCheckInFilesViewData))]
    public class QueryCheckInFilesViewModel : ValidatingViewModel
    {
        public QueryCheckInFilesViewModel()
        {
        }

        #region UploadFilePath

        private string _uploadFilePath;

        public string UploadFilePath
        {
            get
            {
                return _uploadFilePath;
            }
            set
            {
                if (_uploadFilePath != value)
                {
                    _uploadFilePath = value;
                    // Validate runs before the notification, so listeners reacting to the change
                    // already see the updated validation state.
                    Validate();

                    FirePropertyChanged("UploadFilePath");
                }
            }
        }

        /// <summary>
        /// Checks all three properties on every call; each validator currently reports a null
        /// message for its key.
        /// </summary>
        protected override void Validate()
        {
            ValidateUploadFilePath();
            ValidateRootDirectoryProductEntityId();
            ValidateIncludeNewFiles();
        }

        private void ValidateUploadFilePath()
        {
            string message = null;

            SetValidationError("UploadFilePath", message);
        }

        /// <summary>
        /// The values go through the setters, so unchanged strings and booleans cause no
        /// notification, and the id's setter applies its own version-insensitive rule.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var theViewData = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryCheckInFilesViewData)viewData;

            UploadFilePath = theViewData.UploadFilePath;
            RootDirectoryProductEntityId = theViewData.RootDirectoryProductEntityId;
            IncludeNewFiles = theViewData.IncludeNewFiles;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var theViewData = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryCheckInFilesViewData)viewData;

            theViewData.UploadFilePath = this.UploadFilePath;
            theViewData.RootDirectoryProductEntityId = this.RootDirectoryProductEntityId;
            theViewData.IncludeNewFiles = this.IncludeNewFiles;
        }

        /// <summary>
        /// Yields up to two ids, the model's own and then the root directory's; a null id is
        /// skipped, so the sequence may be empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (RootDirectoryProductEntityId != null)
            {
                yield return RootDirectoryProductEntityId;
            }
        }

        #endregion

        #region RootDirectoryProductEntityId

        private EntityId _rootDirectoryProductEntityId;

        /// <remarks generator="generated" />
        public EntityId RootDirectoryProductEntityId
        {
            get
            {
                return _rootDirectoryProductEntityId;
            }
            set
            {
                // The old value is kept so the notification decision below can compare it with the
                // new one after the field has been replaced.
                EntityId oldValue = _rootDirectoryProductEntityId;
                _rootDirectoryProductEntityId = value;
                // Storing and validating happen on every assignment, even when the id is equal to
                // the current one.
                Validate();

                // Null to null raises nothing, and null to an id raises a notification. For two
                // ids that EqualsIgnoreVersion reports as equal, such as the same entity at a
                // newer version, the new object is stored but no notification fires.
                if ((oldValue == null && _rootDirectoryProductEntityId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_rootDirectoryProductEntityId)))
                {
                    FirePropertyChanged("RootDirectoryProductEntityId");
                }
            }
        }

        private void ValidateRootDirectoryProductEntityId()
        {
            string message = null;

            SetValidationError("RootDirectoryProductEntityId", message);
        }
        #endregion

        #region IncludeNewFiles

        /// <summary>
        /// Defaults to false until the view data or the view sets it.
        /// </summary>
        private bool _includeNewFiles;

        /// <remarks generator="generated" />
        public bool IncludeNewFiles
        {
            get
            {
                return _includeNewFiles;
            }
            set
            {
                if (_includeNewFiles != value)
                {
                    _includeNewFiles = value;
                    Validate();

                    FirePropertyChanged("IncludeNewFiles");
                }
            }
        }

        private void ValidateIncludeNewFiles()
        {
            string message = null;

            SetValidationError("IncludeNewFiles", message);
        }
        #endregion

    }
}
