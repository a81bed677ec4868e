/*
 * Holds a link element's name, stereotype name and id, source test case id, server element id and
 * query-only flag, with validation and change notification from ValidatingViewModel.
 * CopyFromViewData loads all six from a TestCaseVerifyReqLinkSemanticViewData through the setters.
 * CopyToViewData writes back only the name, the two ids and the flag. GetObservedEntityIds exposes
 * every non-null id, the object's own included.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    /// <summary>
    /// The attribute pairs this class with the view data type that both copy methods cast to; the
    /// cast throws for any other type.
    /// </summary>
    [ViewModel(typeof(TestCaseVerifyReqLinkSemanticViewData))]
    public class TestCaseVerifyReqLinkSemanticViewModel : ValidatingViewModel
    {
        #region Constructor

        public TestCaseVerifyReqLinkSemanticViewModel()
        {
        }

        #endregion

        /// <summary>
        /// A changed name reruns Validate before PropertyChanged, while an equal string does
        /// nothing.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Internal and without Validate; it is filled from view data and never written back.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Unlike Name, Validate runs on every assignment, even an equal one. PropertyChanged fires
        /// only for null to non-null or for a difference that ignores version.
        /// </summary>
        public EntityId SourceTestCaseId
        {
            get { return _sourceTestCaseId; }
            set
            {
                EntityId oldValue = _sourceTestCaseId;
                _sourceTestCaseId = value;
                Validate();
                if ((oldValue == null && _sourceTestCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceTestCaseId)))
                {
                    FirePropertyChanged(nameof(SourceTestCaseId));
                }
            }
        }

        public EntityId ServerElementId
        {
            get { return _serverElementId; }
            set
            {
                EntityId oldValue = _serverElementId;
                _serverElementId = value;
                Validate();
                if ((oldValue == null && _serverElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId)))
                {
                    FirePropertyChanged(nameof(ServerElementId));
                }
            }
        }

        /// <summary>
        /// No Validate here, unlike the two ids above. The id is always stored but is notified only
        /// on a change that ignores version.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Runs six checks, each passing a null error, so none of them reports a problem.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateSourceTestCaseId();
            ValidateServerElementId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateSourceTestCaseId()
        {
            string validationError = null;
            SetValidationError(nameof(SourceTestCaseId), validationError);
        }

        private void ValidateServerElementId()
        {
            string validationError = null;
            SetValidationError(nameof(ServerElementId), validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        /// <summary>
        /// Each setter decides for itself whether to validate or notify, so an unchanged Name or
        /// flag stays silent while the two ids still revalidate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            TestCaseVerifyReqLinkSemanticViewData testCaseVerifyReqLinkSemanticViewData = (TestCaseVerifyReqLinkSemanticViewData)viewData;
            
            Name = testCaseVerifyReqLinkSemanticViewData.Name;
            StereoTypeName = testCaseVerifyReqLinkSemanticViewData.StereoTypeName;
            SourceTestCaseId = testCaseVerifyReqLinkSemanticViewData.SourceTestCaseId;
            ServerElementId = testCaseVerifyReqLinkSemanticViewData.ServerElementId;
            StereoTypeId = testCaseVerifyReqLinkSemanticViewData.StereoTypeId;
            IsQueryOnly = testCaseVerifyReqLinkSemanticViewData.IsQueryOnly;
        }

        /// <summary>
        /// StereoTypeName and StereoTypeId are not written back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            TestCaseVerifyReqLinkSemanticViewData testCaseVerifyReqLinkSemanticViewData = (TestCaseVerifyReqLinkSemanticViewData)viewData;
            
            testCaseVerifyReqLinkSemanticViewData.Name = Name;
            testCaseVerifyReqLinkSemanticViewData.SourceTestCaseId = SourceTestCaseId;
            testCaseVerifyReqLinkSemanticViewData.ServerElementId = ServerElementId;
            testCaseVerifyReqLinkSemanticViewData.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Yields up to four ids in a fixed order (own entity, source test case, server element,
        /// stereotype) and skips any that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceTestCaseId != null)
            {
                yield return SourceTestCaseId;
            }

            if (ServerElementId != null)
            {
                yield return ServerElementId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Follows the Name pattern and takes part in Validate and in both copy methods.
        /// </summary>
        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                if (_isQueryOnly != value)
                {
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsQueryOnly), validationError);
        }

        private string _name;
        private string _stereoTypeName;
        private EntityId _sourceTestCaseId;
        private EntityId _serverElementId;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
    }
}
