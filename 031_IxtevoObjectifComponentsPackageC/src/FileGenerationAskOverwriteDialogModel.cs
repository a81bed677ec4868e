/*
 * Holds a dialog's state for one file path: the path itself, merge content and three choice flags
 * (always overwrite, never overwrite, merge accepted), plus an assigned language. Values come in
 * from FileGenerationAskOverwriteDialogData in CopyFromViewData and go back in CopyToViewData,
 * both covering the same five fields. AssignedLanguage sits outside that round trip and is set
 * directly. Each of the five data setters ignores an equal value; otherwise it stores the value,
 * reruns Validate and then raises FirePropertyChanged with its name. FileName is derived from
 * FilePath on every read.
 */
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    [ViewModel(typeof(FileGenerationAskOverwriteDialogData))]
    public class FileGenerationAskOverwriteDialogModel : ValidatingViewModel
    {
        public string FilePath
        {
            get
            {
                return _filePath;
            }

            set
            {
                if (_filePath != value)
                {
                    string oldValue = _filePath;
                    _filePath = value;
                    Validate();
                    FirePropertyChanged("FilePath");
                }
            }
        }

        public string MergeContent
        {
            get
            {
                return _mergeContent;
            }

            set
            {
                if (_mergeContent != value)
                {
                    string oldValue = _mergeContent;
                    _mergeContent = value;
                    Validate();
                    FirePropertyChanged("MergeContent");
                }
            }
        }

        /// <summary>
        /// OverwriteAlways and OverwriteNever are separate fields. Nothing in this class clears one
        /// when the other is set, so both can be true at once.
        /// </summary>
        public bool OverwriteAlways
        {
            get
            {
                return _overwriteAlways;
            }

            set
            {
                if (_overwriteAlways != value)
                {
                    bool oldValue = _overwriteAlways;
                    _overwriteAlways = value;
                    Validate();
                    FirePropertyChanged("OverwriteAlways");
                }
            }
        }

        public bool OverwriteNever
        {
            get
            {
                return _overwriteNever;
            }

            set
            {
                if (_overwriteNever != value)
                {
                    bool oldValue = _overwriteNever;
                    _overwriteNever = value;
                    Validate();
                    FirePropertyChanged("OverwriteNever");
                }
            }
        }

        public bool MergeOK
        {
            get
            {
                return _mergeOK;
            }

            set
            {
                if (_mergeOK != value)
                {
                    bool oldValue = _mergeOK;
                    _mergeOK = value;
                    Validate();
                    FirePropertyChanged("MergeOK");
                }
            }
        }

        /// <summary>
        /// Runs six checks, ending with AssignedLanguage. Each passes null to SetValidationError,
        /// so none of these keys holds an error after a run.
        /// </summary>
        protected override void Validate()
        {
            ValidateFilePath();
            ValidateMergeContent();
            ValidateOverwriteAlways();
            ValidateOverwriteNever();
            ValidateMergeOK();
            ValidateAssignedLanguage();
        }

        private void ValidateFilePath()
        {
            string validationError = null;

            SetValidationError("FilePath", validationError);
        }

        private void ValidateMergeContent()
        {
            string validationError = null;

            SetValidationError("MergeContent", validationError);
        }

        private void ValidateOverwriteAlways()
        {
            string validationError = null;

            SetValidationError("OverwriteAlways", validationError);
        }

        private void ValidateDontOverwriteAlways()
        {
            string validationError = null;

            SetValidationError("DontOverwriteAlways", validationError);
        }

        private void ValidateMergeOK()
        {
            string validationError = null;

            SetValidationError("MergeOK", validationError);
        }

        /// <summary>
        /// Assignments run in the order below. Each changed property triggers its own Validate pass
        /// and notification, so a full load can run Validate up to five times.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            FileGenerationAskOverwriteDialogData sourceViewData = (FileGenerationAskOverwriteDialogData)viewData;
            FilePath = sourceViewData.FilePath;
            MergeContent = sourceViewData.MergeContent;
            OverwriteAlways = sourceViewData.OverwriteAlways;
            OverwriteNever = sourceViewData.OverwriteNever;
            MergeOK = sourceViewData.MergeOK;
        }

        /// <summary>
        /// Writes back the same five values read in CopyFromViewData; FileName and AssignedLanguage
        /// are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            FileGenerationAskOverwriteDialogData targetViewData = (FileGenerationAskOverwriteDialogData)viewData;
            targetViewData.FilePath = FilePath;
            targetViewData.MergeContent = MergeContent;
            targetViewData.OverwriteAlways = OverwriteAlways;
            targetViewData.OverwriteNever = OverwriteNever;
            targetViewData.MergeOK = MergeOK;
        }

        /// <summary>
        /// Returns the model's EntityId when present, otherwise an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #region Computed properties

        private void ValidateOverwriteNever()
        {
            string validationError = null;

            SetValidationError("OverwriteNever", validationError);
        }

        /// <summary>
        /// Derived on every read from FilePath with Path.GetFileName, so it has no field of its
        /// own. For example, a FilePath of "src/Gen/Order.cs" gives "Order.cs", and a null FilePath
        /// gives null.
        /// </summary>
        public string FileName
        {
            get
            {
                return Path.GetFileName(FilePath);
            }
        }

        /// <summary>
        /// A plain auto-property: setting it neither validates nor raises a notification, and
        /// neither CopyFromViewData nor CopyToViewData touches it.
        /// </summary>
        public ILanguage AssignedLanguage { get; set; }
        private void ValidateAssignedLanguage()
        {
            string validationError = null;

            SetValidationError("AssignedLanguage", validationError);
        }

        #endregion

        #region Fields

        private string _filePath;
        private string _mergeContent;
        private bool _overwriteAlways;
        private bool _overwriteNever;
        private bool _mergeOK;

        #endregion
    }
}
