/*
 * Holds a flow port node's In and Out flags, atomic and conjugated flags, name, stereotype, type
 * and query-only flag, and moves them to and from a FlowPortNodeFlowPortViewData. CopyFromViewData
 * loads values through the public setters, so each changed value reruns Validate and raises a
 * change notification; CopyToViewData writes them back. Every setter except StereoTypeName's
 * reruns the whole Validate pass, which asks each per-property validator to record its error.
 * GetObservedEntityIds reports the node, stereotype and type ids that are in use.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(FlowPortNodeFlowPortViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class FlowPortNodeFlowPortViewModel : ValidatingViewModel
    {
        private bool _in;
        private bool _out;
        private bool _isAtomic;
        private bool _isConjugated;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        private string _typeName;
        private EntityId _typeId;

        public FlowPortNodeFlowPortViewModel()
        {

        }

        /// <summary>
        /// Every plain setter here follows one pattern: return early when the value is unchanged,
        /// otherwise store it, rerun Validate for all properties and then raise the change
        /// notification, so listeners see validation state that matches the new value.
        /// </summary>
        public bool In
        {
            get => _in;
            set
            {
                if (_in == value)
                    return;

                _in = value;
                Validate();
                FirePropertyChanged();
            }
        }

        public bool Out
        {
            get => _out;
            set
            {
                if (_out == value)
                    return;

                _out = value;
                Validate();
                FirePropertyChanged();
            }
        }

        public bool IsAtomic
        {
            get => _isAtomic;
            set
            {
                if (_isAtomic == value)
                    return;

                _isAtomic = value;
                Validate();
                FirePropertyChanged();
            }
        }

        public bool IsConjugated
        {
            get => _isConjugated;
            set
            {
                if (_isConjugated == value)
                    return;

                _isConjugated = value;
                Validate();
                FirePropertyChanged();
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;

                _name = value;
                Validate();
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// The setter is internal and skips Validate, so only code in this assembly, such as
        /// CopyFromViewData, changes the stereotype name, and a change only raises the
        /// notification.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName == value)
                    return;

                _stereoTypeName = value;
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the plain setters, the new id is always stored and validated, but the
        /// notification fires only when the id changes beyond its version: null to an id fires,
        /// while an id that EqualsIgnoreVersion the old one, such as the same entity at a newer
        /// version, is stored silently.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                var prevValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (prevValue == null && _stereoTypeId != null || prevValue != null && !prevValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged();
            }
        }

        /// <summary>
        /// Runs every per-property validator in turn, so a change to any single property refreshes
        /// the errors of all ten.
        /// </summary>
        protected override void Validate()
        {
            ValidateIn();
            ValidateOut();
            ValidateIsAtomic();
            ValidateIsConjugated();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateTypeName();
            ValidateTypeId();
        }

        /// <summary>
        /// Each validator starts from a null error and passes it to SetValidationError under the
        /// property's name; none of the validators in this class assigns a message, so each call
        /// records no error for its property.
        /// </summary>
        private void ValidateIn()
        {
            string validationError = null;

            SetValidationError(nameof(In), validationError);
        }

        private void ValidateOut()
        {
            string validationError = null;

            SetValidationError(nameof(Out), validationError);
        }

        private void ValidateIsAtomic()
        {
            string validationError = null;

            SetValidationError(nameof(IsAtomic), validationError);
        }

        private void ValidateIsConjugated()
        {
            string validationError = null;

            SetValidationError(nameof(IsConjugated), validationError);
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

        /// <summary>
        /// The cast throws InvalidCastException for any other view data type. Values go through the
        /// setters, so loading raises notifications and runs Validate for each value that differs
        /// from the current one.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var flowNode = (FlowPortNodeFlowPortViewData)viewData;

            In = flowNode.In;
            Out = flowNode.Out;
            IsAtomic = flowNode.IsAtomic;
            IsConjugated = flowNode.IsConjugated;
            Name = flowNode.Name;
            StereoTypeName = flowNode.StereoTypeName;
            StereoTypeId = flowNode.StereoTypeId;
            IsQueryOnly = flowNode.IsQueryOnly;
            TypeName = flowNode.TypeName;
            TypeId = flowNode.TypeId;
        }

        /// <summary>
        /// Writes back every value except StereoTypeName, which is only read in from the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var flowNode = (FlowPortNodeFlowPortViewData)viewData;
            flowNode.In = In;
            flowNode.Out = Out;
            flowNode.IsAtomic = IsAtomic;
            flowNode.IsConjugated = IsConjugated;
            flowNode.Name = Name;
            flowNode.StereoTypeId = StereoTypeId;
            flowNode.TypeName = TypeName;
            flowNode.TypeId = TypeId;
            flowNode.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Yields the node's own id, then the stereotype and type ids, skipping any that are null;
        /// with no stereotype or type set only EntityId is reported.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (TypeId != null)
                yield return TypeId;
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError(nameof(Name), validationError);
        }

        public bool IsQueryOnly
        {
            get => _isQueryOnly;
            set
            {
                if (_isQueryOnly == value)
                    return;

                _isQueryOnly = value;
                Validate();
                FirePropertyChanged();
            }
        }

        private void ValidateIsQueryOnly()
        {
            string validationError = null;

            SetValidationError(nameof(IsQueryOnly), validationError);
        }

        public string TypeName
        {
            get => _typeName;
            set
            {
                if (_typeName == value)
                    return;

                _typeName = value;
                Validate();
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// Same rule as StereoTypeId: the id is always stored and validated, and the notification
        /// fires only on a change that is not equal ignoring version.
        /// </summary>
        public EntityId TypeId
        {
            get => _typeId;
            set
            {
                var prevValue = _typeId;
                _typeId = value;
                Validate();
                if (prevValue == null && _typeId != null || prevValue != null && !prevValue.EqualsIgnoreVersion(_typeId))
                    FirePropertyChanged();
            }
        }

        private void ValidateTypeName()
        {
            string validationError = null;

            SetValidationError(nameof(TypeName), validationError);
        }

        private void ValidateTypeId()
        {
            string validationError = null;

            SetValidationError(nameof(TypeId), validationError);
        }
    }
}
