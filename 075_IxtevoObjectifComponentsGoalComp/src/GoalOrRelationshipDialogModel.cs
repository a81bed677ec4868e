/*
 * Holds the editable fields of a goal or relationship dialog (description, name, tab position
 * settings and an ElementViewModel child) as a validating view model. Each content setter stores
 * its value, reruns all five validators and then notifies. CopyFromViewData and CopyToViewData
 * move those four values between this model and GoalOrRelationshipDialogData. The element child is
 * resolved through ViewModelFactory on load and turned back into ElementViewData on save.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    [ViewModel( typeof( GoalOrRelationshipDialogData ) )]
    public class GoalOrRelationshipDialogModel
                    : ValidatingViewModel
    {
        #region Fields

        private string _description;

        private string _name;

        private ElementViewModel _element;

        private string _tabPositionSettings;

                #endregion


                #region Construction

        public GoalOrRelationshipDialogModel()
        {
        }

        #endregion


        #region Commands

        #endregion


        #region Event Handlers

        /// <summary>
        /// Calls one validator per property, each passing a null message under that property's
        /// name, in the order Description, Name, Element, TabPositionSettings, IsReadOnly.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidateName();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        public string Description
        {
            get { return _description; }
            set
            {
                // Skipped when the text is equal, so assigning the same string neither validates
                // nor notifies.
                if ( _description != value )
                {
                    var oldValue = _description;

                    _description = value;
                    Validate();
                    FirePropertyChanged( "Description" );
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if ( _name != value )
                {
                    var oldValue = _name;

                    _name = value;
                    Validate();
                    FirePropertyChanged( "Name" );
                }
            }
        }

        public ElementViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Compared by reference; a new non-null element gets this model as parent before
                // validation and notification.
                if ( _element != value )
                {
                    _element = value;
                    if ( _element != null )
                    {
                        _element.SetParentViewModel( this );
                    }
                    Validate();
                    FirePropertyChanged( "Element" );
                }
            }
        }

        #endregion


        #region Custom

        private void ValidateDescription()
        {
            string oldValidationMessage = null;
            SetValidationError( "Description", oldValidationMessage );
        }

        private void ValidateName()
        {
            string oldValidationMessage = null;
            SetValidationError( "Name", oldValidationMessage );
        }

        private void ValidateElement()
        {
            string oldValidationMessage = null;
            SetValidationError( "Element", oldValidationMessage );
        }

        #endregion


        #region Properties

        #endregion


        #region Implementation

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Added even when null, so the list always has exactly one more item than the base
            // list.
            children.Add(this._element);
            return children;
        }

        /// <summary>
        /// Writes the field directly, bypassing the Element setter's validation and notification;
        /// SetParentViewModel runs for each child whatever the property name.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch ( propertyName )
            {
                case( "Element" ):
                    this._element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }

            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var dialogData = (GoalOrRelationshipDialogData)viewData;

            // Each assignment goes through a setter that validates on change. If all four values
            // differ from the current ones, Validate runs four times, which makes twenty
            // SetValidationError calls; values that are unchanged add none.
            Description = dialogData.Description;
            Name = dialogData.Name;
            TabPositionSettings = dialogData.TabPositionSettings;
            // A null element in the data sets the property to null; otherwise the factory supplies
            // the instance.
            Element = dialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>( this, dialogData.Element ) : null;

        }

        protected override void CopyToViewData( ViewData viewData )
        {
            var dialogData = (GoalOrRelationshipDialogData)viewData;

            // IsReadOnly is not written; only the four content values go back to the data.
            dialogData.Description = Description;
            dialogData.Name = Name;
            dialogData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            dialogData.TabPositionSettings = TabPositionSettings;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion


        #region ExtendedApi

        private bool _isReadOnly;

        /// Value for edit mode.
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Unlike the content setters, this one notifies without calling Validate.
            set
            {
                if ( _isReadOnly != value )
                {
                    _isReadOnly = value;
                    FirePropertyChanged( "IsReadOnly" );
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            string oldValidationMessage = null;
            SetValidationError( "IsReadOnly", oldValidationMessage );
        }
        #endregion

        /// Value for the ID of the tab to be focused at first dialog activation.
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            // Same pattern as the other content setters: an equal string is ignored, and a change
            // revalidates and then notifies.
            set
            {
                if ( _tabPositionSettings != value )
                {
                    var oldValue = _tabPositionSettings;

                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged( "TabPositionSettings" );
                }
            }
        }
        private void ValidateTabPositionSettings()
        {
            string oldValidationMessage = null;
            SetValidationError( "TabPositionSettings", oldValidationMessage );
        }
    }
}
