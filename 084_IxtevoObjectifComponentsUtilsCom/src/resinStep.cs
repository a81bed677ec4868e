/*
 * Declares one static holder of named int constants. Runs of related names share consecutive
 * values, and the block comments mark some of these runs, with values from 1 up to 9010. Nothing
 * here computes, stores state or needs a call order: callers only read the values, compare against
 * them or pass them on. Every member is a compile-time const, so the C# compiler copies its value
 * into each calling assembly. A renumbered value therefore only reaches code that is rebuilt
 * against this file. Assemblies built earlier keep the number they were compiled with.
 */
using System;

namespace Ixtevo.Objectif.Components.UtilsComponent.ISIConstants
{
	/// <summary>
	/// A static class cannot be instantiated, so members are read as resinStep.Name. Values rise
	/// down the file; the one exception is the closing pair, 9010 then 9009. So no two constants
	/// share a number, and any subset can be case labels in one switch statement. If a new entry
	/// reused a number, such a switch would fail to compile with a duplicate case label. Gaps
	/// between runs let an entry join its group without moving existing values.
	/// </summary>
	public static class resinStep
	{
	/// <summary>
	/// Values 1 to 13 run without a gap. No constant in the class takes 14 to 19, so the next run
	/// begins at 20.
	/// </summary>
	public const int OK = 1;
	public const int Cancel = 2;
	public const int Help = 3;
	public const int inStep = 4;	//InStep
	public const int Version = 5;
	public const int Yes = 6;
	public const int No = 7;
	public const int cmdClose = 8;
	public const int StepNext = 9;
	public const int StepBack = 10;
	public const int Finish = 11;
	public const int cmdProperties = 12;
	public const int cmdDefault = 13;
	/// <summary>
	/// Add, Remove and Insert take 20 to 22. The grid-column and command names then continue the
	/// same run up to Apply at 28, with no number skipped.
	/// </summary>
	public const int Add = 20;
	public const int Remove = 21;
	public const int Insert = 22;
	public const int GridColName = 23;
	public const int GridColType = 24;
	public const int cmdSave = 25;
	public const int GridColRoles = 26;
	public const int Skip = 27;
	public const int Apply = 28;
	/// <summary>
	/// The six key-name constants sit on 40 to 45 with no gap. Nothing uses 29 to 39 or 46 to 48,
	/// so this run has free numbers on both sides.
	/// </summary>
	public const int KeyCtrl = 40;
	public const int KeyAlt = 41;
	public const int KeyShift = 42;
	public const int KeyReturn = 43;
	public const int KeyDel = 44;
	public const int KeyIns = 45;
	/// <summary>
	/// From 49 the numbering runs unbroken to 119. Error, message, window-arrangement and label
	/// names are mixed in this one sequence. A numeric range test over it therefore picks up every
	/// prefix at once, not one kind.
	/// </summary>
	public const int errCreateObjects = 49;
	public const int inStepSystem = 50;
	public const int msgFileNotFound = 51;
	public const int msgEnterValidNumber = 52;
	public const int msgEnterValidNumberBetween = 53;
	public const int wndArrangeCascade = 54;
	public const int wndArrangeTileHor = 55;
	public const int wndArrangeTileVert = 56;
	public const int wndArrangeIcons = 57;
	public const int wndMinimizeAll = 58;
	public const int General = 59;
	/// <summary>
	/// This is the first of two separate conjunction pairs: AND_String and OR_String at 60 and 61.
	/// The other pair is and_ and or_ at 69 and 70. Code that tests for one pair never matches the
	/// other.
	/// </summary>
	public const int AND_String = 60;
	public const int OR_String = 61;
	public const int errCreateObject = 62;
	public const int errFileCopyFromTo = 63;
	public const int errDirNotExists = 64;
	public const int errInStepIsNotStarted = 65;
	public const int cmdCreate = 66;
	public const int cmdAll = 67;
	public const int cmdNone = 68;
	/// <summary>
	/// and_ and or_ are distinct from AND_String and OR_String above (69 and 70 against 60 and 61).
	/// FilterHelperAND and FilterHelperOR at 7802 and 7803 form a third independent pair.
	/// </summary>
	public const int and_ = 69;
	public const int or_ = 70;
	public const int errPleaseEnterAName = 71;
	public const int msgDirNotExistsQCreate = 72;
	public const int errDirCouldNotBeCreated = 73;
	public const int errInitializingComponent = 74;
	public const int errConfigureComponent = 75;
	public const int YesAll = 76;
	public const int NoAll = 77;
	public const int msgCharsNotAllowedForName = 78;
	public const int wndCloseAll = 79;
	public const int Search = 80;
	public const int Refresh = 81;
	public const int msgErrReadingXML = 82;
	public const int msgNotAValidFileName = 83;
	public const int msgXMLValidationOfDialogDataFailed = 84;
	public const int errExecutePlugIn = 85;
	public const int msgErrReadingXMLWLine = 86;
	public const int viewElementToShowNotFound = 87;
	/// <summary>
	/// Each cboItemNone_ suffix has its own id, on 88, 89 and 90, rather than sharing one value.
	/// Code that must recognise any of them has to check all three.
	/// </summary>
	public const int cboItemNone_Kein = 88;
	public const int cboItemNone_Keine = 89;
	public const int cboItemNone_Keiner = 90;	
	/// <summary>
	/// The fixed-value markers in this stretch cover 91 to 94 and 96 to 98. errNotAValidNumber at
	/// 95, between them, carries no marker.
	/// </summary>
	public const int AutoID = 91; //fixed Value
	public const int DateText = 92; //fixed Value
	public const int lblDate = 93;	//fixed Value
	public const int lblFile = 94;  //fixed Value
	public const int errNotAValidNumber = 95;
	public const int Today_Text = 96; //fixed Value
	public const int Start_Text = 97; //fixed Value
	public const int End_Text = 98; //fixed Value
	public const int msgFileReadOnly = 99;
	public const int UserDefinedProperties = 100; //fixed value
	public const int UserDefinedPropertiesName = 101; //fixed value
	public const int UserDefinedPropertiesValue = 102; //fixed Value
	public const int dlgUserDefPropertyValuesCaption = 103;
	public const int dlgUserDefPropertyValuesAdd = 104;
	public const int dlgUserDefPropertyValuesDelete = 105;
	public const int TrueString = 106; //fixed value
	public const int FalseString = 107; //fixed value
	public const int MetaType = 108; //fixed value
	/// <summary>
	/// Twelve Workload constants form three sets of four: the set without a suffix at 109 to 112,
	/// the 2 set at 113 to 116 and the 3 set at 117 to 120. Each set repeats the MD, MW, MM, MY
	/// order, so adding 4 moves to the same slot of the next set. For example, WorkloadMW 110 + 4 =
	/// WorkloadMW2 114, and 114 + 4 = WorkloadMW3 118.
	/// </summary>
	public const int WorkloadMD = 109;
	public const int WorkloadMW = 110;
	public const int WorkloadMM = 111;
	public const int WorkloadMY = 112;
	public const int WorkloadMD2 = 113;
	public const int WorkloadMW2 = 114;
	public const int WorkloadMM2 = 115;
	public const int WorkloadMY2 = 116;
	public const int WorkloadMD3 = 117;
	public const int WorkloadMW3 = 118;
	public const int WorkloadMM3 = 119;
	public const int WorkloadMY3 = 120;
	public const int UserDefinedPropertiesSet = 121;
	public const int UserDefinedPropertiesCaption = 122; //fixed
	/// <summary>
	/// WorkloadMH and its 2 and 3 forms take 123, 124 and 125, outside the four-wide sets above.
	/// The +4 step between sets does not reach them: 109 + 4 lands on WorkloadMD2, not on any MH
	/// entry.
	/// </summary>
	public const int WorkloadMH = 123;
	public const int WorkloadMH2 = 124;
	public const int WorkloadMH3 = 125;
	/// <summary>
	/// YesAlways and NoNever take 126 and 127. They are separate from Yes and No at 6 and 7, and
	/// from YesAll and NoAll at 76 and 77. Code that treats all yes-like answers alike must list
	/// all three values.
	/// </summary>
	public const int YesAlways = 126;
	public const int NoNever = 127;
	/// <summary>
	/// The singular and plural work-time labels sit on 128 and 129. The Text forms of hours and
	/// days further down are separate ids, 5700 and 5701.
	/// </summary>
	public const int WorkTimeHour = 128;
	public const int WorkTimeHours = 129;
	/// <summary>
	/// The three RoleInterest entries take 130 to 132. The number after the last, 133, and 134 are
	/// unused, and the product variants resume at 135.
	/// </summary>
	public const int RoleInterestParticipating = 130; //fixed value
	public const int RoleInterestAdvisory = 131;
	public const int RoleInterestResponsible = 132;
	
	/// <summary>
	/// The product variants use 135 and 136. There is no product counterpart of the advisory entry
	/// at 131, so the two role-interest groups do not match one to one.
	/// </summary>
	public const int ProductRoleInterestParticipating = 135;
	public const int ProductRoleInterestResponsible = 136;
	public const int errRoleInterestNotFound = 137;
	public const int errAccessingRegistry = 138;
	public const int msgPleaseContactYourSystemAdmin = 139;
	/// <summary>
	/// Nineteen edition constants fill 140 to 158 without a gap. The seven base editions at 140 to
	/// 146 reappear as Personal variants at 148 to 154 in the same order, each 8 higher: 140 pairs
	/// with 148, 143 with 151 and 146 with 154. The value 147 between them has no base partner.
	/// </summary>
	public const int inStepEdition_PM = 140;
	public const int inStepEdition_actiF = 141;
	public const int inStepEdition_VM97 = 142;
	public const int inStepEdition_VMXT = 143;
	public const int inStepEdition_PRINCE2 = 144;
	public const int inStepEdition_PRINCE2_ENG = 145;
	public const int inStepEdition_CoreProcess = 146;
	public const int inStepEdition_PersonalEdition = 147;
	public const int inStepEdition_PersonalPM = 148;
	public const int inStepEdition_PersonalActiF = 149;
	public const int inStepEdition_PersonalVM97 = 150;
	public const int inStepEdition_PersonalVMXT = 151;
	public const int inStepEdition_PersonalPRINCE2 = 152;
	public const int inStepEdition_PersonalPRINCE2_ENG = 153;
	public const int inStepEdition_PersonalCoreProcess = 154;
	/// <summary>
	/// From 155 the pairing changes. 156 and its Personal variant 157 are adjacent, an offset of 1
	/// rather than 8. 155 and 158 have no Personal partner in this run.
	/// </summary>
	public const int inStepEdition_BDR = 155;
	public const int inStepEdition_SpiceAutomotive = 156;
	public const int inStepEdition_PersonalSpiceAutomotive = 157;
	public const int inStepEdition_RendaVex = 158;
	/// <summary>
	/// 159 is the last value before the login-dialog run at 160. It directly follows the edition
	/// block without a gap.
	/// </summary>
	public const int FixedValues = 159;

	/// <summary>
	/// The login-dialog entries run without a gap from 160 to 186, and LoginType follows at 187.
	/// Their names share the dlgLogin prefix in mixed spellings (dlgLogin, dlgLogIn); C#
	/// identifiers are case-sensitive, so references must match each spelling exactly.
	/// </summary>
	public const int dlgLoginQuestionRemoveSystem = 160;
	public const int dlgLoginCaption = 161;
	public const int dlgLogincmdLogin = 162;
	public const int dlgLoginUser = 163;
	public const int dlgLoginPassword = 164;
	public const int dlgLoginLocalSystem = 165;
	public const int dlgLoginRemoteSystem = 166;
	public const int dlgLoginSystem = 167;
	public const int dlgLoginSepSystemDir = 168;
	public const int dlgLoginSepSystem = 169;
	public const int dlgLoginSepLogin = 170;
	public const int dlgLoginCreateSystem = 171;
	public const int dlgLoginMsgErrConnectToServer = 172;
	public const int dlgLoginMsgErrLogOn = 173;
	public const int dlgLoginMsgCreateSystem = 174;
	public const int dlgLoginMsgSystemReadOnly = 175;
	public const int dlgLoginMsgErrLoginUpgrade = 176;
	public const int dlgLoginMsgErrSystemNotExists = 177;
	public const int dlgLogInLblLocaltion = 178;
	public const int dlgLogInLocalNetwork = 179;
	public const int dlgChooseSystemTitle = 180;
	public const int dlgChooseSystemSystems = 181;
	public const int dlgCreateSystemTitle = 182;
	public const int dlgGenericViewError = 183;
	public const int dlgLogInSavePassword = 184;
	public const int dlgLogInSavePasswordGlobal = 185;
	public const int dlgLogInExclusive = 186;
	public const int LoginType = 187;//fixed value
	/// <summary>
	/// This second login-upgrade message comes after 187, not beside the first at 176, so the two
	/// are 12 apart. A third variant, dlgLoginMsgErrLoginUpgradePersonal, sits at 4736.
	/// </summary>
	public const int dlgLoginMsgErrLoginUpgradeWinAuth = 188;
	public const int dlgGenericViewErrorNotSelectable = 189;
	/// <summary>
	/// Abort, Retry and Ignore take 190 to 192, far from OK, Cancel, Yes and No at 1, 2, 6 and 7. A
	/// range check over 1 to 13 misses them.
	/// </summary>
	public const int Abort = 190;
	public const int Retry = 191;
	public const int Ignore = 192;
	public const int dlgGenericViewNoSelectionComment = 193;
	public const int errExecuteFile = 194;
	public const int PrintToolTip = 195;
	public const int errStartingProgram = 196;
	public const int errNoWorkday = 197;
	public const int msgDirNotExists = 198;
	public const int cmdNotAvailable = 199;
	/// <summary>
	/// The main-menu run starts at 200 and goes to 282. It skips 232 and 236 and includes the
	/// WordWrap and file-path entries from 252 to 267.
	/// </summary>
	public const int dlgMainMenuSystem = 200;
	public const int dlgMainMenuExtras = 201;
	public const int dlgMainMenuWindow = 202;
	public const int dlgMainMenuExit = 203;
	public const int dlgMainProcess = 204;
	public const int dlgMainMenuCreateProject = 205;
	public const int dlgMainMenuMetaTypes = 206;
	public const int dlgMainMenuCOMComponents = 207;
	public const int dlgMainMenuOptions = 208;
	public const int dlgMainMenuOutlookExport = 209;
	public const int dlgMainMenuHelpContents = 210;
	public const int dlgMainMenuHelpIndex = 211;
	public const int dlgMainMenuHelpSearch = 212;
	public const int dlgMainMenuHelpInStepCommunity = 213;
	public const int dlgMainMenuHelpInfo = 214;
	public const int dlgMainMenuMoreProjects = 215;
	public const int dlgMainMenuLoggedUsers = 216;
	public const int dlgMainProjectPlan = 217;
	public const int dlgMainProcessDrawing = 218;
	public const int dlgMainMenuCustomizeInStepBar = 219;
	public const int dlgMainYouHaveMail = 220;
	public const int dlgMainMenuUpdateProcess = 221;
	public const int dlgYouHaveAMail = 222;
	public const int dlgYouHaveMails = 223;
	public const int dlgMainMenuOpenSystem = 224;
	public const int dlgMainMenuProjectManual = 225;
	public const int dlgMainMenuProjectManualActiF = 226;
	public const int dlgMainMenuProjectManualPM = 227;
	public const int dlgMainMenuProjectManualVM97 = 228;
	public const int dlgMainMenuProjectManualVMXT = 229;
	public const int dlgMainMenuProcessManualPRINCE2 = 230;
	public const int dlgMainMenuSearch = 231;
	/// <summary>
	/// 231 is followed directly by 233, so no constant in the class has 232.
	/// </summary>
	public const int dlgMainMenuSettingsDialog = 233;
	public const int dlgMainMenuDeleteProject = 234;
	public const int dlgDeleteProject = 235;
	/// <summary>
	/// 235 is followed by 237; 236 belongs to no constant.
	/// </summary>
	public const int dlgMainMenuProjectProperties = 237;
	public const int dlgMainMenuProject = 238;
	public const int dlgMainMenuProjectExport = 239;
	public const int dlgMainMenuSystemExport = 240;
	public const int dlgMainMenuProjectChange = 241;
	public const int dlgMainMenuReportsProject = 242;
	public const int dlgMainMenuReportsOrgUnit = 243;
	public const int dlgMainMenuTimeManager = 244;
	public const int dlgMainMenuTailoring = 245;
	public const int dlgMainMenuPlanVMXTProject = 246;
	public const int dlgMainMenuProcessSettings = 247;
	public const int dlgMainErrOpenViewNotAllowed = 248;
	public const int dlgMainErrOpenViewNotAllowedWithName = 249;
	public const int dlgMainMsgReOpenEditedView = 250;
	public const int dlgMainMenuCopyProject = 251;
	/// <summary>
	/// The ten WordWrap entries fill 252 to 261 inside the main-menu numbering. After them,
	/// dlgMainMenuProjectManualCP resumes the menu names at 262.
	/// </summary>
	public const int WordWrapToolbarMaxLines = 252;
	public const int WordWrapToolbarMaxLinesAll = 253;
	public const int WordWrap = 254;
	public const int WordWrapActivate = 255;
	public const int WordWrapDontActivate = 256;
	public const int WordWrapLines = 257;
	public const int WordWrapLinesMax = 258;
	public const int WordWrapLinesAll = 259;
	public const int WordWrapLinesDlgCaption = 260;
	public const int WordWrapLinesDlgLines = 261;
	/// <summary>
	/// This manual entry is separated from the other manual entries at 225 to 230 by more than
	/// thirty values. Any code that walks the manual entries by consecutive numbers stops at 230.
	/// </summary>
	public const int dlgMainMenuProjectManualCP = 262;
	public const int dlgMainMsgSaveEditedGridValues = 263;
	public const int dlgMainMsgSaveEditedGridValuesSingleView = 264;
	/// <summary>
	/// The three path-length messages sit at 265 to 267, between grid-save messages and logged-user
	/// tabs. Their numbers do not set them apart from the menu names around them.
	/// </summary>
	public const int msgFilePathToLongMaxPath = 265;
	public const int msgFilePathToLongCreateProduct = 266;
	public const int msgFilePathToLongContinue = 267;
	public const int dlgMainTabLoggedUsersSystem = 268;
	public const int dlgMainTabLoggedUsersProject = 269;
	public const int dlgMainMenuOpenProject = 270;
	public const int dlgMainMenuOpenOrgUnit = 271;
	public const int dlgMainMenuCloseProjectOrOrgUnit = 272;
	public const int dlgMainMenuOrgUnit = 273;
	public const int dlgMainMenuProjectsLRU = 274;
	public const int dlgMainMenuOrgUnitsLRU = 275;
	public const int dlgMainMenuMnuShowOrgStructure = 276;
	public const int dlgMainMenuMnuShowUsers = 277;
	public const int dlgMainMenuMnuDocumentation = 278;
	public const int dlgMainMenuMnuTutorials = 279;
	public const int dlgMainMenuMnuInternetLink = 280;
	public const int dlgMainMenuConfigurationManual = 281;
	/// <summary>
	/// 282 ends the unbroken main-menu run. 283 has no constant, and dlgMainMenuSystemSettings on
	/// the next line takes 284.
	/// </summary>
	public const int dlgMainMenuAdministratorManual = 282;
	//reserved, DON'T USE!!!
	public const int dlgMainMenuSystemSettings = 284;
	/// <summary>
	/// The logged-users org-unit tab takes 285. The system and project tabs are at 268 and 269, so
	/// the three tabs are not contiguous.
	/// </summary>
	public const int dlgMainTabLoggedUsersOrgUnit = 285;


	/// <summary>
	/// 300 and 301 stand alone. Nothing uses 286 to 299 or 302 to 319.
	/// </summary>
	public const int errCreatePlugInComponents = 300;
	public const int errExecutePlugInComponents = 301;

	/// <summary>
	/// From 320 to 328 only even numbers are used: 320, 322, 324, 326 and 328. The odd values
	/// between them belong to no constant.
	/// </summary>
	public const int dlgProperties = 320;

	public const int dlgPropertyTypes = 322;

	public const int dlgSelectPropertyTypes = 324;

	public const int dlgEntryExists = 326;

	public const int dlgHistoryCurrentState = 328;

	/// <summary>
	/// Of all the trailing texts in this class, only this one carries a {0} placeholder. In .NET
	/// composite formatting that is the slot for the first argument. The next value, 331, follows
	/// without a gap.
	/// </summary>
	public const int errAttributeNotFound = 330;	//Attribute {0} not found.
	public const int errProductContentPathNotSet = 331; //Hierarchy Path of Product not set, thus file can't be viewed.

	/// <summary>
	/// Each plain name is followed by its _colon variant one number higher: Note 350 with
	/// Note_colon 351, and Description 352 with Description_colon 353.
	/// </summary>
	public const int Note = 350;
	public const int Note_colon = 351;	//Note:
	public const int Description = 352;
	public const int Description_colon = 353;	//Description

	/// <summary>
	/// Ten colour constants run from 354 to 363 without a gap. The marker on the first line is the
	/// only one in this block.
	/// </summary>
	public const int Color_Black = 354; //fixed values
	public const int Color_White = 355;
	public const int Color_Red = 356;
	public const int Color_Gray = 357;
	public const int Color_Blue = 358;
	public const int Color_Green = 359;
	public const int Color_Yellow = 360;
	public const int Color_LightGreen = 361;
	public const int Color_LightYellow = 362;
	public const int Color_LightRed = 363;

	/// <summary>
	/// The four link types take 370 to 373. The planning block lists the same four combinations in
	/// reverse order at 4601 to 4604, so each matching pair adds up to 4974. For example,
	/// StartToStart 370 matches dlgPlanningCFStartToStart 4604, because 4974 − 370 = 4604.
	/// FinishToFinish 373 likewise matches 4601.
	/// </summary>
	public const int ActivityLinkTypeStartToStart = 370;
	public const int ActivityLinkTypeStartToFinish = 371;
	public const int ActivityLinkTypeFinishToStart = 372;
	public const int ActivityLinkTypeFinishToFinish = 373;

	/// <summary>
	/// The eight restriction types run from 374 to 381, directly after the link types. The names
	/// are used as they stand.
	/// </summary>
	public const int ActivityRestrictionTypeASAP = 374;
	public const int ActivityRestrictionTypeALAP = 375;
	public const int ActivityRestrictionTypeMSO = 376;
	public const int ActivityRestrictionTypeMFO = 377;
	public const int ActivityRestrictionTypeSNET = 378;
	public const int ActivityRestrictionTypeSNLT = 379;
	public const int ActivityRestrictionTypeFNET = 380;
	public const int ActivityRestrictionTypeFNLT = 381;

	/// <summary>
	/// 382 stands between the restriction types and the calculation modes without a gap on either
	/// side.
	/// </summary>
	public const int ActivityResourcePlannedWork = 382;

	public const int CalculationMode_FixedResources = 383; // Fixe Ressourcen
	public const int CalculationMode_FixedDuration  = 384; // Fixe Dauer
	public const int CalculationMode_FixedWorkload = 385; // Fixe Arbeit
	/// <summary>
	/// The three calculation modes above run resources, duration, workload at 383 to 385. The
	/// frmSelectActivityCalcMode options at 6003 to 6005 run duration, workload, resources. So no
	/// single offset maps one group onto the other: duration goes 384 to 6003, but resources goes
	/// 383 to 6005.
	/// </summary>
	public const int CalculationMode_Ext_Default = 386; // Standard
	
	/// <summary>
	/// Export-file entries take 400 to 406 without a gap. XMLExportFiles at 405 is the only one
	/// marked fixed.
	/// </summary>
	public const int dlgChooseExportFile = 400;
	public const int ExportFile = 401;
	public const int lblDontShowThisDialogAgain = 402;
	public const int errLoginToLong = 403;
	public const int errPasswordToLong = 404;
	public const int XMLExportFiles = 405; //fixed Value
	public const int errNoProjectXMLFile = 406;

	/// <summary>
	/// 410 to 412 follow the export block after an unused 407 to 409.
	/// </summary>
	public const int errPrince2ReadLicence = 410;
	public const int errPrince2NoLicence = 411;
	public const int errInvalidPeriod = 412;

	/// <summary>
	/// The task-panel entries fill 450 to 456 in one unbroken run.
	/// </summary>
	public const int TaskPanelMnuUseTaskPanel = 450;
	public const int TaskPanelMnuTaskPanelLayout = 451;
	public const int TaskPanelMsgUseTaskPanelForProject = 452;
	public const int TaskPanelDlgCaption = 453;
	public const int TaskPanelDlgTheme = 454;
	public const int TaskPanelDlgColors = 455;
	public const int TaskPanelDlgReset = 456;

	/// <summary>
	/// The three toolbar entries take 470 to 472.
	/// </summary>
	public const int ToolbarSave = 470;
	public const int ToolbarUndo = 471;
	public const int ToolbarUndoMsg = 472;

	/// <summary>
	/// The component dialog takes 500 to 517 without a gap. 518 and 519 are unused before the
	/// tree-view names resume at 520.
	/// </summary>
	public const int dlgCOMRegisteredComponents = 500;
	public const int dlgCOMDelete = 501;
	public const int dlgCOMAdd = 502;
	public const int dlgCOMGridColExists = 503;
	public const int dlgCOMGridColIFType = 504;
	public const int dlgCOMGridColProgID = 505;
	public const int dlgCOMGridColName = 506;
	public const int dlgCOMComponentsCaption = 507;
	public const int dlgCOMNewComponent = 508;
	public const int dlgCOMDescActivityStateAction = 509;
	public const int dlgCOMDescActivityTransitionGuard = 510;
	public const int dlgCOMDescProductStateAction = 511;
	public const int dlgCOMDescProductTransitionGuard = 512;
	public const int dlgCOMFileFilter = 513;	//Functions (*.dll)
	public const int dlgCOMErrNoTypeLib = 514;
	public const int dlgCOMErrNoComponentsFound = 515;
	public const int dlgSelectCOMComponentsCaption = 516;
	public const int dlgSelectCOMComponentsDllFile = 517;

	/// <summary>
	/// The eleven tree-view entries fill 520 to 530 in one unbroken run. 525 belongs to a delete
	/// message, not a tree node, so the node names are not all contiguous.
	/// </summary>
	public const int dlgCOMTVGuards = 520;
	public const int dlgCOMTVActions = 521;
	public const int dlgCOMTVQueries = 522;
	public const int dlgCOMTVViewFilter = 523;
	public const int dlgCOMTVCommandServer = 524;
	public const int dlgCOMMsgDelete = 525;
	public const int dlgCOMTVViews = 526;
	public const int dlgCOMTVConsistencyChecks = 527;
	public const int dlgCOMTVPlugIns = 528;
	public const int dlgCOMTVProducts = 529;
	public const int dlgCOMTVViewGroups = 530;

	/// <summary>
	/// The meta-type dialog uses 600 to 603.
	/// </summary>
	public const int dlgMetaTypesCaption = 600;
	public const int dlgMetaTypesMetaTypes = 601;
	public const int dlgMetaTypesInhPropertyTypes = 602;
	public const int dlgMetaTypesPropertyTypes = 603;

	/// <summary>
	/// The input and output entries come in 1 and 2 forms on consecutive numbers: inputs at 700 and
	/// 701, outputs at 702 and 703. The remaining activity-dialog names follow up to 707.
	/// </summary>
	public const int dlgActivitiesInputProducts1 = 700;
	public const int dlgActivitiesInputProducts2 = 701;
	public const int dlgActivitiesOutputProducts1 = 702;
	public const int dlgActivitiesOutputProducts2 = 703;
	public const int dlgActivitiesMsgSaveNotes = 704;
	public const int dlgActivitiesActivities = 705;
	public const int dlgActivitiesNotes = 706;
	public const int dlgActivitiesState = 707;

	/// <summary>
	/// 800 has no constant; the project-user entries start at 801.
	/// </summary>
	public const int dlgProjectUserUsers = 801;
	public const int dlgProjectUserGroups = 802;

	/// <summary>
	/// The select-projects entries continue straight on from 803 to 807. A range test on 801 to 807
	/// covers both name groups.
	/// </summary>
	public const int dlgSelectProjectsCaption = 803;
	public const int dlgSelectProjectsCaptionSelectOrgUnit = 804;
	public const int dlgSelectProjectsCaptionSelectOrgUnitOrProject = 805;
	public const int dlgSelectProjectsMsgLoadingList = 806;
	public const int dlgSelectProjectsGridColName = 807;

	public const int cmdOutlookExportMsgReady = 808;	//Products xx and yy have been exported successfully.

	/// <summary>
	/// The settings dialog runs from 900 to 925. It then resumes at 928 and 929.
	/// </summary>
	public const int dlgSettingsCaption = 900;
	public const int dlgSettingsTabGeneral = 901;
	public const int dlgSettingsTabProject = 902;
	public const int dlgSettingsTabProjectManagement = 903;
	public const int dlgSettingsTabMessages = 904;
	public const int dlgSettingsProjPlNoColors = 905;
	public const int dlgSettingsProjPlColors = 906;
	public const int dlgSettingsGenProcessName = 907;
	public const int dlgSettingsProjPlGridState = 908;
	public const int dlgSettingsProjPlGridColor = 909;
	public const int dlgSettingsMessagesOnReply = 910;
	public const int dlgSettingsMessagesOnForward = 911;
	public const int dlgSettingsMessagesIncludeMsg = 912;
	public const int dlgSettingsMessagesHeader = 913;
	public const int dlgSettingsMessagesPrefix = 914;
	public const int dlgSettingsMessagesOriginallyMessage = 915;
	public const int dlgSettingsMessagesCheckEveryXXX = 916;
	public const int dlgSettingsMessagesMinutes = 917;
	public const int dlgSettingsMessagesMailNotification = 918;
	public const int dlgSettingsMessagesWavFile = 919;
	public const int dlgSettingsMessagesSelectWavFile = 920;
	public const int dlgSettingsFont = 921;
	public const int dlgSettingsFontSize = 922;
	public const int dlgSettingsFontName = 923;
	public const int dlgSettingsMsgFontChanged = 924;
	public const int dlgSettingsTabProjectCaption = 925; //Project Plan
	/// <summary>
	/// 925 is followed by 928, so 926 and 927 carry no constant. 928 and 929 differ only by the
	/// ForVista suffix.
	/// </summary>
	public const int dlgSettingslblOnlyWithPowerUserRights = 928;
	public const int dlgSettingslblOnlyWithPowerUserRightsForVista = 929;

	/// <summary>
	/// These entries take 940 to 943; two are marked fixed and two are errors.
	/// </summary>
	public const int PropertyObjectifElement = 940; //fixed value
	public const int PropertyCaseElement = 941; //fixed value
	public const int ErrReadingObjectiFElementProperties = 942;
	public const int ErrObjectiFFileTypeNotSupported = 943;

	/// <summary>
	/// The create-system dialog fills 1000 to 1010. msgFileNotExists at 1011 breaks the prefix but
	/// not the numbering.
	/// </summary>
	public const int dlgCreateSystemVMXTSystem = 1000;
	public const int dlgCreateSystemCaption = 1001;
	public const int dlgCreateSystemSystem = 1002;
	public const int dlgCreateSystemSepSystemTemplate = 1003;
	public const int dlgCreateSystemDefaultXML = 1004;
	public const int dlgCreateSystemOtherXML = 1005;
	public const int dlgCreateSystemChooseXML = 1006;
	public const int dlgCreateSystemXMLFiles = 1007;
	public const int dlgCreateSystemMsgEnterFilename = 1008;
	public const int dlgCreateSystemMsgDefineXML = 1009;
	public const int dlgCreateSystemMsgFileExists = 1010;
	/// <summary>
	/// msgFileNotExists (1011) and msgFileNotFound (51) are different ids. Likewise msgDirNotExists
	/// (198) is different from errDirNotExists (64). Choosing the wrong one of two similar names
	/// silently yields a different number.
	/// </summary>
	public const int msgFileNotExists = 1011;

	/// <summary>
	/// The export-wizard entries run from 1100 to 1109, skip 1110, and go on from 1111 to 1123.
	/// </summary>
	public const int expwizEnterExportPath = 1100;
	public const int expwizFile = 1101;
	public const int expwizSelectExportSet = 1102;
	public const int expwizSelectProject = 1103;
	public const int expwizSelectXML = 1104;
	public const int expwizCaption = 1105;
	public const int expwizChooseExportSet = 1106;
	public const int expwizProject = 1107;
	public const int expwizChooseProject = 1108;
	public const int expwizWelcome = 1109;
	/// <summary>
	/// 1109 is followed by 1111; 1110 is unused.
	/// </summary>
	public const int expwizOptionExportProcess = 1111;
	public const int expwizOptionSingleProject = 1112;
	public const int expwizOptionSystem = 1113;
	public const int expwizMsgChooseProject = 1114;
	public const int expwizMsgEnterFilename = 1115;
	public const int expwizMsgSuccessNoData = 1116;
	public const int expwizMsgSuccessData = 1117;
	public const int expwizOnUpdateProcess = 1118;
	public const int expwizOnUpdateProcessActivityTypes = 1119;
	public const int expwizOnUpdateProcessProductTypes = 1120;
	public const int expwizOnUpdateProcessMapByName = 1121;
	public const int expwizOnUpdateProcessMapByID = 1122;
	public const int expwizMsgErr = 1123;

	/// <summary>
	/// The about-dialog entries and two delete errors use 1200 to 1204. No constant takes 1205 to
	/// 1217.
	/// </summary>
	public const int dlgAboutCaption = 1200;
	public const int dlgAboutVersion = 1201;
	public const int dlgAboutRights = 1202;
	public const int errDeleteProject = 1203;
	public const int errDeleteOrgUnit = 1204;
	/// <summary>
	/// Start at 1218 is followed by 1220; 1219 is unused. From 1220 the run continues without a gap
	/// to 1238.
	/// </summary>
	public const int Start = 1218; 
	public const int frmSplashText = 1220; // InStep
	public const int Process = 1221;
	public const int frmSplashQuestionActivation = 1222;
	public const int frmPleaseWaitText = 1223;
	
	/// <summary>
	/// The errors and element names from 1224 to 1238 form one run. Project, Activities,
	/// ActivityTypes, Products and ProductTypes take 1226 to 1230 consecutively.
	/// </summary>
	public const int errNoProjects = 1224;
	public const int errNoProjectsAdmin = 1225;
	public const int Project = 1226;
	public const int Activities = 1227;
	public const int ActivityTypes = 1228;
	public const int Products = 1229;
	public const int ProductTypes = 1230;
	public const int MsgTypeAbstractOrReference = 1231;
	public const int errStartActivation = 1232;
	public const int errStartRegistration = 1233;
	public const int errChangeProject = 1234;
	public const int errOpenProjectOrOE = 1235;
	public const int errViewContentProjectOrOE = 1236;

	public const int errProjectOrOENotInitialized = 1237;
	public const int msgPleaseWaitFormsLoading = 1238;
	
	/// <summary>
	/// The eight filter-dialog entries fill 1401 to 1408.
	/// </summary>
	public const int dlgFiltersCaption = 1401;
	public const int dlgFiltersAllFilters = 1402;
	public const int dlgFiltersAssignedFilters = 1403;
	public const int dlgFiltersFilterDescription = 1404;
	public const int dlgFiltersOpenInNewWindow = 1405;
	public const int dlgFiltersOpenAsList = 1406;
	public const int dlgFiltersRootElement = 1407;
	public const int dlgFiltersShowMore = 1408;

	/// <summary>
	/// The new-version entries take 1440 to 1444. 1445 is free, the versions dialog uses 1446 and
	/// 1447, and 1448 and 1449 are unused.
	/// </summary>
	public const int frmNewVersion = 1440;
	public const int frmNewVersionSkip = 1441;
	public const int frmNewVersionDownload = 1442;
	public const int frmNewVersionCheckAgain = 1443;
	public const int frmNewVersionMsgLocalPath = 1444;

	/// <summary>
	/// 1446 and 1447 sit between two free numbers on each side.
	/// </summary>
	public const int dlgVersionsCaption = 1446;
	public const int dlgVersionsHeader = 1447;

	/// <summary>
	/// The update, language, diff-tool, e-mail and product-action settings form one unbroken run
	/// from 1450 to 1493. Only the entries flagged fixed differ in their trailing note.
	/// </summary>
	public const int dlgSettingsTabUpdate = 1450;
	public const int dlgSettingsUpdateCheckAlways = 1451; //fixed value
	public const int dlgSettingsUpdateTimeOut = 1452;
	public const int dlgSettingsUpdateSeconds = 1453;
	public const int dlgSettingsUpdateInternet = 1454;
	public const int dlgSettingsUpdateLocal = 1455;
	public const int dlgSettingsUpdatePath = 1456;
	public const int dlgSettingsUpdateCheckOnFirstStart = 1457; //fixed value
	public const int dlgSettingsUpdateCheckNever = 1458;
	public const int dlgSettingsUpdateCheckLabel = 1459;
	public const int dlgSettingsLanguage = 1460;
	public const int dlgSettingsLanguageText = 1461;
	public const int dlgSettingsLanguageLabel = 1462;
	/// <summary>
	/// The digits in dlgSettingsLanguage49 and dlgSettingsLanguage1 are part of the names only.
	/// Their values are 1463 and 1464.
	/// </summary>
	public const int dlgSettingsLanguage49 = 1463; //fixed value
	public const int dlgSettingsLanguage1 = 1464; //fixed value
	public const int dlgSettingsLanguageMessage = 1465;
	public const int dlgSettingsUpdateWebPath = 1466; //fixed value
	public const int dlgSettingUpdateTest = 1467;
	public const int dlgSettingUpdateTestOK = 1468;
	public const int dlgSettingUpdateTestNotOKFile = 1469;
	public const int dlgSettingUpdateTestNotOKDemo = 1470;
	public const int dlgSettingDiffTool = 1471;
	public const int dlgSettingDiffToolDialogCaption = 1472;
	public const int dlgSettingDefaultEditor = 1473;
	public const int dlgSettingDefaultEditorDialogCaption = 1474;
	/// <summary>
	/// The e-mail settings take 1475 to 1486. The SMTP separator, the sender separator, the
	/// authentication flag and the labels follow in that order.
	/// </summary>
	public const int dlgSettingsTabEMails = 1475;
	public const int dlgSettingsSeparatorSMTPServerCaption = 1476;
	public const int dlgSettingsSeparatorEMailSenderCaption = 1477;
	public const int dlgSettingsChkAuthentification = 1478;
	public const int dlgSettingsLabelEMailAccountNameCaption = 1479;
	public const int dlgSettingsLabelEMailAccountPasswordCaption = 1480;
	public const int dlgSettingsLabelEMailSenderNameCaption = 1481;
	public const int dlgSettingsLabelEMailSenderMailCaption = 1482;
	public const int dlgSettingsLabelSMTPServerNameCaption = 1483;
	public const int dlgSettingsCmdTestEmailCaption = 1484;
	public const int dlgSettingsTestEmailSuccess = 1485;
	public const int dlgSettingsTestEmailFailed = 1486;
	public const int dlgSettingsLabelDefaultProductAction = 1487;
	public const int dlgSettingsDefaultProductActionEdit = 1488;
	public const int dlgSettingsDefaultProductActionView = 1489;
	public const int dlgSettingsGridDiffToolsColFileName = 1490;
	public const int dlgSettingsGridDiffToolsColFileType = 1491;
	public const int dlgSettingsTabMoreSettings = 1492;
	public const int dlgSettingShowDiffTypeSelectTool = 1493;
	
	/// <summary>
	/// The folder and message-state names start at 1502; 1500 and 1501 are unused. The run goes on
	/// to 1514.
	/// </summary>
	public const int Inbox = 1502;
	public const int Outbox = 1503;
	public const int DeleteItems = 1504;
	public const int Drafts = 1505;
	public const int MessageStateDelete = 1506;
	public const int MessageStateNew = 1507;
	public const int MessageStateRead = 1508;
	public const int MessageStateDesign = 1509;
	/// <summary>
	/// 1510 sits among the message names, although its prefix matches file messages elsewhere.
	/// </summary>
	public const int msgFileExistsOverwrite = 1510;
	public const int MessageMessages = 1511;
	public const int MessageSubject = 1512;
	public const int MessageFrom = 1513;
	public const int MessageTo = 1514;

	/// <summary>
	/// These run from 1550 to 1569 without a gap. The first two names begin with a lowercase w and
	/// the rest with an uppercase W. C# is case-sensitive, so each spelling must be used exactly.
	/// </summary>
	public const int wordPublisherTitle = 1550;
	public const int wordPublisherReports = 1551;
	public const int WordPublisherCreateButton = 1552;
	public const int WordPublisherWordCouldNotBeOpened = 1553;
	public const int WordPublisherCouldNotBeOpened = 1554;
	public const int WordPublisherGenerateHeading = 1555;
	public const int WordPublisherErrReportNameNotFound = 1556;
	public const int WordPublisherMsgInsertReport = 1557;
	public const int WordPublisherErrReportNotFound = 1558;
	public const int WordPublisherMacroButtonText = 1559;
	public const int WordPublisherSelectContent = 1560;
	public const int WordPublisherContentViews = 1561;
	public const int WordPublisherContentProductsWord = 1562;
	public const int WordPublisherContentProductsInstepDocs = 1563;
	public const int WordPublisherSelectProducts = 1564;
	public const int WordPublisherSelectOnlyFiles = 1565;
	public const int WordPublisherGetLatestRevisionErrFileWriteable = 1566;
	public const int WordPublisherErrNoReadPermission = 1567;
	public const int WordPublisherErrNoProject = 1568;
	public const int WordPublisherErrNoRightForViewProducts = 1569;

	/// <summary>
	/// The checks dialog takes 1604 to 1608. It skips 1609 and resumes at 1610 to 1612.
	/// </summary>
	public const int dlgChecksMsgChooseChecks = 1604;
	public const int dlgChecksSave = 1605;
	public const int dlgChecksAll = 1606;
	public const int dlgChecksNone = 1607;
	public const int dlgChecksStart = 1608;
	public const int dlgChecksFileHeader = 1610; //Check list
	public const int dlgChecksCategory = 1611;
	public const int dlgChecksUserDefined = 1612;

	/// <summary>
	/// The report chooser uses 1650 and 1651.
	/// </summary>
	public const int dlgReportChooseReport = 1650;
	public const int dlgReportReportFile = 1651;
	

	/// <summary>
	/// The user-defined property filter entries run from 1701 to 1740 without a gap. 1700 is
	/// unused.
	/// </summary>
	public const int dlgUserDefPropFilterColFilterChoose = 1701;
	public const int dlgUserDefPropFilterColName = 1702;
	public const int dlgUserDefPropFilterColRelation = 1703;
	public const int dlgUserDefPropFilterColValue = 1704;
	/// <summary>
	/// The six RelEnum comparisons take 1705 to 1710: equal, not equal, less, more, less-or-equal,
	/// more-or-equal. RelEnumBefore and RelEnumAfter sit at 1727 and 1728, so a range test on 1705
	/// to 1710 excludes them.
	/// </summary>
	public const int RelEnumEqual = 1705;
	public const int RelEnumNotEqual = 1706;
	public const int RelEnumLess = 1707;
	public const int RelEnumMore = 1708;
	public const int RelEnumLessEqual = 1709;
	public const int RelEnumMoreEqual = 1710;
	public const int dlgPropTypeValuesErrNoMembers = 1711;
	public const int dlgPropTypeValuesErrNameExpected = 1712;
	public const int dlgPropTypeValuesColChoice = 1713;
	public const int dlgPropTypeValuesColValue = 1714;
	public const int dlgPropTypeValuesCaption = 1715;
	public const int dlgPropTypeValuesPropertyType = 1716;
	public const int dlgPropertyTitle = 1717;
	public const int dlgUserDefPropFilterColSet = 1718;
	public const int dlgUserDefPropFilterColRemoveExisting =1719;
	public const int UserDefPropFilterFilterDescription = 1720;
	public const int UserDefPropFilterGuardDescriptionMulti = 1721;
	public const int UserDefPropFilterGuardResult = 1722;
	public const int UserDefPropFilterGuardDescriptionSingle = 1723;
	public const int UserDefPropFilterThe = 1724;
	public const int UserDefPropFilterNotThe = 1725;
	public const int UserDefPropFilterErrorDeleted = 1726;
	/// <summary>
	/// Before and After are adjacent, at 1727 and 1728. They are 17 and 18 above RelEnumEqual at
	/// 1705.
	/// </summary>
	public const int RelEnumBefore = 1727;
	public const int RelEnumAfter = 1728;
	public const int UserDefPropFilterActDate = 1729;
	public const int UserDefPropFilterDay = 1730;
	public const int UserDefPropFilterDays = 1731;
	public const int UserDefPropFilterDateChoose = 1732;
	public const int UserDefPropFilterDateRelDate = 1733;
	public const int UserDefPropFilterDateAbsDate = 1734;
	public const int UserDefPropFilterDateError = 1735;
	public const int UserDefPropFilterActDate4 = 1736;
	public const int UserDefPropFilterErrNoEnumValueConfigured = 1737;
	/// <summary>
	/// The 1 and N pair here is on adjacent numbers, 1738 and 1739. Other pairs in the class follow
	/// the same layout: cmdCheckOutSuccess1 and N at 2753 and 2754, the role notifications at 8210
	/// to 8213, and the product-editor messages at 8743 to 8749.
	/// </summary>
	public const int UserDefPropFilterErrEnumValueNotFound1 = 1738;
	public const int UserDefPropFilterErrEnumValueNotFoundN = 1739;
	public const int UserDefPropFilterErrCheckFilterConfig = 1740;

	/// <summary>
	/// The upgrade entries use 1800 to 1802.
	/// </summary>
	public const int UpgradeDlgUpgradeComplete1 = 1800;
	public const int UpgradeDlgUpgradeComplete2 = 1801;
	public const int UpgradeDlgOracleMsgNewSchema = 1802;

	/// <summary>
	/// The licence-type constants are not contiguous. Three sit at 1900 to 1902, LicenceTypeInvalid
	/// at 1908 and LicenceTypeCAL at 4734. Code that lists every licence type cannot rely on one
	/// numeric range.
	/// </summary>
	public const int LicenceTypeFloating = 1900; //no Language Coding required
	public const int LicenceTypeSeat = 1901; //no Language Coding required
	public const int LicenceTypePPU= 1902; //no Language Coding required
	public const int dlgAboutLicenceType = 1903;
	public const int dlgAboutLicenceServer = 1904;
	public const int dlgAboutLicenceNumber = 1905;
	public const int msgLicenceBroadcast = 1906;
	public const int msgNoLicence = 1907;
	public const int LicenceTypeInvalid = 1908;
	/// <summary>
	/// The licence texts for the about dialog fill 1909 to 1918 without a gap.
	/// </summary>
	public const int dlgAboutVMXTLicenceApache = 1909;
	public const int dlgAboutVMXTLicence1 = 1910;
	public const int dlgAboutVMXTLicence2 = 1911;
	public const int dlgAboutVMXTLicence3 = 1912;
	public const int dlgAboutSPICELicence1 = 1913;
	public const int dlgAboutSPICELicence2 = 1914;
	public const int dlgAboutSPICELicence3 = 1915;
	public const int dlgAboutSPICELicence4 = 1916;
	public const int dlgAboutSPICELicence5 = 1917;
	public const int dlgAboutHERMESLicence = 1918;

	/// <summary>
	/// 2000 and 2001 are followed by 2003; 2002 is unused.
	/// </summary>
	public const int VisioDrawing = 2000;
	public const int ChooseDrawing = 2001;
	public const int DrawLegend = 2003;

	/// <summary>
	/// The search-result entries use 2450 and 2451.
	/// </summary>
	public const int SearchResults = 2450;
	public const int StartingFrom = 2451;

	/// <summary>
	/// The calendar entries run from 2500 to 2510.
	/// </summary>
	public const int cmdCalendarCaption = 2500;
	public const int dlgCalendarCaption = 2501;
	public const int dlgCalendarDefault = 2502;
	public const int dlgCalendarWorkday = 2503;
	public const int dlgCalendarHoliday = 2504;
	public const int dlgCalendarMsgDefineWorkdays = 2505;
	public const int dlgCalendarHolidays = 2506;
	public const int dlgCalendarPeriodType = 2507;
	public const int dlgCalendarPeriodTypeDescription = 2508;
	public const int dlgCalendarQuestionChangeDescription = 2509;
	public const int dlgCalendarNone = 2510;

	/// <summary>
	/// The holiday dialog starts at 2551; 2550 has no constant. It ends at 2555.
	/// </summary>
	public const int dlgHolidaysCaption = 2551;
	public const int dlgHolidaysYear = 2552;
	public const int dlgHolidaysMsgSave = 2553;
	public const int dlgHolidaysColName = 2554;
	public const int dlgHolidaysColDate = 2555;

/* ViewList 2600-2699*/
	public const int dlgUserDefPropTitle = 2601;
	/// <summary>
	/// The view-list run starts on the previous line at 2601 and ends at 2640. The multi titles
	/// follow at 2650 to 2661, so 2641 to 2649 and 2662 to 2699 of the range named in the block
	/// comment are free.
	/// </summary>
	public const int dlgUserDefPropNoUser = 2602;
	public const int dlgUserDefPropUserList = 2603;
	/// <summary>
	/// The four grid-column names at 2604 to 2607 sit between the first title, none and list group
	/// (2601 to 2603) and the next one. The regular groups therefore start at 2608.
	/// </summary>
	public const int GridColState = 2604;
	public const int GridColStartDate = 2605;
	public const int GridColEndDate = 2606;
	public const int GridColDescription = 2607;
	/// <summary>
	/// From 2608 each kind takes three numbers: title, none, list. The title of the k-th kind is
	/// 2608 + 3k, from ProjectGroup at k = 0 (2608) to SystemUsers at k = 10 (2638). Its list entry
	/// is 2 higher, for example 2640.
	/// </summary>
	public const int dlgProjectGroupTitle = 2608;
	public const int dlgProjectGroupNone = 2609;
	public const int dlgProjectGroupList = 2610;
	public const int dlgActivityTitle = 2611;
	public const int dlgActivityNone = 2612;
	public const int dlgActivityList = 2613;
	public const int dlgProductTitle = 2614;
	public const int dlgProductNone = 2615;
	public const int dlgProductList = 2616;
	public const int dlgActivityTypeTitle = 2617;
	public const int dlgActivityTypeNone = 2618;
	public const int dlgActivityTypeList = 2619;
	public const int dlgProductTypeTitle = 2620;
	public const int dlgProductTypeNone = 2621;
	public const int dlgProductTypeList = 2622;
	public const int dlgRoleTitle = 2623;
	public const int dlgRoleNone = 2624;
	public const int dlgRoleList = 2625;
	public const int dlgTemplateProductTitle = 2626;
	public const int dlgTemplateProductNone = 2627;
	public const int dlgTemplateProductList = 2628;
	public const int dlgViewTitle = 2629;
	public const int dlgViewNone = 2630;
	public const int dlgViewList = 2631;
	public const int dlgOrgUnitsTitle = 2632;
	public const int dlgOrgUnitsNone = 2633;
	public const int dlgOrgUnitsList = 2634;
	public const int dlgProjectsTitle = 2635;
	public const int dlgProjectsNone = 2636;
	public const int dlgProjectsList = 2637;
	public const int dlgSystemUsersTitle = 2638;
	public const int dlgSystemUsersNone = 2639;
	public const int dlgSystemUsersList = 2640;
	/// <summary>
	/// The multi titles do not follow the order of the single titles. No fixed offset leads from a
	/// single title to its multi title: Activity goes from 2611 to 2652, which is +41, while
	/// Projects goes from 2635 to 2650, which is +15.
	/// </summary>
	public const int dlgProjectsTitleMulti = 2650;
	public const int dlgProjectGroupTitleMulti = 2651;
	public const int dlgActivityTitleMulti = 2652;
	public const int dlgProductTitleMulti = 2653;
	public const int dlgActivityTypeTitleMulti = 2654;
	public const int dlgProductTypeTitleMulti = 2655;
	public const int dlgOrgUnitsTitleMulti = 2656;
	public const int dlgViewTitleMulti = 2657;
	public const int dlgRoleTitleMulti = 2658;
	public const int dlgTemplateProductTitleMulti = 2659;
	public const int dlgUserDefPropTitleMulti = 2660;
	public const int dlgSystemUsersTitleMulti = 2661;
	
/* End of ViewList 2600-2699*/

//2700-2899 Filterdesign
	public const int CategoryFilterDescrMain = 2709;
	/// <summary>
	/// The filter-design run begins on the previous line at 2709, so 2700 to 2708 of the range
	/// named in the block comment are unused. Within that range, names with unrelated prefixes such
	/// as dlgGenericViewSelect, cmdCheckOut, dlgSettings and Version_RegKey share the numbering.
	/// </summary>
	public const int CategoryFilterGuardDescrBelongs = 2710;
	public const int CategoryFilterGuardDescrDoesntBelong = 2711;
	public const int CategoryFilterGuardError = 2712;
	public const int CategoryFilterGuardErrorBelongs = 2713;
	public const int CategoryFilterGuardErrorDoesntBelong = 2714;
	public const int CategoryFilterDescrWithChildren = 2715;
	public const int CategoryFilterDescrWithoutChildren = 2716;
	public const int CategoryFilterGuardDescrMain = 2717;
	public const int CategoryFilterDescrWith = 2718;
	public const int CategoryFilterDescrWithout = 2719;
	public const int dlgCategoryTitle = 2720;
	/// <summary>
	/// The generic-view selection entries fill 2721 to 2738 without a gap.
	/// </summary>
	public const int dlgGenericViewSelectActivity = 2721;
	public const int dlgGenericViewSelectActivities = 2722;
	public const int dlgGenericViewSelectEndDate = 2723;
	public const int dlgGenericViewSelectHierarchical = 2724;
	public const int dlgGenericViewSelectList = 2725;
	public const int dlgGenericViewSelectName = 2726;
	public const int dlgGenericViewSelectRole = 2727;
	public const int dlgGenericViewSelectStartDate = 2728;
	public const int dlgGenericViewSelectState = 2729;
	public const int dlgGenericViewSelectUser = 2730;
	public const int dlgGenericViewSelectActivityType = 2731;
	public const int dlgGenericViewSelectProduct = 2732;
	public const int dlgGenericViewSelectProducts = 2733;
	public const int dlgGenericViewSelectProductType = 2734;
	public const int dlgGenericViewSelectSelectUser = 2735;
	public const int dlgGenericViewSelectTemplates = 2736;
	public const int dlgGenericViewSelectTemplatesSelect = 2737;
	public const int dlgGenericViewSelectProductTypeCaption = 2738;
	public const int dlgSettingsWindowRefresh = 2739;
	/// <summary>
	/// The check-out entries start at 2740. They continue past the progress steps to 2766.
	/// </summary>
	public const int cmdCheckOutCaption = 2740;
	public const int cmdCheckOutMsgBeginActivity = 2741;
	public const int CheckOutError = 2742;
	public const int DirMustBeCreated = 2743;
	/// <summary>
	/// Each pbCheckOutStep value is 2743 plus its step number: Step1 is 2744 and Step7 is 2750.
	/// </summary>
	public const int pbCheckOutStep1 = 2744;
	public const int pbCheckOutStep2 = 2745;
	public const int pbCheckOutStep3 = 2746;
	public const int pbCheckOutStep4 = 2747;
	public const int pbCheckOutStep5 = 2748;
	public const int pbCheckOutStep6 = 2749;
	public const int pbCheckOutStep7 = 2750;
	public const int cmdCheckOutErrorAlreadyCheckedOut = 2751;
	public const int cmdCheckOutErrorFileWriteable = 2752;
	/// <summary>
	/// The 1 and N success messages for check-out take 2753 and 2754. The matching pair for
	/// get-latest-revision follows right after, at 2755 and 2756.
	/// </summary>
	public const int cmdCheckOutSuccess1 = 2753;
	public const int cmdCheckOutSuccessN = 2754;
	
	/// <summary>
	/// The get-latest-revision success pair is exactly 2 above the check-out success pair: 2753 + 2
	/// = 2755.
	/// </summary>
	public const int cmdGetLatestRevisionSuccess1 = 2755;
	public const int cmdGetLatestRevisionSuccessN = 2756;
	public const int msgSpecifyPath = 2757;
	/// <summary>
	/// DirCouldNotBeCreated (2758) and errDirCouldNotBeCreated (73) are separate ids. So are
	/// DirMustBeCreated (2743) and msgDirNotExistsQCreate (72).
	/// </summary>
	public const int DirCouldNotBeCreated = 2758;
	public const int frmCheckOutFiles = 2759;
	public const int frmCheckOutTo = 2760;
	public const int frmCheckOutRecursive = 2761;
	public const int frmCheckOutNoCopy = 2762;
	public const int frmCheckOutCaption = 2763;
	public const int frmCheckOutFile = 2764;
	public const int frmCheckOutActivity = 2765;
	public const int frmCheckOutBuildTree = 2766;
	/// <summary>
	/// dlgGridColName (2767), GridColName (23) and dlgSelectProjectsGridColName (807) are three
	/// distinct ids.
	/// </summary>
	public const int dlgGridColName = 2767;
	public const int frmActivitiesCaption = 2768;
	public const int BeginActivityError = 2769;
	public const int cmdBeginCaption = 2770; //fixed value
	/// <summary>
	/// 2770 is followed by 2780, so 2771 to 2779 are free.
	/// </summary>
	public const int dlgSelectSCCProviderCaption = 2780;
	public const int dlgMainWindowQuestionExit = 2781;
	/// <summary>
	/// 2782 to 2785 are unused before these two entries at 2786 and 2787.
	/// </summary>
	public const int dlgGenericViewSelectReference = 2786;
	public const int errFileAccess = 2787;

	/// <summary>
	/// 2790 stands alone, with 2788 and 2789 and 2791 to 2793 unused.
	/// </summary>
	public const int dlgMainMenuHelpBasics = 2790;

	/// <summary>
	/// These four entries use 2794 to 2797.
	/// </summary>
	public const int cmdCheckOutoFModel = 2794;
	public const int dlgSettingsWindowRefreshAfterActivate = 2795;
	public const int dlgOnlyShowDlgWhenShiftPressed = 2796;
	public const int dlgIncludeReferences = 2797;

	/// <summary>
	/// The entries from 2802 to 2810 run without a gap. 2798 to 2801 are unused.
	/// </summary>
	public const int Version_RegKey = 2802;
	public const int errNotLoggedOn = 2803;
	public const int errAlreadyLoggedOn = 2804;
	public const int errOperationNotAllowedNow = 2805;
	public const int ChangeProject = 2806;
	public const int errMainWindowNotShown = 2807;
	public const int msgCloseIfExternalReferencesExist = 2808;
	public const int ShowView = 2809;
	public const int errViewNotFound = 2810;
	/// <summary>
	/// The window-content settings take 2818 to 2821, and their tab caption follows at 2822.
	/// </summary>
	public const int dlgSettingsLblOnOpenProjectSettings = 2818;
	public const int dlgSettingsSaveWindowContentNever = 2819;
	public const int dlgSettingsSaveWindowContentTop =2820;
	public const int dlgSettingsSaveWindowContentAll = 2821;

	/// <summary>
	/// 2822 is followed by 2825; 2823 and 2824 are unused.
	/// </summary>
	public const int dlgSettingsTabWindowsCaption = 2822;

	public const int TemplateViewCaption = 2825;

	/// <summary>
	/// After a gap from 2826 to 2842, these entries use 2843 to 2846.
	/// </summary>
	public const int dlgGenericViewSelectTemplate = 2843;
	public const int dlgSettingsLblOnStartInStepSettings = 2844;
	public const int dlgSettingsOptOpenProjectsOnStartAll = 2845;
	public const int dlgSettingsOptOpenProjectsOnStartLast = 2846;


/* ControlFlow 2900-2999*/

	public const int dlgControlflowCaption = 2901;
	/// <summary>
	/// The control-flow run starts on the previous line at 2901 and runs without a gap to 2918.
	/// </summary>
	public const int dlgControlflowInputActivities = 2902;
	public const int dlgControlflowInputActivityTypes = 2903;
	public const int dlgControlflowOutputActivities = 2904;
	public const int dlgControlflowOutputActivityTypes = 2905;
	public const int dlgControlflowColActivity = 2906;
	public const int dlgControlflowColActivityType = 2907;
	public const int dlgControlflowColIsLoopBack = 2908;
	public const int dlgControlflowColDelay = 2909;
	public const int dlgControlflowColRelationship = 2910;
	public const int dlgControlflowAdd = 2911;
	public const int dlgControlflowRemove = 2912;
	public const int dlgControlflowMsgFlowExists = 2913;
	public const int dlgControlflowMsgFlowNotAllowed = 2914;
	public const int dlgControlflowGoTo = 2915;
	/// <summary>
	/// The two save-before-goto messages sit side by side at 2916 and 2917. The activity message
	/// comes first.
	/// </summary>
	public const int dlgControlflowMsgSaveBeforeGotoActivity = 2916;
	public const int dlgControlflowMsgSaveBeforeGotoActivityType = 2917;
	public const int dlgControlflowMsgRemoveProductFlowTypes = 2918;

/* End of ControlFlow 2900-2999*/

/* Login */

	public const int UseWinAuth = 2919;

/* End of Login */

	public const int dlgSelectProjectItemSelectProduct = 2920;
	/// <summary>
	/// UseWinAuth sits at 2919, just below this run, although its block comment sets it apart.
	/// dlgLogInUseWinAuth at 7342 is a separate id. The project-item selection entries take 2920 to
	/// 2925.
	/// </summary>
	public const int dlgSelectProjectItemSelectActivity = 2921;
	public const int dlgSelectProjectItemProject = 2922;
	public const int dlgSelectProjectItemMsgSelectProduct = 2923;
	public const int dlgSelectProjectItemMsgSelectActivity = 2924;
	public const int dlgChooseUser = 2925;

	/// <summary>
	/// These three entries continue from 2926 to 2928, directly after dlgChooseUser.
	/// </summary>
	public const int lblDomain = 2926;
	public const int lblUser = 2927;
	public const int errUserNotFoundInInStep = 2928;




/* BeginActivity */
	public const int cmdOpenActivityCaption = 3000;
	/// <summary>
	/// The open-activity pair uses 3000 and 3001, the first on the line above.
	/// </summary>
	public const int cmdOpenActivityError = 3001;

	/// <summary>
	/// The template dialog and the entries after it run from 3050 to 3059.
	/// </summary>
	public const int dlgSelectTemplate = 3050;
	public const int dlgSelectTemplateName = 3051;
	public const int dlgSelectTemplateState = 3052;
	public const int dlgSelectTemplateDate = 3053;
	public const int dlgSelectTemplateErrDirectory = 3054;
	public const int msgFilesNotFound = 3055;
	public const int UserDefPropSetActionDescriptionSingle = 3056;
	public const int UserDefPropSetActionDescriptionMulti = 3057;
	public const int UserDefPropSetCaption = 3058;
	/// <summary>
	/// errDBObjNotFound and errDBObjectsNotFound are 3059 and 3061. UseISAuth sits between them at
	/// 3060.
	/// </summary>
	public const int errDBObjNotFound = 3059;

/* Login */

	public const int UseISAuth = 3060;

/* End of Login */

	public const int errDBObjectsNotFound = 3061;

	/// <summary>
	/// The referenced-object entries take 3100 to 3108. 3109 is unused.
	/// </summary>
	public const int cmdGotoRefObjectCaption = 3100;
	public const int cmdGotoRefObjectSelectObject = 3101;
	public const int cmdGotoRefObjectNoRefObjectsFound = 3102;
	public const int capChangeSymbols = 3103;
	public const int WhichSymbols = 3104;
	/// <summary>
	/// lblNo (3105) is a different id from No (7).
	/// </summary>
	public const int lblNo = 3105;
	public const int AllInstances = 3106;
	public const int InstancesWithSameBitmap = 3107;
	public const int PleaseEnterName = 3108;

	/// <summary>
	/// The referring-object caption, selection and not-found entries at 3110 to 3112 sit exactly 10
	/// above the referenced-object ones at 3100 to 3102. For example, 3100 + 10 = 3110.
	/// </summary>
	public const int cmdGotoReferringObjectCaption = 3110;
	public const int cmdGotoReferringObjectSelectObject = 3111;
	public const int cmdGotoReferringObjectNoReferringObjectsFound = 3112;
	public const int lblPath = 3113;
	public const int lblName = 3114;

	/// <summary>
	/// The drag-and-drop errors use 3200 to 3202.
	/// </summary>
	public const int DragDropHelperErrReadingFile = 3200;
	public const int DragDropHelperErrReadingFileName = 3201;
	public const int DragDropHelperErrUnknownDataObject = 3202;


	   	
	/// <summary>
	/// The ten product-history actions fill 3301 to 3310. 3300 is unused.
	/// </summary>
	public const int ProductHistoryActionCreated = 3301;
	public const int ProductHistoryActionMetaTypeChanged = 3302;
	public const int ProductHistoryActionPropertiesChanged = 3303;
	public const int ProductHistoryActionRenamed = 3304;
	public const int ProductHistoryActionContentChanged = 3305;
	public const int ProductHistoryActionDependenciesChanged = 3306;
	public const int ProductHistoryActionProductUpdatedFromTemplate = 3307;
	public const int ProductHistoryActionDrawBaseline = 3308;
	public const int ProductHistoryActionSubversionCommit = 3309;
	public const int ProductHistoryActionDocumentGenerated = 3310;
	
	/// <summary>
	/// The update-project entries run from 3350 to 3356 without a gap.
	/// </summary>
	public const int cmdUpdateProjectSelectProcessXML = 3350;
	public const int cmdUpdateProjectProcessXML = 3351;
	public const int cmdUpdateProjectProcessNoProcessFile = 3352;
	public const int cmdUpdateProjectProcessWarningBefore = 3353;
	public const int cmdUpdateProjectProcessMsgSuccess = 3354;
	public const int cmdUpdateProjectProcessDlgResultCaption = 3355;
	public const int cmdUpdateProjectProcessDlgResultDescription = 3356;
	
	/// <summary>
	/// These errors and labels take 3406 to 3414.
	/// </summary>
	public const int errSetDefaultSccProvider = 3406;
	public const int errCalculatingCheckSum = 3407;
	public const int errPropertyTypeNotFound = 3408;
	public const int BrowseDlgExecutables = 3409;
	public const int errProductCouldNotBeGot = 3410;
	public const int errMetaTypeNotFound = 3411;
	public const int errCommandNotAvailable = 3412;
	public const int AutoBaselineName = 3413;
	public const int errLoadingCheckSum = 3414;

	/// <summary>
	/// The entries from 3415 to 3423 continue without a gap. The user dialog's title, none, logged,
	/// list, error and any entries take 3416 to 3421.
	/// </summary>
	public const int dlgLoggedUser = 3415;
	public const int dlgUserTitle = 3416;
	public const int dlgUserNo = 3417;
	public const int dlgUserLogged = 3418;
	public const int dlgUserList = 3419;
	public const int dlgUserError = 3420;
	public const int dlgUserAny = 3421;
	public const int errPropertyTypeValueNotFound = 3422;
	public const int errPropertyTypeNotFoundWithoutCategory = 3423;

	/// <summary>
	/// 3424 follows directly after 3423.
	/// </summary>
	public const int errMetaTypeNotFoundInProject = 3424;
	
/*View Categeories*/
	public const int ViewCategoryProducts = 3500;
	/// <summary>
	/// The view-category run starts at 3500 on the previous line and ends at 3517.
	/// </summary>
	public const int ViewCategoryTemplateProducts = 3501;
	public const int ViewCategoryProductTypes = 3502;
	public const int ViewCategoryActivities = 3503;
	public const int ViewCategoryActivityTypes = 3504;
	public const int ViewCategoryRoles = 3505;
	public const int ViewCategoryProjectUsers = 3506;
	public const int ViewCategoryStateMachines = 3507;
	public const int ViewCategoryMessages = 3508;
	public const int ViewCategoryReports = 3509;
	public const int ViewCategoryPlanningActivities = 3510;
	public const int ViewCategoryBaseRequirements = 3511;
	public const int ViewCategoryDerivedProducts = 3512;
	public const int ViewCategoryResourcePlanning = 3513;
	public const int ViewCategoryProductBaseline = 3514;
	public const int ViewCategoryProductHistory = 3515;
	public const int ViewCategoryOrgStructure = 3516;
	public const int ViewCategorySystemUsers = 3517;

    /// <summary>
    /// 3550 starts a short group with the two errors at 3551 and 3552.
    /// </summary>
    public const int cmdoFDiffUser = 3550; //fixed value

    /// <summary>
    /// 3551 and 3552 follow 3550 directly.
    /// </summary>
    public const int cmdoFErrorInConfigureCMSystem = 3551;
    public const int cmdoFErrAccessDeniedForPathProperty = 3552;

	/// <summary>
	/// Name and description alternate on consecutive numbers: the team at 3555 and 3556, read
	/// access at 3557 and 3558. 3553 and 3554 are unused.
	/// </summary>
	public const int ProjectGroupProjectTeam = 3555;
    public const int ProjectGroupProjectTeamDescription = 3556;
    public const int ProjectGroupReadAccessUsers = 3557;
    public const int ProjectGroupReadAccessUsersDescription = 3558;

    /// <summary>
    /// The six dialog entries take 3560 to 3565. 3559 is unused.
    /// </summary>
    public const int dlgCase40Caption = 3560;
    public const int dlgCase40DiffUser = 3561;
    public const int dlgCase40System = 3562;
    public const int dlgCase40Login = 3563;
    public const int dlgCase40Password = 3564;
    public const int dlgCase40ErrLoginFailed = 3565;

	/// <summary>
	/// The assistant entries fill 3600 to 3609.
	/// </summary>
	public const int AssistentCategoryEditActivity = 3600;
	public const int AssistentCategoryCreateActivity = 3601;
	public const int AssistentCategoryCreateProductDepActivity = 3602;
	public const int AssistentCategoryEditProductDepActivity = 3603;
	public const int AssistentCaption = 3604;
	public const int AssistentNewProductsToEdit = 3605;
	public const int AssistentText = 3606;
	public const int AssistentProduct = 3607;
	public const int AssistentActivity = 3608;
	public const int AssistentLastEditor = 3609;

	/// <summary>
	/// 3650 stands alone between two unused stretches.
	/// </summary>
	public const int SelectParentActivityCaption = 3650;

	/// <summary>
	/// The products dialog runs from 3700 to 3713. It is followed by a gap up to 3900.
	/// </summary>
	public const int dlgProductsCaption = 3700;
	public const int dlgProductsColHierarchyPath = 3701;
	public const int dlgProductsColDate = 3702;
	public const int dlgProductsColDateTimeDeleted = 3703;
	public const int dlgProductsColName = 3704;
	public const int dlgProductsColState = 3705;
	public const int dlgProductsColType = 3706;
	public const int dlgProductsErrorNoProductSelected = 3707;
	public const int dlgProductsErrorProducttype = 3708;
	public const int dlgProductsErrorReference = 3709;
	public const int dlgAssignProductsCaptionWithType = 3710;
	public const int dlgAssignProductsCaption = 3711;
	public const int dlgProductsErrorRights = 3712;
	public const int dlgProductsChkShowDeletedProductsRecursive = 3713;

	/// <summary>
	/// The create-and-edit-activity entries run without a gap from 3901 to 3933.
	/// </summary>
	public const int CreateEditActivitySelect = 3901;
	public const int CreateEditActivityNone = 3902;
	public const int CreateEditActivityCreateNew = 3903;
	public const int CreateEditActivityColProduct = 3904;
	public const int CreateEditActivityCaption = 3905;
	public const int CreateEditActivityErrBegin = 3906;
	public const int CreateEditActivityCreateOutProductSelParent = 3907;
	public const int CreateEditActivityInputProducts = 3908;
	public const int CreateEditActivityOutputProducts = 3909;
	public const int CreateEditActivityParentActivity = 3910;
	public const int CreateEditActivityName = 3911;
	public const int CreateEditActivityErrSelectParent = 3912;
	public const int CreateEditActivityCaptionEdit = 3913;

	public const int CreateEditActivityState = 3914;
	public const int CreateEditActivityNewProd = 3915;
	public const int CreateEditActivityLargeIcons = 3916;
	public const int CreateEditActivityDetails = 3917;

	public const int CreateEditActivityMsgCreateAssignProduct = 3918;
	public const int CreateEditActivityErrEditProduct = 3919;

	/// <summary>
	/// The ten detail entries take 3920 to 3929.
	/// </summary>
	public const int CreateEditActivityDetailsPlannedState = 3920;
	public const int CreateEditActivityDetailsGeneral = 3921;
	public const int CreateEditActivityDetailsState = 3922;
	public const int CreateEditActivityDetailsFile = 3923;
	public const int CreateEditActivityDetailsEdit = 3924;
	public const int CreateEditActivityDetailsName = 3925;
	public const int CreateEditActivityDetailsType = 3926;
	public const int CreateEditActivityDetailsCurrentState = 3927;
	public const int CreateEditActivityDetailsDate = 3928;
	public const int CreateEditActivityDetailsSize = 3929;

	public const int CreateEditActivityBegin = 3930;
	public const int CreateEditActivityFinish = 3931;
	public const int CreateEditActivityMsgCancel = 3932;
	public const int CreateEditActivityMsgBeginErr = 3933;
	
	/// <summary>
	/// This integration block takes 4000, 4001 and 4003 to 4005; 4002 is unused. Its four entries
	/// line up with ExcelIntegrationQuestion to ErrCopy at 5300 to 5303. The gap changes the offset
	/// from 1300 for the first two to 1299 for the last two.
	/// </summary>
	public const int WordIntegrationQuestion = 4000;
	public const int WordIntegrationErrMain = 4001;
	/// <summary>
	/// 4001 is followed by 4003, with nothing at 4002.
	/// </summary>
	public const int WordIntegrationErrStartupPath = 4003;
	public const int WordIntegrationErrCopy= 4004; //fixed value
	public const int WordIntegrationErrTemplatePath = 4005;
	
	
	/// <summary>
	/// The four status-bar entries take 4101 to 4104.
	/// </summary>
	public const int StatusBarSiblingElements = 4101;
	public const int StatusBarElements = 4102;
	public const int StatusBarSelectedElements = 4103;
	public const int StatusBarPath = 4104;

	/// <summary>
	/// The logged-users dialog uses 4201 to 4205.
	/// </summary>
	public const int dlgLoggedUsersCaption = 4201;
	public const int dlgLoggedUsersCaptionWithSystem = 4202;
	public const int dlgLoggedUsersColComputer = 4203;
	public const int dlgLoggedUsersColUser = 4204;
	public const int dlgLoggedUsersColTime = 4205;


	/// <summary>
	/// 4300 stands alone.
	/// </summary>
	public const int dlgConfigureTimeDistanceError = 4300;

	/// <summary>
	/// The projects-from-system entries take 4401 to 4404.
	/// </summary>
	public const int dlgProjectsFromSystemTitle = 4401;
	public const int dlgProjectsFromSystemSystem = 4402;
	public const int dlgProjectsFromSystemError = 4403;
	public const int dlgProjectsFromSystemColProjectName = 4404;

	/// <summary>
	/// These entries start 6 numbers later, at 4410, and run to 4413.
	/// </summary>
	public const int dlgSelectInStepAppCaption = 4410;
	public const int dlgSelectInStepAppColUser = 4411;
	public const int dlgSelectInStepAppColSystem = 4412;
	public const int dlgSelectInStepAppColProject = 4413;

	/* Calender 4500*/
	public const int year_Jahr = 4500;
	/// <summary>
	/// Year, month and day each take four consecutive numbers, starting at 4500, 4504 and 4508. The
	/// same form therefore has the same offset within each group: years_Jahre 4501, months_Monate
	/// 4505 and days_tage 4509 are all at offset 1. week and weeks at 4512 and 4513 have only two
	/// forms.
	/// </summary>
	public const int years_Jahre = 4501; // authentic,plural
	public const int years_Jahren = 4502; // dative,plural
	public const int year_Jahres = 4503; // possessif, singular
	public const int month_Monat = 4504;
	public const int months_Monate = 4505; // authentic,plural
	public const int months_Monaten = 4506; // dative,plural
	public const int month_Monats = 4507; // possessif, singular
	public const int day_tag = 4508;
	public const int days_tage = 4509; // authentic,plural
	public const int days_tagen = 4510; // dative,plural
	public const int day_tages = 4511; // possessif, singular
	public const int week = 4512;
	public const int weeks = 4513;
	/// <summary>
	/// The two the_ forms take 4514 and 4515.
	/// </summary>
	public const int the_der = 4514;
	public const int the_des = 4515;
	public const int Between = 4516;
	/// <summary>
	/// From 4520 the Last descriptions alternate singular then plural. Day is at 4520 and 4521,
	/// week at 4522 and 4523, month at 4524 and 4525, and year at 4526 and 4527.
	/// </summary>
	public const int DescrProjectStart = 4517;
	public const int DescrActualDate = 4518;
	public const int DescrWithin = 4519;
	public const int DescrLastDay = 4520;
	public const int DescrLastDays = 4521;
	public const int DescrLastWeek = 4522;
	public const int DescrLastWeeks = 4523;
	public const int DescrLastMonth = 4524;
	public const int DescrLastMonths = 4525;
	public const int DescrLastYear = 4526;
	public const int DescrLastYears = 4527;
	/// <summary>
	/// The two In_ forms take 4528 and 4529. At_am (4542) and On_am (6700) are separate ids.
	/// </summary>
	public const int In_in = 4528;
	public const int In_im = 4529;
	public const int Calendarweek = 4530;
	public const int Calendarweek_Abbr = 4531;
	public const int dlgWeek = 4532;
	public const int dlgMonth = 4533;
	public const int dlgYear = 4534;

	/// <summary>
	/// The time-span entries run from 4535 to 4542 without a gap.
	/// </summary>
	public const int dlgTimeSpanCaption = 4535;
	public const int TimePeriod = 4536;
	public const int ConfigureDate = 4537;
	public const int GridColTime = 4538;
	public const int GridColCosts = 4539;
	public const int SaveConfiguration = 4540;
	public const int dlgDay = 4541;
	public const int At_am = 4542;

	/// <summary>
	/// The calendar Last descriptions keep the singular-then-plural order for week, month and year
	/// at 4543 to 4548. Quarter follows at 4549 and 4550.
	/// </summary>
	public const int DescrLastCalendarWeek = 4543;
	public const int DescrLastCalendarWeeks = 4544;
	public const int DescrLastCalendarMonth = 4545;
	public const int DescrLastCalendarMonths = 4546;
	public const int DescrLastCalendarYear = 4547;
	public const int DescrLastCalendarYears = 4548;
	public const int DescrLastQuarter = 4549;
	public const int DescrLastQuarters = 4550;
	/// <summary>
	/// The plural calendar entries 4551 to 4554 are separate from the singular Calendarweek at
	/// 4530. There is no singular for month, year or quarter in this block.
	/// </summary>
	public const int Calendarweeks = 4551;
	public const int Calendarmonths = 4552;
	public const int Calendaryears = 4553;
	public const int Calendarquarters = 4554;
	/// <summary>
	/// The planned columns sit 17 above their plain counterparts: GridColTime 4538 + 17 =
	/// GridColPlannedTime 4555, and GridColCosts 4539 + 17 = 4556.
	/// </summary>
	public const int GridColPlannedTime = 4555;
	public const int GridColPlannedCosts = 4556;
	/* End of Calender 4500*/
	
	/*4600 Planning*/
	public const int dlgPlanningMsgSetIgnoreChildren = 4600;
	/// <summary>
	/// The four CF entries from 4601 to 4604 reverse the order of the link types at 370 to 373.
	/// Each matching pair sums to 4974, so FinishToStart 4602 matches ActivityLinkTypeFinishToStart
	/// 372.
	/// </summary>
	public const int dlgPlanningCFFinishToFinish = 4601;
	public const int dlgPlanningCFFinishToStart = 4602;
	public const int dlgPlanningCFStartToFinish = 4603;
	public const int dlgPlanningCFStartToStart = 4604;
	
	/// <summary>
	/// The budget and cost messages run from 4605 to 4613 without a gap.
	/// </summary>
	public const int dlgPlanningMsgBudgetSmallerActualCosts = 4605;
	public const int dlgPlanningMsgBudgetSmallerBudgetCumulated = 4606;
	public const int dlgPlanningMsgBudgetSmallerPlannedCosts = 4607;
	public const int dlgPlanningMsgPlannedAdditionalCostsSmallerActual = 4608;
	public const int dlgPlanningMsgPlannedPersonalCostsSmallerActual = 4609;
	public const int dlgPlanningMsgPlannedPersonalCostsSmallerPlannedCumulated = 4610;
	public const int dlgPlanningMsgPlannedWorkloadSmallerActual = 4611;
	public const int dlgPlanningMsgPlannedWorkloadSmallerEstimated = 4612;
	public const int dlgPlanningMsgPlannedWorkloadSmallerPlannedCumulated = 4613;

	/// <summary>
	/// 4614 stands between the cost messages and the date messages.
	/// </summary>
	public const int dlgPlanningMsgChildDatesExceedParent = 4614;

	/// <summary>
	/// The date messages take 4615 to 4617.
	/// </summary>
	public const int dlgPlanningMsgStartDateInPast = 4615;
	public const int dlgPlanningMsgEndDateInPast = 4616;
	public const int dlgPlanningMsgDatesOfReferencedActivityNotActual = 4617;

	/// <summary>
	/// The column entries use 4618 to 4620.
	/// </summary>
	public const int dlgPlanningColumns = 4618;
	public const int dlgPlanningShowColumns = 4619;
	public const int dlgPlanningHideColumns = 4620;

	/// <summary>
	/// The view-type entries take 4621 to 4626.
	/// </summary>
	public const int dlgPlanningViewType = 4621;
	public const int dlgPlanningViewWorkload = 4622;
	public const int dlgPlanningViewDates = 4623;
	public const int dlgPlanningViewDatesGantt = 4624;
	public const int dlgPlanningViewDatesGanttCriticalActivities = 4625;
	public const int dlgPlanningViewErrColIndex = 4626;

	/// <summary>
	/// The planning-view messages run from 4627 to 4638. The three cannot-move-start forms 0, 1 and
	/// N end the run at 4636, 4637 and 4638.
	/// </summary>
	public const int dlgPlanningViewReplaceRestriction = 4627;
	public const int dlgPlanningViewErrMoveNotPossible = 4628;
	public const int dlgPlanningViewErrStartDateMoved = 4629;
	public const int dlgPlanningViewErrCheckControlFlowAndWorkDays = 4630;
	public const int dlgPlanningViewErrCheckControlFlowAndRestriction = 4631;
	public const int dlgPlanningViewErrEndDateMoved = 4632;
	public const int dlgPlanningViewErrCheckWorkdays = 4633;
	public const int dlgPlanningViewErrDifferentUserWork = 4634;
	public const int dlgPlanningViewReplaceWorkload = 4635;
	/// <summary>
	/// The 0, 1 and N forms sit on consecutive numbers in that order, from 4636 to 4638.
	/// </summary>
	public const int dlgPlanningViewMsgCannotMoveStart0 = 4636;
	public const int dlgPlanningViewMsgCannotMoveStart1 = 4637;
	public const int dlgPlanningViewMsgCannotMoveStartN = 4638;

	/* End of 4600 Planning*/

/* ResourcePlanning 4649*/
	public const int dlgResourcePlanningViewErrDataProvider = 4650;
	/// <summary>
	/// The block comment names 4649, but the first constant, on the line above, is 4650. 4649
	/// itself has no constant, and the run continues to 4660.
	/// </summary>
	public const int dlgResourcePlanningViewResources = 4651;
	public const int dlgResourcePlanningViewProjects = 4652;
	/// <summary>
	/// The show and do-not-show pair for the Gantt chart is adjacent, at 4653 and 4654.
	/// </summary>
	public const int dlgResourcePlanningViewShowGantt = 4653;
	public const int dlgResourcePlanningViewDoNotShowGantt = 4654;
	public const int dlgResourcePlanningViewPlanningInterval = 4655;
	public const int dlgResourcePlanningViewDlgSetPlanningInterval = 4656;
	public const int dlgResourcePlanningViewSettings = 4657;
	public const int dlgResourcePlanningViewResourceRequests = 4658;
	/// <summary>
	/// The calculate and do-not-calculate pair sits at 4659 and 4660, right after its heading at
	/// 4658.
	/// </summary>
	public const int dlgResourcePlanningViewResourceRequestsCalculate = 4659;
	public const int dlgResourcePlanningViewResourceRequestsDoNotCalculate = 4660;
/* End of ResourcePlanning 4649*/
	public const int dlgConfigurePrintingCaption = 4701;
	/// <summary>
	/// The printing dialog starts on the line above at 4701 and runs to 4707.
	/// </summary>
	public const int dlgConfigurePrintingNow = 4702;
	public const int dlgConfigurePrintingProjectStart = 4703;
	public const int dlgConfigurePrintingProjectFinish = 4704;
	public const int dlgConfigurePrintingMinDate = 4705;
	public const int dlgConfigurePrintingMaxDate = 4706;
	public const int dlgConfigurePrintingDate = 4707;

/* Check Out 4719 */
	public const int frmSelActivitiesToBeginName = 4719;
	/// <summary>
	/// The check-out block starts on the line above at 4719, the value its block comment names. It
	/// ends at 4721.
	/// </summary>
	public const int frmSelActivitiesToBeginDescription = 4720;
	public const int cmdCheckOutErrBeginActivities = 4721;
/* End of Check Out 4719 */
	public const int RoleInterest = 4722; // =Rolleninteresse
	/// <summary>
	/// The explorer entries take 4723 to 4726. RoleInterest on the line above (4722) is a separate
	/// id from the RoleInterest entries at 130 to 132.
	/// </summary>
	public const int frmExplorerViewDirectoryContents = 4723;
	public const int frmExplorerViewDirectories = 4724;
	public const int frmExplorerViewCmdCaption = 4725;
	public const int frmExplorerViewEmptyDirectory = 4726;

/* Registry */
	public const int frmRegistrationTitle = 4727;
	/// <summary>
	/// The registration entries run from 4727 to 4730. The activation entries at 7101 to 7104 sit
	/// exactly 2374 higher: 4728 + 2374 = ActivationDone 7102.
	/// </summary>
	public const int RegistrationDone = 4728;
	public const int RegistrationDoneExpires = 4729;
	public const int dlgMainMenuHelpRegister = 4730;
/* End of Registry */


	public const int optionAll = 4731;
	/// <summary>
	/// optionAll (on the line above) and optionSelected use 4731 and 4732.
	/// </summary>
	public const int optionSelected = 4732;
	
	/// <summary>
	/// 4733 is the first of several personal-edition entries. The others are at 4736 and 4737.
	/// </summary>
	public const int errPersonalEdition = 4733;
	/// <summary>
	/// LicenceTypeCAL at 4734 lies far from the other licence types, which are at 1900 to 1902 and
	/// 1908.
	/// </summary>
	public const int LicenceTypeCAL = 4734;

	/* Operations */
	public const int dlgLogInLocalFileSystem = 4735;

	/// <summary>
	/// This third login-upgrade variant (4736) is separate from those at 176 and 188.
	/// </summary>
	public const int dlgLoginMsgErrLoginUpgradePersonal = 4736;

	/* Operations */

	public const int errFeatureNotAvailableInPersonalEdition = 4737;
	/// <summary>
	/// The entries from 4737 to 4752 form one unbroken run with mixed prefixes.
	/// </summary>
	public const int errRegistrationFailed = 4738;
	public const int dlgCOMSearch = 4739;
	public const int dlgCOMSearchDesc = 4740;
	public const int errNoInStepPath = 4741;
	public const int dlgCOMComponentsAlreadyRegistered = 4742;
	public const int errNoProjectsInSystem = 4743;
	public const int errMoreProjectsInSystem = 4744;
	/// <summary>
	/// msgSelectAnEntry (4745), msgSelectMaxOneEntry (4750) and dlgSelectMsgSelectEntry (7704) are
	/// three distinct ids.
	/// </summary>
	public const int msgSelectAnEntry = 4745;
	public const int dlgCOMComponentsConfigure = 4746;
	public const int dlgCOMComponentsRemove = 4747;
	public const int ProductEditorsDifferentEditors = 4748;
	public const int UserDefPropGridWrapperDifferentValues = 4749;
	public const int msgSelectMaxOneEntry = 4750;
	public const int UserDefPropGridWrapperNoGroupAssignment = 4751;
	public const int errProjectUserNotFound = 4752;


	/// <summary>
	/// The message-window entries take 4753 to 4761. frmGetMessageCaptionWithoutName sits apart at
	/// 4765.
	/// </summary>
	public const int frmGetMessageCaption = 4753;
	public const int frmGetMessageReply = 4754;
	public const int frmGetMessageClose = 4755;
	public const int frmSendMessageCaption = 4756;
	public const int frmSendMessageSend = 4757;
	public const int errReceiveMessage = 4758;
	public const int Messages = 4759;
	public const int msgErrDeletingFile = 4760;
	public const int cmdCaptionMore = 4761;



	/* Login and Initialization */
	public const int dlgLoginCreateVMXTProjectError = 4762;
	/// <summary>
	/// VMXTProject follows directly after the create-project error on the line above, at 4763. The
	/// project-members question takes 4764.
	/// </summary>
	public const int VMXTProject = 4763;
	public const int frmProjectMembersWrongRoleQuestion = 4764;

	/// <summary>
	/// 4765 is 12 above frmGetMessageCaption at 4753.
	/// </summary>
	public const int frmGetMessageCaptionWithoutName = 4765;

	/// <summary>
	/// The plural and singular permission errors are adjacent, at 4766 and 4767.
	/// </summary>
	public const int errPermissionViewWorkTimesActivities = 4766;
	public const int errPermissionViewWorkTimesActivity = 4767;

	/// <summary>
	/// 4768 is the last value before the columns block at 4800.
	/// </summary>
	public const int  UserDefPropGridWrapperKeepExistingValue = 4768;

	/// <summary>
	/// The column-dialog entries fill 4800 to 4807.
	/// </summary>
	public const int ReportColumns = 4800;
	public const int dlgColumnsAllColumns = 4801;
	public const int dlgColumnsCaption = 4802;
	public const int dlgColumnsDefault = 4803;
	public const int dlgColumnsSelectedColumns = 4804;
	public const int dlgColumnsSorting = 4805;
	public const int dlgColumnsErrCaption = 4806;
	public const int dlgColumnsCmdConfigure = 4807;
	/// <summary>
	/// After a gap from 4808 to 4850, these two entries take 4851 and 4852.
	/// </summary>
	public const int WordBuilderMsgNoElementFound = 4851;
	public const int WordBuilderMsgGeneratingReport = 4852;

    /// <summary>
    /// The send-mail entries run from 4900 to 4915 without a gap.
    /// </summary>
    public const int frmSendMailErrorConnect = 4900;
	public const int frmSendMailErrorInvalidNameOrPassword = 4901;
    
    public const int frmSendMailErrorLogOn = 4902;
	public const int frmSendMailErrorSendingSender = 4903;
    public const int frmSendMailErrorSendingRecipient = 4904;
    public const int frmSendMailErrorSendingData = 4905;
    public const int frmSendMailErrorClosingConnection = 4906;
	public const int frmSendMailErrorAuthMethodeNotSupported = 4907;
	public const int frmSendMailErrorIncompleteConnectionData = 4908;
    public const int frmSendMailHeaderSender = 4909;
    public const int frmSendMailHeaderSystem = 4910;
    public const int frmSendMailHeaderProject = 4911;
	public const int frmSendMailSendEmailFailedText = 4912;
	public const int frmSendMailErrorConnectionTimeout = 4913;
	public const int frmSendMailLblText = 4914;
	/// <summary>
	/// The org-unit header is at 4915, apart from the sender, system and project headers at 4909 to
	/// 4911.
	/// </summary>
	public const int frmSendMailHeaderOrgUnit = 4915;
	
	/// <summary>
	/// These four captions and errors take 5000 to 5003. The single-reference messages that follow
	/// start at 5100.
	/// </summary>
	public const int cmdCreateUserDefPropRefsOnTargetCaption = 5000;
	public const int cmdCreateUserDefPropRefsOnSourceCaption = 5001;
	public const int cmdCreateUserDefPropRefsCaption = 5002;
	public const int cmdCreateUserDefPropRefsErr = 5003;
	/// <summary>
	/// The singular and plural created messages take 5100 and 5101. The none-created message
	/// follows at 5102.
	/// </summary>
	public const int cmdCreateUserDefPropRefMsgReferenceCreated = 5100;
	public const int cmdCreateUserDefPropRefMsgReferencesCreated = 5101;
	public const int cmdCreateUserDefPropRefMsgNoReferenceCreated = 5102;
	public const int cmdCreateUserDefPropRefQuestionReplaceReference = 5103;
	public const int cmdCreateUserDefPropRefErr = 5104;
	
	/// <summary>
	/// 5105 follows the reference messages directly.
	/// </summary>
	public const int msgErrTooMuchRevisionNumberCOMComponents = 5105;
	
	/// <summary>
	/// The parent-product selection entries use 5201 to 5205.
	/// </summary>
	public const int SelectParentProductErrorNotSelected = 5201;
	public const int SelectParentProductCaption = 5202;
	public const int SelectParentProductErrorType = 5203;
	public const int SelectParentProductPleaseSelect = 5204;
	public const int SelectParentProductCreateBelow = 5205;

	/// <summary>
	/// The three errors from 5206 to 5208 continue the run without a gap.
	/// </summary>
	public const int errNoPermission = 5206;

	public const int errNoProjectTemplate = 5207;
	public const int errNoPropertyGetPermission = 5208;
	
	/// <summary>
	/// Here the four entries take 5300 to 5303 with no hole. Their counterparts in the 4000 block
	/// skip 4002.
	/// </summary>
	public const int ExcelIntegrationQuestion = 5300;
	public const int ExcelIntegrationErrMain = 5301;
	public const int ExcelIntegrationErrStartupPath = 5302;
	public const int ExcelIntegrationErrCopy = 5303;

	/// <summary>
	/// 5304 to 5306 follow straight on. The startup-path error at 5306 is 4 above the one at 5302.
	/// </summary>
	public const int OfficeIntegrationQuestion = 5304;
	public const int PowerPointIntegrationErrMain = 5305;
	public const int PowerPointIntegrationErrStartupPath = 5306;
	
	/// <summary>
	/// The event-list entries use 5400 to 5402.
	/// </summary>
	public const int EventListWrapperMsgSelectEvent = 5400;
	public const int EventListWrapperMsgErrFireEvent = 5401;
	public const int EventListWrapperQuestion = 5402;
	
	/// <summary>
	/// Each UserFilter entry comes as a _der and _dem pair on an odd and even number: 5501 and
	/// 5502, 5503 and 5504, 5505 and 5506, 5507 and 5508. In every pair the _der form has the odd
	/// value.
	/// </summary>
	public const int UserFilterPrefixUserList_der = 5501;
	public const int UserFilterPrefixUserList_dem = 5502;
	public const int UserFilterLoggedUser_der = 5503;
	public const int UserFilterLoggedUser_dem = 5504;
	public const int UserFilterAnyUser_der = 5505;
	public const int UserFilterAnyUser_dem = 5506;
	public const int UserFilterNoUser_der = 5507;
	public const int UserFilterNoUser_dem = 5508;
	/// <summary>
	/// The ten goto messages run from 5600 to 5609. 5600 is the general one.
	/// </summary>
	public const int cmdGotoMsgNoElement = 5600;
	public const int cmdGotoMsgNoActivity = 5601;
	public const int cmdGotoMsgNoActivityType = 5602;
	public const int cmdGotoMsgNoProduct = 5603;
	public const int cmdGotoMsgNoProductType = 5604;
	public const int cmdGotoMsgNoRole = 5605;
	public const int cmdGotoMsgNoUser = 5606;
	public const int cmdGotoMsgNoReferenz = 5607;
	public const int cmdGotoMsgNoProcessComponent = 5608;
	public const int cmdGotoMsgNoProcessModule = 5609;
	
	/// <summary>
	/// WorkTimeTextHours and WorkTimeTextDays (5700, 5701) are separate from WorkTimeHour and
	/// WorkTimeHours at 128 and 129.
	/// </summary>
	public const int WorkTimeTextHours = 5700;
	public const int WorkTimeTextDays = 5701;
	/// <summary>
	/// The resource-selection entries run from 5800 to 5809. The row entry on the line marked by
	/// the next block comment takes 5810.
	/// </summary>
	public const int frmSelectResourcesCaption = 5800;
	public const int frmSelectResourcesOptAllResources =5801;
	public const int frmSelectResourcesOptSelect = 5802;
	/// <summary>
	/// The user, role and group rows take 5803 to 5805. The resource-request row at 5810 is not
	/// adjacent to them.
	/// </summary>
	public const int frmSelectResourcesRowUser = 5803;
	public const int frmSelectResourcesRowRole = 5804;
	public const int frmSelectResourcesRowGroup = 5805;
	public const int frmSelectResourcesLoggedUser = 5806;
	public const int frmSelectResourcesAllUsersOfOrgUnit = 5807;
	public const int frmSelectResourcesAllUsersOfOrgUnitAndChildren = 5808;
	public const int frmSelectResourcesAllUsersOfProject = 5809;
	/* ISIGantt */
	public const int frmSelectResourcesRowResourceRequest = 5810;

	/* EndOf ISIGantt */
	public const int frmSelectWorkTimeLimitsCaption = 5900;
	/// <summary>
	/// The work-time-limits block starts on the line above at 5900 and runs to 5912.
	/// </summary>
	public const int frmSelectWorkTimeLimitsUserDefinedColors = 5901;
	public const int frmSelectWorkTimeLimitsLabelHeadline = 5902;
	public const int frmSelectWorkTimeLimitsErrLowerLimitGreaterThanUpperLimit = 5903;
	public const int frmSelectWorkTimeLimitsNoLowerLimit = 5904;
	public const int frmSelectWorkTimeLimitsNoUpperLimit = 5905;
	/// <summary>
	/// The three not-unique messages take 5906 to 5908, in the order lower limit, upper limit,
	/// value.
	/// </summary>
	public const int frmSelectWorkTimeLimitsNotUniqueLowerLimit = 5906;
	public const int frmSelectWorkTimeLimitsNotUniqueUpperLimit = 5907;
	public const int frmSelectWorkTimeLimitsNotUniqueValue = 5908;
	public const int frmSelectWorkTimeLimitsNoValue = 5909;
	public const int frmSelectWorkTimeLimitsGridColLowerLimit = 5910;
	public const int frmSelectWorkTimeLimitsGridColUpperLimit = 5911;
	public const int frmSelectWorkTimeLimitsGridColColor = 5912;

	/// <summary>
	/// The fifteen Gantt colour entries fill 5950 to 5964.
	/// </summary>
	public const int frmSelectGanttColorsCaption = 5950;
	public const int frmSelectGanttColorsGridColColor = 5951;
	public const int frmSelectGanttColorsActivityBarDefault = 5952;
	public const int frmSelectGanttColorsActivityBarFinished = 5953;
	public const int frmSelectGanttColorsActivityBarSummary = 5954;
	public const int frmSelectGanttColorsActivityBarSummaryEditable = 5955;
	public const int frmSelectGanttColorsActivityBarMilestone = 5956;
	public const int frmSelectGanttColorsActivityBarCritical = 5957;
	public const int frmSelectGanttColorsActivityBarCriticalNegBuffer = 5958;
	public const int frmSelectGanttColorsActivityBarDateBuffer = 5959;
	public const int frmSelectGanttColorsHoliday = 5960;
	public const int frmSelectGanttColorsWorkDay = 5961;
	public const int frmSelectGanttColorsDayGap = 5962;
	public const int frmSelectGanttColorsArrow = 5963;
	public const int frmSelectGanttColorsArrowSelected = 5964;

	/// <summary>
	/// The resource-view colour entries run without a gap from 5980 to 5998.
	/// </summary>
	public const int frmSelectResourceViewColorsCaption = 5980;
	public const int frmSelectResourceViewColorsGridColColor = 5981;
	public const int frmSelectResourceViewColorsUser = 5982;
	public const int frmSelectResourceViewColorsProject = 5983;
	public const int frmSelectResourceViewColorsWorkDay = 5984;
	public const int frmSelectResourceViewColorsNo_WorkDay = 5985;
	public const int frmSelectResourceViewColorsNo_WorkDay_Mix = 5986;
	public const int frmSelectResourceViewColorsUserAvailability = 5987;
	public const int frmSelectResourceViewColorsProjectUserAvailability = 5988;
	public const int frmSelectResourceViewColorsProjectUserAvailability_Project = 5989;
	public const int frmSelectResourceViewColorsResourcePool_Capacity = 5990;
	public const int frmSelectResourceViewColorsResourcePool_ResourceRequest = 5991;
	public const int frmSelectResourceViewColorsResourcePool = 5992;
	public const int frmSelectResourceViewColorsValueDiff = 5993;
	public const int frmSelectResourceViewColorsValueDiff_Default = 5994;
	public const int frmSelectResourceViewColorsValueDiff_UserDefined = 5995;
	public const int frmSelectResourceViewColorsTextColorCritical = 5996;
	public const int frmSelectResourceViewColorsUser_SuitableRole_Primary = 5997;
	public const int frmSelectResourceViewColorsUser_SuitableRole_Secondary = 5998;

	/// <summary>
	/// The calculation-mode dialog takes 6000 to 6008.
	/// </summary>
	public const int frmSelectActivityCalcModeCaption = 6000;
	public const int frmSelectActivityCalcModeChkRememberDecision = 6001;
	public const int frmSelectActivityCalcModeLabelText = 6002;
	/// <summary>
	/// Each option at 6003 to 6005 is 3 below its plain label at 6006 to 6008. For example,
	/// ChangeDuration 6003 + 3 = Duaration 6006. The Duaration spelling must be used exactly as
	/// written.
	/// </summary>
	public const int frmSelectActivityCalcModeOptChangeDuration = 6003;
	public const int frmSelectActivityCalcModeOptChangeWorkload = 6004;
	public const int frmSelectActivityCalcModeOptChangeResources = 6005;
	public const int frmSelectActivityCalcModeDuaration = 6006;
	public const int frmSelectActivityCalcModeWorkload = 6007;
	public const int frmSelectActivityCalcModeResources = 6008;
	/// <summary>
	/// The file-helper entries use 6100 and 6101.
	/// </summary>
	public const int OpenFileHelperAllFiles = 6100;
	public const int OpenFileHelperStdFile = 6101;
	
	/*Logon Tool*/
	
	public const int isLogonErrUnknownSystem = 6201;
	/// <summary>
	/// This block begins on an earlier line at 6201 and ends at 6203.
	/// </summary>
	public const int isLogonErrGetLogonParaFailed = 6202;
	public const int isLogonErrRegisterObjInROT = 6203;
	
	/*End of Logon Tool*/	 
	public const int errOraLogonFailed= 6210;
	/// <summary>
	/// The logon-failure entries start on the line above at 6210 and run to 6219. 6204 to 6209 are
	/// unused.
	/// </summary>
	public const int msgOraLogonFailedOracleError= 6211;
	public const int msgOraLogonFailedUserPassword = 6212;
	public const int msgOraLogonFailedOracleConnection = 6213;
	public const int msgOraLogonFailedInStepSystem = 6214;
	public const int msgOraLogonFailedEmptySystem = 6215;
	public const int msgOraLogonFailedNoEmptySystem = 6216;
	public const int msgOraLogonFailedBuildNo = 6217;
	public const int msgOraLogonFailedNewBuildNo = 6218;
	public const int msgOraLogonLicence = 6219;

	/* WordHelper */
	public const int ConfigureWordCaption = 6300;
	/// <summary>
	/// The word-configuration entries begin on the line above at 6300 and run to 6304.
	/// </summary>
	public const int ConfigureWordDocument = 6301;
	public const int ConfigureWordRow = 6302;
	public const int ConfigureWordTable = 6303;
	public const int ConfigureWordErrNoTableRows = 6304;


	/// <summary>
	/// The helper's activity columns take 6400 to 6407. The all-activities description follows at
	/// 6408.
	/// </summary>
	public const int WordHelperActivitiesOutputProducts = 6400;
	public const int WordHelperActivitiesInputProducts = 6401;
	public const int WordHelperActivitiesEndDate = 6402;
	public const int WordHelperActivitiesActualWorkload = 6403;
	public const int WordHelperActivitiesPlannedWorkload = 6404;
	public const int WordHelperActivitiesPortState = 6405;
	public const int WordHelperActivitiesStartDate = 6406;
	public const int WordHelperActivitiesParent = 6407;

	public const int WordHelperActivitiesDescrAllActivities = 6408;

	/// <summary>
	/// The description, column and headline entries run from 6420 to 6435. 6409 to 6419 are unused.
	/// </summary>
	public const int WordHelperDescrMainActivities = 6420;
	public const int WordHelperDescrMainProducts = 6421;
	public const int WordHelperDescrTable = 6422;
	public const int WordHelperDescrComplex = 6423;
	public const int WordHelperDescrLayout = 6424;
	public const int WordHelperDescrDefault = 6425;
	public const int WordHelperDescrUserDefined = 6426;
	public const int WordHelperColName = 6427;
	public const int WordHelperColDescription = 6428;
	public const int WordHelperColTypeName = 6429;
	public const int WordHelperColTypeID = 6430;
	public const int WordHelperColState = 6431;
	public const int WordHelperColUsers = 6432;
	public const int WordHelperColCurrentState = 6433;
	public const int WordHelperHeadlineActivities = 6434;
	public const int WordHelperHeadlineProducts = 6435;
	/* End of WordHelper */

	public const int StartUpDialogCaption = 6500;
	/// <summary>
	/// The start-up dialog runs from 6500 to 6506.
	/// </summary>
	public const int StartUpDialogLabelHeadline = 6501;
	public const int StartUpDialogChkShowAlways = 6502;
	public const int StartUpDialogTxtMoreTutorials = 6503;
	public const int StartUpDialogDlgSelectCaption = 6504;
	public const int StartUpDialogDlgSelectColCaption= 6505;
	public const int StartUpDialogDlgSPICELevel3HowTo = 6506;

	/// <summary>
	/// The date-configurator run goes from 6600 to 6651 without a gap.
	/// </summary>
	public const int DateConfiguratorProjectEnd = 6600;
	public const int DateConfiguratorDlgProjectEnd = 6601;
	public const int DateConfiguratorCurrentDate = 6602;
	public const int DateConfiguratorProjectStart = 6603;
	public const int DateConfiguratorWithin = 6604;
	public const int DateConfiguratorDay = 6605;
	public const int DateConfiguratorDays = 6606;
	public const int DateConfiguratorWeek = 6607;
	public const int DateConfiguratorWeeks = 6608;
	public const int DateConfiguratorMonth = 6609;
	public const int DateConfiguratorMonths = 6610;
	public const int DateConfiguratorYear = 6611;
	public const int DateConfiguratorYears = 6612;
	public const int DateConfiguratorDlgProjectStart = 6613;
	public const int DateConfiguratorDlgCurrentDate = 6614;
	public const int DateConfiguratorDlgIntervalCaption = 6615;
	public const int DateConfiguratorDlgInterval = 6616;
	public const int DateConfiguratorDlgDate = 6617;
	public const int DateConfiguratorLast = 6618;
	public const int DateConfiguratorNext = 6619;
	/// <summary>
	/// The second set of unit names sits exactly 15 above the first: DateConfiguratorDay 6605 + 15
	/// = DateConfiguratorDay2 6620. Years 6612 + 15 = Years2 6627 follows the same rule.
	/// </summary>
	public const int DateConfiguratorDay2 = 6620;
	public const int DateConfiguratorDays2 = 6621;
	public const int DateConfiguratorWeek2 = 6622;
	public const int DateConfiguratorWeeks2 = 6623;
	public const int DateConfiguratorMonth2 = 6624;
	public const int DateConfiguratorMonths2 = 6625;
	public const int DateConfiguratorYear2 = 6626;
	public const int DateConfiguratorYears2 = 6627;
	public const int DateConfiguratorBefore = 6628;
	public const int DateConfiguratorAfter = 6629;
	public const int DateConfiguratorTimePeriod = 6630;
	public const int DateConfiguratorDescBeforeAfter = 6631;
	public const int DateConfiguratorCurrentDate2 = 6632;
	public const int frmConfigureDateExShiftBy = 6633;
	public const int frmConfigureDateExChoose = 6634;
	public const int frmConfigureDateExToday = 6635;
	public const int DateConfiguratorIntervalStart = 6636;
	/// <summary>
	/// The calendar units do not pair by a fixed offset. From plural to singular, Years goes 6637
	/// to 6641 (+4), Months goes 6638 to 6640 (+2) and Weeks goes 6639 to 6642 (+3).
	/// </summary>
	public const int DateConfiguratorCalendarYears = 6637;
	public const int DateConfiguratorCalendarMonths = 6638;
	public const int DateConfiguratorCalendarWeeks = 6639;
	public const int DateConfiguratorCalendarMonth = 6640;
	public const int DateConfiguratorCalendarYear = 6641;
	public const int DateConfiguratorCalendarWeek = 6642;
	public const int	DateConfiguratorCurrent = 6643;
	/// <summary>
	/// The with and without pairs for the current week, month and year take 6644 to 6649. The
	/// "with" form always has the even number.
	/// </summary>
	public const int DateConfiguratorWithCurrentWeek = 6644;
	public const int DateConfiguratorWithOutCurrentWeek = 6645;
	public const int DateConfiguratorWithCurrentMonth = 6646;
	public const int DateConfiguratorWithOutCurrentMonth = 6647;
	public const int DateConfiguratorWithCurrentYear = 6648;
	public const int DateConfiguratorWithOutCurrentYear = 6649;
	public const int DateConfiguratorWith = 6650;
	public const int DateConfiguratorWithout = 6651;

	/// <summary>
	/// On_am (6700) and Since (6701) are separate from At_am at 4542.
	/// </summary>
	public const int On_am = 6700;
	public const int Since = 6701;

	/// <summary>
	/// The full-text search entries run from 6800 to 6829 without a gap.
	/// </summary>
	public const int FullTextSearchToolbar = 6800;
	public const int FullTextSearchDlgTitle = 6801;
	public const int FullTextSearchDlgLblSearchIn = 6802;
	public const int FullTextSearchDlgLblAllWords = 6803;
	public const int FullTextSearchDlgLblExactPhrase = 6804;
	public const int FullTextSearchDlgLblAtLeastOne = 6805;
	public const int FullTextSearchDlgLblWithout = 6806;
	public const int FullTextSearchDlgComboInName = 6807;
	public const int FullTextSearchDlgComboInPropText = 6808;
	public const int FullTextSearchDlgComboInNameAndPropText = 6809;
	public const int FullTextSearchDlgComboInNameOrPropText = 6810;
	public const int FullTextSearchFilterDescrFullTxtSearch = 6811;
	public const int FullTextSearchFilterDescrOnProdName = 6812;
	public const int FullTextSearchFilterDescrOnProdUnkown = 6813;
	/// <summary>
	/// The and and or descriptions here (6814, 6815) are independent of the other conjunction pairs
	/// at 60 and 61, 69 and 70, and 7802 and 7803.
	/// </summary>
	public const int FullTextSearchFilterDescrAnd = 6814;
	public const int FullTextSearchFilterDescrOr = 6815;
	public const int FullTextSearchFilterDescrOnTxtProperties = 6816;
	public const int FullTextSearchFilterDescrOnUnkownProperties = 6817;
	public const int FullTextSearchFilterDescrAllWords = 6818;
	public const int FullTextSearchFilterDescrExactPhrase = 6819;
	public const int FullTextSearchFilterDescrAtLeastOne = 6820;
	public const int FullTextSearchFilterDescrWithout = 6821;
	public const int FullTextSearchFilterDescrEnd = 6822;
	public const int FullTextSearchFilterDescrNoConfig = 6823;
	public const int FullTextSearchDlgAnd = 6824;
	public const int FullTextSearchDlgLblEnd = 6825;
	public const int FullTextSearchFilterDescrCaption = 6826;
	public const int FullTextSearchTabTextFilter = 6827;
	public const int FullTextSearchTabAdditionalFilter = 6828;
	public const int FullTextSearchTabFilter = 6829;

	/// <summary>
	/// The temp-file errors use 6900 and 6901.
	/// </summary>
	public const int FileFunctionsGetTempFileOverflow = 6900;
	public const int FileFunctionsGetTempFileCannotCreateFile = 6901;
	
	/// <summary>
	/// 6950 stands alone.
	/// </summary>
	public const int CmdLineOptionalParameterDesc = 6950;

	/// <summary>
	/// The licence errors run from 7001 to 7007. They skip 7008 and continue from 7009 to 7012.
	/// </summary>
	public const int LicenceErrReadLicences = 7001;
	public const int LicenceErrPENoLicence = 7002;
	public const int LicenceErrNoLicence = 7003;
	
	public const int LicenceJalvonorRelicense = 7004;
	public const int LicenceJalvonorRelicense2 = 7005;
	
	public const int LicenceErrReadFromHTML = 7006;
	public const int LicenceErrReadFromHTMLAttributeNotFound = 7007;

	/// <summary>
	/// 7007 is followed by 7009, with nothing at 7008.
	/// </summary>
	public const int LicenceErrSaveToRegistry = 7009;
	public const int LicenceErrInvalidLicence = 7010;
	public const int LicenceErrWriteSettings = 7011;
	public const int LicenceErrNoLicencesFound = 7012;

	/// <summary>
	/// 7051 stands alone.
	/// </summary>
	public const int msgNotAValidActivityName = 7051;


	/// <summary>
	/// This block sits 2374 above the registration block. 4727 + 2374 = 7101 for the title, and the
	/// help-menu entry matches the same way at 4730 and 7104.
	/// </summary>
	public const int  frmActivationTitle = 7101;
	public const int ActivationDone = 7102;
	public const int ActivationDoneExpires = 7103;
	public const int dlgMainMenuHelpActivate = 7104;

	/// <summary>
	/// The tooltip entries take 7150 to 7187 and then resume at 7190 to 7196. 7188 and 7189 are
	/// unused.
	/// </summary>
	public const int ResourceGridWrapperExToolTipSummaryResourceViewActivity  = 7150;
	public const int ResourceGridWrapperExToolTipSummaryProjectViewActivityProject  = 7151;
	public const int ResourceGridWrapperExToolTipSummaryProjectViewActivityOrgUnit  = 7152;
	public const int ResourceGridWrapperExToolTipSummaryResourceViewProjectAvailability = 7153;
	public const int ResourceGridWrapperExToolTipSummaryProjectViewProjectAvailabilityProject  = 7154;
	public const int ResourceGridWrapperExToolTipSummaryProjectViewProjectAvailabilityOrgUnit  = 7155;
	public const int ResourceGridWrapperExToolTipSummaryUserAvailability = 7156;
	public const int ResourceGridWrapperExToolTipHeadlineActivities = 7157;
	public const int ResourceGridWrapperExToolTipHeadlineProjectAvailabilities  = 7158;
	public const int ResourceGridWrapperExToolTipHeadlineProjectAvailability = 7159;
	public const int ResourceGridWrapperExToolTipHeadlineOrgUnitAvailability = 7160;
	public const int ResourceGridWrapperExToolTipHeadlineUserAvailability = 7161;

	public const int ResourceGridWrapperExToolTipTextAvailability = 7162;
	public const int ResourceGridWrapperExToolTipTextTotalEffortAllProjects = 7163;
	public const int ResourceGridWrapperExToolTipTextTotalEffort = 7164;
	public const int ResourceGridWrapperExToolTipTextGeneralAvailability = 7165;
	public const int ResourceGridWrapperExToolTipTextTotalProjectAvailibility = 7166;
	public const int ResourceGridWrapperExToolTipTextTotalEffortActivities = 7167;
	public const int ResourceGridWrapperExToolTipTextProjectAvailability = 7168;
	public const int ResourceGridWrapperExToolTipTextOrgUnitAvailability = 7169;
	public const int ResourceGridWrapperExToolTipTextProjectStart = 7170;
	public const int ResourceGridWrapperExToolTipTextProjectEnd = 7171;
	public const int ResourceGridWrapperExToolTipTextEffortActivity = 7172;
	public const int ResourceGridWrapperExToolTipTextDifferentGeneralAvailability = 7173;
	public const int ResourceGridWrapperExToolTipTextNonWorkingTime = 7174;
	public const int ResourceGridWrapperExToolTipTextProjectAvailabilities = 7175;
	public const int ResourceGridWrapperExToolTipTextUser_ResourcePools= 7176;
	public const int ResourceGridWrapperExToolTipTextUser_OrgUnit= 7177;
	public const int ResourceGridWrapperExToolTipTextUser_PossibleRoles=7178;
	public const int ResourceGridWrapperExToolTipTextRoles= 7179;
	public const int ResourceGridWrapperExToolTipTextCreatingUser= 7180;
	public const int ResourceGridWrapperExToolTipTextCreationDate=7181;
	public const int ResourceGridWrapperExToolTipTextCapacity= 7182;
	public const int ResourceGridWrapperExToolTipTextRequestedAndApproved= 7183;
	public const int ResourceGridWrapperExToolTipTextRemaining=7184;
	public const int ResourceGridWrapperExToolTipTextRequestedTotal= 7185;
	public const int ResourceGridWrapperExToolTipTextInterval=7186;
	public const int ResourceGridWrapperExToolTipTextWorkPerDay=7187;
	/// <summary>
	/// 7187 is followed by 7190.
	/// </summary>
	public const int ResourceGridWrapperExToolTipTextApprovedTotal= 7190;
	public const int ResourceGridWrapperExToolTipTextCapacityResourcePool= 7191;
	public const int ResourceGridWrapperExToolTipTextApprovedResourcePool= 7192;
	public const int ResourceGridWrapperExToolTipTextApproved= 7193;
	public const int ResourceGridWrapperExToolTipTextRequests= 7194;
	public const int ResourceGridWrapperExToolTipTextRequest=7195;
	public const int ResourceGridWrapperExToolTipTextRequestHeader= 7196;

	/// <summary>
	/// The resource-grid messages take 7200 and 7201, skip 7202, and go on from 7203 to 7214.
	/// </summary>
	public const int ResourceGridWrapperMsgWorkloadChanged = 7200;
	public const int ResourceGridWrapperErrCalendarNotLoaded = 7201;
	/// <summary>
	/// 7201 is followed by 7203; 7202 has no constant.
	/// </summary>
	public const int ResourceGridWrapperCapacity = 7203;
	public const int ResourceGridWrapperRequestedAndApproved = 7204;
	public const int ResourceGridWrapperApproved = 7205;
	public const int ResourceGridWrapperRequested = 7206;
	public const int ResourceGridWrapperRequest=7207;
	public const int ResourceGridWrapperRequestHiddenProjects= 7208;
	public const int ResourceGridWrapperErrResourcePoolDataNotLoaded = 7209;
	public const int ResourceGridWrapperErrResourceRequestDataNotLoaded = 7210;
	public const int ResourceGridWrapperErrUserDataNotLoaded = 7211;
	public const int ResourceGridWrapperErrProjectDataNotLoaded = 7212;
	public const int ResourceGridWrapperErrAvailabilitiesNotLoaded = 7213;
	public const int ResourceGridWrapperErrAvailabilityCanNotBeMoved = 7214;

	/// <summary>
	/// The five zoom levels take 7290 to 7294, and the general ResourceZoomType label follows at
	/// 7295.
	/// </summary>
	public const int ResourceZoomTypeDay = 7290;
	public const int ResourceZoomTypeWeek = 7291;
	public const int ResourceZoomTypeMonth = 7292;
	public const int ResourceZoomTypeQuarter = 7293;
	public const int ResourceZoomTypeYear = 7294;
	public const int ResourceZoomType = 7295;
   
	/// <summary>
	/// The product-rights dialog uses 7310 and 7311. 7312 to 7314 are free before the rights names
	/// at 7315 to 7319.
	/// </summary>
	public const int dlgSelectProductRightsCaption = 7310;
	public const int dlgSelectProductRightsColCaption = 7311;
	public const int ProductRightFullAccess = 7315;
	public const int ProductRightChange = 7316;
	public const int ProductRightRead = 7317;
	public const int ProductRightDelete = 7318;
	public const int ProductRightDestroy = 7319;
	/// <summary>
	/// The e-mail and attachment entries continue the run without a gap from 7320 to 7324.
	/// </summary>
	public const int ErrSendMailInvalidEmail = 7320;
	public const int ErrSendMailNoEmail = 7321;
	public const int EmailAttachmentNameProduct = 7322;
	public const int EmailAttachmentNameActivity = 7323;
	public const int EmailAttachmentNameProject = 7324;
	/// <summary>
	/// The AutoFilter names take 7325 to 7338. Two other entries are mixed into this range.
	/// </summary>
	public const int AutoFilterShowAll = 7325;
	public const int AutoFilterShowFilterDialog = 7326;
	public const int AutoFilterDlgCaption = 7327;
	public const int AutoFilterEmptyValue= 7328;
	public const int AutoFilterDlgLabelDescriptionString = 7329;
	public const int AutoFilterDlgLabelDescriptionDate = 7330;
	public const int AutoFilterDlgLabelDescriptionNumeric= 7331;
	public const int AutoFilterDlgLabelColumn = 7332;
	/// <summary>
	/// 7333 and 7334 carry unrelated prefixes in the middle of the AutoFilter numbers, so a range
	/// test over 7325 to 7338 includes them too.
	/// </summary>
	public const int frmResourcesViewPrintViewNameGroups = 7333;
	public const int ConsistencyCheckOkay = 7334;
	public const int AutoFilterDlgLlbText = 7335;
	public const int AutoFilterDlgOptFilter = 7336;
	public const int AutoFilterDlgOptSelectValues = 7337;
	public const int AutoFilterDlgErrNoValueSelected=7338;
	public const int cmdOtherSystems = 7339;
	/// <summary>
	/// The login-dialog entries at 7340 to 7343 are separate from the earlier login block at 160 to
	/// 188.
	/// </summary>
	public const int dlgLogInColNameLocation = 7340;
	public const int dlgLogInLocalServer = 7341;
	public const int dlgLogInUseWinAuth = 7342;
	public const int dlgLogInKeepPasswd = 7343;
	public const int cmdOpenProjectCaption = 7344;


	/* OFView */
	public const int oFViewMsgCloseWithoutSavingQuestion = 7401;
	/// <summary>
	/// This block starts on the line above at 7401 and runs to 7412.
	/// </summary>
	public const int oFViewMsgReallyUndoCheckoutQuestion = 7402;
	public const int oFViewCmdEdit = 7403;
	public const int oFViewCmdClose = 7404;
	public const int oFViewCmdCheckIn = 7405;
	public const int oFViewCmdUndoCheckOut = 7406;
	public const int oFViewMsgOpenModel = 7407;
	public const int oFViewMsgAlreadyOpened = 7408;
	public const int oFViewMsgUndoCheckOutErrContinue = 7409;
	public const int oFViewErrObjectiFNotInstalled = 7410;
	public const int oFViewErrOpenReqModel = 7411;
	public const int oFViewErrOpenObjectifSystem = 7412;

	/// <summary>
	/// The digits in these names are part of the identifiers only. Their values run from 7445 to
	/// 7451.
	/// </summary>
	public const int dlgMainMenuProjectManualVMXT13BundDocs = 7445;
	public const int dlgMainMenuProjectManualVMXT11Docs = 7446;
	public const int dlgMainMenuProjectManualVMXT12Docs = 7447;
	public const int dlgMainMenuProjectManualVMXT121Docs = 7448;
	public const int dlgMainMenuProjectManualVMXT13Docs = 7449;
	public const int dlgMainMenuProjectManualVMXT121EDocs = 7450;
	public const int dlgMainMenuProjectManualVMXT13EDocs = 7451;

	public const int AddReqModelLinkInvalidElementType = 7452;

	
	/// <summary>
	/// 7453 is followed by a free 7454.
	/// </summary>
	public const int LoginFunctionsNotAValidPathError = 7453;

	/// <summary>
	/// From 7455 the run continues to 7458.
	/// </summary>
	public const int errInvalidParameter = 7455;
	public const int dlgProjectsFromSystemAll = 7456;
	public const int dlgProjectsFromSystemSelected = 7457;
	public const int dlgProjectUsersCaption= 7458;

	/// <summary>
	/// 7459 is unused; these three entries take 7460 to 7462.
	/// </summary>
	public const int dlgMainMenuProjectManualSPICEAutomotive10E = 7460;
	public const int dlgMainMenuSPICELevel3HowTo = 7461;
	public const int dlgMainMenuProjectManualSPICEAutomotive10 = 7462;

	/// <summary>
	/// 7470 stands alone.
	/// </summary>
	public const int errObjectifFindContainingPackage = 7470;

	/* Export Wizard (copied)*/
	public const int expwizOptionExportOrgProcess	= 7500;
	/// <summary>
	/// The copied export-wizard entries take 7500 to 7503. They do not sit at one offset from the
	/// 1100 block: 1111 to 7500 is +6389, the same as 1112 to 7501, but 1118 to 7502 is +6384.
	/// </summary>
	public const int expwizOptionSingleOrgUnit		= 7501;
	public const int expwizOnUpdateOrgProcess		= 7502;
	public const int cmdUpdateOrgUnitProcessWarningBefore = 7503;
	/// <summary>
	/// 7550 follows a gap from 7504 to 7549.
	/// </summary>
	public const int errSelectOrgObjectsCanNotOpen	= 7550;
	

	/// <summary>
	/// The text-column entries continue the run from 7551 to 7554.
	/// </summary>
	public const int ConfigureTextColumnGridWrapperForeColor = 7551;
	public const int ConfigureTextColumnGridWrapperBackColor = 7552;
	public const int ConfigureTextColumnGridWrapperTextColor = 7553;
	public const int ConfigureTextColumnGridWrapperShowText = 7554;

	/// <summary>
	/// The three finish states take 7555 to 7557.
	/// </summary>
	public const int ProjectFinishStateOpen = 7555;
	public const int ProjectFinishStateEnded = 7556;
	public const int ProjectFinishStateArchived = 7557;


	/// <summary>
	/// The period-type wrapper entries run from 7601 to 7607.
	/// </summary>
	public const int CalendarPeriodTypesWrapperColName = 7601;
	public const int CalendarPeriodTypesWrapperColDefault = 7602;
	public const int CalendarPeriodTypesWrapperColColor = 7603;
	public const int CalendarPeriodTypesWrapperLblDescription = 7604;
	public const int CalendarPeriodTypesWrapperLblDescriptionOf = 7605;
	public const int CalendarPeriodTypesWrapperMapElementsCaption = 7606;
	public const int CalendarPeriodTypesWrapperMapElementsDescription = 7607;

	/// <summary>
	/// The element-mapping entries use 7650 to 7653.
	/// </summary>
	public const int dlgMapElementsColSource = 7650;
	public const int dlgMapElementsColTarget = 7651;
	public const int dlgMapElementsMsgAssignAll = 7652;
	public const int dlgMapElementsNone = 7653;


	/// <summary>
	/// The four period-type names take 7700 to 7703.
	/// </summary>
	public const int CalendarPeriodTypeNameVacation = 7700;
	public const int CalendarPeriodTypeNameTraining = 7701;
	public const int CalendarPeriodTypeNameHoliday = 7702;
	public const int CalendarPeriodTypeNameSickness = 7703;


	/// <summary>
	/// 7704 follows directly, although its prefix differs from the names above.
	/// </summary>
	public const int dlgSelectMsgSelectEntry = 7704;

		/*FilterHelper*/
	public const int FilterHelperErrFilterComponentNotAvailableForView = 7800;
	/// <summary>
	/// The filter-helper block starts on the line above at 7800. Its and and or entries take 7802
	/// and 7803.
	/// </summary>
	public const int FilterHelperErrComponentOnlyAvailableForOracle = 7801;
	public const int FilterHelperAND = 7802;
	public const int FilterHelperOR = 7803;

	/// <summary>
	/// The four direction entries use 7821 to 7824.
	/// </summary>
	public const int PropertyTypeDirection = 7821;
	public const int PropertyTypeDirectionReferencing = 7822;
	public const int PropertyTypeDirectionReferring = 7823;
	public const int PropertyTypeDirectionAll = 7824;

	/// <summary>
	/// The paired start-time errors take 7830 and 7831.
	/// </summary>
	public const int errStartTimeMustBeEarlierThanFinishTime = 7830;
	public const int errStartTimeMustBeEarlierThanFinishTimeWithPause = 7831;
	/// <summary>
	/// The diff-tool entries run from 7835 to 7841 without a gap.
	/// </summary>
	public const int DiffToolHelperDiffToolTypeInStepDocument = 7835;
	public const int DiffToolHelperDiffToolTypeDefault = 7836;
	public const int DiffToolHelperDiffToolTypeWord = 7837;
	public const int DiffToolHelperDiffToolTypePowerPoint = 7838;
	public const int DiffToolHelperDiffToolTypeObjectiFRequirementsModel = 7839;
	public const int DiffToolsObjectiFDiffToolNotFound = 7840;
	public const int DiffToolHelperDiffToolTypeOpenOffice = 7841;


	/// <summary>
	/// The diff-tool dialog takes 7845 to 7848.
	/// </summary>
	public const int dlgConfigureDiffToolCaption = 7845;
	public const int dlgConfigureDiffToolLblExtensions = 7846;
	public const int dlgConfigureDiffToolLblDescription = 7847;
	public const int dlgConfigureDiffToolErrNoExtension = 7848;


	/// <summary>
	/// These entries use 7849 to 7852, 7857 and 7861. The numbers between them are free.
	/// </summary>
	public const int ExportToFile = 7849;
	public const int frmChartViewChartNotSupported = 7850;
	public const int dlgMainErrorOpenTaskboard = 7851;
	public const int dlgMainErrorOpenSearchAgent = 7852; 
	public const int frmChartViewNoData = 7857;
	public const int errProductStateNotEditable = 7861;

	/// <summary>
	/// The four later edition constants pair each base with its Personal variant on the next
	/// number: 8001 with 8002, 8003 with 8004. The step is 1 here, unlike the step of 8 at 140 to
	/// 154.
	/// </summary>
	public const int inStepEdition_Scrum = 8001;
	public const int inStepEdition_PersonalScrum = 8002;
	public const int inStepEdition_HERMES = 8003;
	public const int inStepEdition_PersonalHERMES = 8004;

	/* GenericView Enhancement */
	public const int frmGenericViewProject = 8050;

	/// <summary>
	/// The generic-view block starts on the line above at 8050 and continues to 8056.
	/// </summary>
	public const int GenViewSelectableMsgNoProductEditRight = 8051;
	public const int GenViewSelectableMsgWrongActivityType = 8052;
	public const int GenViewSelectableMsgWrongProductType = 8053;
	
	public const int frmGenericViewMsgSelectNoOpenRight = 8054;
	public const int frmGenericViewMsgSelectNoViewProjectContentRight = 8055;
	public const int frmGenericViewSelectProject = 8056;

	/* ConfigureWordProperties */

	public const int ConfWordPropsGridWrapperColCaptionName = 8060;
	public const int ConfWordPropsGridWrapperColCaptionContent = 8061;
	public const int ConfWordPropsGridWrapperColCaptionSort = 8062;
	public const int ConfWordPropsGridWrapperDlgChooseProperty = 8063;
	public const int ConfWordPropsGridWrapperDlgChooseReferringObjectProperty = 8064;
	public const int ConfWordPropsGridWrapperErrEnterName = 8065;
	public const int ConfWordPropsGridWrapperErrEnterContent = 8066;
	public const int ConfWordPropsGridWrapperErrSameName = 8067;
	/// <summary>
	/// The property names from 8068 to 8075 are separate ids from the BuiltInProperty entries at
	/// 8502 to 8507.
	/// </summary>
	public const int ConfWordPropsGridWrapperPropertyName = 8068;
	public const int ConfWordPropsGridWrapperPropertyState = 8069;
	public const int ConfWordPropsGridWrapperPropertyRevisionNumber = 8070;
	public const int ConfWordPropsGridWrapperPropertyCreationDate = 8071;
	public const int ConfWordPropsGridWrapperPropertyCreatingUser = 8072;
	public const int ConfWordPropsGridWrapperPropertyLastEditor = 8073;
	public const int ConfWordPropsGridWrapperPropertyLastChangeDate = 8074;
	public const int ConfWordPropsGridWrapperPropertyHierarchyPath = 8075;
	public const int ConfWordPropsGridWrapperPropertyMoreProperties = 8076;
	public const int ConfWordPropsGridWrapperPropertyReferringProperties = 8077;
	public const int ConfWordPropsGridWrapperMsgNoPropertyTypes = 8078;
	public const int ConfWordPropsGridWrapperPropertyRiskMatrix = 8079;


	/* EditXWorkAvailibility */
	public const int AvailabilityOEStart = 8100;
	/// <summary>
	/// The availability block starts on the line above at 8100 and runs without a gap to 8128.
	/// There is one exception: 8108 and 8109 are unused.
	/// </summary>
	public const int AvailabilityOEFinish = 8101;
	public const int AvailabilityProjectStart = 8102;
	public const int AvailabilityProjectFinish = 8103;

	public const int AvailabilityStartPrefix = 8104;
	public const int AvailabilityFinishPrefix = 8105;
	public const int AvailabilityStartPrefixDate = 8106;
	public const int AvailabilityFinishPrefixDate = 8107;

	/// <summary>
	/// The updated messages take 8110 to 8117.
	/// </summary>
	public const int EditAvailabilityMsgUpdated = 8110;
	public const int EditAvailabilityMsgUpdatedTheStartDate = 8111;
	public const int EditAvailabilityMsgUpdatedTheEndDate = 8112;
	public const int EditAvailabilityMsgUpdatedToDen = 8113;

	public const int EditAvailabilityMsgUpdatedToProjectStart = 8114;
	public const int EditAvailabilityMsgUpdatedToProjectFinish = 8115;
	public const int EditAvailabilityMsgUpdatedToOEUndefined = 8116;
	public const int EditAvailabilityMsgDatesMoved = 8117;

	/// <summary>
	/// The dialog entries use 8118 to 8123.
	/// </summary>
	public const int EditAvailabilityDlgCaption = 8118;
	public const int EditAvailabilityDlgMsgProjectFinish = 8119;
	public const int EditAvailabilityDlgMsgProjectStart = 8120;
	public const int EditAvailabilityDlgUseSelectedDate = 8121;
	public const int EditAvailabilityDlgUseProjectFinish = 8122;
	public const int EditAvailabilityDlgUseProjectStart = 8123;

	public const int EditAvailabilityMsgOutOfProjectInterval = 8124;
	public const int EditAvailabilityCreateMsgUndefinedExists = 8125;

	/// <summary>
	/// The two update questions and the remember-decision checkbox take 8126 to 8128.
	/// </summary>
	public const int EditAvailabilityQuestionUpdateResourcePoolAvailabilities = 8126;
	public const int EditAvailabilityQuestionUpdateResourcePoolAvailabilitiesMultiple = 8127;
	public const int EditAvailabilityChkRememberDecisionForUser = 8128;

	/* End of EditXWorkAvailibility */

	/* frmProjectUsers */
	public const int frmProjectUsersDlgCreateProjectUserCaption = 8150;
	/// <summary>
	/// The project-users block starts on the line above at 8150 and runs to 8158.
	/// </summary>
	public const int frmProjectUsersDlgCreateProjectGridCaption = 8151;
	public const int frmProjectUsersMsgNoUsersToAdd = 8152;
	public const int frmProjectUsersMsgNoUsersToAddOrgUnit = 8153;
	public const int frmProjectUsersCmdCreateNewUser = 8154;
	public const int frmProjectUsersCmdCreateProjectUserProject = 8155;
	public const int frmProjectUsersCmdCreateProjectUserOE = 8156;
	public const int frmProjectUsersCmdRemoveProjectUserProject = 8157;
	public const int frmProjectUsersCmdRemoveProjectUserOE = 8158;

	/* End of frmProjectUsers */

	public const int frmConfigureTimeSpanCaption = 8159;
	public const int frmConfigureTimeSpanStartDate = 8160;
	public const int frmConfigureTimeSpanEndDate = 8161;
	/*  ChangeProjectUserWorkWrapper */
	public const int frmConfigureTimeSpanErrorStartAfterEnd = 8162;

	/*PublicActivity*/
	public const int PublicActivityFunctionMessageSubject = 8170;
	/// <summary>
	/// The public-activity block starts on the line above at 8170 and ends at 8174.
	/// </summary>
	public const int PublicActivityFunctionMessageTextMain = 8171;
	public const int PublicActivityFunctionMessageTextPublicActivityData = 8172;
	public const int PublicActivityFunctionMessageTextTakenOnActivityData = 8173;
	public const int PublicActivityFunctionMessageTextCheckPlanning = 8174;
	
	/* Hidden Projects */
	public const int HiddenProjects = 8180;


	//User notification
	public const int Notification_ProjectAssignmentChanged_Subject = 8201;
	/// <summary>
	/// The project-assignment notifications start on the line above at 8201 and run to 8207.
	/// </summary>
	public const int Notification_ProjectAssignmentChanged_Project_Added = 8202;
	public const int Notification_ProjectAssignmentChanged_OE_Added = 8203;
	public const int Notification_ProjectAssignmentChanged_Project_Removed = 8204;
	public const int Notification_ProjectAssignmentChanged_OE_Removed = 8205;
	public const int Notification_ProjectAssignmentChanged_Project_ProjectRemoved = 8206;
	public const int Notification_ProjectAssignmentChanged_OE_OERemoved = 8207;

	/// <summary>
	/// The role, product and view notifications continue from 8208 to 8223 without a gap.
	/// </summary>
	public const int  Notification_RoleAssignmentChanged_Subject_Project = 8208;
	public const int  Notification_RoleAssignmentChanged_Subject_OE = 8209;
	/// <summary>
	/// The Added and Removed entries each come as a 1 and N pair on adjacent numbers: 8210 and
	/// 8211, 8212 and 8213.
	/// </summary>
	public const int  Notification_RoleAssignmentChanged_Role_Added_1 = 8210;
	public const int  Notification_RoleAssignmentChanged_Role_Added_N = 8211;
	public const int  Notification_RoleAssignmentChanged_Role_Removed_1 = 8212;
	public const int  Notification_RoleAssignmentChanged_Role_Removed_N = 8213;
	public const int  Notification_ProductChanged_Subject_Project = 8214;
	public const int  Notification_ProductChanged_Subject_OE = 8215;
	public const int  Notification_Product_StateReached = 8216;
	public const int  Notification_Product_Editable = 8217;
	public const int  Notification_Product_NewVersion = 8218;
	public const int  Notification_Project = 8219;
	public const int  Notification_OrgUnit = 8220;
	public const int  Notification_View_Content_Subject_Project  = 8221;
	public const int  Notification_View_Content_Subject_OE  = 8222;
	public const int  Notification_View_Content_ViewRemoved = 8223;

	/// <summary>
	/// The interval texts take 8250 and 8251, and the two errors take 8260 and 8261.
	/// </summary>
	public const int UserNotificationIntervalTextDaily = 8250;
	public const int UserNotificationIntervalTextDayOfMonth = 8251;
	public const int UserNotificationErrNoServer = 8260;
	public const int UserNotificationErrNotificationDisabled = 8261;

	/* Project UserRights */
	public const int ProjectUserRightCanViewCosts = 8265;
	/// <summary>
	/// The project user rights start on the line above at 8265 and continue to 8268. They resume at
	/// 8270 and run to 8291.
	/// </summary>
	public const int ProjectUserRightCanEditCosts = 8266;
	public const int ProjectUserRightCanViewCostsBelowOrgUnit = 8267;
	public const int ProjectUserRightCanEditCostsBelowOrgUnit = 8268;
	/// <summary>
	/// 8268 is followed by 8270, so 8269 has no constant.
	/// </summary>
	public const int ProjectUserRightCanConfigureOwnViews = 8270;
	public const int ProjectUserRightCanConfigurePublicViews = 8271;
	public const int ProjectUserRightEditProductEditors = 8272;
	public const int ProjectUserRightEditProcess = 8273;
	public const int ProjectUserRightProjectAdmin = 8274;
	public const int ProjectUserRightCanCreateProjectUsers = 8275;
	public const int ProjectUserRightCanCreateProjectUsersOrgUnit = 8276;
	public const int ProjectUserRightCanCreateProjectGroups = 8277;
	public const int ProjectUserRightCanAssignGroups = 8278;
	public const int ProjectUserRightCanEditProductRights = 8279;
	public const int ProjectUserRightCanEditUserRights = 8280;
	public const int ProjectUserRightCanViewProjectsBelowOrgUnit = 8281;
	public const int ProjectUserRightCanEditCalendars = 8282;
	public const int ProjectUserRightCanCreateProjectUserAvailibilitiesInAllProjects = 8283;
	public const int ProjectUserRightCanCreateProjectUsersInAllProjects = 8284;
	public const int ProjectUserRightCanCreateProjectUserAvailibilities = 8285;
	public const int ProjectUserRightCanViewOrgUnitsBelowOrgUnit = 8286;
	public const int ProjectUserRightCanTailorProject = 8287;
	public const int ProjectUserRightCanRecordWorkTimesForOtherUsersBelowOrgUnit = 8288;
	public const int ProjectUserRightCanConfigureWorkTime = 8289;
	public const int ProjectUserRightCanViewWorkTimesBelowOrgUnit = 8290;
	public const int ProjectUserRightCanEditUserAvailabilityForOtherUsersBelowOrgUnit = 8291;

	/* End of Project UserRights */

	/* UserRights */
	public const int UserRightSystemAdmin = 8292;
	/// <summary>
	/// The user rights go on without a break from 8291 to 8296. Despite the separate block
	/// comments, 8270 to 8296 is one unbroken run.
	/// </summary>
	public const int UserRightCreateProjects = 8293;
	public const int UserRightEditOwnCalendar = 8294;
	public const int UserRightViewAllProjects = 8295;
	public const int UserRightViewAllOrgUnits = 8296;
	/* End of UserRights */

	public const int dlgConfigureIntervalCaption = 8300;
	public const int dlgConfigureIntervalFrom = 8301;
	public const int dlgConfigureIntervalTo = 8302;
	public const int dlgConfigureIntervalErrInvalidTimePeriod = 8303;

	/* Availigibility */
	public const int dlgAvailabilityCaptionWithName = 8325;
	/// <summary>
	/// The availability dialog starts on the line above at 8325 and runs to 8352 without a gap.
	/// </summary>
	public const int dlgAvailabilityAlways = 8326;
	public const int dlgAvailabilityDefined = 8327;
	public const int dlgAvailabilityColFrom = 8328;
	public const int dlgAvailabilityColTo = 8329;
	public const int dlgAvailabilityColWork= 8330;
	public const int dlgAvailabilityErrIntervalDefined= 8331;
	public const int dlgAvailabilityErrNoProjectUserWork = 8332;
	public const int dlgAvailabilityErrInvalidAvailability = 8333;
	/// <summary>
	/// The project start and finish entries take 8334 and 8335. The org-unit pair follows at 8337
	/// and 8338, so the two pairs are 3 apart.
	/// </summary>
	public const int dlgAvailabilityProjectStart = 8334;
	public const int dlgAvailabilityProjectFinish = 8335;
	public const int dlgAvailabilityCaption = 8336;
	public const int dlgAvailabilityOEStart = 8337;
	public const int dlgAvailabilityOEFinish = 8338;
	public const int dlgAvailabilityColWorkdays= 8339;
	public const int dlgAvailabilitySelectWorkdays= 8340;
	public const int dlgAvailabilitySelectWorkdaysColCaption= 8341;
	public const int dlgAvailabilityWorkdaysNone= 8342;
	public const int dlgAvailabilityWorkdaysAll= 8343;
	public const int dlgAvailabilityCaptionMainAvailability= 8344;
	public const int dlgAvailabilityCaptionWithNameMainAvailability = 8345;
	public const int dlgAvailabilityLblProject = 8346;
	public const int dlgAvailabilityLblOrgUnit = 8347;
	public const int dlgAvailabilityLblProjectStart = 8348;
	public const int dlgAvailabilityLblProjectFinish = 8349;
	public const int dlgAvailabilityMsgIntervalOutsideProjectDates = 8350;
	public const int dlgAvailabilityDateFromCaption = 8351;
	public const int dlgAvailabilityDateToCaption = 8352;
	/* End of Availigibility */

	/* SystemSettings */
	public const int dlgSystemSettingsCaption = 8400;
	/// <summary>
	/// The system-settings block starts on the line above at 8400 and ends at 8409.
	/// </summary>
	public const int dlgSystemSettingsLblUserHourlyRate = 8401;
	public const int dlgSystemSettingsLblUserRootPath = 8402;
	public const int dlgSystemSettingsLblUserWorkTime = 8403;
	public const int dlgSystemSettingsTabUser = 8404;
	public const int dlgSystemSettingsTabCalendar = 8405;
	public const int dlgSystemSettingsSepNewUserSettings = 8406;
	public const int dlgSystemSettingsSepCalendarPeriodTypes = 8407;
	public const int dlgSystemSettingsTabGeneral = 8408;
	public const int dlgSystemSettingsLblFactorDaysToHours = 8409;
	/* End of SystemSettings */

	/*DateGridLayouter*/
	public const int DateGridLayouterTBBtnChangeIntervalCaption = 8450;
	/// <summary>
	/// This pair uses 8450 (on the line above) and 8451.
	/// </summary>
	public const int DateGridLayouterDlgChangeIntervalCaption = 8451;
	/* End of DateGridLayouter*/
	/*DiffViewer*/
	public const int DiffViewerNoDifferences = 8470;
	/// <summary>
	/// The diff-viewer block starts on the line above at 8470 and runs to 8474.
	/// </summary>
	public const int DiffViewerNoDifferencesInstepDocument = 8471;
	public const int DiffViewerError = 8472;
	public const int DiffViewerErrorWrongPPTVersion = 8473;
	public const int DiffViewerErrorWord = 8474;

	/*PropertyDiffViewer*/
	public const int dlgPropertyDiffViewerCaption = 8480;
	/// <summary>
	/// The property diff viewer takes 8480 to 8483, the first on the line above.
	/// </summary>
	public const int dlgPropertyDiffViewerTxtFile = 8481;
	public const int dlgPropertyDiffViewerTxtShowDifferences = 8482;
	public const int dlgPropertyDiffViewerColPropertyCaption = 8483;
	
	/* End of DiffViewer*/

	/* Built in Property type - default view column */
	public const int BuiltInPropertyProductName = 8502;
	/// <summary>
	/// The built-in property entries start on the line above at 8502 and end at 8507. 8500 and 8501
	/// are unused.
	/// </summary>
	public const int BuiltInPropertyCurrentState = 8503;
	public const int BuiltInPropertyCreationDate = 8504;
	public const int BuiltInPropertyCreatingUser = 8505;
	public const int BuiltInPropertyLastEditor = 8506;
	public const int BuiltInPropertyHierarchyPath = 8507;
/* End of built in Property type - default view column */

	public const int SearchToolbarToolTipAdvancedSearch = 8520;
	public const int SearchToolbarToolTipClearSearch = 8521;
	public const int SearchToolbarToolTipSearch = 8522;
	/// <summary>
	/// 8522 is followed by 8524, with nothing at 8523.
	/// </summary>
	public const int SearchToolbarSearchWords = 8524;
	public const int SearchLblSearch = 8525;
	public const int SearchLblSearchInfoText = 8526;

	/// <summary>
	/// 8530 stands alone.
	/// </summary>
	public const int msgAdditionalCostsMustBeEnteredSeparately = 8530;

	/// <summary>
	/// The baseline entries take 8540 and 8541.
	/// </summary>
	public const int DlgBaselineMsgExists = 8540;
	public const int DlgBaselineCaption = 8541;

	public const int CSConfig_DlgCaption = 8545;

	/// <summary>
	/// The sixteen element kinds fill 8600 to 8615. ElementUnknown takes the lowest value, 8600.
	/// </summary>
	public const int ElementUnknown = 8600;
	public const int ElementProduct = 8601;
	public const int ElementActivity = 8602;
	public const int ElementProject = 8603;
	public const int ElementOrgUnit = 8604;
	public const int ElementProjectOrOrgUnit = 8605;
	public const int ElementProjectUser = 8606;
	public const int ElementUser = 8607;
	public const int ElementProductTypeRoleInterest = 8608;
	public const int ElementActivityTypeRoleInterest = 8609;
	public const int ElementPropertyTypeValue = 8610;
	public const int ElementMetaType = 8611;
	public const int ElementPropertyType = 8612;
	public const int ElementProductState = 8613;
	public const int ElementCostCategory = 8614;
	public const int ElementView = 8615;


	/// <summary>
	/// The four warnings take 8650 to 8653.
	/// </summary>
	public const int ActivityColConstrainsWarningStartDate = 8650;
	public const int ActivityColConstrainsWarningEndDate = 8651;
	public const int ActivityColConstrainsWarningControlFlow = 8652;
	public const int ActivityColConstrainsWarningPriority = 8653;
	
	/// <summary>
	/// The risk-matrix dialog runs from 8700 to 8709.
	/// </summary>
	public const int dlgConfigureRiskMatrixCaption = 8700;
	public const int dlgConfigureRiskMatrixSepCompareState = 8701;
	public const int dlgConfigureRiskMatrixLblPropertyType = 8702;
	public const int dlgConfigureRiskMatrixLblCompareState = 8703;
	public const int dlgConfigureRiskMatrixDlgSelectStateCaption = 8704;
	public const int dlgConfigureRiskMatrixDlgSelectStateColCaption = 8705;
	public const int dlgConfigureRiskMatrixReverseOrderX = 8706;
	public const int dlgConfigureRiskMatrixReverseOrderY = 8707;
	public const int dlgConfigureRiskMatrixLblDisplayText = 8708;
	public const int dlgConfigureRiskMatrixLblCompareStateDisplayText = 8709;
	/// <summary>
	/// 8709 is followed by 8715, so 8710 to 8714 are free.
	/// </summary>
	public const int dlgConfigureRiskMatrixErrMissingPropertyType = 8715;
	public const int dlgConfigureRiskMatrixErrMissingDisplayText = 8716;
	
	/// <summary>
	/// The four activity rights take 8730 to 8733.
	/// </summary>
	public const int ActivityRightCanPlanChildren = 8730;
	public const int ActivityRightCanSetActualDatesOfChildren = 8731;
	public const int ActivityRightCanViewWorkTimes = 8732;
	public const int ActivityRightCanEditWorkTimes = 8733;

	/// <summary>
	/// The product-editor entries run from 8740 to 8753 without a gap.
	/// </summary>
	public const int ProductEditorsColInterest = 8740;
	public const int ProductEditorsErrNoMoreInterests = 8741;
	public const int ProductEditorsDlgSelectEditor = 8742;
	/// <summary>
	/// The 1 and N pairs here take 8743 and 8744, 8745 and 8746, and then 8748 and 8749. The
	/// singular form is at the lower number of each pair.
	/// </summary>
	public const int ProductEditorsMsgInterestNotAllowed1 = 8743;
	public const int ProductEditorsMsgInterestNotAllowedN = 8744;
	public const int ProductEditorsMsgEditorNotAllowed1 = 8745;
	public const int ProductEditorsMsgEditorNotAllowedN = 8746;
	public const int ProductEditorsRefProductEditors = 8747;
	public const int ProductEditorsMsgEditorDisabled1 = 8748;
	public const int ProductEditorsMsgEditorDisabledN = 8749;
	public const int ProductEditorsWillBeKept = 8750;
	public const int ProductEditorsKeepEditorForInterest = 8751;
	public const int ProductEditorsDlgSelectInterestCaption = 8752;
	public const int ProductEditorsDlgSelectInterestColCaption = 8753;

	/// <summary>
	/// 8760 and 8765 stand alone.
	/// </summary>
	public const int PermittedViewCreatorErrNoDefaultView = 8760;
	public const int DefaultDiffViewerErrToolNotFound = 8765;
/*indirect word summarizing*/
	public const int ISI_builderExcelCaption = 9001;
	/// <summary>
	/// The builder captions begin on the line above at 9001 and end at 9003.
	/// </summary>
	public const int ISI_builderWordCaption = 9002;
	public const int ISI_builderXMLCaption = 9003;


	/// <summary>
	/// These entries take 9004 to 9010.
	/// </summary>
	public const int ISI_HTMLBuilderProject = 9004;
	public const int ISI_HTMLBuilderGeneratedOn = 9005;
	public const int ISI_HTMLBuilderCreator = 9006;
	public const int ISI_HTMLBuilderThisFile = 9007;
	public const int ISI_HTMLBuilderGenerateFromInStep = 9008;
	public const int ISI_HTMLBuilderCaption = 9010;
	/// <summary>
	/// ToTop is declared after the caption but holds the lower number: 9009, against 9010 for the
	/// caption. Declaration order does not affect const values, so this ordering changes nothing
	/// when the program runs.
	/// </summary>
	public const int ISI_HTMLBuilderToTop = 9009;
}
}
