#region Package Ixtevo.Objectif.Components.UseCaseComponent

using System;
using System.Collections.Generic;
using System.Windows.Automation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
#endregion
#region Views: Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramDialogData
#region Views: Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramDialogData

#endregion
#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(UseCaseDiagramDialogData))]
    public class UseCaseDiagramDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        private string _name;
        private bool _openDiagram;
        private string _diagramDescription;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        private DialogSettingsViewModel _dialogSettings;
        private EntityId _diagramContextId;
        private string _diagramContextName;
        private ElementStateViewModel _element;

        public UseCaseDiagramDialogModel()
        {
            Validate();
        }

        public string Name
        {
            get
            {
#if !PERF_COUNT
                return _name;
#else
 int targetDepth = PerfCountCreateEntry( "get_Name" );
 try
 {
	 return _name;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_Name", targetDepth );
 }
#endif
            }

            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");

                }
            }
        }

/*PROTECTED REGION ID(U_Ixtevo.Objectif.Components.UseCaseComponent1.UseCaseDiagramDialogModel:Element) ENABLED START*/
        public ElementStateViewModel Element
        {
            get
            {
#if !PERF_COUNT
                return _element;
#else
			int targetDepth = PerfCountCreateEntry( "get_Element" );
				try
				{
					return  _element;
				}
				finally
				{
					PerfCountLeaveEntry( "get_Element", targetDepth );
				}
#endif
            }

            set
            {
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateOpenDiagram();
            ValidateDiagramDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateDialogSettings();
            ValidateDiagramContextId();
            ValidateDiagramContextName();
        }

        private void ValidateName()
        {
            string message = null;
            if ((string.IsNullOrEmpty(_name)))
            {
                message = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError("Name", message);
        }


        private void ValidateElement()
        {
            string message = null;
            if ((_element == null) ||
                 (_element.StereoTypeId == null))
            {
                message = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }
            SetValidationError("Element", message);
        }
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.Add(_dialogSettings);

            children.Add(_element);
            return children;
        }

        /// <summary>
        /// Adds child referenced view models.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The RVF name of the referenced child.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }

            else if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {

            UseCaseDiagramDialogData persistentViewData = (UseCaseDiagramDialogData)viewData;

            Name = persistentViewData.Name;
            DiagramDescription = persistentViewData.DiagramDescription;
            TabPositionSettings = persistentViewData.TabPositionSettings;
            DiagramContextName = persistentViewData.DiagramContextName;
            DiagramContextId = persistentViewData.DiagramContextId;
            DialogSettings = persistentViewData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, persistentViewData.DialogSettings) : null;
            Element = persistentViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, persistentViewData.Element) : null;

            if (Version == 0)
            {
                OpenDiagram = true;
            }


        }

        protected override void CopyToViewData(ViewData viewData)
        {
            UseCaseDiagramDialogData persistentViewData = (UseCaseDiagramDialogData)viewData;

            persistentViewData.Name = Name;
            persistentViewData.DiagramDescription = DiagramDescription;
            persistentViewData.DiagramContextName = DiagramContextName;
            persistentViewData.DiagramContextId = DiagramContextId;

            persistentViewData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            persistentViewData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            persistentViewData.TabPositionSettings = TabPositionSettings;

        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (DiagramContextId != null)
            {

                yield return DiagramContextId;

            }
        }

        public bool OpenDiagram
        {
            get
            {
#if !PERF_COUNT
                return _openDiagram;
#else
 int targetDepth = PerfCountCreateEntry( "get_OpenDiagram" );
 try
 {
	 return _openDiagram;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_OpenDiagram", targetDepth );
 }
#endif
            }

            set
            {
                 _openDiagram = value;
                FirePropertyChanged("OpenDiagram");
                
            }
        }

        private void ValidateOpenDiagram()
        {
            string message = null;
            SetValidationError("OpenDiagram", message);
        }

        public string DiagramDescription
        {
            get
            {
#if !PERF_COUNT
                return _diagramDescription;
#else
 int targetDepth = PerfCountCreateEntry( "get_DiagramDescription" );
 try
 {
	 return _diagramDescription;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_DiagramDescription", targetDepth );
 }
#endif
            }

            set
            {
                if (_diagramDescription != value)
                {
                    var oldValue = _diagramDescription;
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged("DiagramDescription");
                    
                }
            }
        }

        private void ValidateDiagramDescription()
        {
            string message = null;
            SetValidationError("DiagramDescription", message);
        }

        public string TabPositionSettings
        {
            get
            {
#if !PERF_COUNT
                return _tabPositionSettings;
#else
 int targetDepth = PerfCountCreateEntry( "get_TabPositionSettings" );
 try
 {
	 return _tabPositionSettings;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_TabPositionSettings", targetDepth );
 }
#endif
            }

            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                    
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string message = null;
            SetValidationError("TabPositionSettings", message);
        }

        public bool IsReadOnly
        {
            get
            {
#if !PERF_COUNT
                return _isReadOnly;
#else
 int targetDepth = PerfCountCreateEntry( "get_IsReadOnly" );
 try
 {
	 return _isReadOnly;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_IsReadOnly", targetDepth );
 }
#endif
            }

            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                    
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string message = null;
            SetValidationError("IsReadOnly", message);
        }

        public DialogSettingsViewModel DialogSettings
        {
            get
            {
#if !PERF_COUNT
                return _dialogSettings;
#else
 int targetDepth = PerfCountCreateEntry( "get_DialogSettings" );
 try
 {
	 return _dialogSettings;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_DialogSettings", targetDepth );
 }
#endif
            }

            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string message = null;
            SetValidationError("DialogSettings", message);
        }

        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }

        public EntityId DiagramContextId
        {
            get
            {
#if !PERF_COUNT
                return _diagramContextId;
#else
 int targetDepth = PerfCountCreateEntry( "get_DiagramContextId" );
 try
 {
	 return _diagramContextId;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_DiagramContextId", targetDepth );
 }
#endif
            }

            set
            {
                var oldValue = _diagramContextId;
                _diagramContextId = value;
                Validate();
                if ((oldValue == null && _diagramContextId != null) ||
                   (oldValue != null &&
                    !oldValue.EqualsIgnoreVersion(_diagramContextId)))
                {
                    FirePropertyChanged("DiagramContextId");
                }
            }
        }

        public string DiagramContextName
        {
            get
            {
#if !PERF_COUNT
                return _diagramContextName;
#else
 int targetDepth = PerfCountCreateEntry( "get_DiagramContextName" );
 try
 {
	 return _diagramContextName;
 }
 finally
 {
	 PerfCountLeaveEntry( "get_DiagramContextName", targetDepth );
 }
#endif
            }

            set
            {
                if (_diagramContextName != value)
                {
                    var oldValue = _diagramContextName;
                    _diagramContextName = value;
                    Validate();
                    FirePropertyChanged("DiagramContextName");

                }
            }
        }

        private void ValidateDiagramContextId()
        {
            string message = null;
            SetValidationError("DiagramContextId", message);
        }

        private void ValidateDiagramContextName()
        {
            string message = null;
            SetValidationError("DiagramContextName", message);
        }
    }
}
#region Package Ixtevo.Objectif.Components.UseCaseComponent




#endregion
