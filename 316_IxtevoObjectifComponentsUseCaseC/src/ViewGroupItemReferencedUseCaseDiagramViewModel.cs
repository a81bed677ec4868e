/*
 * View model for a view group item that refers to a use case diagram, filled from
 * ViewGroupItemReferencedUseCaseDiagramViewData. CopyFromViewData copies the name and stereotype
 * fields through setters that notify only on change. It also gets or creates the
 * CurrentElementStateViewModel child from the nested view data. That child is kept in its own
 * field and reported to the framework through GetChildren and AddChild, which make this object its
 * parent. GetObservedEntityIds reports the item's id and its stereotype's id, and only Copy and
 * Paste are offered as command extension kinds.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// The command settings attribute below combines the Dynamic and Generic command kinds as
    /// flags.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof (global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ViewGroupItemReferencedUseCaseDiagramViewData)/* module: useCaseComponent */)]
    [global::Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettingsAttribute(global::Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Dynamic | global::Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class ViewGroupItemReferencedUseCaseDiagramViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
    {

        public override global::Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                // Copy and Paste are combined as flags; no other command extension kind is
                // returned.
                return global::Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind.Copy | global::Ixtevo.RiaFramework.RiaViewModel.CommandExtensionKind.Paste;
            }
        }
        
        public global::System.String Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(@"Name");
                }
            }
        }
        private global::System.String _name;

        /// <summary>
        /// Name of the StereoType
        /// </summary>
        public global::System.String StereoTypeName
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
                    FirePropertyChanged(@"StereoTypeName");
                }
            }
        }
        private global::System.String _stereoTypeName;
        /// <summary>
        /// EntityId of the StereoType
        /// </summary>
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                // The id is always stored. A notification is raised only for a change from null to
                // non-null, or for a difference that EqualsIgnoreVersion detects, so a change of
                // version alone is silent.
                if (oldStereoTypeId == null && _stereoTypeId != null || oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(@"StereoTypeId");
                }
            }
        }
        private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
        /// <summary>
        /// Hierarchical List of the Stereotype and all parent Stereotypes
        /// </summary>
        public global::System.String StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(@"StereoTypeHierarchy");
                }
            }
        }
        private global::System.String _stereoTypeHierarchy;

        /// <summary>Presenter of the current state of an element.</summary>
        public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }
            // The setter is private because the child is set from CopyFromViewData. A non-null
            // child is made a child of this view model before listeners are told.
            private set
            {
                if (_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if (_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    FirePropertyChanged(@"CurrentElementStateView");
                }
            }
        }
        private global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CurrentElementStateViewModel _currentElementStateView;

        protected override global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            var childViewModels = base.GetChildren();
            // The element-state child is appended to whatever children the base class reports.
            childViewModels.Add(_currentElementStateView);
            return childViewModels;
        }
        /// <summary>
        /// Routes a child by the property it belongs to: CurrentElementStateView goes into its own
        /// field, and any other name goes to the base class.
        /// </summary>
        protected override void AddChild(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, global::System.String propertyName)
        {
            if (propertyName == @"CurrentElementStateView")
            {
                // Writes the field directly and bypasses the setter, so no PropertyChanged is
                // raised here; the parent is set just below.
                _currentElementStateView = (global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CurrentElementStateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Every child gets this view model as its parent, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }
        protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws for view data of another type.
            var data = (global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ViewGroupItemReferencedUseCaseDiagramViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // GetOrCreate receives this view model together with the nested view data, and null
            // nested data clears the child. The setter then sets the parent and notifies only if
            // the instance changed.
            CurrentElementStateView = data.CurrentElementStateView != null ? global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
        }

        protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            // Null ids are skipped, so zero, one or two ids are yielded.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
