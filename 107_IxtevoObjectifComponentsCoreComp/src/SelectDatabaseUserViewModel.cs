/*
 * Represents one selectable database user, with a full name plus a stereotype name, id and
 * hierarchy, and maps it to and from SelectDatabaseUserViewData. Only FullName travels back in
 * CopyToViewData; the stereotype values flow in from view data and are not written out. The
 * FullName and StereoTypeHierarchy setters validate before notifying, while the internal
 * StereoTypeName and StereoTypeId setters only notify. The observed ids include the stereotype id
 * alongside this view model's own EntityId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    // Generated view model class for SelectDatabaseUserViewData.
    [ViewModel(typeof(SelectDatabaseUserViewData))]
    public class SelectDatabaseUserViewModel : ValidatingViewModel
    {
        private string _fullName;
        public string FullName
        {
            get
            {
                return _fullName;
            }
            set
            {
                if (_fullName == value)
                    return;
                _fullName = value;

                Validate();
                FirePropertyChanged(nameof(FullName));
            }
        }


        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName == value)
                    return;
                _stereoTypeName = value;

                FirePropertyChanged(nameof(StereoTypeName));
            }
        }


        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Unlike the other setters, the new value is always stored, even when it matches
                // the old one; only the notification depends on the comparison.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                // Null to non-null notifies and null to null does not. From a non-null id the
                // decision rests on EqualsIgnoreVersion, so two ids it judges equal raise nothing
                // even though the stored instance changes.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged(nameof(StereoTypeId));
            }
        }


        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy == value)
                    return;
                _stereoTypeHierarchy = value;

                Validate();
                FirePropertyChanged(nameof(StereoTypeHierarchy));
            }
        }


        public SelectDatabaseUserViewModel()
        {
        }

        /// <summary>
        /// All four properties are validated together even though only the FullName and
        /// StereoTypeHierarchy setters call Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidateFullName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateFullName()
        {
            string result = null;
            SetValidationError(nameof(FullName), result);
        }

        private void ValidateStereoTypeName()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeName), result);
        }

        private void ValidateStereoTypeId()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeId), result);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeHierarchy), result);
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            var specifiedViewData = (SelectDatabaseUserViewData)viewData;
            FullName = specifiedViewData.FullName;
            StereoTypeName = specifiedViewData.StereoTypeName;
            // StereoTypeId goes through the internal setter, so a differing id notifies but does
            // not run Validate.
            StereoTypeId = specifiedViewData.StereoTypeId;
            StereoTypeHierarchy = specifiedViewData.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specifiedViewData = (SelectDatabaseUserViewData)viewData;
            // Only FullName is written back; a change made to StereoTypeHierarchy through its
            // public setter stays in the view model.
            specifiedViewData.FullName = FullName;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            // Either id is left out when null, so the sequence holds zero, one or two ids.
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        #region Custom Logic

        /// <summary>
        /// Name is read from FullName on each access; the FullName setter raises a notification for
        /// FullName only, not for Name.
        /// </summary>
        public string Name => FullName;

        #endregion
    }
}
