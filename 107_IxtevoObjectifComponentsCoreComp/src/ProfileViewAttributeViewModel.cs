namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    
    /// <summary>
    /// One attribute listed by a profile component: the attribute's name and the full name of the
    /// view type that owns it.
    /// </summary>
    [ViewModel(typeof(ProfileViewAttributeViewData))]
    public class ProfileViewAttributeViewModel
         : ViewModel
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
        public ProfileViewAttributeViewModel()
        {
        }
        #endregion
        
        /// <summary>
        /// Módosítás eseményének elnyomása
        /// </summary>
        /// <remarks>
        /// Beálítva a nézetmodell property setterről kiváltott ViewModel.FirePropertyChanged esemény elnyomása, 
        /// ami a REST API update hívást indítja el.
        ///	</remarks>
        protected override bool DisableFirePropertyChanged
        {
            get
            {
           		// Always true, so these property changes do not start the update call; the
           		// attribute entry is load-only.
           		return true;
        	}
        }
        
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ViewAttributeName</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ViewAttributeName </para>
        /// </summary>
        private string _viewAttributeName;
        public string ViewAttributeName
        {
            get
            {
            	return _viewAttributeName;
            }
            // Internal setter, so only this assembly, through loading, assigns the attribute name.
            internal set
            {
            	if (_viewAttributeName != value)
            	{
                    _viewAttributeName = value;
                    FirePropertyChanged("ViewAttributeName");
            	}
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ParentViewTypeFullName</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ParentViewTypeFullName </para>
        /// </summary>
        private string _parentViewTypeFullName;
        public string ParentViewTypeFullName
        {
            get
            {
            	return _parentViewTypeFullName;
            }
            // The owning view type is held by its full name string, not by a reference to a view
            // type model.
            internal set
            {
            	if (_parentViewTypeFullName != value)
            	{
                    _parentViewTypeFullName = value;
                    FirePropertyChanged("ParentViewTypeFullName");
            	}
            }
        }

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
            ProfileViewAttributeViewData profileViewAttributeViewData = (ProfileViewAttributeViewData) viewData;
            
            // Both fields come only from view data; no copy-back exists, so edits would not be
            // written out.
            ViewAttributeName = profileViewAttributeViewData.ViewAttributeName;

            ParentViewTypeFullName = profileViewAttributeViewData.ParentViewTypeFullName;

        }

	#endregion
	#region Dependency
        /// <summary>
        /// An entry that has no entity observes nothing.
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
