/*
 * Models one entry in a system context element's history around a single
 * ElementHistoryEntryViewModel child. CopyFromViewData gets that child from ViewModelFactory when
 * SystemContextElementHistoryEntryData carries one, and AddChild can also supply it. Either way
 * the child's parent is this model.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{

    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    [ViewModel( typeof( SystemContextElementHistoryEntryData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic )]
    public class SystemContextElementHistoryEntryModel
                    : ViewModel
    {
        #region Fields

        /// <summary>
        /// Set through the private property setter on load, or directly by AddChild.
        /// </summary>
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        #endregion


        #region Construction

        public SystemContextElementHistoryEntryModel()
        {
        }

        #endregion


        #region Commands

        #endregion


        #region Event Handlers

        #endregion


        #region Custom

        #endregion


        #region Properties


        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }
            // Checks the reference first; a new non-null value is parented, and the notification
            // fires for null too.
            private set
            {
                if ( _elementHistoryEntryView != value )
                {
                    _elementHistoryEntryView = value;
                    if ( _elementHistoryEntryView != null )
                    {
                        _elementHistoryEntryView.SetParentViewModel( this );
                    }
                    FirePropertyChanged( "ElementHistoryEntryView" );
                }
            }
        }

        #endregion


        #region Implementation

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Exactly one item is appended to the base list, and it is null when no child is set.
            children.Add(this._elementHistoryEntryView);
            return children;
        }

        /// <summary>
        /// Bypasses the property setter, so no notification fires on this path; a child of another
        /// type under ElementHistoryEntryView throws InvalidCastException. SetParentViewModel runs
        /// after either branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch ( propertyName )
            {
                case( "ElementHistoryEntryView" ):
                    this._elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }

            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var diagramHistoryEntryView = (SystemContextElementHistoryEntryData)viewData;

            // A null in the data sets the property to null; anything else is resolved through the
            // factory and assigned through the setter.
            ElementHistoryEntryView = diagramHistoryEntryView.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>( this, diagramHistoryEntryView.ElementHistoryEntryView ) : null;
        }

        /// <summary>
        /// Lazily yields EntityId when it is not null, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion
    }
}
