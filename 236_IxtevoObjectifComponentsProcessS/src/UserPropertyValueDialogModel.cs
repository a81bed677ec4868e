/*
 * Configuration dialog model that lists user property types and lets the user select some of them,
 * each with a value. The selection is serialized to an XML "DialogConfiguration" element, can be
 * restored from one, and is summarized as readable text. PropertyTypes is a read-only view over a
 * private collection filled by CopyFromViewData or AddChild. A selected type's value is stored by
 * kind. A boolean becomes an attribute, an enum value or reference becomes a second EntityID
 * element, and every other kind becomes a string attribute. Selection is kept in each child's
 * IsSelected flag, and SelectedElements reads and writes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    ///<summary>ViewModel class for UserPropertyValueDialogModel</summary>
    [ViewModel(typeof(UserPropertyValueDialogData))]
    public class UserPropertyValueDialogModel : ViewModel, IConfigurationDialog
    {
        /// <summary>
        /// Backing store for PropertyTypes. The read-only wrapper created in the constructor
        /// reflects later additions to it.
        /// </summary>
        private readonly ViewModelCollection<DialogUserPropertyTypeViewModel> _propertyTypes = new ViewModelCollection<DialogUserPropertyTypeViewModel>();

        ///<summary/>
        public UserPropertyValueDialogModel()
        {
            PropertyTypes = new ReadOnlyObservableCollection<DialogUserPropertyTypeViewModel>(_propertyTypes);
        }

        ///<summary/>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Each property type is appended as a child after the base class's children.
            children.AddRange(_propertyTypes.Cast<ViewModel>());
            return children;
        }

        ///<summary/>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "PropertyTypes")
                _propertyTypes.Add((DialogUserPropertyTypeViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        ///<summary/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dialogData = (UserPropertyValueDialogData)viewData;
            // The collection is synchronized with the view data's list of property types.
            _propertyTypes.CopyFromViewDataCollection<DialogUserPropertyTypeViewData>(this, dialogData.PropertyTypes);
        }

        ///<summary/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// List of selected 
        /// </summary>
        public IEnumerable<ViewModel> SelectedElements
        {
            // The getter queries GetSelectedChildren(true) afresh on each access, so it is not a
            // stored list.
            get { return GetSelectedChildren(true);}
            set
            {
                // Clearing the current selection first makes the setter replace the selection
                // instead of adding to it.
                foreach (var selectedPropertyType in GetSelectedChildren(true))
                {
                    selectedPropertyType.IsSelected = false; ;
                }

                foreach (var userProperty in value)
                {
                    userProperty.IsSelected = true;
                }

                FirePropertyChanged("SelectedElements");
            }
        }
        /// <summary>
        /// Only selected property types are written. An empty selection produces an empty
        /// DialogConfiguration element.
        /// </summary>
        public XElement SaveAsXml()
        {
            XElement xmlRoot = new XElement("DialogConfiguration");
                
            foreach (var element in SelectedElements)
            {
                if (element is DialogUserPropertyTypeViewModel)
                {
                    var userProperty = element as DialogUserPropertyTypeViewModel;
                    XElement xmlProp = new XElement("SelectedProperty", new XAttribute("Name", userProperty.Name), new XAttribute("Type", userProperty.Type));
                    // The first EntityID child identifies the property type. Enum and reference
                    // kinds append a second EntityID holding the value, which is why LoadFromXml
                    // reads the last one.
                    xmlProp.Add(element.EntityId.ToXmlElement("EntityID"));
                    switch (userProperty.Type)
                    {
                        case PropertyTypeType.PTT_BOOLEANPROPERTY:
                            xmlProp.Add(new XAttribute("ValueAsBool", userProperty.Value.ValueAsBool));
                            break;
                        case PropertyTypeType.PTT_ENUMPROPERTY:
                            xmlProp.Add(userProperty.Value.ValueAsEnumValueId.ToXmlElement("EntityID"));
                            break;
                        case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                            xmlProp.Add(userProperty.Value.ValueAsReferenceId.ToXmlElement("EntityID"));
                            break;
                        default:
                            // Every kind other than boolean, enum and reference is stored as its
                            // string value.
                            xmlProp.Add(new XAttribute("ValueAsString", userProperty.Value.ValueAsString));
                            break;
                    }
                    xmlRoot.Add(xmlProp);
                }
            }
            return xmlRoot;
        }

        /// <summary>
        /// Existing selections are not cleared first, so loading adds to the current selection.
        /// </summary>
        public void LoadFromXml(XElement xmlConfig)
        {

            // Descendants finds SelectedProperty elements at any depth below the given element.
            foreach (var prop in xmlConfig.Descendants("SelectedProperty"))
            {
                var xmId = prop.Element("EntityID");
                var xmlType = prop.Attribute("Type");
                var id = EntityId.FromXElement(xmId);
                // The Type attribute holds the enum name written by SaveAsXml, so it parses back
                // to the same kind. An unknown name makes Enum.Parse throw.
                var type = (PropertyTypeType)Enum.Parse(typeof(PropertyTypeType), xmlType.Value);
                // The type is matched by entity id ignoring version. Saved properties whose type
                // is no longer offered are skipped silently.
                var typeModelEntry = PropertyTypes.FirstOrDefault(pt => pt.EntityId.EqualsIgnoreVersion(id));
                if (typeModelEntry != null)
                {
                    switch (type)
                    {
                        case PropertyTypeType.PTT_BOOLEANPROPERTY:
                            typeModelEntry.Value.ValueAsBool = bool.Parse(prop.Attribute("ValueAsBool").Value);
                            break;
                        case PropertyTypeType.PTT_ENUMPROPERTY:
                            // LastOrDefault picks the value id that follows the type's own
                            // EntityID element.
                            typeModelEntry.Value.ValueAsEnumValueId=EntityId.FromXElement(prop.Elements("EntityID").LastOrDefault());
                            break;
                        case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                            typeModelEntry.Value.ValueAsReferenceId = EntityId.FromXElement(prop.Elements("EntityID").LastOrDefault());
                            break;
                        default:
                            typeModelEntry.Value.ValueAsString = prop.Attribute("ValueAsString").Value;
                            break;
                    }
                    // The entry is selected only after its value is restored, so it appears in
                    // SelectedElements and DisplayName with that value.
                    typeModelEntry.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Gets string for configuration 
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Clauses are joined with " AND ". Selecting a boolean "Urgent" set to true and an
                // enum "Status" set to a value named "Open" gives "Urgent = 'True' AND Status =
                // 'Open'".
                string textConfig = string.Empty;

                foreach (var element in SelectedElements)
                {
                    if (element is DialogUserPropertyTypeViewModel)
                    {
                        var userProperty = element as DialogUserPropertyTypeViewModel;
                        if (!string.IsNullOrEmpty(textConfig))
                            textConfig += " AND ";
                        switch (userProperty.Type)
                        {
                            case PropertyTypeType.PTT_BOOLEANPROPERTY:
                                textConfig += string.Format("{0} = '{1}'", userProperty.Name, userProperty.Value.ValueAsBool);
                                break;
                            case PropertyTypeType.PTT_ENUMPROPERTY:
                                // Enum values are shown by name, looked up from the value id among
                                // the enum property types.
                                textConfig += string.Format("{0} = '{1}'", userProperty.Name, GetEnumName(userProperty.Value.ValueAsEnumValueId));
                                break;
                            case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                                // Reference values are shown by their reference name rather than
                                // by id.
                                textConfig += string.Format("{0} = '{1}'", userProperty.Name, userProperty.Value.ValueAsReferenceName);
                                break;
                            default:
                                textConfig += string.Format("{0} = '{1}'", userProperty.Name, userProperty.Value.ValueAsString);
                                break;
                        }
                    }
                }
                return textConfig;
            }
        }

        private string GetEnumName(EntityId id)
        {
            // All property types that have an enum child are searched, and the first value whose
            // id matches, ignoring version, wins. An empty string is returned when none match.
            foreach (var enumProperty in PropertyTypes.Where(pt => pt.EnumProperty != null))
            {
                var member =
                    enumProperty.EnumProperty.Values.FirstOrDefault(val => val.EntityId.EqualsIgnoreVersion(id));
                if (member != null)
                    return member.Name;
            }
            return "";
        }

        /// <summary>
        /// Property types offered in the dialog
        /// </summary>
        public ReadOnlyObservableCollection<DialogUserPropertyTypeViewModel> PropertyTypes { get; private set; }
    }
}
