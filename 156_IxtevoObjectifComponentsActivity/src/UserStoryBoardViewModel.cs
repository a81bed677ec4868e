/*
 * View model for a user story board with a name and a stereotype link. CopyFromViewData sets the
 * name, stereotype name, id and hierarchy. CopyToViewData returns only the name and stereotype id,
 * so the stereotype name and hierarchy are shown but never saved from here. Every validation rule
 * passes a null message, so validation only resets each property's error.
 * TryGetDynamicOpenViewCommand builds a command that later resolves the board's open view through
 * UserStoryBoardCommandsOpenCommand and shows it in the document host.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(UserStoryBoardViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class UserStoryBoardViewModel : ValidatingViewModel
    {
        
        private string _name;
        
        private string _stereoTypeName;
        
        private EntityId _stereoTypeId;
        
        private string _stereoTypeHierarchy;
        

        /// <summary>
        /// Always returns true for this view model.
        /// </summary>
        public override bool RefreshViewOnManualChildRefresh => true;

        /// <summary>
        /// A real change re-runs the full Validate pass before notifying.
        /// </summary>
        public string Name
        {
            get { return _name; }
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
        
        /// <summary>
        /// Display-only; the internal setter does not validate and the value is not written back.
        /// </summary>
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
        
        /// <summary>
        /// Stores and validates on every set, but notifies only when the id goes from null to
        /// non-null or changes apart from its version.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        /// <summary>
        /// Has a public setter that validates on change, yet CopyToViewData does not save it.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public UserStoryBoardViewModel()
        {
        }

        /// <summary>
        /// Runs all four rules; each passes a null message, so this pass clears any earlier error
        /// on these properties.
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
            string validationMessage = null;
            
            SetValidationError("Name", validationMessage);
        }
        
        private void ValidateStereoTypeName()
        {
            string validationMessage = null;
            
            SetValidationError("StereoTypeName", validationMessage);
        }
        
        private void ValidateStereoTypeId()
        {
            string validationMessage = null;
            
            SetValidationError("StereoTypeId", validationMessage);
        }
        
        private void ValidateStereoTypeHierarchy()
        {
            string validationMessage = null;
            
            SetValidationError("StereoTypeHierarchy", validationMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            UserStoryBoardViewData vd = (UserStoryBoardViewData) viewData;

            Name = vd.Name;
            StereoTypeName = vd.StereoTypeName;
            StereoTypeId = vd.StereoTypeId;
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            UserStoryBoardViewData vd = (UserStoryBoardViewData) viewData;
            vd.Name = this.Name;
            vd.StereoTypeId = StereoTypeId;
        }
        

        /// <summary>
        /// Lazily yields this board's id and then the stereotype id, skipping any that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Always succeeds. The name and id are captured when the command is built, while the first
        /// lambda reads EntityId again when it runs.
        /// </summary>
        public override bool TryGetDynamicOpenViewCommand(out DynamicProceedToNextViewCmd dynamicProceedToNextViewCmd)
        {
            dynamicProceedToNextViewCmd = new DynamicProceedToNextViewCmd(
                EntityId.Id, 
                this.Name,
                "UserStoryBoard",
                viewModelToShow =>
                {
                    // The open command is scoped to this board's entity through the deviance
                    // context before it asks which view model to open next.
                    UserStoryBoardCommandsOpenCommand openCommand = new UserStoryBoardCommandsOpenCommand();
                    openCommand.SetDevianceContextEntityId(this, this.EntityId);
                    return openCommand.QueryViewModelToProceed(this);
                },
                viewModelToShow => { Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true); },
                this);
            return true;
        }
    }
}
