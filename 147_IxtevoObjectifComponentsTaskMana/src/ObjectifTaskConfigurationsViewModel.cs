/*
 * Manages a list of task configuration view models with an optional selected entry. Items enter
 * the private collection in three ways: CreateItemInObjectifTaskConfigurations, AddChild under the
 * "ObjectifTaskConfigurations" name, or CopyFromViewData. Callers see them only through a
 * read-only wrapper. The SelectedItem getter drops a selection that is no longer in that list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantUsingDirective
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ObjectifTaskConfigurationsViewData))]
    public class ObjectifTaskConfigurationsViewModel : ViewModel
    {
        #region Std collections relations
        /// <summary>
        /// Only this class changes the collection. The read-only wrapper created in the constructor
        /// reflects every add and remove.
        /// </summary>
        private readonly ViewModelCollection<ObjectifTaskConfigurationViewModel> _objectifTaskConfigurations = new ViewModelCollection<ObjectifTaskConfigurationViewModel>();

        public ReadOnlyObservableCollection<ObjectifTaskConfigurationViewModel> ObjectifTaskConfigurations { get; private set; }

        /// <summary>
        /// When localInitialization is true, the item is built here and InitNew receives this
        /// model's EntityId and this model as parent. Otherwise ViewModelService.InitViewModel
        /// creates it. In both cases the item is added with this as owner and then returned.
        /// </summary>
        public ObjectifTaskConfigurationViewModel CreateItemInObjectifTaskConfigurations( bool localInitialization  )
        {
            ObjectifTaskConfigurationViewModel item;
            if ( localInitialization )
            {
                item = new ObjectifTaskConfigurationViewModel();
                item.InitNew( EntityId, this );
            }
            else
            {
                item = ViewModelService.InitViewModel< ObjectifTaskConfigurationViewModel >( this, 0, null );
            }
            _objectifTaskConfigurations.Add( this, item );
            return item;
        }

        public void RemoveItemFromObjectifTaskConfigurations( Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.ObjectifTaskConfigurationViewModel item )
        {
            _objectifTaskConfigurations.Remove(item);
        }

        public ObjectifTaskConfigurationsViewModel()
        {
            ObjectifTaskConfigurations = new ReadOnlyObservableCollection<ObjectifTaskConfigurationViewModel>(_objectifTaskConfigurations);
        }

        protected override List<ViewModel> GetChildren()
        {
            var elements = base.GetChildren() ;
            elements . AddRange( _objectifTaskConfigurations.Cast< ViewModel >() ); ;
            return elements;
        }

        /// <summary>
        /// Only the "ObjectifTaskConfigurations" name goes into the list, and the cast throws if
        /// the child is another view model type. SetParentViewModel runs in both branches.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            if ( propertyName == "ObjectifTaskConfigurations" )
            {
                _objectifTaskConfigurations.Add( (ObjectifTaskConfigurationViewModel) childViewModel );
            } 
            else
            {
                base . AddChild( childViewModel , propertyName ) ;
            }

            childViewModel.SetParentViewModel( this );
        }
		#endregion Std collections relations

        #region Std copying
        /// <summary>
        /// The cast requires ObjectifTaskConfigurationsViewData. The collection helper builds or
        /// updates the child items from that data's list.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
			var data = ((Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ObjectifTaskConfigurationsViewData)viewData);
			_objectifTaskConfigurations.CopyFromViewDataCollection < Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas.ObjectifTaskConfigurationViewData >( this, data.ObjectifTaskConfigurations );
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion Std copying

        #region Std nonmergable members
		private ViewModel _selectedItem;

        public ViewModel SelectedItem
        {
            // A stale selection is reset to null quietly, without a PropertyChanged event. For
            // example, after its item is removed, the next read returns null.
            get
            {
                if ( VerifySelectedItem( _selectedItem ) == false )
                {
                    _selectedItem = null;
                }
                return _selectedItem;
            }
            set
            {
                if ( _selectedItem != value )
                {
                    _selectedItem = value;
                    FirePropertyChanged ( "SelectedItem" );
                }
            }
        }

        private bool VerifySelectedItem( ViewModel selectedItem )
        {
            if ( selectedItem == null )
            {
                return false ;
            }

            // Any compares by reference, so an equal but different instance does not count as
            // selected.
            return ObjectifTaskConfigurations.Any( cur => cur == selectedItem ) ;
        }
		#endregion Std nonmergable members
    }
}
