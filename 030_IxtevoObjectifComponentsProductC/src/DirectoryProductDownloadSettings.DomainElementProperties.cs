/*
 * Exposes four boolean download settings and an owner relation on top of a generic domain element
 * held in Instance. No setting has a field of its own; each is a named entry in
 * Instance.DomainElementProperties, found by matching PropertyName against a fixed string. Reads
 * fall back to false when the entry or its value is absent. Writes create the entry on first use,
 * and otherwise change it only when the value differs. Each write that takes effect calls
 * EntityUpdated with the setting's name, which runs the static UpdatedMethod handlers, and then
 * Instance.Touch; the owner relation maps to the element's parent, read as a ProjectUser.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers {
    using System;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /*
     * The full class is defined on DirectoryProductDownloadSettings.generated.cs
     */

    public partial class DirectoryProductDownloadSettings {
        #region Domain Element Properties
        /// <summary>
        /// EntityWrapper for domain element property UseWorkingFolders
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool UseWorkingFolders {
            // The default is false, so a setting that was never written reads the same as one
            // explicitly set to false.
            get {
                bool returnValue = false;
                // FirstOrDefault returns the first entry with this name; null means the setting
                // has never been stored on this element.
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UseWorkingFolders");
                if (prop != null) {
                    // ValueAsBool is nullable, and an entry whose value is null also reads as
                    // false.
                    if (prop.ValueAsBool != null) {
                        returnValue = prop.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
            set {
                // The setter looks up the same named entry as the getter, so changing the string
                // in only one of them would split the setting into two separate entries.
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UseWorkingFolders");
                // On the first write an entry is built, tied to Instance through DomainElement and
                // given the value. EntityUpdated and Touch run even when the value written is
                // false, the same value the getter already reported.
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "UseWorkingFolders";
                    prop.DomainElement = Instance;
                    prop.ValueAsBool = value;
                    EntityUpdated("UseWorkingFolders");
                    Instance.Touch();
                }
                else if (prop.ValueAsBool != value)
                {
                    // Reached only when the stored value differs. Comparing a bool? with a bool
                    // treats a stored null as different, so writing false over a null entry still
                    // stores it and notifies. Writing the current value does nothing.
                    prop.ValueAsBool = value;
                    // EntityUpdated runs after the value is stored, so UpdatedMethod handlers
                    // already see the new value for this property name.
                    EntityUpdated("UseWorkingFolders");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// EntityWrapper for domain element property RecursiveDownload
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool RecursiveDownload {
            get {
                bool returnValue = false;
                // Same lookup-and-default rule as UseWorkingFolders, keyed by "RecursiveDownload".
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecursiveDownload");
                if (prop != null) {
                    if (prop.ValueAsBool != null) {
                        returnValue = prop.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
            set {
                // Same create-or-change-if-different write rule, keyed by "RecursiveDownload".
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecursiveDownload");
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "RecursiveDownload";
                    prop.DomainElement = Instance;
                    prop.ValueAsBool = value;
                    EntityUpdated("RecursiveDownload");
                    Instance.Touch();
                }
                else if (prop.ValueAsBool != value)
                {
                    prop.ValueAsBool = value;
                    EntityUpdated("RecursiveDownload");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// EntityWrapper for domain element property RecursiveCheckOut
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool RecursiveCheckOut {
            get {
                bool returnValue = false;
                // Same lookup-and-default rule, keyed by "RecursiveCheckOut".
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecursiveCheckOut");
                if (prop != null) {
                    if (prop.ValueAsBool != null) {
                        returnValue = prop.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
            set {
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecursiveCheckOut");
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "RecursiveCheckOut";
                    prop.DomainElement = Instance;
                    prop.ValueAsBool = value;
                    EntityUpdated("RecursiveCheckOut");
                    Instance.Touch();
                }
                else if (prop.ValueAsBool != value)
                {
                    prop.ValueAsBool = value;
                    EntityUpdated("RecursiveCheckOut");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// EntityWrapper for domain element property EmptyDirectories
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool EmptyDirectories {
            get {
                bool returnValue = false;
                // Same lookup-and-default rule, keyed by "EmptyDirectories".
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EmptyDirectories");
                if (prop != null) {
                    if (prop.ValueAsBool != null) {
                        returnValue = prop.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
            set {
                IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EmptyDirectories");
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "EmptyDirectories";
                    prop.DomainElement = Instance;
                    prop.ValueAsBool = value;
                    EntityUpdated("EmptyDirectories");
                    Instance.Touch();
                }
                else if (prop.ValueAsBool != value)
                {
                    prop.ValueAsBool = value;
                    EntityUpdated("EmptyDirectories");
                    Instance.Touch();
                }
            }
        }
        #endregion

        #region relations

        /// <summary>
        ///  wrapper property for the 'Owner' set.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual ProjectUser ProjectUser {
            // The owner is read from the element's parent through GetParentAs. With no Instance,
            // the getter returns null without calling it.
            get {
                if (Instance == null) return null;
                return Instance.GetParentAs<ProjectUser>();
            }
            set {
                if (Instance == null) return;

                // Assigning null detaches the element from any parent.
                if (value == null) {
                    Instance.Parent = null;
                    return;
                }

                // Parent is reassigned only when it is unset or not equal to value, so setting the
                // current owner again leaves Parent untouched.
                if (Instance.Parent == null || !Instance.Parent.Equals(value)) {
                    Instance.Parent = value;
                }
            }
        }
        #endregion
    }
}
