/*
 * Holds the state of a dialog for an internal block diagram: name, description, diagram
 * description, tab position settings, read-only and open-diagram flags, and an
 * ElementStateViewModel child that carries the stereotype. CopyFromViewData loads from
 * InternalBlockDiagramDialogData, obtaining the element child through ViewModelFactory and setting
 * OpenDiagram when Version is 0. CopyToViewData writes name, descriptions, tab settings and the
 * element's view data back. Validate runs after most edits and can report two errors, an empty
 * name and a missing element or stereotype, while ProcessResultAction just stores a callback that
 * takes a ViewModel.
 */
using System;
using System.Diagnostics;
using System.Windows.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(InternalBlockDiagramDialogData))]
    // Generated on request of view - manual modifications will not be updated automatically!
    public class InternalBlockDiagramDialogModel : ValidatingViewModel, IDialogModel
    {
        #region Name
        private string _name;
        public string Name
        {
            [DebuggerStepThrough]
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
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private void ValidateName()
        {
            string result = null;
            // IsNullOrEmpty catches only null and "", so a name of " " passes and clears the
            // error.
            if (string.IsNullOrEmpty(_name)) result = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            SetValidationError(nameof(Name), result);
        }
        #endregion
        #region ProcessResultAction
        /// <summary>
        /// Plain storage: replacing the callback runs no validation and raises no notification.
        /// </summary>
        private System.Action<Ixtevo.RiaFramework.RiaViewModel.ViewModel> _ProcessResultAction;
        
        public System.Action<Ixtevo.RiaFramework.RiaViewModel.ViewModel> ProcessResultAction
        {
            [DebuggerStepThrough]
            get
            {
                return _ProcessResultAction;
            }
            set
            {
                _ProcessResultAction = value;
            }
        }
        #endregion
        public InternalBlockDiagramDialogModel()
        {

        }
        #region OpenDiagram
        private bool _openDiagram;
        public bool OpenDiagram
        {
            [DebuggerStepThrough]
            get
            {
                return _openDiagram;
            }
            set
            {
                // No change check and no Validate: every assignment, even of the current value,
                // raises a notification.
                _openDiagram = value;
                FirePropertyChanged(nameof(OpenDiagram));
            }
        }
        private void ValidateOpenDiagram()
        {
            string result = null;
            SetValidationError(nameof(OpenDiagram), result);
        }
        #endregion
        #region Element
        private ElementStateViewModel _element;
        public ElementStateViewModel Element
        {
            [DebuggerStepThrough]
            get
            {
                return _element;
            }
            set
            {
                // Compared by reference, so reassigning the same element does nothing.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    // A new element gets this model as parent before Validate and the notification
                    // run; assigning null does not detach the previous element here.
                    if (_element != null) _element.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }
        private void ValidateElement()
        {
            string result = null;
            // Reports an error when there is no element or the element has no StereoTypeId; a
            // dialog with a valid name but an element lacking a stereotype still fails.
            if (_element == null || _element.StereoTypeId == null) result = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            SetValidationError(nameof(Element), result);
        }
        #endregion
        /// <summary>
        /// Runs all eight validators; only ValidateName and ValidateElement can produce a non-null
        /// error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateOpenDiagram();
            ValidateDescription();
            ValidateDiagramDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateProcessResultAction();

        }
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The single element child is appended to the base list.
            children.Add(_element);
            return children;
        }
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Assigns the field directly, bypassing the Element setter, so no Validate or
            // notification runs; the parent is still set below.
            if (propertyName == nameof(Element)) _element = (ElementStateViewModel)childViewModel;
            else base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            
            var vd = (InternalBlockDiagramDialogData)viewData;
            Name = vd.Name;
            Description = vd.Description;
            DiagramDescription = vd.DiagramDescription;
            TabPositionSettings = vd.TabPositionSettings;
            // Null view data clears Element; otherwise the child comes from ViewModelFactory with
            // this model as owner. Going through the setter means a different instance validates
            // and notifies.
            Element = vd.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, vd.Element) : null;
            // OpenDiagram becomes true only when Version is 0; later loads leave it as it is, and
            // it is never read from the view data.
            if (Version == 0)
            {
                OpenDiagram = true;
            }

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            
            var vd = (InternalBlockDiagramDialogData)viewData;
            vd.Name = Name;
            vd.Description = Description;
            vd.DiagramDescription = DiagramDescription;
            // The element contributes its own view data, or null when absent; OpenDiagram,
            // IsReadOnly and ProcessResultAction are not written back.
            vd.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            vd.TabPositionSettings = TabPositionSettings;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id, this model's own, and nothing when it is null.
            if (EntityId != null)
                yield return EntityId;
        }
        #region Description
        private string _description;
        public string Description
        {
            [DebuggerStepThrough]
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }
        private void ValidateDescription()
        {
            string result = null;
            SetValidationError(nameof(Description), result);
        }
        #endregion
        #region DiagramDescription
        private string _diagramDescription;
        public string DiagramDescription
        {
            [DebuggerStepThrough]
            get
            {
                return _diagramDescription;
            }
            set
            {
                if (_diagramDescription != value)
                {
                    var oldValue = _diagramDescription;
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(DiagramDescription));
                }
            }
        }
        private void ValidateDiagramDescription()
        {
            string result = null;
            SetValidationError(nameof(DiagramDescription), result);
        }
        #endregion
        #region TabPositionSettings
        private string _tabPositionSettings;
        public string TabPositionSettings
        {
            [DebuggerStepThrough]
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }
        private void ValidateTabPositionSettings()
        {
            string result = null;
            SetValidationError(nameof(TabPositionSettings), result);
        }
        #endregion
        #region IsReadOnly
        private bool _isReadOnly;
        public bool IsReadOnly
        {
            [DebuggerStepThrough]
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Notifies only on a real change and, unlike the other public setters here, does
                // not run Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            string result = null;
            SetValidationError(nameof(IsReadOnly), result);
        }
        #endregion
        #region ProcessResultAction Validation
        private void ValidateProcessResultAction()
        {
            string result = null;
            SetValidationError(nameof(ProcessResultAction), result);
        }
        #endregion
    }
}
