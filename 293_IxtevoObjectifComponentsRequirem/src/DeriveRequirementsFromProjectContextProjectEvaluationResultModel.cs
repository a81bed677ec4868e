using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Coherent view values and operations for entity type DeriveRequirementsFromProjectContextProjectEvaluationResultData. 
    /// </summary>
    [ViewModel(typeof(DeriveRequirementsFromProjectContextProjectEvaluationResultData))]
    public class DeriveRequirementsFromProjectContextProjectEvaluationResultModel : ValidatingViewModel 
    {
        private List<string> _contextMissingStereoTypes;
        private List<string> _contextStereoTypesWithWrongHierarchy;

        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectContextProjectEvaluationResultData.ContextMissingStereoTypes"/>
        /// </summary>
        public List<string> ContextMissingStereoTypes
        {
            get { return _contextMissingStereoTypes; }
            set
            {
                // Reference comparison: the same list instance assigned again, even after its
                // contents change, raises no notification.
                if (_contextMissingStereoTypes != value)
                {
                    var oldContextMissingStereoTypes = _contextMissingStereoTypes;
                    _contextMissingStereoTypes = value;
                    Validate();
                    FirePropertyChanged("ContextMissingStereoTypes");
                }
            }
        }
        
        /// <summary>
        /// See <see cref="DeriveRequirementsFromProjectContextProjectEvaluationResultData.ContextStereoTypesWithWrongHierarchy"/>
        /// </summary>
        public List<string> ContextStereoTypesWithWrongHierarchy
        {
            get { return _contextStereoTypesWithWrongHierarchy; }
            set
            {
                if (_contextStereoTypesWithWrongHierarchy != value)
                {
                    var oldContextStereoTypesWithWrongHierarchy = _contextStereoTypesWithWrongHierarchy;
                    _contextStereoTypesWithWrongHierarchy = value;
                    Validate();
                    FirePropertyChanged("ContextStereoTypesWithWrongHierarchy");
                }
            }
        }
        

        /// Constructor for the <see cref="DeriveRequirementsFromProjectContextProjectEvaluationResultData"/> entity type.
        public DeriveRequirementsFromProjectContextProjectEvaluationResultModel() 
        {
        }

        /// <summary>
        /// Check validation of values of this ViewModel.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextMissingStereoTypes();
            ValidateContextStereoTypesWithWrongHierarchy();

        }

        /// <summary>
        /// The message is always null, so this only clears any error previously set for the
        /// property.
        /// </summary>
        private void ValidateContextMissingStereoTypes()
        {
            string errorMessage = null;

            SetValidationError("ContextMissingStereoTypes", errorMessage);
        }
        private void ValidateContextStereoTypesWithWrongHierarchy()
        {
            string errorMessage = null;

            SetValidationError("ContextStereoTypesWithWrongHierarchy", errorMessage);
        }
        /// <summary>
        /// Copies the properties of the specified view data to this ViewModel.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Both lists are taken by reference from the view data, and CopyToViewData hands the
            // same instances back, so edits on either side are shared.
            var castViewData = (DeriveRequirementsFromProjectContextProjectEvaluationResultData)viewData;
            ContextMissingStereoTypes = castViewData.ContextMissingStereoTypes;
            ContextStereoTypesWithWrongHierarchy = castViewData.ContextStereoTypesWithWrongHierarchy;

        }

        /// <summary>
        /// Copies the properties of this ViewModel to the specified view data.
        /// </summary>
        /// <param name="viewData"></param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castViewData = (DeriveRequirementsFromProjectContextProjectEvaluationResultData)viewData;
            castViewData.ContextMissingStereoTypes = ContextMissingStereoTypes;
            castViewData.ContextStereoTypesWithWrongHierarchy = ContextStereoTypesWithWrongHierarchy;
        }

        /// <summary>
        /// Returns the EntityIds of all entities that are observed by this ViewModel.
        /// </summary>
        /// <returns>The EntityIds of all entities that are observed by this ViewModel.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes only its own entity id, so changes to the stereotype lists arrive only
            // through a new copy from view data.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
