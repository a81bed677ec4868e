/*
 * Carries one selectable type for a type selection: its scope, its technical name, and the id and
 * name of its enclosing package, all filled from a TypeSelectionTypeViewData. Setters are internal
 * and raise PropertyChanged only on a real change, with no validation step. Both this view model's
 * EntityId and the enclosing package id are reported as observed entities, so either one can be
 * watched.
 */
using System.Collections.Generic;
using System.Collections;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(TypeSelectionTypeViewData))]
	public class TypeSelectionTypeViewModel : ViewModel
	{
	
		public TypeSelectionTypeViewModel() 
		{
		}

	
		private TypeScope _scope = default(TypeScope);
		public TypeScope Scope
		{
			get
			{
				return _scope;
			}
			internal set
			{
				// Enum comparison, so assigning the current scope again raises nothing.
				if (_scope != value)
				{
					_scope = value;
					FirePropertyChanged("Scope");
				}
			}
		}

	
		private string _technicalName = default(string);
		public string TechnicalName
		{
			get
			{
				return _technicalName;
			}
			internal set
			{
				if (_technicalName != value)
				{
					_technicalName = value;
					FirePropertyChanged("TechnicalName");
				}
			}
		}

	
		private EntityId _enclosingPackageId;
		public EntityId EnclosingPackageId
		{
			get
			{
				return _enclosingPackageId;
			}
			internal set
			{
				EntityId old = _enclosingPackageId;
				_enclosingPackageId = value;
				// Compares ignoring version. Replacing an id with the same id at another version
				// stores the new one but fires no event, while null to a value always fires.
				if((old == null && _enclosingPackageId != null) || (old != null && !old.EqualsIgnoreVersion(_enclosingPackageId)))
				{
					FirePropertyChanged("EnclosingPackageId");
				}
			}
		}

	
		private string _enclosingPackageName = default(string);
		public string EnclosingPackageName
		{
			get
			{
				return _enclosingPackageName;
			}
			internal set
			{
				if (_enclosingPackageName != value)
				{
					_enclosingPackageName = value;
					FirePropertyChanged("EnclosingPackageName");
				}
			}
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			TypeSelectionTypeViewData vd = (TypeSelectionTypeViewData)viewData;
			// Assigned through the internal setters, so each differing value raises its own
			// PropertyChanged.
			EnclosingPackageId = vd.EnclosingPackageId;
			EnclosingPackageName = vd.EnclosingPackageName;
			Scope = vd.Scope;
			TechnicalName = vd.TechnicalName;
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// Either id is left out when null, so the sequence holds zero, one or two ids.
			if (EnclosingPackageId != null)
			{
				yield return EnclosingPackageId;
			}
		}
	}
}
