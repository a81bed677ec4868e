/*
 * Lists the block operations offered by a selection dialog. A private collection is filled from
 * the dialog data or through AddChild, and it is exposed to bindings only as a read-only wrapper.
 * IsRefBlock is a plain flag that is not read from the dialog data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// View model for a block operations selection dialog.
    /// </summary>
    [ViewModel( typeof( SelectBlockOperationsDialogData ) )]
    public class SelectBlockOperationsDialogModel : ViewModel
    {
        
        public SelectBlockOperationsDialogModel()
        {
            // The wrapper is built once over the private collection and passes on its later
            // changes, so refills show up without replacing BlockOperations.
            BlockOperations = new ReadOnlyObservableCollection<SelectBlockOperationViewModel>( _blockOperations );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var dialogData = (SelectBlockOperationsDialogData)viewData;
            // The dialog is passed as parent for the operation view models in the collection.
            _blockOperations.CopyFromViewDataCollection( this, dialogData.BlockOperations );
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if ( EntityId != null )
            {
                yield return EntityId;
            }
        }

        public ReadOnlyObservableCollection<SelectBlockOperationViewModel> BlockOperations { get; private set; }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // Every listed operation is reported as a child after the base children.
            result.AddRange( _blockOperations.Cast<ViewModel>() );
            return result;
        }
        
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            if (propertyName == "BlockOperations")
            {
                // Each call appends, so the same child added twice appears twice. The cast throws
                // for any other child type.
                _blockOperations.Add( (SelectBlockOperationViewModel)childViewModel );
            }
            else
            {
                base.AddChild( childViewModel, propertyName );
            }
            childViewModel.SetParentViewModel( this );
        }

        public bool IsRefBlock { get; set; }

        private readonly ViewModelCollection<SelectBlockOperationViewModel> _blockOperations = new ViewModelCollection<SelectBlockOperationViewModel>();
    }
}
