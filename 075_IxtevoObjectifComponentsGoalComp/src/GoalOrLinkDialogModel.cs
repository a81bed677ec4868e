/*
 * Wraps a single GoalOrRelationshipDialogModel child as a validating view model with a read-only
 * flag. CopyFromViewData turns the data's semantic element into a child view model through
 * ViewModelFactory, and CopyToViewData writes the child's own view data back. Loading goes through
 * the SemanticElement setter, which parents the child, reruns validation and then notifies.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

    [ViewModel( typeof( GoalOrLinkDialogData ) )]
    public class GoalOrLinkDialogModel
                    : ValidatingViewModel
    {
        #region Fields

        private GoalOrRelationshipDialogModel _semanticElement;

                #endregion


                #region Construction

        public GoalOrLinkDialogModel()
        {
        }

        #endregion


        #region Commands

        #endregion


        #region Event Handlers

        /// <summary>
        /// Runs both property validators in turn; each passes a null message under its property's
        /// name.
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement();
            ValidateIsReadOnly();
        }

        public GoalOrRelationshipDialogModel SemanticElement
        {
            get
            {
                return _semanticElement;
            }
            set
            {
                // Only a different reference triggers the work, and validation runs before
                // listeners hear of the new value.
                if ( _semanticElement != value )
                {
                    _semanticElement = value;
                    if ( _semanticElement != null )
                    {
                        _semanticElement.SetParentViewModel( this );
                    }
                    Validate();
                    FirePropertyChanged( "SemanticElement" );
                }
            }
        }

        #endregion


        #region Custom

        private void ValidateSemanticElement()
        {
            string oldValidationMessage = null;
            SetValidationError( "SemanticElement", oldValidationMessage );
        }

        #endregion


        #region Properties

        #endregion


        #region Implementation

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The field is added as it is, so the list holds a null item when no semantic element
            // is set.
            children.Add(this._semanticElement);
            return children;
        }

        /// <summary>
        /// Assigns the field directly, so unlike the SemanticElement setter this path neither
        /// validates nor notifies; the parent is set for every child whichever branch runs.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch ( propertyName )
            {
                case( "SemanticElement" ):
                    this._semanticElement = (GoalOrRelationshipDialogModel)childViewModel;
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }

            childViewModel.SetParentViewModel( this );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var dialogData = (GoalOrLinkDialogData)viewData;

            // A null element in the data sets the property to null; otherwise the instance the
            // factory returns goes through the setter.
            SemanticElement = dialogData.SemanticElement != null ? ViewModelFactory.GetOrCreate<GoalOrRelationshipDialogModel>( this, dialogData.SemanticElement ) : null;

        }

        protected override void CopyToViewData( ViewData viewData )
        {
            var dialogData = (GoalOrLinkDialogData)viewData;

            // IsReadOnly is not written to the view data; only the semantic element is carried
            // back.
            dialogData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<GoalOrRelationshipDialogData>() : null;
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
            // Changing this flag notifies but does not call Validate.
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
    }
}
