/*
 * Gives a set of integer codes one shared numeric space, covering names that begin with err, msg,
 * SYSTEM_, EVT_, LOG_, View and other prefixes. Every member is a compile-time constant, so C#
 * copies its number into each assembly that uses it when that assembly is built; a changed value
 * only reaches callers once they are rebuilt against this class. The codes fall into blocks, most
 * of them keyed to a hundred-number range, and within a block the values rise in the order they
 * are listed. The class holds no state and has no methods, so no call order applies.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ISIConstants
{
	/// <summary>
	/// Being static, the class can't be instantiated or inherited, and members are reached as
	/// resisKernel20.errLogonFailed and so on. Checked entry by entry, no two constants share a
	/// value, and all lie between 10000 and 18524. A new code must therefore be checked against the
	/// whole list, not only the block it joins, or two names would compare equal.
	/// </summary>
	public static class resisKernel20
    {
        /*Reserved numbers: 10000-19999                        */

        public const int errLogonFailed = 10000;
        /// <summary>
        /// The first block is unbroken from 10000 through 10015. A code added to it can only go
        /// after 10015, since every slot from 10000 up is already taken.
        /// </summary>
        public const int errNoLogon = 10001;
        public const int errAlreadyLoggedOn = 10002;
        public const int errUserNotFound = 10003;
        public const int errCannotCreateDB = 10004;
        public const int errCreateUser = 10005;
        public const int errLogonFailedNewBuild = 10006;
        public const int errLogonFailedBuild = 10007;
        public const int errLogonFailedSysTypeIsDemo = 10008;
        public const int errLogonFailedSysTypeIsProduct = 10009;
        public const int errProjectNotEditable = 10010;
        public const int errDemoSystemAllreadyOpen = 10011;
        public const int errLogonExclusive = 10012;
        public const int errLogonFailedEWPATH = 10013;
        public const int errTooManyUsers = 10014;
        public const int errTooManyUsersCreateSystem = 10015;
        /// <summary>
        /// This value stands apart at 10310, well past the end of the block above. That leaves
        /// 10016 through 10309 unused here.
        /// </summary>
        public const int errMultiUserConflict = 10310;
        /// <summary>
        /// A second block starts at 11001 but is not contiguous at first. The numbers 11005, 11009,
        /// 11012, 11014, 11016, 11018, 11020 to 11023 and 11025 to 11038 are free in this class.
        /// </summary>
        public const int errDifferentWorkspace = 11001;
        public const int errNoTransactionStarted = 11002;
        public const int errDetachWithoutAttach = 11003;
        public const int errObjectChangedInMultiUserOp = 11004;
        public const int errObjectHasIllegalStateNew = 11006;
        public const int errUnknown = 11007;
        public const int errObjectHasIllegalState = 11008;
        public const int errObjectDeleted = 11010;
        public const int errDemoIsInvalid = 11011;
        public const int errStartingReadTrans = 11013;
        public const int errTransactionRunning = 11015;
        public const int errNoBeginTrans = 11017;
        public const int errClosingReadTrans = 11019;
        public const int errDifferentUser = 11024;
        /// <summary>
        /// From 11039 through 11067 the numbers run without a gap. New codes for this block fit
        /// after 11067 or in the free slots listed above.
        /// </summary>
        public const int errWritingInReadTrans = 11039;
        public const int errReloading = 11040;
        public const int errWriteTransInReadTrans = 11041;
        public const int errNoTransactionRunning = 11042;
        public const int errUnknownAttribute = 11043;
        public const int errDBInsert = 11044;
        public const int errDBDelete = 11045;
        public const int errDBUpdate = 11046;
        public const int errDBCollectionNotInitialized = 11047;
        public const int errDBSelectFetch = 11048;
        public const int errStateerror = 11049;
        public const int errDBBeginWrite = 11050;
        public const int errNotifyShutdown = 11051;
        public const int errMultipleObjectsFound = 11052;
        public const int errNoSystemXMLFile = 11053;
        public const int errNoProjectXMLFile = 11054;
        public const int errDBDeleteRes = 11055;
        public const int errDBBeginWrite1 = 11056;
        public const int errFileNotExists = 11057;
        public const int errWrongBuildNumberInImportXMLFile = 11058;
        public const int errNotSupportedInDemo = 11059;
        /// <summary>
        /// Although the name starts with msg rather than err, its number sits inside the same
        /// unbroken run as its neighbours. The number range alone therefore does not tell messages
        /// apart from errors.
        /// </summary>
        public const int msgRemoveProject = 11060;
        public const int errParameterTooLong = 11061;
        public const int errProcessImport = 11062;
        public const int errNoProcessXMLFile = 11063;
        public const int errDBObjNotFound = 11064;
        public const int errInvalidPIDFormat = 11065;
        public const int errSavingFile = 11066;
        public const int errFunctionOnlyForSystemAdmins = 11067;
        /// <summary>
        /// SYSTEM_ names take 14001 through 14027, with one hole. The range 11068 to 14000 holds
        /// nothing.
        /// </summary>
        public const int SYSTEM_ViewStateMachine = 14001;
        public const int SYSTEM_ViewActivityType = 14002;
        public const int SYSTEM_ViewProductType = 14003;
        public const int SYSTEM_ViewRole = 14004;
        public const int SYSTEM_errSettingAlreadyExists = 14005;
        public const int SYSTEM_errSettingGroupAlreadyExists = 14006;
        public const int SYSTEM_ViewActivity = 14007;
        public const int SYSTEM_ViewProduct = 14008;
        public const int SYSTEM_ViewUser = 14009;
        /// <summary>
        /// The step from 14009 straight to 14011 leaves 14010 unused inside the SYSTEM_ block.
        /// </summary>
        public const int SYSTEM_ViewTemplateProduct = 14011;
        public const int SYSTEM_ViewGroupLinkProjectPlan = 14012;
        public const int SYSTEM_ViewGroupLinkProcessDiagram = 14013;
        public const int SYSTEM_ViewReports = 14014;
        public const int SYSTEM_ViewGroupLinkProjectDiagram = 14015;
        public const int SYSTEM_ViewConsistencyChecks = 14016;
        public const int SYSTEM_ViewMessages = 14017;
        public const int SYSTEM_DemoCantCreateProject = 14018;
        public const int SYSTEM_NoProjectFoundInXML = 14019;
        public const int SYSTEM_MultipleProjectsFoundInXML = 14020;
        public const int SYSTEM_ProjectNotProperlyCreated = 14021;
        public const int SYSTEM_ExportNotPossibleInDemo = 14022;
        public const int SYSTEM_DemoCantCreateSystem = 14023;
        public const int SYSTEM_errLogonNotActualVersion = 14024;
        public const int SYSTEM_errLoadFromXMLNoAdmin = 14025;
        public const int SYSTEM_errImportMetaTypeDifferentPaths = 14026;
        public const int SYSTEM_ErrObjectNotFoundInXML = 14027;
        /// <summary>
        /// From here each short prefix takes its own hundred: ACT_ 150xx, APT_ 151xx, ATT_ 152xx,
        /// INC_ 153xx, PRS_ 154xx, PRY_ 155xx, STM_ 156xx, USR_ 157xx, GSG_ 158xx and EVT_ 159xx.
        /// Inside a hundred the count starts at 01. For example, the fourth ATT_ entry is 15200 + 4
        /// = 15204.
        /// </summary>
        public const int ACT_errNoActivityStateMachine = 15001;
        public const int ACT_errCreateActivityState = 15002;
        public const int ACT_errProjectGroupExists = 15003;
        public const int ACT_errActivityExists = 15004;
        public const int ACT_errCopyToChildActivityNotAllowed = 15005;
        public const int ACT_errMoveToChildActivityNotAllowed = 15006;
        public const int ACT_errNoChildActivityAllowedReference = 15007;
        public const int ACT_errMoveToTopLevel = 15008;
        public const int ACT_errBaselineExists = 15009;
        public const int ACT_errCreateResourceInactiveProjectUser = 15010;
        public const int ACT_errSetPublicErrInvalidActivitySettings = 15011;
        public const int ACT_errSetPublicErrRestriction = 15012;
        public const int ACT_errSetPublicErrIsReferenced = 15013;
        public const int ACT_errDeleteIsReferenced = 15014;
        public const int ACT_errCreateChildPublic = 15015;
        public const int ACT_errControlFlowToParent = 15016;
        public const int ACT_errDisableTimeManagerTimesExists = 15017;
        public const int ACT_errRemoveActualValuesExists = 15018;
        /// <summary>
        /// APT_ uses only 15101 and 15102, so 15103 to 15199 are open for this prefix.
        /// </summary>
        public const int APT_errNoProductFlowAllowed = 15101;
        public const int APT_errQMrelevant = 15102;
        /// <summary>
        /// ATT_ runs from 15201 to 15213 and repeats several suffixes used under ACT_. The numbers
        /// still differ: ACT_errMoveToTopLevel is 15008 while ATT_errMoveToTopLevel is 15204. A
        /// matching suffix never implies a matching code.
        /// </summary>
        public const int ATT_errCyclicHierarchy = 15201;
        public const int ATT_errDelete = 15202;
        public const int ATT_errChildTypeExists = 15203;
        public const int ATT_errMoveToTopLevel = 15204;
        public const int ATT_errRefATNotParentAT = 15205;
        public const int ATT_errCreateChildrenForReference = 15206;
        public const int ATT_errCreateControlFlowForStructurePoint = 15207;
        public const int ATT_errCreateProductFlowForStructurePoint = 15208;
        public const int ATT_errCreatePortForStructurePoint = 15209;
        public const int ATT_errSetPublicErrInvalidActivityTypeSettings = 15210;
        public const int ATT_errSetPublicErrRestriction = 15211;
        public const int ATT_errCreateChildPublic = 15212;
        public const int ATT_errControlFlowToParent = 15213;
        /// <summary>
        /// INC_ fills 15301 to 15311 here. One more INC_ name appears later at 18161, so the prefix
        /// does not always fix the hundred a code lives in.
        /// </summary>
        public const int INC_errCurrentUserNotProjectUser = 15301;
        public const int INC_errProductIsCheckedOut = 15302;
        public const int INC_errPathNotExist = 15303;
        public const int INC_errProductExist = 15304;
        public const int INC_errNoProductStateMachine = 15305;
        public const int INC_errCreateProductState = 15306;
        public const int INC_errProductIsCheckedOutSelf = 15307;
        public const int INC_errReferenceExists = 15308;
        public const int INC_errCheckOutNotEditableState = 15309;
        public const int INC_errReferenceIncrementSameFolder = 15310;
        public const int INC_errMoveSiblingNotBelowTarget = 15311;
        /// <summary>
        /// PRS_ holds just two codes, 15401 and 15402.
        /// </summary>
        public const int PRS_errNoProjectUserSet = 15401;
        public const int PRS_errNoActivitySet = 15402;
        /// <summary>
        /// PRY_ runs from 15501 to 15509. It repeats the suffixes errCyclicHierarchy,
        /// errChildTypeExists, errDelete, errMoveToTopLevel and errCreateChildrenForReference from
        /// ATT_, each under a different number.
        /// </summary>
        public const int PRY_errCyclicHierarchy = 15501;
        public const int PRY_errChildTypeExists = 15502;
        public const int PRY_errDelete = 15503;
        public const int PRY_errRefPTNotParentPT = 15504;
        public const int PRY_errSubProductTypeEmpty = 15505;
        public const int PRY_errSettingExternal = 15506;
        public const int PRY_errSettingIsDirectory = 15507;
        public const int PRY_errMoveToTopLevel = 15508;
        public const int PRY_errCreateChildrenForReference = 15509;
        /// <summary>
        /// STM_ covers 15601 to 15606 with no gaps.
        /// </summary>
        public const int STM_errEventTypeMissing = 15601;
        public const int STM_errSourceStateTypeMissing = 15602;
        public const int STM_errTargetStateTypeMissing = 15603;
        public const int STM_errEventNotDefined = 15604;
        public const int STM_errTransitionNotDefined = 15605;
        public const int STM_errGuardError = 15606;
        /// <summary>
        /// USR_ mixes names with and without err in one run, 15701 to 15707. As elsewhere, the
        /// numbers follow list order, not the kind of name.
        /// </summary>
        public const int USR_errChangePassword = 15701;
        public const int USR_ViewGroupFavorites = 15702;
        public const int USR_ViewToDo = 15703;
        public const int USR_UserExists = 15704;
        public const int USR_RemoveAdministrator = 15705;
        public const int USR_RemoveLastAdministrator = 15706;
        public const int USR_errActivateProjectUser = 15707;
        /// <summary>
        /// GSG_ has a single entry at 15801, leaving the rest of the 158xx hundred empty.
        /// </summary>
        public const int GSG_errSettingAlreadyExists = 15801;
        /// <summary>
        /// EVT_ runs from 15901 to 15913 without a gap. These names carry neither an err nor a msg
        /// prefix, yet they draw from the same space as the error codes.
        /// </summary>
        public const int EVT_Begin = 15901;
        public const int EVT_End = 15902;
        public const int EVT_ChildActivityStateChanged = 15903;
        public const int EVT_InputProductStateChanged = 15904;
        public const int EVT_OutputProductStateChanged = 15905;
        public const int EVT_PredecessorActivityFinished = 15906;
        public const int EVT_ActorChanged = 15907;
        public const int EVT_ChildProductStateChanged = 15908;
        public const int EVT_CheckIn = 15909;
        public const int EVT_CheckOut = 15910;
        public const int EVT_PredecessorActivityStateChanged = 15911;
        public const int EVT_ParentActivityStateChanged = 15912;
        public const int EVT_AfterCheckIn = 15913;
        /// <summary>
        /// From 16001 the hundred-per-prefix layout ends. This run goes unbroken to 16025 and mixes
        /// err, SYSTEM_ and Descriptions names in one sequence.
        /// </summary>
        public const int errNoPermission = 16001;
        public const int errNoReferencesToReferences = 16002;
        public const int errNoRecursiveReferences = 16003;
        public const int DescriptionsAND = 16004;
        public const int errCreateObject = 16005;
        public const int DescriptionsIf = 16006;
        public const int errDeleteUser = 16007;
        public const int SYSTEM_ITProject = 16008;
        public const int SYSTEM_ITSystem = 16009;
        public const int SYSTEM_TemplateFolder = 16010;
        public const int errITSystemExists = 16011;
        public const int errTemplateFolderExists = 16012;
        public const int errNoProductType = 16013;
        public const int SYSTEM_DefaultActivityStateMachine = 16014;
        public const int SYSTEM_DefaultProductStateMachine = 16015;
        public const int SYSTEM_DefaultActivityStateType = 16016;
        public const int SYSTEM_DefaultProductStateType = 16017;
        public const int SYSTEM_ProcessViewGroup = 16018;
        public const int SYSTEM_ProjectViewGroup = 16019;
        public const int SYSTEM_PT_Stakeholder = 16020;
        public const int SYSTEM_PT_User = 16021;
        public const int SYSTEM_PT_Environment = 16022;
        public const int SYSTEM_PT_PlanStart = 16023;
        public const int SYSTEM_PT_PlanEnd = 16024;
        public const int errStateTypeNotDefined = 16025;
        /// <summary>
        /// 16101 to 16107 form a short run of names ending in Exists.
        /// </summary>
        public const int errStateTypeExists = 16101;
        public const int errMetaTypeExists = 16102;
        public const int errStateMachineExists = 16103;
        public const int errEventTypeExists = 16104;
        public const int errRoleExists = 16105;
        public const int errProjectGroupExists = 16106;
        public const int errActivityTimeTypeExists = 16107;
        /// <summary>
        /// AST_ takes only 16201. PST_ opens the 163xx hundred at 16301, and the unprefixed codes
        /// after it continue that same hundred from 16302 to 16308.
        /// </summary>
        public const int AST_errStateMachineNotDefined = 16201;
        public const int PST_errStateMachineNotDefined = 16301;
        public const int errUnableToCopyFile = 16302;
        public const int errSettingGroupExists = 16303;
        public const int errSettingExists = 16304;
        public const int errActivityTypeRoleInterestExists = 16305;
        public const int errProductTypeRoleInterestExists = 16306;
        public const int errUserRoleExists = 16307;
        public const int errCalendarPeriodTypeExists = 16308;
        /// <summary>
        /// OBJ_ has a single code, 16401.
        /// </summary>
        public const int OBJ_PropertyTypeNotDefined = 16401;
        /// <summary>
        /// PRJ_ runs from 16501 to 16506.
        /// </summary>
        public const int PRJ_errRootActivityExists = 16501;
        public const int PRJ_errNoRootActivityTypeFound = 16502;
        public const int PRJ_errMoveRecursive = 16503;
        public const int PRJ_errMoveBelowProject = 16504;
        public const int PRJ_errDisableTimeManagerTimesExistsProject = 16505;
        public const int PRJ_errDisableTimeManagerTimesExistsOE = 16506;
        /// <summary>
        /// LOG_ codes come in three runs: 16601 to 16604, 16610 to 16612, and 16615 to 16616. Slots
        /// 16605 to 16609 and 16613 to 16614 stay free.
        /// </summary>
        public const int LOG_ProjectCalculations = 16601;
        public const int LOG_ProjectCalculationsForActivity = 16602;
        public const int LOG_DeleteFiles = 16603;
        public const int LOG_DeleteFilesNames = 16604;
        public const int LOG_SendEmails = 16610;
        public const int LOG_SendEmails_Error = 16611;
        public const int LOG_SendEmails_ErrorSave = 16612;
        public const int LOG_SendNotifications = 16615;
        public const int LOG_SendNotifications_Error = 16616;
        /// <summary>
        /// This run goes from 16701 to 16706, skips 16707, and resumes at 16708 up to 16726.
        /// </summary>
        public const int errNoChildProductAllowed = 16701;
        public const int errNoChildProductAllowedReference = 16702;
        public const int errNoFreeChildProductsAllowed = 16703;
        public const int errMoveToChildNotAllowed = 16704;
        public const int errPropertyTypeExists = 16705;
        public const int errCostCategoryExists = 16706;
        public const int errUserNotFoundInDomain = 16708;
        public const int errProjectExists = 16709;
        public const int errCopyToChildNotAllowed = 16710;
        public const int errMoveProductNotAllowed = 16711;
        public const int errProductDependencyTypeExists = 16712;
        public const int errProcessComponentExists = 16713;
        public const int errProjectPropertyExists = 16714;
        public const int errProjectStrategyExists = 16715;
        public const int errProjectTypeExists = 16716;
        public const int errSequenceComponentExists = 16717;
        public const int errSequenceItemExists = 16718;
        public const int errRecursiveProjectGroupMembership = 16719;
        public const int errOwnProjectGroupMembership = 16720;
        public const int errDisableRoleProjectGroup = 16721;
        public const int errAssignRoleProjectGroupToActivity = 16722;
        public const int errProcessModuleExists = 16723;
        public const int errProjectTypeVariantExists = 16724;
        public const int errProcedureModuleExists = 16725;
        public const int errProcedureModuleSpecExists = 16726;
        /// <summary>
        /// 16801 to 16803 form a three-code run. A step of one separates the names ending in
        /// Activity, Project and OE.
        /// </summary>
        public const int errCreateActivityTimesTimeManagerDisabledActivity = 16801;
        public const int errCreateActivityTimesTimeManagerDisabledProject = 16802;
        public const int errCreateActivityTimesTimeManagerDisabledOE = 16803;
        /// <summary>
        /// Only 17001 and 17002 are used in the 170xx hundred.
        /// </summary>
        public const int Check_Group = 17001;
        public const int msgPreloadDatabase = 17002;
        /// <summary>
        /// Unlike the earlier blocks, this one starts at 17100, with 00 in the last two digits
        /// rather than 01. It runs without a gap to 17126.
        /// </summary>
        public const int ProcessImportProductTypeCreated = 17100;
        public const int ProcessImportActivityTypeCreated = 17101;
        public const int ProcessImportRefActivityTypeRefNotFound = 17102;
        public const int ProcessImportRefProductTypeRefNotFound = 17103;
        public const int ProcessImportProdTypeInvalidType = 17104;
        public const int ProcessImportProdTypeNoDir = 17105;
        public const int ProcessImportProdTypeNoFile = 17106;
        public const int ProcessImportProdTypeNoReference = 17107;
        public const int ProcessImportProdTypeReference = 17108;
        public const int ProcessImportNewProdTypeCreated = 17109;
        public const int ProcessImportTemplateNotFound = 17110;
        public const int ProcessImportRoleReplaced = 17111;
        public const int ProcessImportRoleCreated = 17112;
        public const int ProcessImportStateMachineReplaced = 17113;
        public const int ProcessImportStateMachineCreated = 17114;
        public const int ProcessImportNameInSource = 17115;
        public const int ProcessImportPortTypeNotFound = 17116;
        public const int ProcessImportPortTypeInput = 17117;
        public const int ProcessImportPortTypeOutput = 17118;
        public const int ProcessImportConnectedPortTypeNotFound = 17119;
        public const int ProcessImportFlowInput = 17120;
        public const int ProcessImportFlowOutput = 17121;
        public const int ProcessImportControlFlowNotCreated = 17122;
        public const int ProcessImportNoPartOfProcess = 17123;
        public const int ProcessImportActivityTypeRoleInterestCreated = 17124;
        public const int ProcessImportProductTypeRoleInterestCreated = 17125;
        public const int ProcessImportErrNonRoleGroupExists = 17126;
        /// <summary>
        /// This block also starts on a round number, using 17200 to 17202.
        /// </summary>
        public const int CreateDecisionPointPositionsErrNoStartDecisionPoint = 17200;
        public const int CreateDecisionPointPositionsError = 17201;
        public const int ParallelSequenceErrRecursiveComponents = 17202;
        /// <summary>
        /// 18100 to 18109 form one run. The next value is 18150, so 18110 to 18149 are free within
        /// the 181xx hundred.
        /// </summary>
        public const int errRevisionNumberExists = 18100;
        public const int VIEW_errPublicProperties = 18101;
        public const int errRefPObjectProjectNotFound = 18102;
        public const int errExportForAdminsOnly = 18103;
        public const int errPropertyTypeGroupExists = 18104;
        public const int errNoPropertyGetPermission = 18105;
        public const int errUpgradePropertiesError = 18106;
        public const int UpgradePropertiesComment = 18107;
        public const int TailoringErrProjectGroupNewIsRole = 18108;
        public const int TailoringErrProjectGroupExistingIsRole = 18109;
        /// <summary>
        /// 18150 to 18169 continue without a gap and share the 181xx hundred with the run above.
        /// Names in this run begin with err, INC_, msg, LOG_ or nothing at all.
        /// </summary>
        public const int errCurrentUserNotInDomainGroup = 18150;
        public const int errOrgUnitExists = 18151;
        public const int errCreateOrgObjectBelowProject = 18152;
        public const int RootOrgUnitName = 18153;
        public const int errRootOrgUnitExists = 18154;
        public const int errRootNoOrgUnit = 18155;
        public const int LOG_Import = 18156;
        public const int LOG_Import_RequirementsModelPIDsUpdated = 18157;
        public const int LOG_Import_UpdateRequirementsModelPIDsErr = 18158;
        public const int errInitializeProjectNoProject = 18159;
        public const int errInitializeProjectNoOrgUnit = 18160;
        /// <summary>
        /// This INC_ name sits at 18161, far from the other INC_ codes at 15301 to 15311.
        /// </summary>
        public const int INC_errCurrentUserNotOrgUnitUser = 18161;
        public const int msgImportUserLoginChanged = 18162;
        public const int msgImportUserSysAdminRemoved = 18163;
        public const int msgImportUserSysRightsRemoved = 18164;
        public const int msgImportMPPropertyReferenceNotRestored = 18165;
        public const int msgImportMPActivityReferenceNotRestored = 18166;
        public const int msgImportResourcePoolCreated = 18167;
        public const int msgImportErrPrefetchedTableNotLoaded = 18168;
        public const int msgImportErrPropertyTypeWithOtherTypeExists = 18169;
        /// <summary>
        /// 18200 to 18206 form a run that starts at 00, like the 17100 and 17200 blocks.
        /// </summary>
        public const int errUserDailyWorkTimeAlreadyExists = 18200;
        public const int errDifferentProjectsForObjects = 18201;
        public const int errCreateProdEditorInactiveProjectUser = 18202;
        public const int errResetIsActiveUserIsAssignedToActivities = 18203;
        public const int errResourcePoolExists = 18204;
        public const int errResourcePoolForOrgUnitExists = 18205;
        public const int errUserAlreadyExistsInProject = 18206;
        /// <summary>
        /// The last group runs from 18500 to 18505, leaves 18506 to 18519 free, and resumes at
        /// 18520.
        /// </summary>
        public const int ProcessImporterWarningReferencesInViews = 18500;
        public const int ProcessImporterWarningReferencesInViewGroupLinks = 18501;
        public const int ProcessImporterWarningObsoleteElement = 18502;
        public const int ProcessImporterWarningObsoleteElementRenamed = 18503;
        public const int ProcessImporterWarningObsoleteElementParentExtensionPropertyType = 18504;
        public const int ProcessImporterWarningObsoleteElementParentExtensionMetaType = 18505;
        public const int ProcessImporterWarningPropertyTypeWithOtherTypeExists = 18520;
        public const int ProcessImporterWarningPropertyTypeCardinality = 18521;
        public const int ProcessImporterWarningPropertyTypeFormattedText = 18522;
        public const int ProcessImporterWarningPropertyTypeFormattedTextCardN = 18523;
        /// <summary>
        /// At 18524 this is the highest value in the class. Numbers from 18525 up to the top of the
        /// reserved range are still unused.
        /// </summary>
        public const int ProcessImporterWarningPropertyTypeCardNFormattedText = 18524;
    }
}
