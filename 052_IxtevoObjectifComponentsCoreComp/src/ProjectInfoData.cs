/*
 * Describes one project for build and setup. It records where the project lives and builds to, its
 * assembly name, output type and extension, and its references, code, text and binary files, build
 * file and assigned variations. Many flags and strings cover setup details such as start menu
 * shortcuts, Windows service installation, web client copying, icons, protection kind and custom
 * actions. Members without a child view attribute are plain values sent as they are.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProjectInfoData : ViewData
	{
		[DataMember]
		public String Name { get; set; }

		[DataMember]
		public String AbsolutePath { get; set; }

		[DataMember]
		public String Language { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ReferenceInfoData> ReferenceInfos { get; set; }

		[DataMember]
		public String RelativePath { get; set; }

		[DataMember]
		public String OutputPath { get; set; }

		/// <summary>
		/// A Guid, whereas ProjectEntityId further down is an entity id; the two are separate
		/// members.
		/// </summary>
		[DataMember]
		public Guid ProjectId { get; set; }

		[DataMember]
		public String DeploymentTargetKind { get; set; }

        [DataMember]
        public string StrongNameFilePath { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CodeFileInfoData> CodeFileInfos { get; set; }

        /// <summary>
        /// A single child view holding the project's build file as text.
        /// </summary>
        [DataMember]
		[ViewDataChildView]
		public BuildFileInfoData BuildFileInfo { get; set; }

		[DataMember]
		public String AssemblyName { get; set; }

		[DataMember]
		public String AssemblyOutputType { get; set; }

		[DataMember]
		public String AssemblyExtension { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BinaryFileInfoData> BinaryFileInfos { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<TextFileInfoData> TextFileInfos { get; set; }

        [DataMember]
        public EntityId ProjectEntityId { get; set; }

        [DataMember]
        public String ProjectStereoTypeName { get; set; }

        /// <summary>
        /// An XML payload kept as a plain string; it is not parsed here, so any string round-trips
        /// unchanged.
        /// </summary>
        [DataMember]
        public String PreConditionXml { get; set; }

        [DataMember]
        public bool CopyOutputToRoot { get; set; }

        /// <summary>
        /// The Action_ members form one group of custom action settings; all but this flag are
        /// strings, so their allowed values are not checked by the type.
        /// </summary>
        [DataMember]
        public bool Action_Impersonate { get; set; }

        [DataMember]
        public string Action_CommandParameterString { get; set; }

        [DataMember]
        public string Action_ExecutionKind { get; set; }

        [DataMember]
        public string Action_ReturnBehaviour { get; set; }

        [DataMember]
        public string Action_AfterOrBefore { get; set; }

        [DataMember]
        public string Action_AfterOrBeforeAction { get; set; }

        [DataMember]
        public string Action_Condition { get; set; }

        [DataMember]
        public bool IsWindowsService { get; set; }

        [DataMember]
        public string WindowsServiceDescription { get; set; }

        [DataMember]
        public string AppIconPath { get; set; }

        [DataMember]
        public bool ShowInStartmenu { get; set; }

        [DataMember]
        public string ProtectionKind { get; set; }

        [DataMember]
        public bool IsWebApplication { get; set; }

        [DataMember]
        public bool CopyOutputToInstallDirWebClient { get; set; }

        /// <summary>
        /// Variations assigned to the project, as a child collection of variation info data.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<VariationInfoData> AssignedVariations { get; set; }

        /// <summary>
        /// Another XML payload held as a plain string, like the precondition XML.
        /// </summary>
        [DataMember]
        public String RegisterCustomExtensionXml { get; set; }

        [DataMember]
        public bool SetClientOrServerProjectIcon { get; set; }

        [DataMember]
        public Boolean GenerateDocumentationFile { get; set; }

        /// <summary>
        /// A shortcut name followed by two flags naming pieces to append to it; the class itself
        /// builds no combined name.
        /// </summary>
        [DataMember]
        public string StartmenuShortcutName { get; set; }

        [DataMember]
        public bool AppendVersionToStartmenuShortcutName { get; set; }

        [DataMember]
        public bool AppendProductShortNamePrefixToStartmenuShortcutName { get; set; }
    }
}
