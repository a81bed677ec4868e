namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    
    /// <summary>
    /// One component of a profile: whether it is active, its namespace, and five read-only child
    /// lists.
    /// </summary>
    [ViewModel(typeof(ProfileComponentViewData))]
    public class ProfileComponentViewModel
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
        public ProfileComponentViewModel()
        {
            
            // Each of the five wrappers sits over its own backing field. Those fields are
            // initialized before the constructor body runs, including the two declared at the end
            // of the class, so none of the wrappers receives null.
            ProfileViewTypes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileViewTypeViewModel>(_profileViewTypes);
            
            ProfileViewAttributes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileViewAttributeViewModel>(_profileViewAttributes);
            
            ProfileCommandTypes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileCommandTypeViewModel>(_profileCommandTypes);
            
            ProfileViewTypeExtensions = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileViewTypeExtensionViewModel>(_profileViewTypeExtensions);

            ProfileViewTypeCompositions = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileViewTypeCompositionViewModel>(_profileViewTypeCompositions);
            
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
           		// Always true, so property changes do not start the update call; the component is
           		// load-only.
           		return true;
        	}
        }
        
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop IsActive</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság IsActive </para>
        /// </summary>
        private bool _isActive;
        public bool IsActive
        {
            get
            {
            	return _isActive;
            }
            // Internal setter: outside code can read the active flag but cannot change it.
            internal set
            {
            	if (_isActive != value)
            	{
                    _isActive = value;
                    FirePropertyChanged("IsActive");
            	}
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ComponentNamespace</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ComponentNamespace </para>
        /// </summary>
        private string _componentNamespace;
        public string ComponentNamespace
        {
            get
            {
            	return _componentNamespace;
            }
            internal set
            {
            	if (_componentNamespace != value)
            	{
                    _componentNamespace = value;
                    FirePropertyChanged("ComponentNamespace");
            	}
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ProfileViewTypes</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ProfileViewTypes </para>
        /// </summary>
        /// <remarks>
        /// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően ldása.
        /// </remarks>
        private ViewModelCollection<ProfileViewTypeViewModel> _profileViewTypes = new ViewModelCollection<ProfileViewTypeViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileViewTypeViewModel> ProfileViewTypes { get; private set; }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ProfileViewAttributes</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ProfileViewAttributes </para>
        /// </summary>
        /// <remarks>
        /// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően ldása.
        /// </remarks>
        private ViewModelCollection<ProfileViewAttributeViewModel> _profileViewAttributes = new ViewModelCollection<ProfileViewAttributeViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileViewAttributeViewModel> ProfileViewAttributes { get; private set; }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ProfileCommandTypes</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ProfileCommandTypes </para>
        /// </summary>
        /// <remarks>
        /// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően ldása.
        /// </remarks>
        private ViewModelCollection<ProfileCommandTypeViewModel> _profileCommandTypes = new ViewModelCollection<ProfileCommandTypeViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileCommandTypeViewModel> ProfileCommandTypes { get; private set; }

	#region Dependency
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            
            // The order here (view types, attributes, commands, extensions, compositions) sets the
            // order in which traversals visit the children.
            children.AddRange(_profileViewTypes);
            
            children.AddRange(_profileViewAttributes);
            
            children.AddRange(_profileCommandTypes);
            
            children.AddRange(_profileViewTypeExtensions);
            
            children.AddRange(_profileViewTypeCompositions);
            
            return children;
        }
        
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            // The property names must match these five strings exactly; an unknown name is passed
            // to the base class, and the parent is still set.
            if (propertyName == "ProfileViewTypes")
            {
                _profileViewTypes.Add((ProfileViewTypeViewModel) childViewModel);
            }
            else if (propertyName == "ProfileViewAttributes")
            {
                _profileViewAttributes.Add((ProfileViewAttributeViewModel) childViewModel);
            }
            else if (propertyName == "ProfileCommandTypes")
            {
                _profileCommandTypes.Add((ProfileCommandTypeViewModel) childViewModel);
            }
            else if (propertyName == "ProfileViewTypeExtensions")
            {
                _profileViewTypeExtensions.Add((ProfileViewTypeExtensionViewModel) childViewModel);
            }
            else if (propertyName == "ProfileViewTypeCompositions")
            {
                _profileViewTypeCompositions.Add((ProfileViewTypeCompositionViewModel) childViewModel);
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
            ProfileComponentViewData profileComponentViewData = (ProfileComponentViewData) viewData;
            
            IsActive = profileComponentViewData.IsActive;

            ComponentNamespace = profileComponentViewData.ComponentNamespace;
			
			/// <summary>
			/// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően kerül létrehozásra.
			/// </summary>	    	
            _profileViewTypes.CopyFromViewDataCollection(this, profileComponentViewData.ProfileViewTypes);
			
			/// <summary>
			/// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően kerül létrehozásra.
			/// </summary>	    	
            _profileViewAttributes.CopyFromViewDataCollection(this, profileComponentViewData.ProfileViewAttributes);
			
			/// <summary>
			/// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően kerül létrehozásra.
			/// </summary>	    	
            _profileCommandTypes.CopyFromViewDataCollection(this, profileComponentViewData.ProfileCommandTypes);

			/// <summary>
			/// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően kerül létrehozásra.
			/// </summary>	    	
            _profileViewTypeExtensions.CopyFromViewDataCollection(this, profileComponentViewData.ProfileViewTypeExtensions);

			/// <summary>
			/// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően kerül létrehozásra.
			/// </summary>	    	
            _profileViewTypeCompositions.CopyFromViewDataCollection(this, profileComponentViewData.ProfileViewTypeCompositions);
        }

	#endregion
	#region Dependency
        /// <summary>
        /// A component that has no entity observes nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ProfileViewTypeExtensions</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ProfileViewTypeExtensions </para>
        /// </summary>
        /// <remarks>
        /// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően ldása.
        /// </remarks>
        private ViewModelCollection<ProfileViewTypeExtensionViewModel> _profileViewTypeExtensions = new ViewModelCollection<ProfileViewTypeExtensionViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileViewTypeExtensionViewModel> ProfileViewTypeExtensions { get; private set; }
        
        /// <summary>
        /// <para xml:lang="en">ViewModel prop ProfileViewTypeCompositions</para>
        /// <para xml:lang="hu">Nézetmodell tulajdonság ProfileViewTypeCompositions </para>
        /// </summary>
        /// <remarks>
        /// A ViewModelCollection-höz tartozó, ReadOnlyObservableCollection működésének megfelelően ldása.
        /// </remarks>
        private ViewModelCollection<ProfileViewTypeCompositionViewModel> _profileViewTypeCompositions = new ViewModelCollection<ProfileViewTypeCompositionViewModel>();
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProfileViewTypeCompositionViewModel> ProfileViewTypeCompositions { get; private set; }
        
    }
}
