/*
 * Presents one kanban board entry: its name and its stereotype's name, id and hierarchy are loaded
 * from ElementKanbanBoardViewData, but only Name is written back. The model observes its own
 * entity and its stereotype, so changes to either reach it. All four validation checks pass null,
 * so validation never reports a message. Opening the board goes through a dynamic command that
 * first asks ElementKanbanBoardCommandsOpenCommand for the view model to show and then opens that
 * view model in a document pane.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    ///   View model containing element kanban board specific properties.
    /// </summary>
    [ViewModel(typeof (ElementKanbanBoardViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ElementKanbanBoardViewModel : ValidatingViewModel
    {
        private string _name;

        /// <summary>
        ///   Gets or sets the ElementKanbanBoardViewModel's Name.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // An equal value skips both validation and notification.
                if (_name != value)
                {
                    var oldProperty = _name;
                    _name = value;

                    Validate();
                    
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        
        private string _stereoTypeName;

        /// <summary>
        ///   Gets or sets the ElementKanbanBoardViewModel's StereoTypeName.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // Internal setter with no validation; filled from view data and never written back.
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

        /// <summary>
        ///   Gets or sets the ElementKanbanBoardViewModel's StereoTypeId.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // Stores every assignment but notifies only on null to an id, or when the old id
                // is not EqualsIgnoreVersion to the new one; unlike the dialog model's
                // ContextElementId it does not validate.
                var oldProperty = _stereoTypeId;
                _stereoTypeId = value;

                if (oldProperty == null && _stereoTypeId != null
                    || oldProperty != null && !oldProperty.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        
        private string _stereoTypeHierarchy;

        /// <summary>
        ///   Gets or sets the ElementKanbanBoardViewModel's StereoTypeHierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldProperty = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;

                    Validate();
                    
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
        
        /// <summary>
        ///   Initializes a new instance of the <see cref="ElementKanbanBoardViewModel" /> class.
        /// </summary>
        public ElementKanbanBoardViewModel()
        {
        }

        /// <summary>
        /// Each check passes null, so no property of this model is ever reported invalid.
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

            SetValidationError(nameof(Name), validationMessage);
        }
        
        private void ValidateStereoTypeName()
        {
            string validationMessage = null;

            SetValidationError(nameof(StereoTypeName), validationMessage);
        }
        
        private void ValidateStereoTypeId()
        {
            string validationMessage = null;

            SetValidationError(nameof(StereoTypeId), validationMessage);
        }
        
        private void ValidateStereoTypeHierarchy()
        {
            string validationMessage = null;

            SetValidationError(nameof(StereoTypeHierarchy), validationMessage);
        }

        /// <summary>
        ///   Copies from view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast, so another ViewData type throws InvalidCastException; Name and
            // StereoTypeHierarchy validate as they are set, the other two do not.
            var modelData = (ElementKanbanBoardViewData) viewData;

            Name = modelData.Name;
            StereoTypeName = modelData.StereoTypeName;
            StereoTypeId = modelData.StereoTypeId;
            StereoTypeHierarchy = modelData.StereoTypeHierarchy;
        }
        
        /// <summary>
        ///   Request for data changes on entities that are present within this view model node's subtree.
        /// </summary>
        /// <returns>An enumerable of object ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids: the model's own EntityId first, then StereoTypeId, each
            // only when not null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        
        /// <summary>
        /// Only Name is written back; the stereotype values flow one way, from view data into the
        /// model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((ElementKanbanBoardViewData)viewData).Name = Name;
        }

        public override bool TryGetDynamicOpenViewCommand(out DynamicProceedToNextViewCmd dynamicProceedToNextViewCmd)
        {
            // Always produces a command and returns true. EntityId.Id is read here, so a null
            // EntityId throws NullReferenceException. The first callback sets this model's
            // EntityId as the open command's context and returns the view model it resolves.
            dynamicProceedToNextViewCmd = new DynamicProceedToNextViewCmd(EntityId.Id, Name, "ElementKanbanBoard", viewModelToShow =>
            {
                var ElementKanbanBoardCommandsOpenCommand = new ElementKanbanBoardCommandsOpenCommand();
                ElementKanbanBoardCommandsOpenCommand.SetDevianceContextEntityId(this, EntityId);
                return ElementKanbanBoardCommandsOpenCommand.QueryViewModelToProceed(this);
            }, 
            viewModelToShow =>
            {
                // The second callback opens the resolved view model in the document content host.
                WpfViewService.PaneService.OpenInDocumentContentHost( viewModelToShow, true);
            }, this);
            return true;
        }
    }
}
