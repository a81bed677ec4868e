/*
 * Presents a derived use case as data for the UI: its name, id, identifier, stereotype name,
 * stereotype id and stereotype hierarchy. All six setters are internal, and CopyFromViewData
 * copies each value from the matching view data field. A setter raises a property-changed
 * notification only when its value differs. The class derives from ViewModel rather than
 * ValidatingViewModel, so no validation runs. The use case id and its stereotype id are reported
 * as observed entities, and the use case id is the deviance command context.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// View model for a derived use case.
    /// </summary>
    [ViewModel(typeof(DerivedUseCaseViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class DerivedUseCaseViewModel
        : ViewModel 
    { 
        #region Constructors

        /// <summary>Initializes a new instance.</summary>
        public DerivedUseCaseViewModel()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Name of the DerivedUseCase.
        /// </summary>
        public string UseCaseName
        {
            get => this._useCaseName;
            internal set
            {
                // Plain string inequality decides the notification, so assigning the same name
                // again does nothing.
                if (_useCaseName != value)
                {
                    this._useCaseName = value;
                    FirePropertyChanged(nameof(UseCaseName));
                }
            }
        }

        /// <summary>
        /// Id of the derived use case.
        /// </summary>
        public EntityId UseCaseId
        {
            get => this._useCaseId;
            internal set
            {
                // The id is stored unconditionally; only the notification depends on the
                // comparison below.
                EntityId oldValue = this._useCaseId;
                this._useCaseId = value;
                // Fires on a null-to-value change or when EqualsIgnoreVersion says the ids differ;
                // null to null, or an id EqualsIgnoreVersion treats as equal, is stored without
                // notifying.
                if ((oldValue == null && this._useCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._useCaseId)))
                    FirePropertyChanged(nameof(UseCaseId));
            }
        }

        #endregion Properties

        #region ValidatingViewModel Methods

        /// <summary>
        /// Copy all information from the view data to the view model.
        /// </summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for a different view data type; each assignment
            // goes through a setter, so only properties whose values actually change fire
            // notifications.
            DerivedUseCaseViewData duc = (DerivedUseCaseViewData)viewData;
            this.UseCaseName = duc.UseCaseName;
            this.UseCaseId = duc.UseCaseId;
            this.UseCaseStereoTypeName = duc.UseCaseStereoTypeName;
            this.UseCaseStereoTypeId = duc.UseCaseStereoTypeId;
            this.UseCaseIdentifier = duc.UseCaseIdentifier;
            this.UseCaseStereoTypeHierarchy = duc.UseCaseStereoTypeHierarchy;
        }

        /// <summary>
        /// Returns an enumerable of <see cref="EntityId"/> that are observed by this <see cref="ViewModel"/>.
        /// </summary>
        /// <returns>A enumerable of observed EntityIds.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to three ids, skipping any that are null.
            if (EntityId != null)
                yield return EntityId;

            if (UseCaseId != null)
                yield return UseCaseId;

            if (UseCaseStereoTypeId != null)
                yield return UseCaseStereoTypeId;
        }
        #endregion ValidatingViewModel Methods

        #region Fields
        private string _useCaseName;
        private EntityId _useCaseId;
        private string _useCaseStereoTypeName;
        private EntityId _useCaseStereoTypeId;
        private string _useCaseIdentifier;
        private string _useCaseStereoTypeHierarchy;
        #endregion

        #region DevianceContextProvider
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // No null check, so the single yielded element is null while UseCaseId is unset.
            yield return UseCaseId;
        }
        #endregion

        /// <summary>
        /// Name of the Stereotype of the elements.
        /// </summary>
        public string UseCaseStereoTypeName
        {
            get { return _useCaseStereoTypeName; }
            internal set
            {
                // String inequality gates the notification, as for UseCaseName.
                if (_useCaseStereoTypeName != value)
                {
                    _useCaseStereoTypeName = value;
                    FirePropertyChanged(nameof(UseCaseStereoTypeName));
                }
            }
        }

        /// <summary>
        /// Id of the stereotype.
        /// </summary>
        public EntityId UseCaseStereoTypeId
        {
            get { return _useCaseStereoTypeId; }
            internal set
            {
                // Same store-then-compare rule as UseCaseId: the value is always kept, the
                // notification only on a detected change.
                EntityId oldValue = _useCaseStereoTypeId;
                _useCaseStereoTypeId = value;
                if ((oldValue == null && _useCaseStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseStereoTypeId)))
                    FirePropertyChanged(nameof(UseCaseStereoTypeId));
            }
        }

        /// <summary>
        /// Identifier of the derived use case.
        /// </summary>
        public string UseCaseIdentifier
        {
             get => _useCaseIdentifier; 
                internal set
            {
                // Only a different identifier string is stored and announced.
                if(_useCaseIdentifier != value)
                {
                    _useCaseIdentifier = value;
                    FirePropertyChanged(nameof(UseCaseIdentifier));
                }
            }
        }

        /// <summary>
        /// StereoTypeHierarchy
        /// </summary>
        public string UseCaseStereoTypeHierarchy
        {
            get => _useCaseStereoTypeHierarchy;
            internal set
            {
                // Only a different hierarchy string is stored and announced.
                if(_useCaseStereoTypeHierarchy != value)
                {
                    _useCaseStereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(UseCaseStereoTypeHierarchy));
                }
            }
        }
    }
}
