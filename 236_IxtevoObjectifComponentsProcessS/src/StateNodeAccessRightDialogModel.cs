/*
 * Wraps a StateAccessRightDialogModel as the single semantic child of a state node's access-right
 * dialog. CopyFromViewData gets the child for the nested view data through
 * ViewModelFactory.GetOrCreate, and CopyToViewData writes the child's view data back. On either
 * side, null clears the other side. The child gets this model as parent both through the
 * SemanticElement setter and when the framework adds it through AddChild.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(StateNodeAccessRightDialogData))]
    public class StateNodeAccessRightDialogModel : ValidatingViewModel
    {
        #region Fields

        private StateAccessRightDialogModel _semanticElement;
        #endregion

        #region Constructors

        public StateNodeAccessRightDialogModel()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Setting the field directly skips Validate and PropertyChanged, unlike the
        /// SemanticElement setter. The child is still reparented below.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                _semanticElement = (StateAccessRightDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (StateNodeAccessRightDialogData)viewData;
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<StateAccessRightDialogModel>(this, data.SemanticElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (StateNodeAccessRightDialogData)viewData;
            data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<StateAccessRightDialogData>() : null;
        }

        /// <summary>
        /// Only this model's own id is observed. The child's ids are not listed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_semanticElement);

            return children;
        }

        /// <summary>
        /// The single check records a null error, which clears any earlier one.
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement();
        }

        private void ValidateSemanticElement()
        {
            string error = null;
            SetValidationError("SemanticElement", error);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Change is decided by reference: only a different instance causes revalidation,
        /// reparenting and notification.
        /// </summary>
        public StateAccessRightDialogModel SemanticElement
        {
            get
            {
                return _semanticElement;
            }
            set
            {
                if (!ReferenceEquals(_semanticElement, value))
                {
                    _semanticElement = value;

                    if (_semanticElement != null)
                        _semanticElement.SetParentViewModel(this);

                    Validate();
                    FirePropertyChanged("SemanticElement");
                }
            }
        }


        #endregion
    }
}
