/*
 * Represents one uninterpreted text field of a class for display: name, numeric position, element
 * position id, stereotype id, and the stereotype name and hierarchy string. CopyFromViewData loads
 * all six from ClassUninterpretedTextFieldViewData through the setters, while CopyToViewData
 * returns only name, position and the two ids, so the stereotype name and hierarchy flow one way
 * into the model. Scalar setters act only on a real change; id setters store and validate every
 * time and notify on a version-insensitive change. GetObservedEntityIds lists the own, element
 * position and stereotype ids.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    [ViewModel(typeof(ClassUninterpretedTextFieldViewData))]
    public class ClassUninterpretedTextFieldViewModel : ValidatingViewModel
    {
        public ClassUninterpretedTextFieldViewModel()
        {
        }


        private string _name;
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
                    this.FirePropertyChanged("Name");
                }
            }
        }


        private long _position;
        /// <summary>
        /// Position is a long; any different number, zero included, runs Validate and raises the
        /// event, and no range is enforced here.
        /// </summary>
        public long Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    var oldValue = _position;
                    _position = value;
                    Validate();
                    this.FirePropertyChanged("Position");
                }
            }
        }

        private string _stereoTypeName;
        /// <summary>
        /// Internal setter without Validate, filled from the view data and not written back.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }


        private EntityId _elementPositionId;
        /// <summary>
        /// Id setter: the value is stored and validated on every call, even for an equal id;
        /// notification needs null to non-null or a false EqualsIgnoreVersion against the old id.
        /// </summary>
        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            set
            {
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                Validate();
                // For example, replacing the old id with one that EqualsIgnoreVersion accepts
                // keeps listeners silent while the field already holds the new object.
                if ((oldValue == null && _elementPositionId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_elementPositionId) == false))
                {
                    this.FirePropertyChanged("ElementPositionId");
                }
            }
        }


        private EntityId _stereoTypeId;
        /// <summary>
        /// Same pattern as ElementPositionId, and it is written back by CopyToViewData.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Validate both own and children.
        /// </summary>
        protected override void Validate()
        {
            // Six validators run, StereoTypeHierarchy last; each passes null for its property, so
            // none gets an error message.
            ValidateName();
            ValidatePosition();
            ValidateStereoTypeName();
            ValidateElementPositionId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidatePosition()
        {
            string errorMessage = null;
            SetValidationError("Position", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateElementPositionId()
        {
            string errorMessage = null;
            SetValidationError("ElementPositionId", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }


        /// <summary>
        /// StereoTypeHierarchy is assigned last, after the ids, so its event follows theirs; each
        /// setter that validates reruns all six validators.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassUninterpretedTextFieldViewData)viewData;
            Name = data.Name;
            Position = data.Position;
            StereoTypeName = data.StereoTypeName;
            ElementPositionId = data.ElementPositionId;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// ViewData may not be in final editable state - this method should copy from view-model to view-data.
        /// Implement according to changes of ViewData in CopyFromViewData"/>
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back name, position and both ids; StereoTypeName and StereoTypeHierarchy stay
            // one-way.
            var data = (ClassUninterpretedTextFieldViewData)viewData;
            data.Name = Name;
            data.Position = Position;
            data.ElementPositionId = ElementPositionId;
            data.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields the own EntityId, then ElementPositionId, then StereoTypeId, each only if
        /// non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ElementPositionId != null)
            {
                yield return ElementPositionId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }



        private string _stereoTypeHierarchy;
        /// <summary>
        /// Public string setter that validates and notifies on change, yet CopyToViewData does not
        /// return it, so edits made here stay in the model.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    this.FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }
    }
}
