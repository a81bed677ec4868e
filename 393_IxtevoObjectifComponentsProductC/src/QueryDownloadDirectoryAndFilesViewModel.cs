/*
 * Holds the options for downloading an element: the id of the element to download, the recursive,
 * empty-directory and classic-zip flags, and the check-out settings (a check-out flag, a
 * working-folder flag, the machine and the path). Each setter re-runs Validate, which calls all
 * eight per-property validators. The element id uses a version-insensitive rule to decide whether
 * to raise a notification, and it is observed together with the model's own id. The copy methods
 * move all eight values between the model and QueryDownloadDirectoryAndFilesViewData through the
 * setters.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Both copy methods cast to QueryDownloadDirectoryAndFilesViewData, so any other ViewData
    /// passed in throws InvalidCastException.
    /// </summary>
    [ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDownloadDirectoryAndFilesViewData))]
    public class QueryDownloadDirectoryAndFilesViewModel : ValidatingViewModel
    {
        #region Recursive

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool _recursive;

        /// <remarks generator="generated" />
        public bool Recursive
        {
            get
            {
                return _recursive;
            }
            set
            {
                // A boolean comparison makes a repeated assignment a no-op.
                if (_recursive != value)
                {
                    _recursive = value;
                    Validate();

                    FirePropertyChanged("Recursive");
                }
            }
        }

        private void ValidateRecursive()
        {
            string message = null;

            SetValidationError("Recursive", message);
        }
        #endregion

        #region EntityIdOfElementToDownload

        /// <summary>
        /// Also yielded by GetObservedEntityIds whenever it is not null.
        /// </summary>
        private EntityId _entityIdOfElementToDownload;

        /// <remarks generator="generated" />
        public EntityId EntityIdOfElementToDownload
        {
            get
            {
                return _entityIdOfElementToDownload;
            }
            set
            {
                // The previous id is saved so that it can be compared after the field has been
                // overwritten.
                EntityId oldValue = _entityIdOfElementToDownload;
                _entityIdOfElementToDownload = value;
                // Every assignment is stored and validated, even one that raises no notification.
                Validate();

                // Null to null raises nothing; null to an id raises a notification. When
                // EqualsIgnoreVersion reports the old and new ids as equal, for example the same
                // element at another version, the new id is stored silently.
                if ((oldValue == null && _entityIdOfElementToDownload != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_entityIdOfElementToDownload)))
                {
                    FirePropertyChanged("EntityIdOfElementToDownload");
                }
            }
        }

        /// <summary>
        /// Like every validator here, it checks no condition and reports a null message for its
        /// key.
        /// </summary>
        private void ValidateEntityIdOfElementToDownload()
        {
            string message = null;

            SetValidationError("EntityIdOfElementToDownload", message);
        }
        #endregion

        #region EmptyDirectories

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool _emptyDirectories;

        /// <remarks generator="generated" />
        public bool EmptyDirectories
        {
            get
            {
                return _emptyDirectories;
            }
            set
            {
                if (_emptyDirectories != value)
                {
                    _emptyDirectories = value;
                    Validate();

                    FirePropertyChanged("EmptyDirectories");
                }
            }
        }

        private void ValidateEmptyDirectories()
        {
            string message = null;

            SetValidationError("EmptyDirectories", message);
        }
        #endregion

        #region UseClassicZip

        /// <summary>
        /// Defaults to false and round-trips unchanged through the view data.
        /// </summary>
        private bool _useClassicZip;

        /// <remarks generator="generated" />
        public bool UseClassicZip
        {
            get
            {
                return _useClassicZip;
            }
            set
            {
                if (_useClassicZip != value)
                {
                    _useClassicZip = value;
                    Validate();

                    FirePropertyChanged("UseClassicZip");
                }
            }
        }

        private void ValidateUseClassicZip()
        {
            string message = null;

            SetValidationError("UseClassicZip", message);
        }
        #endregion

        #region IsCheckOut

        /// <summary>
        /// Defaults to false; the class does not tie the other check-out properties to this flag,
        /// so each can be set whatever its value.
        /// </summary>
        private bool _isCheckOut;

        /// <remarks generator="generated" />
        public bool IsCheckOut
        {
            get
            {
                return _isCheckOut;
            }
            set
            {
                if (_isCheckOut != value)
                {
                    _isCheckOut = value;
                    Validate();

                    FirePropertyChanged("IsCheckOut");
                }
            }
        }

        private void ValidateIsCheckOut()
        {
            string message = null;

            SetValidationError("IsCheckOut", message);
        }

        #endregion

        #region UseWorkingFoldersForCheckout

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool _useWorkingFoldersForCheckout;

        /// <remarks generator="generated" />
        public bool UseWorkingFoldersForCheckout
        {
            get
            {
                return _useWorkingFoldersForCheckout;
            }
            set
            {
                if (_useWorkingFoldersForCheckout != value)
                {
                    _useWorkingFoldersForCheckout = value;
                    Validate();

                    FirePropertyChanged("UseWorkingFoldersForCheckout");
                }
            }
        }

        private void ValidateUseWorkingFoldersForCheckout()
        {
            string message = null;

            SetValidationError("UseWorkingFoldersForCheckout", message);
        }
        #endregion

        #region CheckOutMachine

        /// <summary>
        /// Null until set; a value comparison skips repeated assignments.
        /// </summary>
        private string _checkOutMachine;

        /// <remarks generator="generated" />
        public string CheckOutMachine
        {
            get
            {
                return _checkOutMachine;
            }
            set
            {
                if (_checkOutMachine != value)
                {
                    _checkOutMachine = value;
                    Validate();

                    FirePropertyChanged("CheckOutMachine");
                }
            }
        }

        private void ValidateCheckOutMachine()
        {
            string message = null;

            SetValidationError("CheckOutMachine", message);
        }
        #endregion

        #region CheckOutPath

        /// <summary>
        /// Null until set.
        /// </summary>
        private string _checkOutPath;

        /// <remarks generator="generated" />
        public string CheckOutPath
        {
            get
            {
                return _checkOutPath;
            }
            set
            {
                if (_checkOutPath != value)
                {
                    _checkOutPath = value;
                    Validate();

                    FirePropertyChanged("CheckOutPath");
                }
            }
        }

        private void ValidateCheckOutPath()
        {
            string message = null;

            SetValidationError("CheckOutPath", message);
        }
        #endregion

        /// <summary>
        /// Does no setup: the flags start false, the strings start null and the element id starts
        /// null.
        /// </summary>
        public QueryDownloadDirectoryAndFilesViewModel()
        {
        }

        /// <summary>
        /// Runs all eight validators in declaration order, so a change to any one property
        /// re-checks all of them.
        /// </summary>
        protected override void Validate()
        {
            ValidateRecursive();
            ValidateEntityIdOfElementToDownload();
            ValidateEmptyDirectories();
            ValidateUseClassicZip();
            ValidateIsCheckOut();
            ValidateUseWorkingFoldersForCheckout();
            ValidateCheckOutMachine();
            ValidateCheckOutPath();
        }

        /// <summary>
        /// Setting the properties in this order means each setter's Validate call sees the values
        /// copied so far together with the earlier state of the rest.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var theViewData = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDownloadDirectoryAndFilesViewData)viewData;

            Recursive = theViewData.Recursive;
            // Goes through the version-insensitive setter, so loading a newer version of the same
            // element stores it without a notification.
            EntityIdOfElementToDownload = theViewData.EntityIdOfElementToDownload;
            EmptyDirectories = theViewData.EmptyDirectories;
            UseClassicZip = theViewData.UseClassicZip;
            IsCheckOut = theViewData.IsCheckOut;
            UseWorkingFoldersForCheckout = theViewData.UseWorkingFoldersForCheckout;
            CheckOutMachine = theViewData.CheckOutMachine;
            CheckOutPath = theViewData.CheckOutPath;
        }

        /// <summary>
        /// Writes back all eight values, including the element id exactly as stored, version
        /// included.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var theViewData = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.QueryDownloadDirectoryAndFilesViewData)viewData;

            theViewData.Recursive = this.Recursive;
            theViewData.EntityIdOfElementToDownload = this.EntityIdOfElementToDownload;
            theViewData.EmptyDirectories = this.EmptyDirectories;
            theViewData.UseClassicZip = this.UseClassicZip;
            theViewData.IsCheckOut = this.IsCheckOut;
            theViewData.UseWorkingFoldersForCheckout = this.UseWorkingFoldersForCheckout;
            theViewData.CheckOutMachine = this.CheckOutMachine;
            theViewData.CheckOutPath = this.CheckOutPath;
        }

        /// <summary>
        /// Yields up to two ids, the model's own first and then the element to download; each is
        /// skipped when null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Because the setter stores every assignment, this yields the latest id object, even
            // when its notification was suppressed.
            if (EntityIdOfElementToDownload != null)
            {
                yield return EntityIdOfElementToDownload;
            }
        }
    }
}
