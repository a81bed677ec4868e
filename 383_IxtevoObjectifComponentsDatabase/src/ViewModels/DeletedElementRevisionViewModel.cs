/*
 * Wraps one deleted element revision for the clean-up list. The constructor copies creation and
 * removal data, name and identifier from an ElementRevisionInfo and makes the item visible, while
 * selection starts off. DatabaseCleanUpDialogModel observes IsSelected changes to recount its
 * selection, and IsVisibleInList limits which items its select-all touches. Every setter returns
 * early on an unchanged value and raises PropertyChanged otherwise.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using System;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels
{
    public class DeletedElementRevisionViewModel : ViewModelBase
    {
        private DateTime _creationDate;
        private string _creatingUser;
        private bool _isSelected;
        private bool _isVisibleInList;
        private string _name;
        private DateTime? _removalDate;
        private string _removingUser;
        private string _uniqueIdentifier;

        /// <summary>
        /// The setters raise notifications here too, but with no subscriber yet FirePropertyChanged
        /// returns at once. A null info throws when its first property is read.
        /// </summary>
        public DeletedElementRevisionViewModel(ElementRevisionInfo deletedElementRevisionInfo)
        {
            CreationDate = deletedElementRevisionInfo.CreationDate;
            CreatingUser = deletedElementRevisionInfo.CreatingUser;
            Name = deletedElementRevisionInfo.Name;
            RemovalDate = deletedElementRevisionInfo.RemovalDate;
            RemovingUser = deletedElementRevisionInfo.RemovingUser;
            UniqueIdentifier = deletedElementRevisionInfo.UniqueIdentifier;
            // Items start visible, so select-all includes new items until something hides them.
            IsVisibleInList = true;
        }

        public DateTime CreationDate
        {
            get { return _creationDate; }
            set
            {
                if(_creationDate == value)
                {
                    return;
                }
                _creationDate = value;
                FirePropertyChanged("CreationDate");
            }
        }

        public string CreatingUser
        {
            get { return _creatingUser; }
            set
            {
                if(_creatingUser == value)
                {
                    return;
                }
                _creatingUser = value;
                FirePropertyChanged("CreatingUser");
            }
        }
        /// <summary>
        /// The dialog model subscribes to this item's PropertyChanged when the item enters the list
        /// and reacts only to the "IsSelected" name.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if(_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                FirePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Hiding an item leaves IsSelected as it is. A hidden selected item still counts in
        /// SelectedElementsCount and is still cleared by deselect-all.
        /// </summary>
        public bool IsVisibleInList
        {
            get { return _isVisibleInList; }
            set
            {
                if(_isVisibleInList == value)
                {
                    return;
                }
                _isVisibleInList = value;
                FirePropertyChanged("IsVisibleInList");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if(_name == value)
                {
                    return;
                }
                _name = value;
                FirePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Nullable: the lifted == treats two nulls as equal, so reassigning null raises nothing.
        /// </summary>
        public DateTime? RemovalDate
        {
            get { return _removalDate; }
            set
            {
                if(_removalDate == value)
                {
                    return;
                }
                _removalDate = value;
                FirePropertyChanged("RemovalDate");
            }
        }

        public string RemovingUser
        {
            get { return _removingUser; }
            set
            {
                if(_removingUser == value)
                {
                    return;
                }
                _removingUser = value;
                FirePropertyChanged("RemovingUser");
            }
        }

        /// <summary>
        /// The dialog model compares this value to avoid adding the same revision twice.
        /// </summary>
        public string UniqueIdentifier
        {
            get { return _uniqueIdentifier; }
            set
            {
                if(_uniqueIdentifier == value)
                {
                    return;
                }
                _uniqueIdentifier = value;
                FirePropertyChanged("UniqueIdentifier");
            }
        }
    }
}
