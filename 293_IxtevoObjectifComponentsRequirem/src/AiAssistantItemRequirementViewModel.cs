/*
 * Holds the editable fields, selection flag and a child list of similarity view models for one
 * requirement item, and mirrors them to and from AiAssistantItemRequirementViewData.
 * CopyFromViewData feeds each incoming value through the property setters and rebuilds the child
 * list, then clears the selection for items that already have an entity id. CopyToViewData writes
 * the scalar fields back. Most setters rerun Validate before raising their change event, and every
 * validator currently clears its property's error. GetObservedEntityIds reports the item's own
 * entity id and its stereotype id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// CopyFromViewData and CopyToViewData cast their argument to the view data type named here, so
    /// passing any other ViewData type throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(AiAssistantItemRequirementViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic |
         SupportedExtendedViewModelCommandKind.Dynamic)]
    public class AiAssistantItemRequirementViewModel : ValidatingViewModel
    {
        private string _identifier;
        public string Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                // string.Equals treats two nulls as equal, so assigning the same value, null
                // included, skips validation and the change event.
                if (!string.Equals(_identifier, value))
                {
                    _identifier = value;
                    // Validate runs before the event, so listeners that react to the change
                    // already see the refreshed validation state.
                    Validate();
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }

        private string _content;
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                if (!string.Equals(_content, value))
                {
                    _content = value;
                    Validate();
                    FirePropertyChanged(nameof(Content));
                }
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (!string.Equals(_name, value))
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        /// <summary>
        /// Returning false leaves automatic refresh enabled for this view model.
        /// </summary>
        public override bool IsAutoRefreshDisabled => false;

        public AiAssistantItemRequirementViewModel()
        {
            // The read-only wrapper is built once over the private collection and shows its later
            // changes, because ReadOnlyObservableCollection wraps the collection rather than
            // copying it.
            SimilarityItems = new ReadOnlyObservableCollection<ViewModel>(_similarityItems);
            ObserveChildren(_similarityItems);
        }

        /// <summary>
        /// Every setter that calls this reruns all ten validators, not only the one for the changed
        /// property; since each passes null, no property currently reports an error.
        /// </summary>
        protected override void Validate()
        {
            ValidateIdentifier();
            ValidateContent();
            ValidateName();
            ValidateIsSelected();
            ValidateGeneratedAiAssistantId();
            ValidateSimilarityItems();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateOtherAcceptanceCriteria();
            ValidateSuperStereoTypeName();
        }

        private void ValidateIdentifier()
        {
            // A null message passed to SetValidationError leaves Identifier without an error.
            string validationError = null;
            SetValidationError(nameof(Identifier), validationError);
        }

        private void ValidateContent()
        {
            string validationError = null;
            SetValidationError(nameof(Content), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (AiAssistantItemRequirementViewData)viewData;
            // Each assignment goes through its setter, so a changed value triggers Validate and a
            // change event, while an unchanged one does nothing.
            Identifier = data.Identifier;
            Content = data.Content;
            Name = data.Name;
            IsSelected = data.IsSelected;
            GeneratedAiAssistantId = data.GeneratedAiAssistantId;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            OtherAcceptanceCriteria = data.OtherAcceptanceCriteria;
            SuperStereoTypeName = data.SuperStereoTypeName;
            // The child list is rebuilt from the incoming view data collection, with this view
            // model passed in as the owner.
            _similarityItems.CopyFromViewDataCollection(this, data.SimilarityItems);
            // Runs after IsSelected was copied, so an item with an entity id always ends up
            // unselected. For example, if data.IsSelected is true and EntityId is set, the setter
            // first goes to true and then back to false, raising two events.
            if (EntityId != null)
            {
                IsSelected = false;
            }   
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // StereoTypeId and SimilarityItems are not written back here; only the scalar fields
            // are copied.
            var data = (AiAssistantItemRequirementViewData)viewData;
            data.Identifier = Identifier;
            data.Content = Content;
            data.Name = Name;
            data.GeneratedAiAssistantId = GeneratedAiAssistantId;
            data.OtherAcceptanceCriteria = OtherAcceptanceCriteria;
            data.IsSelected = IsSelected;
            data.StereoTypeName = StereoTypeName;
            data.SuperStereoTypeName = SuperStereoTypeName;
        }

        /// <summary>
        /// Yields zero, one or two ids, skipping whichever of EntityId and StereoTypeId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    Validate();
                    FirePropertyChanged(nameof(IsSelected));
                }
            }
        }

        private void ValidateIsSelected()
        {
            string validationError = null;
            SetValidationError(nameof(IsSelected), validationError);
        }

        private void ValidateGeneratedAiAssistantId()
        {
            string validationError = null;
            SetValidationError(nameof(GeneratedAiAssistantId), validationError);
        }

        private string _generatedAiAssistantId;

        public string GeneratedAiAssistantId
        {
            get
            {
                return _generatedAiAssistantId;
            }
            set
            {
                if (!string.Equals(_generatedAiAssistantId, value))
                {
                    _generatedAiAssistantId = value;
                    Validate();
                    FirePropertyChanged(nameof(GeneratedAiAssistantId));
                }
            }
        }

        /// <summary>
        /// Backing store for SimilarityItems; only this class adds or removes entries, and outside
        /// code sees them through the read-only wrapper.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _similarityItems = new ViewModelCollection<ViewModel>();

        public ReadOnlyObservableCollection<ViewModel> SimilarityItems { get; private set; }

        /// <summary>
        /// Replaces the whole child list. Each item gets this as its parent before it is added, and
        /// a null sequence throws once the loop starts. The event fires even though the
        /// SimilarityItems reference itself does not change.
        /// </summary>
        public void SetSimilarityItems(IEnumerable<ViewModel> items)
        {
            _similarityItems.Clear();
            foreach(var item in items)
            {
                item.SetParentViewModel(this);
                _similarityItems.Add(item);
            }
            FirePropertyChanged(nameof(SimilarityItems));
        }

        private void ValidateSimilarityItems()
        {
            string validationError = null;
            SetValidationError(nameof(SimilarityItems), validationError);
        }

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            // Unlike most setters here, this one is internal and does not call Validate, so a
            // change only raises the event.
            internal set
            {
                if (!string.Equals(_stereoTypeName, value))
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            internal set
            {
                // The new value is stored before the comparison, so the field is updated even when
                // no event is raised.
                var previousValue = _stereoTypeId;
                _stereoTypeId = value;
                // The event fires when the id goes from null to non-null, or when the old id
                // differs from the new one with versions ignored. For example, replacing an id
                // with the same id at a newer version updates the field silently.
                if (previousValue == null && _stereoTypeId != null || previousValue != null && !previousValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        private string _otherAcceptanceCriteria;
        public string OtherAcceptanceCriteria
        {
            get
            {
                return _otherAcceptanceCriteria;
            }
            set
            {
                if (!string.Equals(_otherAcceptanceCriteria, value))
                {
                    _otherAcceptanceCriteria = value;
                    // Validate reruns only when the text actually changes, and then before the
                    // change event, the same order the other validating setters use.
                    Validate();
                    FirePropertyChanged(nameof(OtherAcceptanceCriteria));
                }
            }
        }

        private void ValidateOtherAcceptanceCriteria()
        {
            string validationError = null;
            SetValidationError(nameof(OtherAcceptanceCriteria), validationError);
        }
        
        private string _superStereoTypeName;
        public string SuperStereoTypeName
        {
            get
            {
                return _superStereoTypeName;
            }
            set
            {
                if (!string.Equals(_superStereoTypeName, value))
                {
                    _superStereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(SuperStereoTypeName));
                }
            }
        }

        private void ValidateSuperStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(SuperStereoTypeName), validationError);
        }
    }
}
