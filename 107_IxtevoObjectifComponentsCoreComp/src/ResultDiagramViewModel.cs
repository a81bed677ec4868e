/*
 * Holds one diagram item of the diagram selection dialog (SelectDiagramsDialogModel keeps these in
 * Diagrams), with its name, entity id, view data type id, stereotype name and stereotype
 * hierarchy. Each setter that stores a value runs Validate, which refreshes the errors of all five
 * properties, and then raises a change notification. CopyFromViewData loads through those setters,
 * so a load validates and notifies too. CopyToViewData writes the five values straight back to a
 * ResultDiagramViewData.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    
    /// <summary>
    /// The attribute pairs this view model with ResultDiagramViewData. Both copy methods cast to
    /// that type, so any other view data type throws an InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ResultDiagramViewData))]
    public class ResultDiagramViewModel
         		: ValidatingViewModel
    {
        #region Konstruktor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <remarks> 
        /// Szükséges az öröklött származtatott viewmodelbe bemásolni. 
        /// A collectionHandling szükséges ha readonlyObservableCollection property van a viewmodelban.
        /// Ha ValidityToViewModelIntegration van a viewdataban, akkor minden "Name"-hez beáll. 
        ///		 </remarks>
        public ResultDiagramViewModel()
        {
        }
        #endregion
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop Name</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság Name </para>
        /// </summary>
        string _name;
        public string Name
        {
            get
            {
            	return _name;
            }
            set
            {
            	// Strings compare by value here, so assigning an equal name does nothing: no
            	// validation and no notification.
            	if (_name != value)
            	{
                    _name = value;
                    
                    // Validation runs before the notification, so listeners that read the errors
                    // on the event already see the state for the new value.
                    Validate();

                    FirePropertyChanged("Name");
            	}
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop EntityId</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság EntityId </para>
        /// </summary>
        private EntityId _entityId;
        /// <summary>
        /// Unlike the string setters, this setter stores and validates on every assignment, even an
        /// equal one, and only the notification is conditional.
        /// </summary>
        public EntityId  EntityId
        {
            get
            {
            	return _entityId;
            }
            set
            {
                var oldEntityId = _entityId;
                
                _entityId = value;
                Validate();
                
                // The event fires only when the identity changes, ignoring the version. Example:
                // null to an id fires; id A version 1 to A version 2 stores the new value
                // silently; null to null stays silent.
                if ((oldEntityId == null && _entityId != null) || 
                    (oldEntityId != null && !oldEntityId.EqualsIgnoreVersion(_entityId)))
                {
                    FirePropertyChanged("EntityId");
                }
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ViewDataTypeId</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ViewDataTypeId </para>
        /// </summary>
        string _viewDataTypeId;
        public string ViewDataTypeId
        {
            get
            {
            	return _viewDataTypeId;
            }
            set
            {
            	// Same pattern as Name: an unchanged value skips both Validate and the
            	// notification.
            	if (_viewDataTypeId != value)
            	{
                    _viewDataTypeId = value;
                    
                    Validate();

                    FirePropertyChanged("ViewDataTypeId");
            	}
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop StereoTypeName</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság StereoTypeName </para>
        /// </summary>
        string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
            	return _stereoTypeName;
            }
            set
            {
            	if (_stereoTypeName != value)
            	{
                    _stereoTypeName = value;
                    
                    Validate();

                    FirePropertyChanged("StereoTypeName");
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
        	// Each call re-checks all five properties, whichever one changed, so one assignment
        	// refreshes every error entry.
        	ValidateName();
        	ValidateEntityId();
        	ValidateViewDataTypeId();
        	ValidateStereoTypeName();
        	ValidateStereoTypeHierarchy();
        }
        
        private void ValidateName()
        {
        	string strError = null;
        	
        	
        	// strError is still null when passed, so no error text is recorded for Name.
        	SetValidationError("Name", strError);
        }

        private void ValidateEntityId()
        {
        	string strError = null;
        	
        	
        	SetValidationError("EntityId", strError);
        }

        private void ValidateViewDataTypeId()
        {
        	string strError = null;
        	
        	
        	SetValidationError("ViewDataTypeId", strError);
        }

        private void ValidateStereoTypeName()
        {
        	string strError = null;
        	
        	
        	SetValidationError("StereoTypeName", strError);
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
            // Reads the values from the view data into this view model.
            ResultDiagramViewData resultDiagramViewData = (ResultDiagramViewData) viewData;
            
            // Going through the setters means each changed value runs Validate and raises its own
            // notification, so up to five of each can happen per load.
            Name = resultDiagramViewData.Name;

            EntityId = resultDiagramViewData.EntityId;

            ViewDataTypeId = resultDiagramViewData.ViewDataTypeId;

            StereoTypeName = resultDiagramViewData.StereoTypeName;

            // StereoTypeHierarchy is loaded last, so the Validate calls made for the earlier
            // properties still see its previous value.
            StereoTypeHierarchy = resultDiagramViewData.StereoTypeHierarchy;

        }
        
        /// <summary>
        /// <para xml:lang="en">Set data</para>
        /// <para xml:lang="hu">Módosítás</para>
        /// </summary>
        /// <remarks>Szerepeljenek az adatok a viewmodelbe</remarks>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes the fields straight into the view data. Unlike the load, this direction runs
            // no validation and raises no events.
            ResultDiagramViewData resultDiagramViewData = (ResultDiagramViewData) viewData;
            
            resultDiagramViewData.Name = Name;

            resultDiagramViewData.EntityId = EntityId;

            resultDiagramViewData.ViewDataTypeId = ViewDataTypeId;

            resultDiagramViewData.StereoTypeName = StereoTypeName;

            resultDiagramViewData.StereoTypeHierarchy = StereoTypeHierarchy;
        }
        
	#endregion
	
	#region Dependency
        /// <summary>
        /// Yields the entity id when one is set, so the framework can link this view model to that
        /// entity. With a null id nothing is yielded.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
        }
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop StereoTypeHierarchy</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság StereoTypeHierarchy </para>
        /// </summary>
        string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
            	return _stereoTypeHierarchy;
            }
            set
            {
            	// An unchanged hierarchy string skips both Validate and the notification.
            	if (_stereoTypeHierarchy != value)
            	{
                    _stereoTypeHierarchy = value;
                    
                    Validate();

                    FirePropertyChanged("StereoTypeHierarchy");
            	}
            }
        }
        
        /// <summary>
        /// Validate calls this check last, after the stereotype name check.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
        	string strError = null;
        	
        	
        	SetValidationError("StereoTypeHierarchy", strError);
        }
        
    }
}
