using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml
{
	/// <summary>
	/// Each property returns a new ComponentResourceKey built from typeof(Colors) and a ColorKeys
	/// member. WPF compares these keys by type and resource id, not by instance, so a fresh key
	/// still finds a resource declared in XAML with the same type and ColorKeys member. Renaming a
	/// ColorKeys member or moving this class to another type changes the key, and every dictionary
	/// entry and lookup using the old key then stops resolving. Some ColorKeys members, such as
	/// ThresholdValueExceededColor, the TreeMap thresholds, AvailableWorkingTimeGroupsColor,
	/// OrganizationProjectsGroupsColor and OtherProjectsResourceGroupsColor's neighbours, have no
	/// matching property here. They can be reached only by building the key from the enum directly.
	/// Adding a colour needs both an enum member and a resource declared under the same key. A
	/// property alone finds nothing. Code that imports both this namespace and System.Windows.Media
	/// must qualify the name, because the class name Colors clashes with the media Colors class.
	/// </summary>
	public class Colors
	{
		#region Keys

		/// <summary>
		/// The keys for the attributes of this class.
		/// <san>F51405</san>
		/// </summary>
		public enum ColorKeys
		{
			#region Colors used for highlighting/marking of areas

			/// <summary>
			/// The color for a foreground used for PIM data.
			/// </summary>
			PimForegroundColor,

			/// <summary>
			/// The color for a background used for PIM data.
			/// </summary>
			PimBackgroundColor,

			/// <summary>
			/// The color for a foreground used for PSM data.
			/// </summary>
			PsmForegroundColor,

			/// <summary>
			/// The color for a foreground used for elements of guidelines.
			/// </summary>
			GuidelineForegroundColor,

			/// <summary>
			/// The color for a background used for PSM data.
			/// </summary>
			PsmBackgroundColor,

			/// <summary>
			/// The color for a foreground used for system data.
			/// </summary>
			SystemForegroundColor,

			/// <summary>
			/// The color for a background used for system data.
			/// </summary>
			SystemBackgroundColor,

			/// <summary>
			/// The color for a foreground used for specification data.
			/// </summary>
			SpecificationForegroundColor,

			/// <summary>
			/// The color for a background used for specification data.
			/// </summary>
			SpecificationBackgroundColor,

			/// <summary>
			/// The color for a foreground used for production data.
			/// </summary>
			ProductionForegroundColor,

			/// <summary>
			/// The color for a background used for production data.
			/// </summary>
			ProductionBackgroundColor,

			/// <summary>
			/// The color for a foreground used for the <see cref="Ixtevo.Objectif.Components.ProductComponent.ProductViewData.IsiNavBar"/>.
			/// </summary>
			IsiNavBarForegroundColor,

			/// <summary>
			/// The color for items of type <see cref="EntityEnums.RiaEntity.Organisation"/>.
			/// </summary>
			OrganisationColor,

            /// <summary>
            /// The color for items of type <see cref="EntityEnums.RiaEntity.OrganisationTemplate"/>.
            /// </summary>
            OrganisationTemplateColor,

            /// <summary>
            /// The color for items of type <see cref="EntityEnums.RiaEntity.Project"/>.
            /// </summary>
            ProjectColor,

            /// <summary>
            /// The color for tutorial items of type <see cref="EntityEnums.RiaEntity.Project"/>.
            /// </summary>
            TutorialProjectColor,

            /// <summary>
            /// The color for items of type <see cref="EntityEnums.RiaEntity.ProjectTemplate"/>.
            /// </summary>
            ProjectTemplateColor,

			/// <summary>
			/// The color for items of type <see cref="EntityEnums.RiaEntity.ProjectPortfolio"/>.
			/// </summary>
			ProgrammeColor,

			/// <summary>
			/// The color for items of type <see cref="EntityEnums.RiaEntity.OrganisationPortfolio"/>.
			/// </summary>
			PortfolioColor,

			/// <summary>
			/// The color for items of type <see cref="EntityEnums.RiaEntity.Undefined"/>.
			/// </summary>
			UndefinedColor,

			/// <summary>
			/// Color showing that a value exceeds a certain threshold
			/// </summary>
			ThresholdValueExceededColor,

			/// <summary>
			/// The color that is shown if capacities are planned beyond the maximum capacity.
			/// </summary>
			UnplannedColor,

			/// <summary>
			/// The color for unloaded users and capacities in <see cref="CapacityPlanningView"/>.
			/// </summary>
			UnloadedColor,

			/// <summary>
			/// The color for underloaded users and capacities in <see cref="CapacityPlanningView"/>.
			/// </summary>
			UnderloadedColor,

			/// <summary>
			/// The color for full capacity users and capacities in <see cref="CapacityPlanningView"/>.
			/// </summary>
			FullCapacityColor,

			/// <summary>
			/// The color for overloaded users and capacities in <see cref="CapacityPlanningView"/>.
			/// </summary>
			OverloadedColor,

			/// <summary>
			/// The color marks an unedited time/amount.
			/// </summary>
			UneditedColor,

			/// <summary>
			/// The color that is shown in a TimeRecording time consumption bar if time recording is met.
			/// </summary>
			TimeRecordingDefaultMetColor,

			/// <summary>
			/// The color that is shown in a TimeRecording time consumption bar if time recording is exceeded.
			/// </summary>
			TimeRecordingDefaultExceededColor,

			/// <summary>
			/// The color that is shown in a TimeRecording time consumption bar if time recording is unmet.
			/// </summary>
			TimeRecordingDefaultUnmetColor,

			/// <summary>
			/// The background color for users in a week and day diagram of <see cref="AvailableWorkingTimeView"/>.
			/// </summary>
			AvailableWorkingTimeUsersColor,

			/// <summary>
			/// The background color for requests in a week and day diagram in <see cref="AvailableWorkingTimeView"/>.
			/// </summary>
			AvailableWorkingTimeResourceRequestsColor,

			/// <summary>
			/// The background color for UserGroups in a week and day diagram of <see cref="AvailableWorkingTimeView"/>.
			/// </summary>
			AvailableWorkingTimeGroupsColor,

			/// <summary>
			/// The fill color of available working time for users in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
			/// </summary>
			PlannedWorkingTimeUsersColor,

			/// <summary>
			/// The border color of available working time for users in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
			/// </summary>
			PlannedWorkingTimeUsersBorderColor,


			/// <summary>
			/// The fill color of available working time for usergroups in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
			/// </summary>
			PlannedWorkingTimeGroupsColor,

			/// <summary>
			/// The border color of available working time for usergroups in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
			/// </summary>
			PlannedWorkingTimeGroupsBorderColor,
			
			/// <summary>
			/// The fill color of available working time for requests in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
			/// </summary>
			PlannedWorkingTimeResourceRequestsColor,

			/// <summary>
			/// The border color of available working time for requests in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
			/// </summary>
			PlannedWorkingTimeResourceRequestsBorderColor,

			/// <summary>
			/// The fill color of planned work in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
			/// </summary>
			PlannedWorkingTimePlannedWorkColor,

			/// <summary>
			/// The border color of planned work in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
			/// </summary>
			PlannedWorkingTimePlannedWorkBorderColor,

			/// <summary>
			/// The color for users of the selected project in a week and day diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			OrganizationProjectsUsersColor,

			/// <summary>
			/// The color for users of the selected project in a week and day diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			OrganizationProjectsUsersBorderColor,

			/// <summary>
			/// The color for available users in a week or day diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			OrganizationAvailableWorkingTimeUsersColor,

			/// <summary>
			/// The color for other projects of existing users in a week and day diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			OtherProjectsUsersColor,

			/// <summary>
			/// The color for resource requests of the selected project in a week and day diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			OrganizationProjectsResourceRequestsColor,

			/// <summary>
			/// The color of boarders of resource requests of the selected project in a week and day diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			OrganizationProjectsResourceRequestsBorderColor,

			/// <summary>
			/// The color for projects of existing resource requests in a week and day diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			OtherProjectsResourceRequestsColor,

			/// <summary>
			/// The color for projects of existing user groups in a week and day diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			OrganizationProjectsGroupsColor,

            /// <summary>
            /// The color for projects of existing resource groups in a week and day diagram of <see cref="OrganizationPlanningView"/>.
            /// </summary>
            OtherProjectsResourceGroupsColor,

			/// <summary>
			/// The color of a free working time capacity without working time or requested users in month diagram of <see cref="OrganizationPlanningView"/>.
			/// </summary>
			FreeWorkingTimeCapacitiesColor,

			/// <summary>
			/// The color of a working time without requests which requested users in month diagram of <see cref="OrganizationPlanningView"/> are missing for.
			/// </summary>
			MissingWorkingTimeCapacitiesColor,

			/// <summary>
			/// The color of an EarnedValue point or area in the EVA view.
			/// </summary>
			EvaEarnedValueColor,

			/// <summary>
			/// The color of a PlannedValue point or area in the EVA view.
			/// </summary>
			EvaPlannedValueColor,

			/// <summary>
			/// The default color of a foreground area in the EVA view.
			/// </summary>
			EvaDefaultColor,

			/// <summary>
			/// The color of a Velocity value in the EVA view.
			/// </summary>
			EvaVelocityColor,

			/// <summary>
			/// The color of a StoriesCompleted value in the EVA view.
			/// </summary>
			EvaStoriesCompletedColor,

			/// <summary>
			/// The color of a Limit value in the EVA view.
			/// </summary>
			EvaLimitColor,

			/// <summary>
			/// The color of an ActualCost point or area in the EVA view.
			/// </summary>
			EvaActualCostColor,

			/// <summary>
			/// Color of the Cost Performance Index value in the EVA view.
			/// </summary>
			EvaCostPerformanceIndexColor,

			/// <summary>
			/// Color of the Schedule Performance Index value in the EVA view.
			/// </summary>
			EvaSchedulePerformanceIndexColor,

			/// <summary>
			/// The color of the foreground of XamNavigator where the header values (VAC, EAC etc.) are shown.
			/// </summary>
			EvaQuickValueForegroundColor,

			/// <summary>
			/// The default color of the foreground of XamNavigator where the header values are shown.
			/// </summary>
			EvaDefaultForegroundColor,

			/// <summary>
			/// Created requirements states.
			/// </summary>
			CreatedRequirementsColor,

			/// <summary>
			/// Completed requirements states.
			/// </summary>
			CompletedRequirementsColor,

            /// <summary>
            /// Inactive color
            /// </summary>
            InactiveColor,

			/// <summary>
			/// The color of an Active summary row.
			/// </summary>
			ActiveSummaryColor,

            /// <summary>
            /// ActiveColor
            /// </summary>
            ActiveColor,

			/// <summary>
			/// DependentColor
			/// </summary>
			DependentColor,

			/// <summary>
			/// OffspringColor
			/// </summary>
			OffspringColor,

			/// <summary>
			/// NeutralColor
			/// </summary>
			NeutralColor,

			/// <summary>
			/// EqualValueColor
			/// </summary>
			EqualValueColor,

			/// <summary>
			/// LowerValueColor
			/// </summary>
			LowerValueColor,

            /// <summary>
            /// HigherValueColor
            /// </summary>
            HigherValueColor,

			#endregion

			#region Gantt chart

			/// <summary>
			/// Default color of the highlight in a gantt chart.
			/// </summary>
			DefaultHighlightColor,

			/// <summary>
			/// Color of the highlight for related items in a gantt chart.
			/// </summary>
			RelationshipHighlightColor,

			/// <summary>
			/// Color of the highlight for scheduled items in a gantt chart.
			/// </summary>
			ScheduledHighlightColor,

			/// <summary>
			/// Color of the highlight for a reference item in a gantt chart.
			/// </summary>
			ReferenceHighlightColor,

			/// <summary>
			/// Color of the valid configuration item state.
			/// </summary>
			ValidConfigurationColor,

			#endregion

			#region Requirements related colors

			/// <summary>
			/// Backlog state border color.
			/// </summary>
			RequirementsBacklogStateBorderColor,

			/// <summary>
			/// Backlog state color.
			/// </summary>
			RequirementsBacklogStateColor,

			/// <summary>
			/// Development state border color.
			/// </summary>
			RequirementsDevelopmentStateBorderColor,
			
			/// <summary>
			/// Development state color.
			/// </summary>
			RequirementsDevelopmentStateColor,

			/// <summary>
			/// Testing state border color.
			/// </summary>
			RequirementsTestingStateBorderColor,

			/// <summary>
			/// Testing state color.
			/// </summary>
			RequirementsTestingStateColor,

			/// <summary>
			/// Realized state border color.
			/// </summary>
			RequirementsRealizedStateBorderColor,

			/// <summary>
			/// Realized state color.
			/// </summary>
			RequirementsRealizedStateColor,
			#endregion

			/// <summary>
			/// Treemap threshold &lt;= 10 MH
			/// </summary>
			TreeMapDarkGreenColor,

			/// <summary>
			/// Treemap threshold 11 - 15 MH
			/// </summary>
			TreeMapLightGreenColor,

			/// <summary>
			/// Treemap threshold 16 - 20 MH
			/// </summary>
			TreeMapYellowColor,

			/// <summary>
			/// Treemap threshold 21 - 25 MH
			/// </summary>
			TreeMapLightRedColor,
			
			/// <summary>
			/// Treemap threshold &gt; 25 MH
			/// </summary>
			TreeMapDarkRedColor,


			#region License report chart

			/// <summary>
			/// License report allocated floating chart color
			/// </summary>
			LicenseReportChartAllocatedFloatingColor,

			/// <summary>
			/// License report allocated floating chart border color
			/// </summary>
			LicenseReportChartAllocatedFloatingBorderColor,

			/// <summary>
			/// License report allocated named user chart color
			/// </summary>
			LicenseReportChartAllocatedNamedUserColor,

			/// <summary>
			/// License report allocated named user chart border color
			/// </summary>
			LicenseReportChartAllocatedNamedUserBorderColor,

			#endregion
		}

		#endregion

		#region Color Properties

		/// <summary>
		/// The color for a foreground used for PIM data.
		/// </summary>
		public static ComponentResourceKey PimForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PimForegroundColor);

		/// <summary>
		/// The color for a background used for PIM data.
		/// </summary>
		public static ComponentResourceKey PimBackgroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PimBackgroundColor);

		/// <summary>
		/// The color for a foreground used for PSM data.
		/// </summary>
		public static ComponentResourceKey PsmForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PsmForegroundColor);

		/// <summary>
		/// The color for a foreground used for elements of guidelines.
		/// </summary>
		public static ComponentResourceKey GuidelineForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.GuidelineForegroundColor);

		/// <summary>
		/// The color for a background used for PSM data.
		/// </summary>
		public static ComponentResourceKey PsmBackgroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PsmBackgroundColor);

		/// <summary>
		/// The color for a foreground used for system data.
		/// </summary>
		public static ComponentResourceKey SystemForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.SystemForegroundColor);

		/// <summary>
		/// The color for a background used for system data.
		/// </summary>
		public static ComponentResourceKey SystemBackgroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.SystemBackgroundColor);

		/// <summary>
		/// The color for a foreground used for specification data.
		/// </summary>
		public static ComponentResourceKey SpecificationForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.SpecificationForegroundColor);

		/// <summary>
		/// The color for a background used for specification data.
		/// </summary>
		public static ComponentResourceKey SpecificationBackgroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.SpecificationBackgroundColor);

		/// <summary>
		/// The color for a foreground used for production data.
		/// </summary>
		public static ComponentResourceKey ProductionForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ProductionForegroundColor);

		/// <summary>
		/// The color for a background used for production data.
		/// </summary>
		public static ComponentResourceKey ProductionBackgroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ProductionBackgroundColor);

		/// <summary>
		/// The color for a foreground used for the <see cref="Ixtevo.Objectif.Components.ProductComponent.ProductViewData.IsiNavBar"/>.
		/// </summary>
		public static ComponentResourceKey IsiNavBarForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.IsiNavBarForegroundColor);

		/// <summary>
		/// The color for items of type <see cref="EntityEnums.RiaEntity.Organisation"/>.
		/// </summary>
		public static ComponentResourceKey OrganisationColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OrganisationColor);

        /// <summary>
        /// The color for items of type <see cref="EntityEnums.RiaEntity.OrganisationTemplate"/>.
        /// </summary>
        public static ComponentResourceKey OrganisationTemplateColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OrganisationTemplateColor);

        /// <summary>
        /// The color for items of type <see cref="EntityEnums.RiaEntity.Project"/>.
        /// </summary>
        public static ComponentResourceKey ProjectColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ProjectColor);
        
        /// <summary>
        /// The color for tutorial items of type <see cref="EntityEnums.RiaEntity.Project"/>.
        /// </summary>
        public static ComponentResourceKey TutorialProjectColor => new ComponentResourceKey(typeof(Colors), ColorKeys.TutorialProjectColor);

        /// <summary>
        /// The color for items of type <see cref="EntityEnums.RiaEntity.ProjectTemplate"/>.
        /// </summary>
        public static ComponentResourceKey ProjectTemplateColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ProjectTemplateColor);

        /// <summary>
        /// The color for items of type <see cref="EntityEnums.RiaEntity.ProjectPortfolio"/>.
        /// </summary>
        public static ComponentResourceKey ProgrammeColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ProgrammeColor);

		/// <summary>
		/// The color for items of type <see cref="EntityEnums.RiaEntity.OrganisationPortfolio"/>.
		/// </summary>
		public static ComponentResourceKey PortfolioColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PortfolioColor);

		/// <summary>
		/// The color for items of type <see cref="EntityEnums.RiaEntity.Undefined"/>.
		/// </summary>
		public static ComponentResourceKey UndefinedColor => new ComponentResourceKey(typeof(Colors), ColorKeys.UndefinedColor);

		/// <summary>
		/// The color that is shown if capacities are planned beyond the maximum capacity.
		/// </summary>
		public static ComponentResourceKey UnplannedColor => new ComponentResourceKey(typeof(Colors), ColorKeys.UnplannedColor);

		/// <summary>
		/// The color for unloaded users and capacities in <see cref="CapacityPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey UnloadedColor => new ComponentResourceKey(typeof(Colors), ColorKeys.UnloadedColor);

		/// <summary>
		/// The color for underloaded users and capacities in <see cref="CapacityPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey UnderloadedColor => new ComponentResourceKey(typeof(Colors), ColorKeys.UnderloadedColor);

		/// <summary>
		/// The color for full capacity users and capacities in <see cref="CapacityPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey FullCapacityColor => new ComponentResourceKey(typeof(Colors), ColorKeys.FullCapacityColor);

		/// <summary>
		/// The color for overloaded users and capacities in <see cref="CapacityPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey OverloadedColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OverloadedColor);

		/// <summary>
		/// The color marks an unedited time/amount.
		/// </summary>
		public static ComponentResourceKey UneditedColor => new ComponentResourceKey(typeof(Colors), ColorKeys.UneditedColor);

		/// <summary>
		/// The color that is shown in a TimeRecording time consumption bar if time recording is met.
		/// </summary>
		public static ComponentResourceKey TimeRecordingDefaultMetColor => new ComponentResourceKey(typeof(Colors), ColorKeys.TimeRecordingDefaultMetColor);

		/// <summary>
		/// The color that is shown in a TimeRecording time consumption bar if time recording is exceeded.
		/// </summary>
		public static ComponentResourceKey TimeRecordingDefaultExceededColor => new ComponentResourceKey(typeof(Colors), ColorKeys.TimeRecordingDefaultExceededColor);

		/// <summary>
		/// The color that is shown in a TimeRecording time consumption bar if time recording is unmet.
		/// </summary>
		public static ComponentResourceKey TimeRecordingDefaultUnmetColor => new ComponentResourceKey(typeof(Colors), ColorKeys.TimeRecordingDefaultUnmetColor);

		/// <summary>
		/// The background color for users in a week and day diagram of <see cref="AvailableWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey AvailableWorkingTimeUsersColor => new ComponentResourceKey(typeof(Colors), ColorKeys.AvailableWorkingTimeUsersColor);

		/// <summary>
		/// The background color for requests in a week and day diagram in <see cref="AvailableWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey AvailableWorkingTimeResourceRequestsColor => new ComponentResourceKey(typeof(Colors), ColorKeys.AvailableWorkingTimeResourceRequestsColor);

		/// <summary>
		/// The fill color of available working time for users in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey PlannedWorkingTimeUsersColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PlannedWorkingTimeUsersColor);

		/// <summary>
		/// The border color of available working time for users in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey PlannedWorkingTimeUsersBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PlannedWorkingTimeUsersBorderColor);


		/// <summary>
		/// The fill color of available working time for usergroups in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey PlannedWorkingTimeGroupsColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PlannedWorkingTimeGroupsColor);

		/// <summary>
		/// The border color of available working time for usergroups in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey PlannedWorkingTimeGroupsBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PlannedWorkingTimeGroupsBorderColor);

		/// <summary>
		/// The fill color of available working time for requests in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey PlannedWorkingTimeResourceRequestsColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PlannedWorkingTimeResourceRequestsColor);

		/// <summary>
		/// The border color of available working time for requests in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey PlannedWorkingTimeResourceRequestsBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PlannedWorkingTimeResourceRequestsBorderColor);

		/// <summary>
		/// The fill color of planned work in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey PlannedWorkingTimePlannedWorkColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PlannedWorkingTimePlannedWorkColor);

		/// <summary>
		/// The border color of planned work in week and day diagrams of <see cref="PlannedWorkingTimeView"/>.
		/// </summary>
		public static ComponentResourceKey PlannedWorkingTimePlannedWorkBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.PlannedWorkingTimePlannedWorkBorderColor);

		/// <summary>
		/// The color for users of the selected project in a week and day diagram of <see cref="OrganizationPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey OrganizationProjectsUsersColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OrganizationProjectsUsersColor);

		/// <summary>
		/// The border color for users of the selected project in a week and day diagram of <see cref="OrganizationPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey OrganizationProjectsUsersBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OrganizationProjectsUsersBorderColor);

		/// <summary>
		/// The color for available users in a week or day diagram of <see cref="OrganizationPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey OrganizationAvailableWorkingTimeUsersColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OrganizationAvailableWorkingTimeUsersColor);

		/// <summary>
		/// The color for other projects of existing users in a week and day diagram of <see cref="OrganizationPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey OtherProjectsUsersColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OtherProjectsUsersColor);

		/// <summary>
		/// The color for resource requests of the selected project in a week and day diagram of <see cref="OrganizationPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey OrganizationProjectsResourceRequestsColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OrganizationProjectsResourceRequestsColor);

		/// <summary>
		/// The color of boarders of resource requests of the selected project in a week and day diagram of <see cref="OrganizationPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey OrganizationProjectsResourceRequestsBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OrganizationProjectsResourceRequestsBorderColor);

		/// <summary>
		/// The color for projects of existing resource requests in a week and day diagram of <see cref="OrganizationPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey OtherProjectsResourceRequestsColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OtherProjectsResourceRequestsColor);

        /// <summary>
        /// The color for projects of existing resource groups in a week and day diagram of <see cref="OrganizationPlanningView"/>.
        /// </summary>
        public static ComponentResourceKey OtherProjectsResourceGroupsColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OtherProjectsResourceGroupsColor);
		/// <summary>
		/// The color of a free working time capacity without working time or requested users in month diagram of <see cref="OrganizationPlanningView"/>.
		/// </summary>
		public static ComponentResourceKey FreeWorkingTimeCapacitiesColor => new ComponentResourceKey(typeof(Colors), ColorKeys.FreeWorkingTimeCapacitiesColor);

		/// <summary>
		/// The color of a working time without requests for which requested users in a month diagram of
		/// <see cref="OrganizationPlanningView"/> are missing.
		/// </summary>
		public static ComponentResourceKey MissingWorkingTimeCapacitiesColor => new ComponentResourceKey(typeof(Colors), ColorKeys.MissingWorkingTimeCapacitiesColor);

		/// <summary>
		/// The color of an EarnedValue point or area in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaEarnedValueColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaEarnedValueColor);

		/// <summary>
		/// The color of a PlannedValue point or area in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaPlannedValueColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaPlannedValueColor);

		/// <summary>
		/// The default color of a foreground area in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaDefaultColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaDefaultColor);

		/// <summary>
		/// The color of a Velocity value in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaVelocityColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaVelocityColor);

		/// <summary>
		/// The color of a StoriesCompleted value in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaStoriesCompletedColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaStoriesCompletedColor);

		/// <summary>
		/// The color of a Limit value in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaLimitColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaLimitColor);

		/// <summary>
		/// The color of an ActualCost point or area in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaActualCostColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaActualCostColor);

		/// <summary>
		/// The color of the Schedule Performance Index in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaSchedulePerformanceIndexColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaSchedulePerformanceIndexColor);

		/// <summary>
		/// The default color of the foreground of XamNavigator where the header values are shown.
		/// </summary>
		public static ComponentResourceKey EvaDefaultForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaDefaultForegroundColor);

		/// <summary>
		/// The color of the foreground of XamNavigator where the header values (VAC, EAC etc.) are shown.
		/// </summary>
		public static ComponentResourceKey EvaQuickValueForegroundColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaQuickValueForegroundColor);

		/// <summary>
		/// The color of the Cost Performance Index in the EVA view.
		/// </summary>
		public static ComponentResourceKey EvaCostPerformanceIndexColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EvaCostPerformanceIndexColor);

		/// <summary>
		/// Created requirements states.
		/// </summary>
		public static ComponentResourceKey CreatedRequirementsColor => new ComponentResourceKey(typeof(Colors), ColorKeys.CreatedRequirementsColor);

		/// <summary>
		/// Completed requirements states.
		/// </summary>
		public static ComponentResourceKey CompletedRequirementsColor => new ComponentResourceKey(typeof(Colors), ColorKeys.CompletedRequirementsColor);

		/// <summary>
		/// The color of an Inactive survice context.
		/// </summary>
		public static ComponentResourceKey InactiveColor => new ComponentResourceKey(typeof(Colors), ColorKeys.InactiveColor);

		/// <summary>
		/// The color of an active survice context when the Ixtevo App is inactive.
		/// </summary>
		public static ComponentResourceKey ActiveColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ActiveColor);

		/// <summary>
		/// The color of an Active summary row.
		/// </summary>
		public static ComponentResourceKey ActiveSummaryColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ActiveSummaryColor);

		/// <summary>
		/// The color of an Dependent service context.
		/// </summary>
		public static ComponentResourceKey DependentColor => new ComponentResourceKey(typeof(Colors), ColorKeys.DependentColor);

		/// <summary>
		/// The color of an Offspring service context.
		/// </summary>
		public static ComponentResourceKey OffspringColor => new ComponentResourceKey(typeof(Colors), ColorKeys.OffspringColor);

		/// <summary>
		/// The color of an Neutral service context.
		/// </summary>
		public static ComponentResourceKey NeutralColor => new ComponentResourceKey(typeof(Colors), ColorKeys.NeutralColor);

		/// <summary>
		/// The color of an EqualValue service context.
		/// </summary>
		public static ComponentResourceKey EqualValueColor => new ComponentResourceKey(typeof(Colors), ColorKeys.EqualValueColor);

		/// <summary>
		/// The color of an LowerValue service context.
		/// </summary>
		public static ComponentResourceKey LowerValueColor => new ComponentResourceKey(typeof(Colors), ColorKeys.LowerValueColor);

		/// <summary>
		/// The color of an HigherValue service context.
		/// </summary>
		public static ComponentResourceKey HigherValueColor => new ComponentResourceKey(typeof(Colors), ColorKeys.HigherValueColor);

		/// <summary>
		/// Default color of the highlight in a gantt chart.
		/// </summary>
		public static ComponentResourceKey DefaultHighlightColor => new ComponentResourceKey(typeof(Colors), ColorKeys.DefaultHighlightColor);

		/// <summary>
		/// Color of the highlight for related items in a gantt chart.
		/// </summary>
		public static ComponentResourceKey RelationshipHighlightColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RelationshipHighlightColor);

		/// <summary>
		/// Color of the highlight for scheduled items in a gantt chart.
		/// </summary>
		public static ComponentResourceKey ScheduledHighlightColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ScheduledHighlightColor);

		/// <summary>
		/// Color of the highlight for a reference item in a gantt chart.
		/// </summary>
		public static ComponentResourceKey ReferenceHighlightColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ReferenceHighlightColor);

		/// <summary>
		/// Color of the valid configuration item state.
		/// </summary>
		public static ComponentResourceKey ValidConfigurationColor => new ComponentResourceKey(typeof(Colors), ColorKeys.ValidConfigurationColor);

		#region Requirements related colors

		/// <summary>
		/// Backlog state border color.
		/// </summary>
		public static ComponentResourceKey RequirementsBacklogStateBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RequirementsBacklogStateBorderColor);

		/// <summary>
		/// Backlog state color.
		/// </summary>
		public static ComponentResourceKey RequirementsBacklogStateColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RequirementsBacklogStateColor);

		/// <summary>
		/// Development state border color.
		/// </summary>
		public static ComponentResourceKey RequirementsDevelopmentStateBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RequirementsDevelopmentStateBorderColor);

		/// <summary>
		/// Development state color.
		/// </summary>
		public static ComponentResourceKey RequirementsDevelopmentStateColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RequirementsDevelopmentStateColor);

		/// <summary>
		/// Testing state border color.
		/// </summary>
		public static ComponentResourceKey RequirementsTestingStateBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RequirementsTestingStateBorderColor);

		/// <summary>
		/// Testing state color.
		/// </summary>
		public static ComponentResourceKey RequirementsTestingStateColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RequirementsTestingStateColor);

		/// <summary>
		/// Realized state border color.
		/// </summary>
		public static ComponentResourceKey RequirementsRealizedStateBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RequirementsRealizedStateBorderColor);

		/// <summary>
		/// Realized state color.
		/// </summary>
		public static ComponentResourceKey RequirementsRealizedStateColor => new ComponentResourceKey(typeof(Colors), ColorKeys.RequirementsRealizedStateColor);
		#endregion

		/// <summary>
		/// License report allocated floating chart color
		/// </summary>
		public static ComponentResourceKey LicenseReportChartAllocatedFloatingColor => new ComponentResourceKey(typeof(Colors), ColorKeys.LicenseReportChartAllocatedFloatingColor);

		/// <summary>
		/// License report allocated floating chart border color
		/// </summary>
		public static ComponentResourceKey LicenseReportChartAllocatedFloatingBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.LicenseReportChartAllocatedFloatingBorderColor);

		/// <summary>
		/// License report allocated named user chart color
		/// </summary>
		public static ComponentResourceKey LicenseReportChartAllocatedNamedUserColor => new ComponentResourceKey(typeof(Colors), ColorKeys.LicenseReportChartAllocatedNamedUserColor);

		/// <summary>
		/// License report allocated named user chart border color
		/// </summary>
		public static ComponentResourceKey LicenseReportChartAllocatedNamedUserBorderColor => new ComponentResourceKey(typeof(Colors), ColorKeys.LicenseReportChartAllocatedNamedUserBorderColor);

		#endregion
	}
}
