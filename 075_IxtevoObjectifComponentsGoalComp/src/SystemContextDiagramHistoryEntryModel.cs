/*
 * Represents one entry of a system context diagram's history, holding a single
 * ElementHistoryEntryViewModel child. The child arrives either from
 * SystemContextDiagramHistoryEntryData through ViewModelFactory or through AddChild, and in both
 * cases this model becomes its parent.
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

    [ViewModel( typeof( SystemContextDiagramHistoryEntryData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic )]
    public class SystemContextDiagramHistoryEntryModel
                    : ViewModel
    {
        #region Fields

        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        #endregion


        #region Construction

        public SystemContextDiagramHistoryEntryModel()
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


        /// <summary>
        /// Only this class can set it; the setter compares references, parents a new non-null child
        /// and notifies.
        /// </summary>
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }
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
            // The field is added even when null.
            children.Add(this._elementHistoryEntryView);
            return children;
        }

        /// <summary>
        /// Assigns the field directly, so this path raises no ElementHistoryEntryView notification,
        /// unlike CopyFromViewData. The child is parented on every path, and a child under that
        /// name that is not an ElementHistoryEntryViewModel throws InvalidCastException.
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
            var diagramHistoryEntryView = (SystemContextDiagramHistoryEntryData)viewData;

            // A null child in the data sets the property to null; otherwise the factory's instance
            // goes through the private setter, which parents it and notifies.
            ElementHistoryEntryView = diagramHistoryEntryView.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>( this, diagramHistoryEntryView.ElementHistoryEntryView ) : null;
        }

        /// <summary>
        /// Zero or one id, read from EntityId when the sequence is enumerated.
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
