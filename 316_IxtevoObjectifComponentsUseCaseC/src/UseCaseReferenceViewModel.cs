/*
 * Shows a reference to a use case by its name, stereotype name and stereotype hierarchy, together
 * with the use case and stereotype ids. CopyFromViewData fills all five values, CopyToViewData
 * returns only the two ids, and IsReferenceViewModel marks every instance as a reference view
 * model. UseCaseId, StereoTypeId and StereoTypeHierarchy have public setters that run Validate,
 * which resets each validated property's error to null. The use case id is the one entity offered
 * as command context.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(UseCaseReferenceViewData))]
    [ViewModelCommandSettings(supportedExtendedCommands: SupportedExtendedViewModelCommandKind.Generic)]
    public class UseCaseReferenceViewModel : ValidatingViewModel
    {
        #region Fields

        string _name;
        string _stereoTypeName;
        EntityId _useCaseId;
        EntityId _stereoTypeId;
        string _stereoTypeHierarchy;

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }

            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        public string StereoTypeName
        {
            get { return _stereoTypeName; }

            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        public EntityId UseCaseId
        {
            get { return _useCaseId; }

            set
            {
                var oldValue = _useCaseId;
                // The field is overwritten first, so Validate and the comparison both see the new
                // id.
                _useCaseId = value;

                // Runs on every assignment, before the notification, whether or not the id
                // changed.
                Validate();

                // Fires when an id appears where there was none, or when the old and new ids are
                // unequal under EqualsIgnoreVersion; with both null, nothing fires.
                if ((oldValue == null && _useCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseId)))
                {
                    FirePropertyChanged("UseCaseId");
                }
            }
        }
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }

            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }

            set
            {
                // Unlike the id setters, this one validates and notifies only when the text
                // actually differs.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;

                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        #endregion

        #region Methods

        public UseCaseReferenceViewModel()
        {
        }

        /// <summary>
        /// Resets the errors of Name, StereoTypeName, UseCaseId, StereoTypeId and
        /// StereoTypeHierarchy; every helper passes a null message.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateUseCaseId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        void ValidateUseCaseName()
        {
            string errorMessage = null;
            SetValidationError("UseCaseName", errorMessage);
        }

        void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        void ValidateUseCaseId()
        {
            string errorMessage = null;
            SetValidationError("UseCaseId", errorMessage);
        }

        void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type.
            var data = (UseCaseReferenceViewData)viewData;

            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            // Both id setters validate, and so does the hierarchy setter when its text differs, so
            // one load validates two or three times; for example, an unchanged hierarchy gives two
            // calls.
            UseCaseId = data.UseCaseId;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UseCaseReferenceViewData)viewData;

            // Only the ids are written back; the name, stereotype name and hierarchy are not
            // copied out.
            data.UseCaseId = UseCaseId;
            data.StereoTypeId = StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // Yields its own EntityId, then the use case and stereotype ids, skipping each one
            // that is null; the hierarchy is text and is not observed.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (UseCaseId != null)
            {
                yield return UseCaseId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        #endregion

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Only the use case id is offered as command context.
            yield return UseCaseId;
        }

        /// <summary>
        /// Returns true for every instance of this class.
        /// </summary>
        public override bool IsReferenceViewModel => true;
    }
}
