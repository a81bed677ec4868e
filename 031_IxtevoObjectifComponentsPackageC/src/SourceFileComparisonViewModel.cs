/*
 * Represents one source file in a package comparison: a name, a stereotype name and id, and a
 * byte-array hash. CopyFromViewData loads all four from SourceFileComparisonViewData through the
 * setters, while CopyToViewData writes back only Name and StereoTypeId. GetObservedEntityIds
 * reports the file's own id and its stereotype id. PackageComparisonViewModel keeps instances of
 * this class in its SourceFiles collection.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    [ViewModel(typeof(SourceFileComparisonViewData))]
    public class SourceFileComparisonViewModel : ValidatingViewModel
    {
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            // This setter is internal and, unlike the other setters here, does not call Validate.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Validate runs on every assignment, before the change check, so even assigning an
                // equal id revalidates. The notification is raised only for null to non-null, or
                // when the old id's EqualsIgnoreVersion reports a mismatch with the new one.
                Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public byte[] Hash
        {
            get
            {
                return _hash;
            }

            set
            {
                // Arrays compare by reference. Assigning a new array with identical bytes still
                // counts as a change, while changing the stored array in place does not.
                if (_hash != value)
                {
                    byte[] oldValue = _hash;
                    _hash = value;
                    Validate();
                    FirePropertyChanged("Hash");
                }
            }
        }

        /// <summary>
        /// Runs the four per-property checks. Each passes null to SetValidationError under its key.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateHash();
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;

            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;

            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateHash()
        {
            string validationError = null;

            SetValidationError("Hash", validationError);
        }

        /// <summary>
        /// The StereoTypeId setter validates even when the value is unchanged, so a load always
        /// runs Validate at least once.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SourceFileComparisonViewData sourceViewData = (SourceFileComparisonViewData)viewData;
            Name = sourceViewData.Name;
            StereoTypeName = sourceViewData.StereoTypeName;
            StereoTypeId = sourceViewData.StereoTypeId;
            Hash = sourceViewData.Hash;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            SourceFileComparisonViewData targetViewData = (SourceFileComparisonViewData)viewData;
            targetViewData.Name = Name;
            targetViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields EntityId and then StereoTypeId, each only when non-null, so the result holds
        /// zero, one or two ids.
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

        #region Fields

        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private byte[] _hash;

        #endregion
    }
}
