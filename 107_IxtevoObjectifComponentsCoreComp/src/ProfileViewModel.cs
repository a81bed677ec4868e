namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

    
    /// <summary>
    /// Read-only user profile: a name plus its component list; it also exposes its entity id
    /// through IProfile.
    /// </summary>
    [ViewModel(typeof(ProfileViewData))]
    public class ProfileViewModel
         : ViewModel, IProfile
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
        public ProfileViewModel()
        {
            
            // The wrapper shares the backing list, so the components loaded in CopyFromViewData
            // appear through ProfileComponents.
            ProfileComponents = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileComponentViewModel>(_profileComponents);
            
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
           		// Always true, so changes made through the property setters do not start the
           		// update call; the profile is load-only.
           		return true;
        	}
        }
        
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop Name</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság Name </para>
        /// </summary>
        private string _name;
        public string Name
        {
            get
            {
            	return _name;
            }
            // The setter is internal, so only this assembly, mainly CopyFromViewData, can set the
            // name.
            internal set
            {
            	if (_name != value)
            	{
                    _name = value;
                    FirePropertyChanged("Name");
            	}
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ProfileComponents</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ProfileComponents </para>
        /// </summary>
        /// <remarks>
        /// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően ldása.
        /// </remarks>
        private ViewModelCollection<ProfileComponentViewModel> _profileComponents = new ViewModelCollection<ProfileComponentViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileComponentViewModel> ProfileComponents { get; private set; }

	#region Dependency
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            
            children.AddRange(_profileComponents);
            
            return children;
        }
        
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            // "ProfileComponents" is the only name routed to the local list; anything else falls
            // through to the base class.
            if (propertyName == "ProfileComponents")
            {
                _profileComponents.Add((ProfileComponentViewModel) childViewModel);
            }
            else
            {
                base.AddChild( childViewModel, propertyName);
            }
            
            childViewModel.SetParentViewModel( this);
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
            ProfileViewData profileViewData = (ProfileViewData) viewData;
            
            Name = profileViewData.Name;
			
			/// <summary>
			/// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően kerül létrehozásra.
			/// </summary>	    	
            _profileComponents.CopyFromViewDataCollection(this, profileViewData.ProfileComponents);
        }

	#endregion
	#region Dependency
        /// <summary>
        /// A profile that has no entity observes nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        
        #region IProfile members
        /// <summary>
        /// Explicit implementation: IProfile callers get the same EntityId as the base model.
        /// </summary>
        EntityId IProfile.EntityId
        {
            get { return EntityId; }
        }
        #endregion
    }
}
