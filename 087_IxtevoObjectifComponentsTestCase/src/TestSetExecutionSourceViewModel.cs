/*
 * Keeps an item's editable name and stereotype data, mirroring its view data. CopyFromViewData
 * loads all four values through the setters, which validate and notify. CopyToViewData writes back
 * only Name and StereoTypeId, so StereoTypeName and StereoTypeHierarchy flow in one direction.
 * GetObservedEntityIds reports this model's own id and the stereotype id.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    #region using

    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

    #endregion

    [Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas.TestSetExecutionSourceViewData))]
    public class TestSetExecutionSourceViewModel : ValidatingViewModel
    {

        private string _name;
        private string _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;



        public string Name
        {
            get { return _name; }
            // Skips equal text; otherwise it stores the value, re-runs every validator, then
            // notifies.
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setter that skips Validate; the value comes from view data and is not
            // written back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName  = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Public here, and Validate runs before the change check on every assignment. The
            // notification fires only for null to non-null, or when the old id fails
            // EqualsIgnoreVersion against the new one, so null over null stays silent.
            set
            {
                Ixtevo.RiaFramework.RiaViewData.EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            // Loaded from view data and validated on change, but CopyToViewData never copies it
            // back.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Invoked from the Name, StereoTypeId and StereoTypeHierarchy setters; each check passes
        /// SetValidationError its property name and a null message.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string message = null;
            SetValidationError(nameof(Name), message);
        }

        private void ValidateStereoTypeName()
        {
            string message = null;
            SetValidationError(nameof(StereoTypeName), message);
        }

        private void ValidateStereoTypeId()
        {
            string message = null;
            SetValidationError(nameof(StereoTypeId), message);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string message = null;
            SetValidationError(nameof(StereoTypeHierarchy), message);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            TestSetExecutionSourceViewData testSetExecutionSource = (TestSetExecutionSourceViewData)viewData;
            Name = testSetExecutionSource.Name;
            StereoTypeName = testSetExecutionSource.StereoTypeName;
            StereoTypeId = testSetExecutionSource.StereoTypeId;
            StereoTypeHierarchy = testSetExecutionSource.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast requires TestSetExecutionSourceViewData; any other view data type throws
            // InvalidCastException.
            TestSetExecutionSourceViewData testSetExecutionSource = (TestSetExecutionSourceViewData)viewData;
            testSetExecutionSource.Name = Name;
            testSetExecutionSource.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Lazy iterator yielding EntityId and then StereoTypeId, skipping nulls. A model without a
        /// stereotype yields at most its own id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
