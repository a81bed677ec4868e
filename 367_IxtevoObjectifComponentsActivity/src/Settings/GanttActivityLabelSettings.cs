using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Enums;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings
{
	/// <summary>
	/// View Data for some cvt settings
	/// </summary>
	public class GanttActivityLabelSettings
	{
		/// <summary>
		/// The GanttchartView cvt additional settings extension name that part of the chart configuration data
		/// </summary>
		public const string CvtAdditionalSettingsExtensionName = "GanttActivityLabelSettings";

		#region SERIALIZED DATA

		/// <summary>
		/// Left label for fixed summary tasks
		/// </summary>
		public GanttActivityLabelPropertyKind FixedSummaryTaskLeftLabel { get; set; }
		/// <summary>
		/// Center label for fixed summary tasks
		/// </summary>
		public GanttActivityLabelPropertyKind FixedSummaryTaskCenterLabel { get; set; }
		/// <summary>
		/// Right label for fixed summary tasks
		/// </summary>
		public GanttActivityLabelPropertyKind FixedSummaryTaskRightLabel { get; set; }

		/// <summary>
		/// Left label for summary tasks
		/// </summary>
		public GanttActivityLabelPropertyKind SummaryTaskLeftLabel { get; set; }
		/// <summary>
		/// Center label for summary tasks
		/// </summary>
		public GanttActivityLabelPropertyKind SummaryTaskCenterLabel { get; set; }
		/// <summary>
		/// Right label for summary tasks
		/// </summary>
		public GanttActivityLabelPropertyKind SummaryTaskRightLabel { get; set; }

		/// <summary>
		/// Left label for standard tasks
		/// </summary>
		public GanttActivityLabelPropertyKind StandardTaskLeftLabel { get; set; }
		/// <summary>
		/// Center label for standard tasks
		/// </summary>
		public GanttActivityLabelPropertyKind StandardTaskCenterLabel { get; set; }
		/// <summary>
		/// Right label for standard tasks
		/// </summary>
		public GanttActivityLabelPropertyKind StandardTaskRightLabel { get; set; }

		/// <summary>
		/// Left label for fixed tasks
		/// </summary>
		public GanttActivityLabelPropertyKind FixedTaskLeftLabel { get; set; }
		/// <summary>
		/// Center label for fixed tasks
		/// </summary>
		public GanttActivityLabelPropertyKind FixedTaskCenterLabel { get; set; }
		/// <summary>
		/// Right label for fixed tasks
		/// </summary>
		public GanttActivityLabelPropertyKind FixedTaskRightLabel { get; set; }

		/// <summary>
		/// Left label for referenced tasks
		/// </summary>
		public GanttActivityLabelPropertyKind ReferencedTaskLeftLabel { get; set; }
		/// <summary>
		/// Center label for referenced tasks
		/// </summary>
		public GanttActivityLabelPropertyKind ReferencedTaskCenterLabel { get; set; }
		/// <summary>
		/// Right label for referenced tasks
		/// </summary>
		public GanttActivityLabelPropertyKind ReferencedTaskRightLabel { get; set; }

		/// <summary>
		/// Left label for milestones
		/// </summary>
		public GanttActivityLabelPropertyKind MilestoneTaskLeftLabel { get; set; }
		/// <summary>
		/// Right label for milestones
		/// </summary>
		public GanttActivityLabelPropertyKind MilestoneTaskRightLabel { get; set; }

		/// <summary>
		/// Gets or sets the up left label kind for a referenced Milestone.
		/// </summary>
		public GanttActivityLabelPropertyKind ReferencedMilestoneTaskLeftLabel { get; set; }

		/// <summary>
		/// Gets or sets the up right label kind for a referenced Milestone.
		/// </summary>
		public GanttActivityLabelPropertyKind ReferencedMilestoneTaskRightLabel { get; set; }

		#endregion //SERIALIZED DATA

		#region Construction and Initialization

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public GanttActivityLabelSettings()
		{
			// Init with default values
			ResetToDefault();
		}

		/// <summary>
		/// Resets all properties to the default values
		/// </summary>
		public void ResetToDefault()
		{
			// Every slot is reset to None except the center label of fixed tasks, which defaults
			// to showing the requirement and fixed workload.
			FixedSummaryTaskLeftLabel = GanttActivityLabelPropertyKind.None;
			FixedSummaryTaskCenterLabel = GanttActivityLabelPropertyKind.None;
			FixedSummaryTaskRightLabel = GanttActivityLabelPropertyKind.None;

			SummaryTaskLeftLabel = GanttActivityLabelPropertyKind.None;
			SummaryTaskCenterLabel = GanttActivityLabelPropertyKind.None;
			SummaryTaskRightLabel = GanttActivityLabelPropertyKind.None;

			StandardTaskLeftLabel = GanttActivityLabelPropertyKind.None;
			StandardTaskCenterLabel = GanttActivityLabelPropertyKind.None;
			StandardTaskRightLabel = GanttActivityLabelPropertyKind.None;

			FixedTaskLeftLabel = GanttActivityLabelPropertyKind.None;
			// This is the only default other than None, so a new instance is not equal to one with
			// every label set to None.
			FixedTaskCenterLabel = GanttActivityLabelPropertyKind.RequirementWorkloadAndFixedWorkload;
			FixedTaskRightLabel = GanttActivityLabelPropertyKind.None;

			ReferencedTaskLeftLabel = GanttActivityLabelPropertyKind.None;
			ReferencedTaskCenterLabel = GanttActivityLabelPropertyKind.None;
			ReferencedTaskRightLabel = GanttActivityLabelPropertyKind.None;

			MilestoneTaskLeftLabel = GanttActivityLabelPropertyKind.None;
			MilestoneTaskRightLabel = GanttActivityLabelPropertyKind.None;

			ReferencedMilestoneTaskLeftLabel = GanttActivityLabelPropertyKind.None;
			ReferencedMilestoneTaskRightLabel = GanttActivityLabelPropertyKind.None;
		}

		#endregion //Construction and Initialization

		#region Serialization

		/// <summary>
		/// Gets a value that indicates whether a configuration is used on the left or right side
		/// </summary>
		public bool IsLeftOrRightSideUsed =>
				FixedSummaryTaskLeftLabel != GanttActivityLabelPropertyKind.None ||
				FixedSummaryTaskRightLabel != GanttActivityLabelPropertyKind.None ||

				SummaryTaskLeftLabel != GanttActivityLabelPropertyKind.None ||
				SummaryTaskRightLabel != GanttActivityLabelPropertyKind.None ||

				StandardTaskLeftLabel != GanttActivityLabelPropertyKind.None ||
				StandardTaskRightLabel != GanttActivityLabelPropertyKind.None ||

				FixedTaskLeftLabel != GanttActivityLabelPropertyKind.None ||
				FixedTaskRightLabel != GanttActivityLabelPropertyKind.None ||

				ReferencedTaskLeftLabel != GanttActivityLabelPropertyKind.None ||
				ReferencedTaskRightLabel != GanttActivityLabelPropertyKind.None ||

				MilestoneTaskLeftLabel != GanttActivityLabelPropertyKind.None ||
				MilestoneTaskRightLabel != GanttActivityLabelPropertyKind.None ||

				ReferencedMilestoneTaskLeftLabel != GanttActivityLabelPropertyKind.None ||
				ReferencedMilestoneTaskRightLabel != GanttActivityLabelPropertyKind.None;

		/// <summary>
		/// Are configurations equal
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Any object that is not a GanttActivityLabelSettings, including null, compares as
			// unequal.
			GanttActivityLabelSettings otherConfig = obj as GanttActivityLabelSettings;

			if (otherConfig == null)
			{
				return false;
			}

			// All nineteen label slots are compared, including the center labels, which
			// IsLeftOrRightSideUsed leaves out. Any new label property has to be added here, to
			// ResetToDefault and to IsLeftOrRightSideUsed.
			bool isContentEqual = 
			FixedSummaryTaskLeftLabel == otherConfig.FixedSummaryTaskLeftLabel
			&& FixedSummaryTaskCenterLabel == otherConfig.FixedSummaryTaskCenterLabel
			&& FixedSummaryTaskRightLabel == otherConfig.FixedSummaryTaskRightLabel
			&& SummaryTaskLeftLabel == otherConfig.SummaryTaskLeftLabel
			&& SummaryTaskCenterLabel == otherConfig.SummaryTaskCenterLabel
			&& SummaryTaskRightLabel == otherConfig.SummaryTaskRightLabel
			&& StandardTaskLeftLabel == otherConfig.StandardTaskLeftLabel
			&& StandardTaskCenterLabel == otherConfig.StandardTaskCenterLabel
			&& StandardTaskRightLabel == otherConfig.StandardTaskRightLabel
			&& FixedTaskLeftLabel == otherConfig.FixedTaskLeftLabel
			&& FixedTaskCenterLabel == otherConfig.FixedTaskCenterLabel
			&& FixedTaskRightLabel == otherConfig.FixedTaskRightLabel
			&& ReferencedTaskLeftLabel == otherConfig.ReferencedTaskLeftLabel
			&& ReferencedTaskCenterLabel == otherConfig.ReferencedTaskCenterLabel
			&& ReferencedTaskRightLabel == otherConfig.ReferencedTaskRightLabel
			&& MilestoneTaskLeftLabel == otherConfig.MilestoneTaskLeftLabel
			&& MilestoneTaskRightLabel == otherConfig.MilestoneTaskRightLabel
			&& ReferencedMilestoneTaskLeftLabel == otherConfig.ReferencedMilestoneTaskLeftLabel
			&& ReferencedMilestoneTaskRightLabel == otherConfig.ReferencedMilestoneTaskRightLabel;

			return isContentEqual;
		}

		/// <summary>
		/// Serializes activity label settings to string
		/// </summary>
		/// <returns></returns>
		public string Serialize()
		{
			// The constant CvtAdditionalSettingsExtensionName is not used here; only the settings
			// object itself is written out as XML.
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(GanttActivityLabelSettings));
			StringWriter stringWriter = new StringWriter();
			xmlSerializer.Serialize(stringWriter, this);
			return stringWriter.ToString();
		}

		/// <summary>
		/// Deserializes the given XML string to an instance of GanttActivityLabelSettings
		/// </summary>
		/// <param name="serializedData"></param>
		/// <returns></returns>
		public static GanttActivityLabelSettings Deserialize(string serializedData)
		{
			// Empty input returns null and not a default instance, so callers have to fall back to
			// defaults themselves.
			if (string.IsNullOrWhiteSpace(serializedData))
			{
				return null;
			}

			GanttActivityLabelSettings retValue = null;

			// Parsing failures are swallowed and give null, the same result as empty input.
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(GanttActivityLabelSettings));
				StringReader serializedDataReader = new StringReader(serializedData);
				retValue = (GanttActivityLabelSettings)xmlSerializer.Deserialize(serializedDataReader);
			}
			catch (Exception)
			{

			}

			return retValue;
		}

		#endregion //Serialization
	}
}
