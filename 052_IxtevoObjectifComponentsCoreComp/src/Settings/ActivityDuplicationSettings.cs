using System.IO;
using System.Xml.Serialization;

// ReSharper disable CheckNamespace

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
// ReSharper restore CheckNamespace
{
    /// <summary>
    ///     The act duplicate settings.
    /// </summary>
    public class ActivityDuplicationSettings
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ActivityDuplicationSettings" /> class.
        /// </summary>
        public ActivityDuplicationSettings()
        {
            // Child settings start out non-null, all false. The pattern factory relies on this,
            // because its nested initializer sets values on this existing object instead of
            // creating a new one.
            this.SubActivitySettings = new SubActivityDuplicationSettings();
        }

        #region Activity

        /// <summary>
        ///     Gets or sets a value indicating whether activity duplicate user defined properties.
        /// </summary>
        public bool DuplicateUserDefinedProperties { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether activity duplicate state.
        /// </summary>
        public bool DuplicateState { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether activity duplicate processes.
        /// </summary>
        public bool DuplicatePredecessors { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether activity duplicate successors.
        /// </summary>
        public bool DuplicateSuccessors { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether activity duplicate resources.
        /// </summary>
        public bool DuplicateResources { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether to duplicate the requirement assignments of the activity.
        /// </summary>
        public bool DuplicateRequirementAssignments { get; set; }
        #endregion

        #region Child Activity
        /// <summary>
        ///     Gets or sets a value indicating whether activity duplicate children.
        /// </summary>
        public bool DuplicateChildActivities { get; set; }

        /// <summary>
        ///     Gets or sets duplication settings for child activities.
        /// </summary>
        public SubActivityDuplicationSettings SubActivitySettings { get; set; }
        #endregion

        /// <summary>
        ///     Gets or sets a value indicating whether activities started in past will be rescheduled to the current day.
        /// </summary>
        public bool SetCurrentDateForActivitiesStartedInPast { get; set; }

        /// <summary>
        ///     Serializes this instance.
        /// </summary>
        /// <returns>The serialized string.</returns>
        public string Serialize()
        {
            using (StringWriter serializedData = new StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                serializer.Serialize(serializedData, this);
                return serializedData.ToString();
            }
        }

        /// <summary>
        /// Blank or malformed input gives null instead of throwing.
        /// </summary>
        public static ActivityDuplicationSettings Deserialize(string serializedData)
        {
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return null;
            }

            using (StringReader stringReader = new StringReader(serializedData))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ActivityDuplicationSettings));
                    return (ActivityDuplicationSettings)serializer.Deserialize(stringReader);
                }
                catch (System.Exception)
                {
                    // Do nothing here, because if it fails the null is returned
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true if all control flows for the activity should be ignored.
        /// </summary>
        [XmlIgnore]
        public bool IgnoreAllControlFlows
        {
            get
            {
                // True only when no predecessor and no successor of either the activity or its
                // children is to be copied.
                return this.IgnoreAllPredecessors && this.IgnoreAllSuccessors;
            }
        }

        /// <summary>
        /// Returns true if all predecessors for the activity should be ignored.
        /// </summary>
        [XmlIgnore]
        public bool IgnoreAllPredecessors
        {
            get
            {
                return !this.DuplicatePredecessors && !this.DuplicateChildActivityPredecessors;
            }
        }

        /// <summary>
        /// Returns true if all successors for the activity should be ignored.
        /// </summary>
        [XmlIgnore]
        public bool IgnoreAllSuccessors
        {
            get
            {
                return !this.DuplicateSuccessors && !this.DuplicateChildActivitySuccessors;
            }
        }

        /// <summary>
        /// Returns true if predecessors of child activities should be duplicated.
        /// </summary>
        [XmlIgnore]
        public bool DuplicateChildActivityPredecessors
        {
            get
            {
                // A null SubActivitySettings counts as "copy", so with child duplication on, every
                // child aspect is copied by default.
                return this.DuplicateChildActivities && (this.SubActivitySettings == null || this.SubActivitySettings.DuplicatePredecessors);
            }
        }

        /// <summary>
        /// Returns true if successors of child activities should be duplicated.
        /// </summary>
        [XmlIgnore]
        public bool DuplicateChildActivitySuccessors
        {
            get
            {
                return this.DuplicateChildActivities && ((this.SubActivitySettings == null) || this.SubActivitySettings.DuplicateSuccessors);
            }
        }

        /// <summary>
        /// Returns true if resources of child activities should be duplicated.
        /// </summary>
        [XmlIgnore]
        public bool DuplicateChildActivityResources
        {
            get
            {
                return this.DuplicateChildActivities && ((this.SubActivitySettings == null) || this.SubActivitySettings.DuplicateResources);
            }
        }

        /// <summary>
        /// Returns true if resources of activities including child activities should be duplicated,
        /// false if resource duplication should be completely skipped.
        /// </summary>
        [XmlIgnore]
        public bool DuplicateAllActivityResources
        {
            get
            {
                // Both the activity and its children must copy resources; if only one side does,
                // this and IgnoreAllActivityResources are both false, which means a partial copy.
                return this.DuplicateResources && this.DuplicateChildActivityResources;
            }
        }

        /// <summary>
        /// Returns true if resources of activities including child activities should be duplicated,
        /// otherwise returns false (resource duplication completely skipped).
        /// </summary>
        [XmlIgnore]
        public bool IgnoreAllActivityResources
        {
            get
            {
                return !this.DuplicateResources && !this.DuplicateChildActivityResources;
            }
        }

        /// <summary>
        /// Returns true if requirement assignments of child activities should be duplicated.
        /// </summary>
        [XmlIgnore]
        public bool DuplicateChildActivityRequirementAssignments
        {
            get
            {
                return this.DuplicateChildActivities && ((this.SubActivitySettings == null) || this.SubActivitySettings.DuplicateRequirementAssignments);
            }
        }

        /// <summary>
        /// Returns true if requirement assignments of activities including child activities should be duplicated,
        /// false if requirement assignment duplication should be completely skipped.
        /// </summary>
        [XmlIgnore]
        public bool DuplicateAllActivityRequirementAssignments
        {
            get
            {
                // This is the same as DuplicateRequirementAssignments &&
                // DuplicateChildActivityRequirementAssignments, written out in full.
                return this.DuplicateRequirementAssignments && this.DuplicateChildActivities && ((this.SubActivitySettings == null) || this.SubActivitySettings.DuplicateRequirementAssignments);
            }
        }

        /// <summary>
        /// Returns true if requirement assignments of activities including child activities should be duplicated,
        /// otherwise returns false (requirement assignment duplication completely skipped).
        /// </summary>
        [XmlIgnore]
        public bool IgnoreAllActivityRequirementAssignments
        {
            get
            {
                // True only when neither the activity nor its children copy requirement
                // assignments.
                return !this.DuplicateRequirementAssignments && !this.DuplicateChildActivityRequirementAssignments;
            }
        }

        /// <summary>
        ///     Gets default activity duplicate settings.
        /// </summary>
        /// <returns>The default activity duplicate settings.</returns>
        public static ActivityDuplicationSettings GetDefaultActivityDuplicationSettings()
        {
            // The defaults copy everything; SetCurrentDateForActivitiesStartedInPast stays false.
            return new ActivityDuplicationSettings
            {
                DuplicateUserDefinedProperties = true,
                DuplicateState = true,
                DuplicatePredecessors = true,
                DuplicateSuccessors = true,
                DuplicateResources = true,
                DuplicateRequirementAssignments = true,
                DuplicateChildActivities = true,
                SubActivitySettings = new SubActivityDuplicationSettings
                {
                    DuplicatePredecessors = true,
                    DuplicateSuccessors = true,
                    DuplicateResources = true,
                    DuplicateRequirementAssignments = true
                }
            };
        }

        /// <summary>
        /// Gets activity duplicate settings for pattern duplication.
        /// </summary>
        /// <returns>Activity duplicate settings for pattern with relevant settings duplicated.</returns>
        public static ActivityDuplicationSettings GetPatternActivityDuplicationSettings()
        {
            // Children are not duplicated here, so the child settings have no effect on the
            // derived properties. The only thing copied for both the activity and, in principle,
            // its children is resources.
            return new ActivityDuplicationSettings
            {
                DuplicateUserDefinedProperties = true,
                DuplicateState = false,
                DuplicatePredecessors = false,
                DuplicateSuccessors = false,
                DuplicateResources = true,
                DuplicateRequirementAssignments = false,
                DuplicateChildActivities = false,
                SetCurrentDateForActivitiesStartedInPast = false,
                SubActivitySettings =
                {
                    DuplicatePredecessors = false,
                    DuplicateSuccessors = false,
                    DuplicateResources = true,
                    DuplicateRequirementAssignments = false
                }
            };
        }
    }
}
