using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Implementation of FilePropertyInfoModel
    /// </summary>
    [ViewModel(typeof(FilePropertyInfoData))]
    public partial class FilePropertyInfoModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// CopyToOutput, CustomTool and BuildAction are stored as free-form strings. None of the
        /// validation here limits which values they may hold.
        /// </summary>
        private string _copyToOutput;
        private string _customTool;
        private string _buildAction;

        #endregion //Fields

        #region Public CLR Properties

        #endregion //Public CLR Properties

        #region Constructor

        public FilePropertyInfoModel()
        {
        }
        #endregion //Constructor

        #region Public and Overriden Methods

        #endregion //Public and Overriden Methods

        #region Properties

        #region CopyToOutput
        /// <summary>
        /// CopyToOutput
        ///            
        /// </summary>
        public string CopyToOutput
        {
            get
            {
                return _copyToOutput;
            }
            set
            {
                // Equal values, compared as strings by value, skip all hooks and notifications.
                // Setting null over null does nothing.
                if (_copyToOutput != value)
                {
                    // The changing hook still sees the old value. Validation runs before
                    // PropertyChanged, so any error state is settled before bound views refresh.
                    OnCopyToOutputChanging(_copyToOutput, value);
                    _copyToOutput = value;
                    Validate();
                    FirePropertyChanged("CopyToOutput");
                    OnCopyToOutputChanged();
                }
            }
        }

        /// <summary>
        /// This method is called before CopyToOutput property value is changed
        /// </summary>
        /// <param name="oldValue">Old value of the property</param>
        /// <param name="newValue">New value of the property</param>
        partial void OnCopyToOutputChanging(string oldValue, string newValue);

        /// <summary>
        /// This method is called after CopyToOutput property value is changed
        /// </summary>
        partial void OnCopyToOutputChanged();

        /// <summary>
        /// This always clears the CopyToOutput error. Any error set for CopyToOutput is reset by
        /// the next Validate.
        /// </summary>
        private void ValidateCopyToOutput()
        {
            string errorBeforeValidate = null;
            SetValidationError("CopyToOutput", errorBeforeValidate);
        }
        #endregion //CopyToOutput

        #region CustomTool
        /// <summary>
        /// CustomTool
        ///            
        /// </summary>
        public string CustomTool
        {
            get
            {
                return _customTool;
            }
            set
            {
                if (_customTool != value)
                {
                    // This follows the same order as CopyToOutput: changing hook, store the value,
                    // validate, notify, changed hook.
                    OnCustomToolChanging(_customTool, value);
                    _customTool = value;
                    Validate();
                    FirePropertyChanged("CustomTool");
                    OnCustomToolChanged();
                }
            }
        }

        /// <summary>
        /// This method is called before CustomTool property value is changed
        /// </summary>
        /// <param name="oldValue">Old value of the property</param>
        /// <param name="newValue">New value of the property</param>
        partial void OnCustomToolChanging(string oldValue, string newValue);

        /// <summary>
        /// This method is called after CustomTool property value is changed
        /// </summary>
        partial void OnCustomToolChanged();

        private void ValidateCustomTool()
        {
            string errorBeforeValidate = null;
            SetValidationError("CustomTool", errorBeforeValidate);
        }
        #endregion //CustomTool

        #region BuildAction
        /// <summary>
        /// BuildAction
        ///            
        /// </summary>
        public string BuildAction
        {
            get
            {
                return _buildAction;
            }
            set
            {
                if (_buildAction != value)
                {
                    // This follows the same order as CopyToOutput. Equal values are skipped.
                    OnBuildActionChanging(_buildAction, value);
                    _buildAction = value;
                    Validate();
                    FirePropertyChanged("BuildAction");
                    OnBuildActionChanged();
                }
            }
        }

        /// <summary>
        /// This method is called before BuildAction property value is changed
        /// </summary>
        /// <param name="oldValue">Old value of the property</param>
        /// <param name="newValue">New value of the property</param>
        partial void OnBuildActionChanging(string oldValue, string newValue);

        /// <summary>
        /// This method is called after BuildAction property value is changed
        /// </summary>
        partial void OnBuildActionChanged();

        private void ValidateBuildAction()
        {
            string errorBeforeValidate = null;
            SetValidationError("BuildAction", errorBeforeValidate);
        }
        #endregion //BuildAction

        #endregion //Properties

        #region Validation
        /// <summary>
        /// Each setter calls this, so a change to any one of the three properties re-checks all
        /// three.
        /// </summary>
        protected override void Validate()
        {
            ValidateCopyToOutput();
            ValidateCustomTool();
            ValidateBuildAction();
        }

        #endregion //Validation

        #region CopyValues
        /// <summary>
        /// Copies the viewmodel properties from the given viewdata 
        /// </summary>
        /// <param name="viewData">ViewData to read from</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException unless the view data is a FilePropertyInfoData.
            // Each value goes through its setter, so only values that differ raise
            // PropertyChanged.
            FilePropertyInfoData data = (FilePropertyInfoData) viewData;
            CopyToOutput = data.CopyToOutput;
            CustomTool = data.CustomTool;
            BuildAction = data.BuildAction;
        }

        /// <summary>
        /// Copies the viewmodel properties to the given viewdata
        /// </summary>
        /// <param name="viewData">ViewData to write to</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            FilePropertyInfoData data = (FilePropertyInfoData) viewData;
            data.CopyToOutput = CopyToOutput;
            data.CustomTool = CustomTool;
            data.BuildAction = BuildAction;
        }
        #endregion //CopyValues

        #region PeerObservation
        /// <summary>
        /// Returns the EntityId instances that need to be observed for peer updates
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Without an EntityId, nothing is observed. Otherwise only this model's own id is
            // returned.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion //PeerObservation
    }
}
