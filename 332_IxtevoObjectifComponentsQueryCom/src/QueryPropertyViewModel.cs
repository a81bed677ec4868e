/*
 * Holds the metadata of one queryable property, copied from a QueryPropertyViewData, and raises a
 * change notification from each setter only when the stored value really changes. CopyFromViewData
 * assigns the raw fields first and only then derives LocalizedDisplayName. It also derives a
 * localized description, but only when the view data brought none. Both derivations read
 * DeclaringTypeFullName and PropertyName, so those two must already be set when they run. The only
 * entity this model observes is its own EntityId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    [ViewModel(typeof(QueryPropertyViewData))]
    public class QueryPropertyViewModel : ViewModel
    {
        private string _propertyName;
        private string _propertyType;
        private QueryPropertyKind _propertyKind;
        private PropertyTypeKind _propertyTypeKind;
        private List<string> _acceptedValues;
        private string _declaringTypeFullName;
        private string _localizedDisplayName;
        private string _genericPropertyTargetTypeFullName;
        private string _propertyDescription;

        public string PropertyName
        {
            get { return _propertyName; }
            internal set
            {
                // String == compares text, so assigning equal text raises no PropertyChanged.
                if (_propertyName == value) return;
                _propertyName = value;
                FirePropertyChanged("PropertyName");
            }
        }

        public string PropertyType
        {
            get { return _propertyType; }
            internal set
            {
                if (_propertyType == value) return;
                _propertyType = value;
                FirePropertyChanged("PropertyType");
            }
        }

        public QueryPropertyKind PropertyKind
        {
            get { return _propertyKind; }
            internal set
            {
                if (_propertyKind == value) return;
                _propertyKind = value;
                FirePropertyChanged("PropertyKind");
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var queryPropertyViewData = (QueryPropertyViewData)viewData;
            PropertyName = queryPropertyViewData.PropertyName;
            PropertyType = queryPropertyViewData.PropertyType;
            PropertyKind = queryPropertyViewData.PropertyKind;
            PropertyTypeKind = queryPropertyViewData.PropertyTypeKind;
            AcceptedValues = queryPropertyViewData.AcceptedValues;
            DeclaringTypeFullName = queryPropertyViewData.DeclaringTypeFullName;
            GenericPropertyTargetTypeFullName = queryPropertyViewData.GenericPropertyTargetTypeFullName;
            PropertyDescription = queryPropertyViewData.PropertyDescription;
            // Must run after DeclaringTypeFullName and PropertyName are assigned above, because
            // the lookup key is built from them.
            SetLocalizedDisplayName();

            // Only a null description is replaced; an empty string from the view data is kept as
            // it is.
            if (PropertyDescription == null)
            {
                SetPropertyDescription();
            }

        }

        /// <summary>
        /// Iterator method: yields nothing when EntityId is null, otherwise exactly that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public PropertyTypeKind PropertyTypeKind
        {
            get { return _propertyTypeKind; }
            internal set
            {
                if (_propertyTypeKind == value) 
                    return;

                _propertyTypeKind = value;
                FirePropertyChanged("PropertyTypeKind");
            }
        }

        public List<string> AcceptedValues
        {
            get { return _acceptedValues; }
            internal set
            {
                // Compares references, so a new list with the same items still raises a change,
                // while editing the current list in place raises nothing.
                if (ReferenceEquals(_acceptedValues, value)) return;
                _acceptedValues = value;
                FirePropertyChanged("AcceptedValues");
            }
        }

        public string DeclaringTypeFullName
        {
            get { return _declaringTypeFullName; }
            internal set
            {
                if (_declaringTypeFullName != value)
                {
                    _declaringTypeFullName = value;
                    FirePropertyChanged("DeclaringTypeFullName");
                }
            }
        }

        public string LocalizedDisplayName
        {
            get { return _localizedDisplayName; }
            // Private setter: this value is only derived by SetLocalizedDisplayName and is never
            // copied from view data.
            private set
            {
                if (_localizedDisplayName == value) return;
                _localizedDisplayName = value;
                FirePropertyChanged("LocalizedDisplayName");
            }
        }
        
        /// <summary>
        /// The lookup key joins the declaring type and the name with a bar. For example,
        /// DeclaringTypeFullName "A.B.Task" and PropertyName "Title" give the key "A.B.Task|Title",
        /// with "Title" passed as the second argument.
        /// </summary>
        private void SetLocalizedDisplayName()
        {
            if (!string.IsNullOrWhiteSpace(DeclaringTypeFullName) && !string.IsNullOrWhiteSpace(PropertyName))
            {

                LocalizedDisplayName = string.Format("{0}|{1}", DeclaringTypeFullName, PropertyName)
                    .GetLocalizedString(PropertyName);
            }
            else
            {
                // If either part is blank, the raw PropertyName is shown, which may itself be
                // null.
                LocalizedDisplayName = PropertyName;
            }
        }

        public string GenericPropertyTargetTypeFullName
        {
            get { return _genericPropertyTargetTypeFullName; }
            internal set
            {
                if(_genericPropertyTargetTypeFullName != value)
                {
                    _genericPropertyTargetTypeFullName = value;
                    FirePropertyChanged("GenericPropertyTargetTypeFullName");
                }
                
            }
        }

        public string PropertyDescription
        {
            get { return _propertyDescription; }
            internal set
            {
                if (_propertyDescription == value) return;
                _propertyDescription = value;
                FirePropertyChanged("PropertyDescription");
            }
        }

        /// <summary>
        /// Uses the same key as the display name with "|Description" appended, for example
        /// "A.B.Task|Title|Description".
        /// </summary>
        private void SetPropertyDescription()
        {
            if (!string.IsNullOrWhiteSpace(DeclaringTypeFullName) && !string.IsNullOrWhiteSpace(PropertyName))
            {
                PropertyDescription = string.Format("{0}|{1}|Description",
                        DeclaringTypeFullName, 
                        PropertyName)
                    .GetLocalizedString(PropertyName);

                // A result equal to the PropertyName passed as the second argument is taken to
                // mean no description text exists, so the description is left null rather than
                // repeating the name.
                if (PropertyDescription == PropertyName)
                {
                    PropertyDescription = null;
                }
            }
            else
            {
                PropertyDescription = null;
            }
        }
    }

}
