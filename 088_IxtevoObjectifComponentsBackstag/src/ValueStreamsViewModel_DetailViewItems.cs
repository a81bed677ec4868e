/*
 * Manages which detail view each contained value stream shows. The available names come from the
 * view data, and a sorted copy orders them by localized text. Choosing a name reloads each child's
 * content through RefreshDetailItems, which also marks the initial load as done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using CoreViewModels = Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  public partial class ValueStreamsViewModel
	{
        /// <summary>
        /// Preferred selection in CopyFromViewData when the offered names contain it.
        /// </summary>
        private const string DefaultDetailItem_FullTypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ValueStreamsViewDetailItems.ValueStreamsViewProjectDetailViewItem";

        private List<string> _availableDetailViewItemNames;
        public List<string> AvailableDetailViewItemNames
        {
            get
            {
                return _availableDetailViewItemNames;
            }
            set
            {
                // Reference comparison: assigning the same list instance after changing it in
                // place raises no notifications.
                if( !Object.ReferenceEquals( _availableDetailViewItemNames, value ) )
                {
                    _availableDetailViewItemNames = value;
                    // Both derived properties read this list, so they are announced along with it.
                    FirePropertyChanged(nameof(AreDetailViewItemsAvailable));
                    FirePropertyChanged(nameof(SortedAvailableDetailViewItemNames));
                    Validate();
                    FirePropertyChanged( "AvailableDetailViewItemNames" );
				}
            }
        }
        /// <summary>
        /// Get the detail view item names sorted by localized name
        /// </summary>
        public List<string> SortedAvailableDetailViewItemNames
        {
            get 
            { 
                // Builds a new list on every read, ordered by each name's localized text rather
                // than by the raw name.
                return AvailableDetailViewItemNames
                    .OrderBy(i => LocalizationManager.Instance.LocalizeString(i))
                    .ToList();
            }
		}

        private void ValidateAvailableDetailViewItemNames()
        {
            string errorMessage = null;
            SetValidationError( "AvailableDetailViewItemNames", errorMessage );
        }

        private string _selectedDetailViewItemName;
        public string SelectedDetailViewItemName
        {
            get
            {
                return _selectedDetailViewItemName;
            }
            set
            {
                if ( _selectedDetailViewItemName != value )
                {
                    _selectedDetailViewItemName = value;
                    // The refresh runs before validation and the notification, so children start
                    // loading with the new name already stored.
                    RefreshDetailItems();
                    Validate();
                    FirePropertyChanged( "SelectedDetailViewItemName" );
				}
            }
        }

        private void RefreshDetailItems()
        {
            // forceReload is false, so each child loads only where RefreshContent allows a
            // non-forced load.
            foreach( var item in ContainedValueStreams )
            {
                item.RefreshContent( forceReload: false );
            }
            // Set after the loop, so children copied later refresh themselves instead of only
            // setting IsExpanded.
            this.InitialContentLoaded = true;
        }

        public bool AreDetailViewItemsAvailable
        {
            get
            {
                // False when the list is empty.
                return AvailableDetailViewItemNames.Any();
            }
        }

        private void ValidateInitialContentLoaded()
        {
            string errorMessage = null;
            SetValidationError( "InitialContentLoaded", errorMessage );
        }

        private void ValidateSelectedDetailViewItemName()
        {
            string errorMessage = null;
            SetValidationError( "SelectedDetailViewItemName", errorMessage );
        }
	}
}
