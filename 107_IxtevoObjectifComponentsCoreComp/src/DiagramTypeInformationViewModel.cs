namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    
    /// <summary>
    /// View model for a diagram type: it holds only the id of the diagram's view data and copies it
    /// to and from DiagramTypeInformationViewData.
    /// </summary>
    [ViewModel(typeof(DiagramTypeInformationViewData))]
    public class DiagramTypeInformationViewModel
         	: ValidatingViewModel
    {
        

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <remarks> 
        /// Szükséges az öröklött származtatott viewmodelbe bemásolni. 
        /// A collectionHandling szükséges ha readonlyObservableCollection property van a viewmodelban.
        /// Ha ValidityToViewModelIntegration van a viewdataban, akkor minden "Name"-hez beáll. 
        ///		 </remarks>
        public DiagramTypeInformationViewModel()
        {
        }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop DiagramViewDataId</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság DiagramViewDataId </para>
        /// </summary>
        string _diagramViewDataId;
        public string DiagramViewDataId
        {
            get
            {
            	return _diagramViewDataId;
            }
            set
            {
            	// The inequality check keeps a repeated assignment, such as a reload with the same
            	// id, from running validation and raising a change notification again.
            	if (_diagramViewDataId != value)
            	{
                    _diagramViewDataId = value;
                    
                    // Validation runs before the notification, so listeners reacting to the change
                    // already see the updated validation error state.
                    Validate();

                    FirePropertyChanged("DiagramViewDataId");
            	}
            }
        }
        
	#region Validálás
        /// <summary>
        /// <para xml:lang="en">Validation</para>
        /// <para xml:lang="hu">Validálás</para>
        /// </summary>
        /// <remarks>szerepeljenek a validálódó tulajdonságok, és a kapcsolódó ellenőrzések
        /// </remarks>
        protected override void Validate()  
        {
        	ValidateDiagramViewDataId();
        }
        
        private void ValidateDiagramViewDataId()
        {
        	string strError = null;
        	
        	
        	// A null message sets no error on this property, so any id value, including null or
        	// empty, passes validation.
        	SetValidationError("DiagramViewDataId", strError);
        }

	#endregion
	
	#region ViewData műveletek
        /// <summary>
        /// <para xml:lang="en">Get data</para>
        /// <para xml:lang="hu">Lekérdezés</para>
        /// </summary>
        /// <remarks>Szerepeljenek az adatok a viewmodelbe
        /// A collectionHandling szükséges ha readonlyObservableCollection property van a viewmodelban.
        ///		 </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DiagramTypeInformationViewData diagramTypeInformationViewData = (DiagramTypeInformationViewData) viewData;
            
            // Going through the property setter here means loading from view data validates and
            // notifies just like a user edit does.
            DiagramViewDataId = diagramTypeInformationViewData.DiagramViewDataId;

        }
        
        /// <summary>
        /// <para xml:lang="en">Set data</para>
        /// <para xml:lang="hu">Módosítás</para>
        /// </summary>
        /// <remarks>Szerepeljenek az adatok a viewmodelbe</remarks>
        protected override void CopyToViewData(ViewData viewData)
        {
            DiagramTypeInformationViewData diagramTypeInformationViewData = (DiagramTypeInformationViewData) viewData;
            
            diagramTypeInformationViewData.DiagramViewDataId = DiagramViewDataId;
            
        }
        
	#endregion
	
	#region Dependency
        /// <summary>
        /// Watches only its own entity; a model not yet bound to an entity (EntityId null) observes
        /// nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
    }
}
