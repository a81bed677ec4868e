/*
 * Represents a use case that refines a client element: the target use case's name, id and
 * stereotype hierarchy, and the client element id. Properties are filled from
 * RefiningUseCaseViewData. Every setter except TargetUseCaseName runs Validate, which refreshes
 * the error state of all four properties. CopyToViewData returns only the target use case id and
 * the client element id. The target id also forms the deviance command context, and the target and
 * client ids are both observed.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels {
        using System.Collections.Generic;
        using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
        using Ixtevo.RiaFramework.RiaViewData;
        using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel( typeof( RefiningUseCaseViewData ) ) ]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Dynamic )]
    public class RefiningUseCaseViewModel : ValidatingViewModel {
        private string _targetUseCaseName;
        private EntityId _targetUseCaseId;
        private EntityId _clientElementId;
        private string _targetUseCaseStereoTypeHierarchy;

        public RefiningUseCaseViewModel() {
        }

        #region Properties

        public string TargetUseCaseName {
            get {
                return _targetUseCaseName;
            }
            // This setter neither validates nor notifies when the value is equal. It is internal,
            // and SetTargetUseCaseName is the public route to it.
            internal set {
                if( _targetUseCaseName != value ) {
                    var oldValue = _targetUseCaseName;
                    _targetUseCaseName = value;
                    FirePropertyChanged( "TargetUseCaseName" );
                }
            }
        }

        public EntityId TargetUseCaseId {
            get {
                return _targetUseCaseId;
            }
            set {
                // The id is stored and validated on every assignment. The event fires only for a
                // null-to-set change or an identity change that ignores version, so reassigning a
                // newer version of the same use case id stays silent.
                var oldValue = _targetUseCaseId;
                _targetUseCaseId = value;
                Validate();
                if( ( oldValue == null && _targetUseCaseId != null )
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_targetUseCaseId ) ) ) {
                    FirePropertyChanged( "TargetUseCaseId" );
                }
            }
        }

        /// <summary>
        /// All four validators run together on every validated change. Each passes a null error for
        /// its property name.
        /// </summary>
        protected override void Validate() {
            ValidateTargetUseCaseName();
            ValidateTargetUseCaseId();
            ValidateClientElementId();
            ValidateTargetUseCaseStereoTypeHierarchy();
        }

        private void ValidateTargetUseCaseName() {
            string validationError = null;
            SetValidationError( "TargetUseCaseName", validationError );
        }

        private void ValidateTargetUseCaseId() {
            string validationError = null;
            SetValidationError( "TargetUseCaseId", validationError );
        }

        /// <summary>
        /// Every value goes through its setter, so the id setters validate even when their value is
        /// the same.
        /// </summary>
        protected override void CopyFromViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData ) {
            RefiningUseCaseViewData viewDataCasted = ( RefiningUseCaseViewData )viewData;
            TargetUseCaseName = viewDataCasted.TargetUseCaseName;
            TargetUseCaseId = viewDataCasted.TargetUseCaseId;
            ClientElementId = viewDataCasted.ClientElementId;
            TargetUseCaseStereoTypeHierarchy = viewDataCasted.TargetUseCaseStereoTypeHierarchy;
        }

        /// <summary>
        /// Only the two ids are written to the view data.
        /// </summary>
        protected override void CopyToViewData( Ixtevo.RiaFramework.RiaViewData.ViewData viewData ) {
            RefiningUseCaseViewData viewDataCasted = ( RefiningUseCaseViewData )viewData;
            viewDataCasted.TargetUseCaseId = TargetUseCaseId;
            viewDataCasted.ClientElementId = ClientElementId;
        }

        /// <summary>
        /// The iterator lazily yields this model's id, the target use case id and the client
        /// element id, skipping nulls.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
            if (TargetUseCaseId != null) {
                yield return TargetUseCaseId;
            }
            if (ClientElementId != null) {
                yield return ClientElementId;
            }
        }

        private void ValidateClientElementId() {
            string validationError = null;
            SetValidationError( "ClientElementId", validationError );
        }

        public EntityId ClientElementId {
            get {
                return _clientElementId;
            }
            set {
                // Follows the same rule as TargetUseCaseId: store, validate, then notify only when
                // the identity, ignoring version, has changed.
                var oldValue = _clientElementId;
                _clientElementId = value;
                Validate();
                if( ( oldValue == null && _clientElementId != null )
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_clientElementId ) ) ) {
                    FirePropertyChanged( "ClientElementId" );
                }
            }
        }

        #endregion

        /// <summary>
        /// This public method gives callers outside the assembly a way to set TargetUseCaseName
        /// through its internal setter.
        /// </summary>
        public void SetTargetUseCaseName(string value) {
            TargetUseCaseName = value;
        }

        public string TargetUseCaseStereoTypeHierarchy {
            get {
                return _targetUseCaseStereoTypeHierarchy;
            }
            set {
                // Assigning an equal string skips both validation and the event.
                if( _targetUseCaseStereoTypeHierarchy != value ) {
                    var oldValue = _targetUseCaseStereoTypeHierarchy;
                    _targetUseCaseStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged( "TargetUseCaseStereoTypeHierarchy" );
                }
            }
        }

        private void ValidateTargetUseCaseStereoTypeHierarchy() {
            string validationError = null;
            SetValidationError( "TargetUseCaseStereoTypeHierarchy", validationError );
        }

        /// <summary>
        /// The target use case id is yielded with no null check, so an unset id produces a single
        /// null element.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
            yield return TargetUseCaseId;
        }
    }
}
