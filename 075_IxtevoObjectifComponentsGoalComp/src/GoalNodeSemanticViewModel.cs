/*
 * Represents a goal node's semantic content: name, stereotype, a query-only flag, text content and
 * a current state given by icon, name and id. Name, StereoTypeId, IsQueryOnly and Content have
 * public setters that revalidate and notify. StereoTypeName and the current-state properties use
 * internal setters, do not validate, and are loaded but never written back. CopyToViewData writes
 * only Name, StereoTypeId, Content and IsQueryOnly. Every validator clears its error, and
 * GetObservedEntityIds reports the node, stereotype and current-state ids.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	/// <summary>
	/// Both copy methods cast to GoalNodeSemanticViewData, so other ViewData types throw
	/// InvalidCastException.
	/// </summary>
	[ViewModel(typeof(GoalNodeSemanticViewData))]
	public class GoalNodeSemanticViewModel : ValidatingViewModel
	{
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        private string _content;
        /// <summary>
        /// Held as a raw byte array. Change detection in its setter compares references, not
        /// contents.
        /// </summary>
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _currentStateId;

        public GoalNodeSemanticViewModel()
        {
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// The internal setter notifies on change without calling Validate. It is filled only by
        /// CopyFromViewData or other code in this assembly.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Always stores and revalidates, but notifies only when the id changes ignoring version.
        /// Going from null to an id fires. The same id at a newer version is stored silently.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set 
            { 
                var oldValue = _stereoTypeId;
                _stereoTypeId = value; 
                Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Each check writes null for its property, so running Validate removes any error recorded
        /// under these eight names.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateContent();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);

        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);

        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);

        }

        /// <summary>
        /// Assigning through the setters means each changed value fires its own notification. The
        /// internal properties are set here alongside the public ones.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GoalNodeSemanticViewData)viewData;

            Name = data.Name;

            StereoTypeName = data.StereoTypeName;

            StereoTypeId = data.StereoTypeId;

            IsQueryOnly = data.IsQueryOnly;

            Content = data.Content;

            CurrentStateIcon = data.CurrentStateIcon;

            CurrentStateName = data.CurrentStateName;

            CurrentStateId = data.CurrentStateId;

        }

        /// <summary>
        /// Stereotype name and all current-state values are not copied out, so changes made through
        /// their internal setters stay in this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GoalNodeSemanticViewData) viewData;
            data.Name = Name;
                data.StereoTypeId = StereoTypeId;
                data.Content = Content;
                data.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Yields up to three ids in fixed order, skipping nulls: the node's own, then
        /// StereoTypeId, then CurrentStateId.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{ 
			if (EntityId != null)
			{
				yield return EntityId; 
			}

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }

        }

        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }

        
        private void ValidateIsQueryOnly()
        {
            string error = null;
            SetValidationError(nameof(IsQueryOnly), error);

        }

        public string Content
        {
            get { return _content; }
            set
            {
                if (_content != value)
                {
                    var oldValue = _content;
                    _content = value;
                    Validate();
                    FirePropertyChanged(nameof(Content));
                }
            }
        }

        
        private void ValidateContent()
        {
            string error = null;
            SetValidationError(nameof(Content), error);

        }

        /// <summary>
        /// Array != compares references, so a new array with identical bytes still counts as a
        /// change and raises a notification.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            internal set
            {
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged(nameof(CurrentStateIcon));
                }
            }
        }

        public string CurrentStateName
        {
            get { return _currentStateName; }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged(nameof(CurrentStateName));
                }
            }
        }

        /// <summary>
        /// Uses the same version-ignoring comparison as StereoTypeId, but never calls Validate.
        /// </summary>
        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            internal set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                if ((oldValue == null && _currentStateId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
            }
        }

        private void ValidateCurrentStateIcon()
        {
            string error = null;
            SetValidationError(nameof(CurrentStateIcon), error);

        }

        private void ValidateCurrentStateName()
        {
            string error = null;
            SetValidationError(nameof(CurrentStateName), error);

        }

        private void ValidateCurrentStateId()
        {
            string error = null;
            SetValidationError(nameof(CurrentStateId), error);

        }
    }
}
