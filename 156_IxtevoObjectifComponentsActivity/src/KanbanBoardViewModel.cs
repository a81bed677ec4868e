/*
 * Shows a single kanban board: an editable Name plus stereotype name, id and hierarchy loaded from
 * view data. CopyToViewData writes back only Name, and the three stereotype setters are internal.
 * The board's own id and its stereotype id are both reported as observed entities.
 * TryGetDynamicOpenViewCommand supplies a command that asks an open command for the view model to
 * show, then places it in a document pane.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(KanbanBoardViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class KanbanBoardViewModel : ValidatingViewModel
    {
        #region Properties

        private string _name;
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
                    var oldValue = _name;
                    _name = value;
                    // Validate runs only when the name changes; every rule it calls currently
                    // clears its property's error.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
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
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // Stored on every assignment, without validation.
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Raises a change when null becomes an id or the id names another entity. An id
                // differing only in version is stored silently.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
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
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        #endregion

        #region ValidatingViewModel
        /// <summary>
        /// Validates the properties of the view model.
        /// </summary>
        protected override void Validate()
        {
            // No rule here records an error, so after any Validate call this model has no property
            // errors of its own.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeHierarchy), error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (KanbanBoardViewData)viewData;

            // Assignment goes through the setters, so Name and StereoTypeHierarchy validate when
            // they change, and StereoTypeId notifies per its version-insensitive rule.
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (KanbanBoardViewData)viewData;
            // Only Name is written back; the stereotype values stay as loaded.
            data.Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the board id and the stereotype id, skipping nulls, so changes to either
            // entity can reach this view model.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion

        /// <summary>
        /// Always returns true. EntityId.Id is read as the command is built, so EntityId must be
        /// non-null here, or the access throws.
        /// </summary>
        public override bool TryGetDynamicOpenViewCommand(out DynamicProceedToNextViewCmd dynamicProceedToNextViewCmd)
        {
            dynamicProceedToNextViewCmd =
                new DynamicProceedToNextViewCmd(
                    EntityId.Id,
                    Name,
                    "KanbanBoard",
                    viewModelToShow =>
                    {
                        var command = new KanbanBoardCommandsOpenCommand();
                        // EntityId is read again when the lambda runs, so the open command gets
                        // the id current at that time, not at construction.
                        command.SetDevianceContextEntityId(this, EntityId);
                        return command.QueryViewModelToProceed(this);
                    },
                    viewModelToShow =>
                    {
                        // Receives the view model produced by the first lambda and opens it in the
                        // document content host.
                        WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
                    },
                    this);

            return true;
        }
    }
}
