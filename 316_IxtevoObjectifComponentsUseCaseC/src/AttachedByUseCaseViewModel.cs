/*
 * Holds the display state of one use case (its name, stereotype name, current state name and icon)
 * along with the ids of the use case, its stereotype and its current state, all filled from an
 * AttachedByUseCaseViewData by CopyFromViewData. Every property setter is internal and raises a
 * change notification only when the value really changes, so copying identical view data a second
 * time fires nothing. GetObservedEntityIds reports the non-null ids, and
 * GetDevianceCommandContextEntityIds offers the use case id as the context for commands.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Binds this view model to AttachedByUseCaseViewData and allows only generic extended
    /// commands.
    /// </summary>
    [ViewModel(typeof(AttachedByUseCaseViewData))]
    [ViewModelCommandSettings(supportedExtendedCommands: SupportedExtendedViewModelCommandKind.Generic)]
    public class AttachedByUseCaseViewModel : ViewModel
    {
        #region Fields

        string _useCaseName;
        string _useCaseStereoTypeName;
        byte[] _useCaseCurrentStateIcon;
        string _useCaseCurrentStateName;
        EntityId _useCaseId;
        EntityId _useCaseStereoTypeId;
        EntityId _useCaseCurrentStateId;

        #endregion

        #region Properties

        public string UseCaseName
        {
            get { return _useCaseName; }

            internal set
            {
                if (_useCaseName != value)
                {
                    _useCaseName = value;
                    FirePropertyChanged("UseCaseName");
                }
            }
        }
        public string UseCaseStereoTypeName
        {
            get { return _useCaseStereoTypeName; }

            internal set
            {
                if (_useCaseStereoTypeName != value)
                {
                    _useCaseStereoTypeName = value;
                    FirePropertyChanged("UseCaseStereoTypeName");
                }
            }
        }
        public byte[] UseCaseCurrentStateIcon
        {
            get { return _useCaseCurrentStateIcon; }

            internal set
            {
                // Arrays compare by reference here, so a new array with the same bytes still
                // counts as a change and fires a notification.
                if (_useCaseCurrentStateIcon != value)
                {
                    _useCaseCurrentStateIcon = value;
                    FirePropertyChanged("UseCaseCurrentStateIcon");
                }
            }
        }
        public string UseCaseCurrentStateName
        {
            get { return _useCaseCurrentStateName; }

            internal set
            {
                if (_useCaseCurrentStateName != value)
                {
                    _useCaseCurrentStateName = value;
                    FirePropertyChanged("UseCaseCurrentStateName");
                }
            }
        }
        public EntityId UseCaseId
        {
            get { return _useCaseId; }

            internal set
            {
                // The field takes the new value before the comparison, so an id for which
                // EqualsIgnoreVersion returns true against the old one is still stored, yet no
                // notification fires.
                var oldValue = _useCaseId;
                _useCaseId = value;

                // Fires when an id appears where there was none, or when the old id and the new
                // one are unequal under EqualsIgnoreVersion; when both are null, nothing fires.
                if ((oldValue == null && _useCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseId)))
                {
                    FirePropertyChanged("UseCaseId");
                }
            }
        }
        public EntityId UseCaseStereoTypeId
        {
            get { return _useCaseStereoTypeId; }

            internal set
            {
                var oldValue = _useCaseStereoTypeId;
                _useCaseStereoTypeId = value;

                if ((oldValue == null && _useCaseStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseStereoTypeId)))
                {
                    FirePropertyChanged("UseCaseStereoTypeId");
                }
            }
        }
        #endregion

        public AttachedByUseCaseViewModel()
        {
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type.
            var data = (AttachedByUseCaseViewData)viewData;

            // Assigning through the setters rather than the fields lets each value that actually
            // changed raise its own notification.
            UseCaseName = data.UseCaseName;
            UseCaseStereoTypeName = data.UseCaseStereoTypeName;
            UseCaseCurrentStateIcon = data.UseCaseCurrentStateIcon;
            UseCaseCurrentStateName = data.UseCaseCurrentStateName;
            UseCaseId = data.UseCaseId;
            UseCaseStereoTypeId = data.UseCaseStereoTypeId;
            UseCaseCurrentStateId = data.UseCaseCurrentStateId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            // Yields in a fixed order: this view model's own EntityId, then the use case,
            // stereotype and current state ids, skipping each one that is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (UseCaseId != null)
            {
                yield return UseCaseId;
            }

            if (UseCaseStereoTypeId != null)
            {
                yield return UseCaseStereoTypeId;
            }

            if (UseCaseCurrentStateId != null)
            {
                yield return UseCaseCurrentStateId;
            }
        }
        public EntityId UseCaseCurrentStateId
        {
            get { return _useCaseCurrentStateId; }

            internal set
            {
                var oldValue = _useCaseCurrentStateId;
                _useCaseCurrentStateId = value;

                // Same change rule as UseCaseId: the value is always stored, but the notification
                // depends on EqualsIgnoreVersion.
                if ((oldValue == null && _useCaseCurrentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_useCaseCurrentStateId)))
                {
                    FirePropertyChanged("UseCaseCurrentStateId");
                }
            }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Only the use case id is offered as context; the stereotype and state ids are not
            // part of it.
            yield return UseCaseId;
        }
    }
}
