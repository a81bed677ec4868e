/*
 * Holds the editable values of one package row in the requirements-with-history tree and exposes
 * them both as typed properties and through a string indexer. Each typed setter stores the value,
 * reruns the whole Validate pass and raises a change for the property and for "Item[]", so
 * bindings on the indexer refresh as well. SubElements merges the Requirements and Packages
 * collections into one list for the tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public partial class RequirementsWithHistoryPackageViewModel
	{
		private Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList _subElements;

		public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		/// <summary>
		/// Must run after Requirements and Packages are assigned, because it adds those two
		/// read-only collections, in that order, to the merged list.
		/// </summary>
		private void InitSubElements()
		{
			// The local shadows the field; the list is filled first and only stored in the field
			// on the last line.
			var _subElements = new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();
			_subElements.AddList(Requirements);
			_subElements.AddList(Packages);
			this._subElements = _subElements;
		}


		/// <summary>
		/// Plain auto-property: unlike the others it raises no change event and does not trigger
		/// Validate.
		/// </summary>
		public bool IsExpanded
		{
			get;
			set;
		}
		private string _name;


		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Strings compare by value, so assigning an equal string skips validation and
				// raises no events.
				if(_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
					FirePropertyChanged("Item[]");
				}
			}
		}
		private string _stereoTypeName;


		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			set
			{
				if(_stereoTypeName != value)
				{
					var oldValue = _stereoTypeName;
					_stereoTypeName = value;
					Validate();
					FirePropertyChanged("StereoTypeName");
					FirePropertyChanged("Item[]");
				}
			}
		}
		private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;


		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// Validate and the "Item[]" change run on every assignment here, with no equality
				// guard; the "StereoTypeId" change is raised only when a null id becomes non-null
				// or when EqualsIgnoreVersion reports the old id as unequal to the new one.
				if(oldValue == null && _stereoTypeId != null || oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false)
				{
					FirePropertyChanged("StereoTypeId");
				}
				FirePropertyChanged("Item[]");
			}
		}
		private Dictionary<string, object> _additionalValues;

		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return _additionalValues;
			}
			// The guard compares references, so assigning the same dictionary instance again
			// raises nothing.
			private set
			{
				if(_additionalValues != value)
				{
					var oldValue = _additionalValues;
					_additionalValues = value;
					Validate();
					FirePropertyChanged("AdditionalValues");
					FirePropertyChanged("Item[]");
				}
			}
		}

		public object this[string index]
		{
			get
			{
				// Dictionary entries win over the named properties: if AdditionalValues holds a
				// key "Name", the getter returns that entry, while the setter for "Name" still
				// writes the property. An unknown key with no entry yields null.
				if((_additionalValues != null) && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}
				if(index == "Name")
				{
					return Name;
				}
				if(index == "StereoTypeName")
				{
					return StereoTypeName;
				}
				if(index == "StereoTypeId")
				{
					return StereoTypeId;
				}
				if(index == "StereoTypeHierarchy")
				{
					return StereoTypeHierarchy;
				}
				if(index == "TimeStamp")
				{
					return TimeStamp;
				}
				return null;
			}
			set
			{
				// Named keys go through the typed setters so they validate and notify; a value of
				// the wrong type makes the cast throw InvalidCastException, and null for
				// "TimeStamp" throws NullReferenceException on unboxing.
				if(index == "Name")
				{
					Name = (string) value;
					return;
				}
				if(index == "StereoTypeName")
				{
					StereoTypeName = (string) value;
					return;
				}
				if(index == "StereoTypeId")
				{
					StereoTypeId = (Ixtevo.RiaFramework.RiaViewData.EntityId) value;
					return;
				}
				if(index == "StereoTypeHierarchy")
				{
					StereoTypeHierarchy = (string) value;
					return;
				}
				if(index == "TimeStamp")
				{
					TimeStamp = (DateTime) value;
					return;
				}
				// The dictionary is created when AdditionalValues is null, for example before
				// CopyFromViewData has run.
				(_additionalValues ??= new Dictionary<string, object>())[index] = value;
				// A dictionary write raises only "Item[]" and does not call Validate.
				FirePropertyChanged("Item[]");
			}
		}		private string _stereoTypeHierarchy;

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				if(_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// Passes a null error under this key; ValidateIsExpanded and ValidateTimeStamp follow the
		/// same pattern for their keys.
		/// </summary>
		private void ValidateStereoTypeHierarchy()
		{
			string error = null;

			SetValidationError("StereoTypeHierarchy", error);
		}
		private void ValidateIsExpanded()
		{
			string error = null;

			SetValidationError("IsExpanded", error);
		}

		private DateTime _timeStamp;

		public DateTime TimeStamp
		{
			get
			{
				return _timeStamp;
			}
			set
			{
				if(_timeStamp != value)
				{
					var oldValue = _timeStamp;
					_timeStamp = value;
					Validate();
					FirePropertyChanged("TimeStamp");
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateTimeStamp()
		{
			string error = null;

			SetValidationError("TimeStamp", error);
		}
	}
}
