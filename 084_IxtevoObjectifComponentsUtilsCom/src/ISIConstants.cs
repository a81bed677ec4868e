/*
 * Oracle column type strings are sorted and measured by OracleDataTypes through case-insensitive
 * substring searches, and Rights tests long bit fields with AND masks. Everything else declares
 * shared key strings, colour values, right masks and enum codes. The two helper classes keep no
 * state and call nothing else in this file, so their methods may be called in any order. The
 * string and number classes hold public compile-time constants, so other assemblies copy their
 * values in when they are built, and a changed value only reaches those callers once they are
 * rebuilt.
 */
using System;
using Microsoft.VisualBasic;

namespace Ixtevo.Objectif.Components.UtilsComponent.ISIConstants
{
    public static partial class OracleDataTypes
    {
        /// <summary>
        /// Returns true when the type text contains CLOB anywhere. CompareMethod.Text makes the
        /// search ignore case, and InStr returns a 1-based position, so any result above zero means
        /// found. For example, both "clob" and "NCLOB" return true.
        /// </summary>
        public static bool IsCLOBDataType(string pi_sDataType)
        {
            return ((Strings.InStr(1, pi_sDataType, "CLOB", CompareMethod.Text) > 0));
        }

        /// <summary>
        /// Same substring test as above. "NUMBER(10,2)" returns true, while type names without that
        /// text, such as "INTEGER" or "FLOAT", return false.
        /// </summary>
        public static bool IsNumericDataType(string pi_sDataType)
        {
            return ((Strings.InStr(1, pi_sDataType, "NUMBER", CompareMethod.Text) > 0));
        }

        /// <summary>
        /// Any type containing CHAR matches, so "VARCHAR2", "NVARCHAR2" and "NCHAR" all return
        /// true. "CLOB" does not contain the text and returns false.
        /// </summary>
        public static bool IsStringDataType(string pi_sDataType)
        {
            return ((Strings.InStr(1, pi_sDataType, "CHAR", CompareMethod.Text) > 0));
        }

        /// <summary>
        /// "DATE" matches, ignoring case. A type such as "TIMESTAMP" does not contain the text and
        /// returns false.
        /// </summary>
        public static bool IsDateDataType(string pi_sDataType)
        {
            return ((Strings.InStr(1, pi_sDataType, "DATE", CompareMethod.Text) > 0));
        }

        /// <summary>
        /// Reads the number between the first "(" and the next ")" and returns it plus one. A
        /// missing or non-positive result raises an error instead of returning.
        /// </summary>
        public static int GetStringLength(string pi_sDataType)
        {
            int lLength = 0;
            // 1-based position of the first "(" or 0 when there is none; 0 skips the parse below
            // and leads to the error.
            int lLengthStart = Strings.InStr(1, pi_sDataType, "(", CompareMethod.Text);

            // Determine maximum string length: format: CHAR(length) or VARCHAR2(length)
            if (lLengthStart > 0)
            {
                // The search for ")" starts two characters past "(", so an empty pair as in
                // "CHAR()" is not found. In that case lLengthEnd is 0, the test below fails, and
                // the length stays 0.
                int lLengthEnd = Strings.InStr(lLengthStart + 2, pi_sDataType, ")", CompareMethod.Text);
                if (lLengthEnd > lLengthStart)
                {
                    // Worked trace for "VARCHAR2(30)": "(" is at 9 and ")" at 12, so Mid takes
                    // 12-9-1 = 2 characters from position 10, giving "30". Val makes that 30, and
                    // the method returns 31. Val stops at the first character that cannot be part
                    // of a number, so "NUMBER(10,2)" gives 10 and returns 11.
                    lLength = (int)Conversion.Val(Strings.Mid(pi_sDataType, lLengthStart + 1, lLengthEnd - lLengthStart - 1)) + 1;
                }
            }
            // No brackets, an empty pair, or text that Val reads as 0 (for example "CHAR(x)")
            // leaves lLength at 0. Err.Raise then throws with error number -1 and the type text in
            // the message, so the return below only ever passes on a positive length.
            if (lLength <= 0)
                Information.Err().Raise(-1, null, "Invalid datatype " + pi_sDataType, null, null);

            return lLength;
        }
    }

    /// <summary>
    /// Every field key starts with "is_". That start differs from the "isp_" and "isr_" prefixes by
    /// its third character, so a field key and a prefixed name can be told apart by how they begin.
    /// </summary>
    public class isMessage
    {
        public const string ProjectName = "is_Projectname";
        public const string CurrentState = "is_State";
        public const string TargetState = "is_TargetState";
        public const string Author = "is_Author";
        public const string User = "is_User";
        public const string CreateDate = "is_CreateDate";
        public const string CreatingUser = "is_CreatingUser";
        public const string ProjectManager = "is_ProjectManager";
        public const string Path = "is_Path";
        public const string FileName = "is_Name";
        public const string ProductGroup = "is_ProductGroup";
        public const string LastRevisionNumber = "is_LastRevisionNumber";
        public const string LastChangeDate = "is_LastChangeDate";
        public const string System = "is_System";
        public const string ProductType = "is_ProductType";
        public const string ActivityType = "is_ActivityType";
        public const string Note = "is_Note";
        public const string DefaultText = "is_DefaultText";
        public const string WebLinkObject = "is_WebLinkObject";

        public const string UserDefPropPrefix = "isp_";
        public const string RolePrefix = "isr_";
        /// <summary>
        /// The placeholder prefix and suffix are single angle brackets; they are kept apart from
        /// the "is_" field keys above.
        /// </summary>
        public const string PlaceHolderPrefix = "<";
        public const string PlaceHolderSuffix = ">";
    }

    public static class Rights
    {

        /// <summary>
        /// True only when every bit of pi_lRight is also set in pi_lRights. With rights 11 (binary
        /// 1011): right 3 gives 11 &amp; 3 = 3, which is true; right 6 gives 11 &amp; 6 = 2, which
        /// is not 6, so false. A pi_lRight of 0 is always true, because 0 &amp; x equals 0.
        /// </summary>
        public static bool CheckRight(long pi_lRights, long pi_lRight)
        {
            return ((pi_lRight & pi_lRights) == pi_lRight);
        }

        /// <summary>
        /// True when at least one tested bit is set, unlike CheckRight, which needs all of them.
        /// With field 8 and test 9: 8 &amp; 9 = 8, which is not 0, so true. A test mask of 0 always
        /// gives false.
        /// </summary>
        public static bool OneBitSet(long pi_lBitField, long pi_lBitsToTest)
        {
            if ((pi_lBitField & pi_lBitsToTest) != 0)
                return true;
            else
                return false;
        }

    }

    /// <summary>
    /// UnknownDBProvider is 0, the default of any enum, so a DbProvider field that was never
    /// assigned reads as unknown.
    /// </summary>
    public enum DbProvider
    {
        UnknownDBProvider = 0,
        Isf = 1,
        Oracle = 2,
        Mssql = 3
    }

    /// <summary>
    /// Each day is a distinct power of two, so days combine with bitwise OR and can be tested with
    /// OneBitSet. For example, isMonday | isFriday = 17, and all seven days together give 127.
    /// </summary>
    public enum IsWeekDay
    {
        isMonday = 1,
        isTuesday = 2,
        isWednesday = 4,
        isThursday = 8,
        isFriday = 16,
        isSaturday = 32,
        isSunday = 64
    }

    /// <summary>
    /// All is 32767 (0x7FFF), the low 15 bits. It therefore contains Change, Delete, Destroy and
    /// ReadProduct: CheckRight(All, 1|2|4|8 = 15) is true, and CheckRight(None, x) is false for any
    /// non-zero x.
    /// </summary>
    public static class isAccessRight
    {
        public const int None = 0;
        public const int All = 32767;
        public const int Change = 1;
        public const int Delete = 2;
        public const int Destroy = 4;
        public const int ReadProduct = 8;
    }

    public enum isActivityResourceAssignment
    {
        UseCurrentUsers = -1,
        UsePlannedRoles = -2
    }

    /// <summary>
    /// Same layout as isAccessRight: single-bit rights below an All of 32767. For example,
    /// CanViewWorkTimes | CanEditWorkTimes = 6, and CheckRight(All, 6) is true.
    /// </summary>
    public static class isActivityRight
    {
        public const int None = 0;
        public const int All = 32767;
        public const int CanPlanChildren = 1;
        public const int CanViewWorkTimes = 2;
        public const int CanEditWorkTimes = 4;
        public const int CanSetActualDatesOfChildren = 8;
    }

    public enum isActivityTimeStatus
    {
        None = 0,
        Completed = 1,
        Transferred = 2
    }

    /// <summary>
    /// Values other than bdtNone are powers of two, so one activity can carry several differences.
    /// For example, bdtNewState | bdtContentChanged = 20. The enum has no [Flags] attribute, so
    /// ToString on such a combined value prints "20" rather than member names.
    /// </summary>
    public enum isBaselineDifferenceType
    {
        bdtNone = 0, // no difference
        bdtAdded = 1, // activity does not exist in snapshot
        bdtRemoved = 2, // activity does not exist in baseline object list
        bdtNewState = 4, // state of the activity is different in snapshot
        bdtNewRevision = 8, // activity relies on a different revision in activity in snapshot
        bdtContentChanged = 16, // xml content
        bdtChildChanged = 32 // activity has a different child
    }

    public static class isBranching
    {
        public const string PROPERTYTYPE_PRODUCTREVISION_BRANCHORIGINAL = "Branch-Original";
    }

    public enum isCOMComponentInterfaceType
    {
        Guard = 0,
        Action = 1,
        ProjectQuery = 2,
        ViewFilter = 3,
        CommandServer = 4,
        BuilderFactory = 5,
        DataProvider = 6,
        ConsistencyCheck = 7,
        DataProviderMP = 8,
        CheckInPlugIn = 9,
        CheckOutPlugIn = 10,
        GetRevisionPlugIn = 11,
        VirtualProduct = 12,
        ViewGroupLinkItem = 13,
        RevisionNumber = 14,
        CalculatedColumn = 15,
        CreateProjectPlugIn = 16,
        TimeManagerPlugIn = 17,
        RequirementsReader = 18,
        AddFilePlugIn = 19
    }

    /// <summary>
    /// The four row kinds are plain consecutive codes from 0 to 3; they are not bit flags and
    /// should not be combined.
    /// </summary>
    public enum isCalculatedRowType
    {
        crt_Sum = 0,
        crt_Average = 1,
        crt_Min = 2,
        crt_Max = 3
    }

    public enum isCardinality
    {
        Card_0 = 0,
        Card_1 = 1,
        Card_C = 2,
        Card_N = 3,
        Card_CN = 4,
        VMXT_Card_2N = 5
    }

    public enum isColSortMode
    {
        SortNone = 0,
        SortAscending = 1,
        SortDescending = 2
    }

    /// <summary>
    /// Colours are stored as int values, with a few aliases that are derived from other members
    /// rather than given their own numbers.
    /// </summary>
    public static class isColor
    {
        public const int isLightGreen = 13434828;
        public const int isLightLightGreen = 15138790;
        public const int isLightLightLightGreen = 15794160;
        public const int isLightGray = 15395562;
        public const int isLightLightGray = 15856113;
        public const int isLightYellow = 13434879;
        public const int isLightLightYellow = 15138815;
        public const int isLightBlue = 16764108;
        public const int isLightCyan = 16777164;
        public const int isLightRed = 13421823;
        public const int isGray = 13421772;
        public const int isDarkRed = 6579455;
        public const int isDarkGray = 6579300;
        public const int isLightLightCyan = 16776146;
        public const int isLightLightLightCyan = 16776678;
        public const int isColorDisabledGridCell = 15793151;
        public const int isColorDisabledGridCellDark = 12513535;
        public const int isColorWindowsHighlight = 12937777;
        public const int isColorWindowsHighlightText = 16777215;
        public const int isLoginBackColor = 16315117;
        public const int isMainWindowBackGround = 15854560;
        /// <summary>
        /// This alias tracks isLightLightYellow, so changing that constant also changes the
        /// calculated-row background.
        /// </summary>
        public const int isCalculatedRowBackColor = isLightLightYellow;
        public const int isProcessViewGroupBackColor = 10053120;
        public const int isProcessViewGroupForeColor = 16777215;
        public const int isProjectViewGroupBackColor = 14472121;
        public const int isProjectViewGroupForeColor = 7227905;
        public const int isProcessBlue = 10583386;
        public const int isProjectYellow = 7003641;
        public const int isWizardColor = 15137276;
        public const int isWizardColorVMXT = 14867663;
        public const int isWizardColorLightBlue = 16511210;
        public const int isWizardColorFixedGridRows = 13821416;
        public const int isBitmapTransparentSubstColor = -2147483633;
        public const int isProgressDefaultColor = 16764320;
        public const int isProgressDefaultBackColor = 15921906;
        public const string isSchemaRowBackColorProperty = "RowBackColorProperty";
        public const string isSchemaCellBackColorProperty = "CellBackColorProperty";
        public const string isSchemaCellForeColorProperty = "CellForeColorProperty";
        public const string isSchemaCellFontStyleProperty = "FontStyleProperty";
        /// <summary>
        /// Default and holiday calendar periods both take isLightGray, so the two cannot be told
        /// apart by colour value alone.
        /// </summary>
        public const int isCalendarPeriodTypeDefaultColor = isLightGray;
        public const int isCalendarPeriodTypeHolidayColor = isLightGray;
        public const int isCalendarPeriodTypeVacationColor = isLightBlue;
        public const int isCalendarPeriodTypeTrainingColor = isLightCyan;
        public const int isCalendarPeriodTypeSicknessColor = isDarkGray;
        /// <summary>
        /// Holds the same value, 100, as isResourceViewColorIndex.rvci_BackColor_ValueDiff, so the
        /// two can be compared as numbers.
        /// </summary>
        public const int COLORINDEX_VALUEDIFF = 100;
    }

    /// <summary>
    /// The numbers are explicit and not contiguous: for example, Yellow is 2 but Blue is 5. An
    /// index cannot be worked out by counting members.
    /// </summary>
    public enum isColors
    {
        Black = 0,
        Red = 1,
        Yellow = 2,
        Blue = 5,
        White = 7,
        Green = 9,
        Gray = 14
    }

    public static class isConstants
    {
        public const short isDefaultUserWork = 100;
        public const short isDefaultHoursPerWorkDay = 8;
        public const string isHasChildrenAttribute = "hasChildren";
        /// <summary>
        /// The maximum length constants are shorts: names may be up to 127, activity names up to
        /// 255, and setting values up to 254.
        /// </summary>
        public const short isMaxNameLength = 127;
        public const short isMaxActivityNameLength = 255;
        public const short isMaxSettingValueLength = 254;
        public const int isMaxDataDirDepth = 3;
        public const string isMessageReceiverLoginDelimiter = "|";
        public const string isDeletedUserPrefix = "DELETED_";
        public const string isDefaultAttachmentFolderName = "Attachments";
        public const string isDefaultMailNotificationWavFile = "ixteVo.wav";
        public const string isPropertyTypeName_Standard = "Standard";
        public const string isPropertyTypeName_TemplateRevisionNumber_GER = "Vorlagenversion";
        public const string isPropertyTypeName_TemplateRevisionNumber_ENG = "Template Version";
        public const string isPropertyTypeName_PROJECT_ProcessTemplate_GER = "Prozessvorlage";
        public const string isPropertyTypeName_PROJECT_ProcessTemplate_ENG = "Process Template";
        public const string isPropertyTypeName_MPP_Priority = "Priority";
        public const string isMTPropertyParameterDelimiter = "*";
        public const string isCalculatedRowElementName = "CalculatedRow";
        public const string isCalculatedRowsAtEndAttributeName = "CalculatedRowsAtEnd";
        public const string isCOMComponentParameterFlagDescription = "isCOMComponentInstanceViewDescription";
        public const string isDefaultEMailFileExtension = "ezz";
        public const string GRID_PROPERTY_ISDIRECTORY = "isDirectory";
        /// <summary>
        /// Built at compile time as "isDirectory_GRID_OPTIMIZED", so renaming
        /// GRID_PROPERTY_ISDIRECTORY renames both keys.
        /// </summary>
        public const string GRID_PROPERTY_ISDIRECTORY_OPTIMIZED = GRID_PROPERTY_ISDIRECTORY + "_GRID_OPTIMIZED";
        /// <summary>
        /// The setting group delimiter and isHistoryContentDelimiter below are both "||". Text
        /// split on one is split the same way by the other.
        /// </summary>
        public const string isSettingGroupDelimiter = "||";
        public const string SETTINGGROUP_VIEWCONFIGURATION = "ViewConfiguration";
        public const string DEFAULTSTYLESHEETCATALOG_FILE = "StylesheetCatalog.xml";
        public const string isProjectUserSettingGroup_InternalSettings = "InternalSettings";
        public const string isProjectUserSetting_BelongsToOrgUnit = "BelongsToOrgUnit";
        public const int isAllWeekDays = 4;
        public const string isHistoryContentDelimiter = "||";
        public const string isUserNotificationDefaultIntervalParameterWeekDays = "31";
        public const string isUserNotificationDefaultIntervalParameterDayOfMonth = "1";
        /// <summary>
        /// An alias of the week-days parameter, so the default interval parameter is the string
        /// "31", not the day-of-month "1".
        /// </summary>
        public const string isUserNotificationDefaultIntervalParameter = isUserNotificationDefaultIntervalParameterWeekDays;
        public const string isHierarchyIdPathDelimiter = ",";
    }

    /// <summary>
    /// The numbering differs from DbProvider, where Oracle is 2 but isDBV_ORACLE is 1. A direct
    /// cast between the two enums therefore does not map Oracle to Oracle.
    /// </summary>
    public enum isDataBaseVersion
    {
        isDBV_XFRDB = 0,
        isDBV_ORACLE = 1
    }

    public enum isDataProviderReportType
    {
        rt_None = 0,
        rt_Project = 1,
        rt_MultiProject = 2,
        rt_MultiProjectWithoutProjectSelection = 3,
        rt_ExcelDiagram = 4,
        rt_Word = 5
    }

    /// <summary>
    /// The values are not in day order. Each one equals (day − 1) XOR 2: for example, isDay1 = 0
    /// XOR 2 = 2, isDay5 = 4 XOR 2 = 6, and isDay31 = 30 XOR 2 = 28. The value 29 is not used by
    /// any member.
    /// </summary>
    public enum isDayOfMonth
    {
        isDay1 = 2,
        isDay2 = 3,
        isDay3 = 0,
        isDay4 = 1,
        isDay5 = 6,
        isDay6 = 7,
        isDay7 = 4,
        isDay8 = 5,
        isDay9 = 10,
        isDay10 = 11,
        isDay11 = 8,
        isDay12 = 9,
        isDay13 = 14,
        isDay14 = 15,
        isDay15 = 12,
        isDay16 = 13,
        isDay17 = 18,
        isDay18 = 19,
        isDay19 = 16,
        isDay20 = 17,
        isDay21 = 22,
        isDay22 = 23,
        isDay23 = 20,
        isDay24 = 21,
        isDay25 = 26,
        isDay26 = 27,
        isDay27 = 24,
        isDay28 = 25,
        isDay29 = 30,
        isDay30 = 31,
        isDay31 = 28
    }

    public enum isEMailFormat
    {
        ef_Text = 0,
        ef_HTML = 1
    }

    public enum isExportFileType
    {
        eft_System = 0,
        eft_Project = 1,
        eft_ProjectProcess = 2,
        eft_ProjectPartOfProcess = 3,
        eft_OrgUnit = 4,
        eft_OrgUnitProcess = 5,
        eft_OrgUnitPartOfProcess = 6
    }

    /// <summary>
    /// isem_System is -1 and sits below isem_Project at 0. The default value 0 therefore means
    /// Project, not System.
    /// </summary>
    public enum isExportMode
    {
        isem_System = -1,
        isem_Project = 0,
        isem_Process = 1,
        isem_PartOfProcess = 2
    }

    /// <summary>
    /// The styles are single bits, except fs_None = 0, so they combine. For example, fs_Bold |
    /// fs_Underline = 9.
    /// </summary>
    public enum isFontStyle
    {
        fs_None = 0,
        fs_Bold = 1,
        fs_Italic = 2,
        fs_Strikethru = 4,
        fs_Underline = 8
    }

    public enum isFormIconResource
    {
        fir_Default = 0,
        fir_Time = 1,
        fir_Word = 2,
        fir_Check = 3,
        fir_Server = 4
    }

    public enum isGanttColorIndex
    {
        gci_ActivityBar_DEFAULT = 1,
        gci_ActivityBar_FINISHED = 2,
        gci_ActivityBar_SUMMARY = 3,
        gci_ActivityBar_SUMMARY_EDITABLE = 4,
        gci_ActivityBar_MILESTONE = 5,
        gci_ActivityBar_CRITICAL = 6,
        gci_ActivityBar_CRITICAL_NEGATIVE_BUFFER = 7,
        gci_Day_Holiday = 8,
        gci_Day_Workday = 9,
        gci_Day_Gap = 10,
        gci_ActivityBar_DATE_BUFFER = 11,
        gci_Arrow = 12,
        gci_ArrowSelected = 13
    }

    public enum isGridColumnEditType
    {
        gcet_NotAvailable = 0,
        gcet_None = 1,
        gcet_Editable = 2
    }

    public enum isGridSortType
    {
        Sort_Default = 0,
        Sort_Activities = 1,
        Sort_Products = 2,
        Sort_Positions = 3
    }

    public enum isHelpContext
    {
        None = 0,
        HasOwnViewer = -1
    }

    /// <summary>
    /// No values are given, so members number from 0 in the order written (hisAddUserToProject = 0,
    /// up to hisRemoveUserFromProjectGroup = 17). Inserting or reordering members changes every
    /// later number.
    /// </summary>
    public enum isHistoryActions
    {
        hisAddUserToProject,
        hisRemoveUserFromProject,
        hisAssignRoleToUser,
        hisRemoveRoleFromUser,
        hisAddRightToProjectUser,
        hisRemoveRightFromProjectUser,
        hisAddRightToProjectGroup,
        hisRemoveRightFromProjectGroup,
        hisAddRightToUser,
        hisRemoveRightFromUser,
        hisAddUserToResourcePool,
        hisRemoveUserFromResourcePool,
        hisAddProjectUserActivityRight,
        hisRemoveProjectUserActivityRight,
        hisAddProjectGroupActivityRight,
        hisRemoveProjectGroupActivityRight,
        hisAssignUserToProjectGroup,
        hisRemoveUserFromProjectGroup
    }

    public enum isIconSize
    {
        LargeIcons = 0,
        SmallIcons = 1
    }

    /// <summary>
    /// Each action is a separate bit, so several can be recorded at once. iat_RebuildIndex uses bit
    /// 15 (32768), well apart from the low bits 1 to 32.
    /// </summary>
    public enum isIndexActionType
    {
        iat_None = 0,
        iat_Updated = 1,
        iat_FileContentChanged = 2,
        iat_Removed = 4,
        iat_NameUpdated = 8,
        iat_PropertyTypeRemoved = 16,
        iat_InsertedIncludingReferences = 32,
        iat_RebuildIndex = 32768
    }

    public enum isLocalCopyAction
    {
        isReplace = 0,
        isLeave = 1,
        isDelete = 2
    }

    public enum isLoginObjectsDifferenceType
    {
        isDiffNone = 0
    }

    public enum isLoginSystemDifferenceType
    {
        isDiffLastUserName = 1,
        isDiffLastUserPasswd = 2,
        isDiffSystemFlags = 3,
        isDiffSystem = 4
    }

    public enum isLoginUserDifferenceType
    {
        isDiffName = 1,
        isDiffPasswd = 2
    }

    public enum isLogonGetSystemsError
    {
        errUnkown = 0,
        errCreateSrvSystemKeys = 1,
        errReadSystemKeys = 2,
        errGetDBBuildNr = 3,
        errISFFileDoesNotExist = 4,
        errDbReadCSFBuildNumber = 5,
        errDifferentBuildNumber = 6
    }

    public enum isMailFolder
    {
        None = 0,
        InMessages = 1,
        OutMessages = 2,
        Drafts = 3,
        Trash = 4
    }

    /// <summary>
    /// The underlying type is uint, so mpr_All can be 0xFFFFFFFF with all 32 bits set. ANDing any
    /// priority with it returns that priority unchanged.
    /// </summary>
    public enum isMailPriority : uint
    {
        mpr_Default = 1U,
        mpr_System = 2U,
        mpr_Important = 4U,
        mpr_All = 0xFFFFFFFFU
    }

    /// <summary>
    /// [Flags] lets states combine and print by name. For example, Read | Deleted = 6, and ToString
    /// gives "Read, Deleted".
    /// </summary>
    [Flags]
    public enum isMessageState
    {
        Unread = 1,
        Read = 2,
        Deleted = 4,
        Destroyed = 8,
        Designed = 16
    }

    public static class isMetaType
    {
        public const string ORGANIZATIONAL_OBJECT = "ORGANIZATIONAL OBJECT";
        public const string ORGANIZATIONAL_UNIT = "ORGANIZATIONAL UNIT";
        public const string PROJECT = "PROJECT";
        public const string USER = "USER";
        public const string ACTIVITY = "ACTIVITY";
        public const string ACTIVITYTYPE = "ACTIVITYTYPE";
        public const string INSTEP_ACTIVITY_REFERENCE = "IN-STEP ACTIVITY REFERENCE";
        public const string INSTEP_PRODUCT_REFERENCE = "IN-STEP PRODUCT REFERENCE";
        /// <summary>
        /// PRODUCTINCREMENT and PRODUCTREVISION hold the same string. A string comparison therefore
        /// matches both, and the two cannot be told apart by value.
        /// </summary>
        public const string PRODUCTINCREMENT = "PRODUCTREVISION";
        public const string PRODUCTREVISION = "PRODUCTREVISION";
        public const string INSTEP_DOCUMENT = "IN-STEP DOCUMENT";
        public const string VIRTUAL_PRODUCT = "VIRTUAL PRODUCT";
        public const string REQUIREMENTS_SPECIFICATION = "REQUIREMENTS SPECIFICATION";
        public const string REQUIREMENT = "REQUIREMENT";
        public const string REQUIREMENTS_DOCUMENT = "REQUIREMENTS DOCUMENT";
        public const string SCC_REFERENCE = "SCC REFERENCE";
        public const string OBJECTIF_MODEL = "OBJECTIFMODEL";
        public const string OBJECTIF_REQUIREMENTS_MODEL = "OBJECTIF REQUIREMENTS MODEL";
        public const string OBJECTIF_REQUIREMENTS_MODEL_LINK = "OBJECTIF REQUIREMENTS MODEL LINK";
        public const string PRODUCTTYPE = "PRODUCTTYPE";
        public const string OBJECTIF_REQUIREMENTS_MODEL_TYPE = "OBJECTIF REQUIREMENTS MODEL TYPE";
        public const string MILESTONE = "MILESTONE";
        public const string STYLESHEETCATALOG = "STYLESHEET CATALOG";
    }

    public enum isOpenProjectsSetting
    {
        LastActiveProject = 0,
        AllOpenedProject = 1
    }

    public enum isPortStateInformation
    {
        WrongProductState = 0,
        CorrectProductState = 1,
        FixedProduct = 2,
        FixedProductNewVersionExist = 3
    }

    public enum isProductRevisionCreationReason
    {
        ProductCreated = 0,
        ContentChanged = 1,
        Renamed = 2,
        PropertiesChanged = 3,
        MetaTypeChanged = 4,
        DependenciesChanged = 5,
        ProductUpdatedFromTemplate = 6,
        ProductCreatedFromDefaultTemplate = 7,
        SubversionCommit = 8,
        DocumentGenerated = 9
    }

    /// <summary>
    /// These are long constants, 0 to 2, compared as whole values. They are not bits to OR
    /// together.
    /// </summary>
    public static class isProjectFinishState
    {
        public const long isOpen = 0;
        public const long isReadable = 1;
        public const long IsFinished = 2;
    }

    public enum isProjectMemberType
    {
        pmt_User = 0,
        pmt_Group = 1,
        pmt_RoleGroup = 2
    }

    /// <summary>
    /// ProjectAdmin is -1, so every bit is set. Widened to long for CheckRight it stays all ones,
    /// so CheckRight(ProjectAdmin, x) is true for any x.
    /// </summary>
    public static class isProjectUserRight
    {
        public const int NoRights = 0;
        public const int ProjectAdmin = -1;
        public const int CanConfigureViews = 2;
        public const int CanEditProcess = 0x3;
        public const int CanEditProductEditors = 0;
        public const int CanConfigurePublicViews = 0x1;
        public const int CanCreateProjectUsers = 0x6;
        public const int CanCreateProjectGroups = 0x7;
        public const int CanEditGroupMembers = 0x4;
        public const int CanEditProductRights = 0x5;
        public const int CanEditUserAndGroupRights = 0x0A;
        public const int CanCreateProjectUserAvailabilities = 0x0B;
        public const int CanViewProjectsBelowOrgUnit = 0x8;
        public const int CanEditCalendarsBelowOrgUnit = 0x9;
        public const int CanCreateProjectUsersBelowOrgUnit = 0x0E;
        public const int CanCreateProjectUserAvailabilitiesBelowOrgUnit = 0x0F;
        public const int CanViewOrgUnitsBelowOrgUnit = 0x0C;
        public const int CanTailorProject = 0x0D;
        public const int CanRecordWorkTimesForOtherUsersBelowOrgUnit = 0x12;
        public const int CanConfigureWorkTimeManager = 0x13;
        public const int CanEditCosts = 0x10;
        public const int CanEditCostsBelowOrgUnit = 0x11;
        public const int CanViewWorkTimesBelowOrgUnit = 0x16;
        public const int CanEditUserAvailabilityForOtherUsersBelowOrgUnit = 0x17;
        public const int CanViewCosts = 0x14;
        public const int CanViewCostsBelowOrgUnit = 0x15;
        public const int AllRights = 0x1f;
        public const int AllProjectAdminRights = 0x44C5FD;
        public const int AllOrgUnitRights = 0xB97C00;
        public const int DefaultRightsNewProjectUser = 0x1;
    }

    public enum isPropertyReferenceDirection
    {
        prd_Referenced = 0,
        prd_Referring = 1,
        prd_All = 2
    }

    public static class isPropertyTypeGroupRoleRight
    {
        public const int None = 0;
        public const int All = 32767;
        public const int Read = 1;
    }

    /// <summary>
    /// The hex members 0xA, 0xB and 0xC are just 10, 11 and 12. The numbering stays consecutive
    /// from 0 to 39.
    /// </summary>
    public enum isPropertyTypeType
    {
        AlphaNumeric = 0,
        Numeric = 1,
        BOOL = 2,
        enumeration = 3,
        Reference = 4,
        Link = 5,
        User = 6,
        UserGroup = 7,
        DateValue = 8,
        Activity = 9,
        Product = 0xA,
        ActivityType = 0xB,
        ProductType = 0xC,
        Role = 13,
        url = 14,
        AutoID = 15,
        View = 16,
        TemplateProduct = 17,
        ObjectiFElement = 18,
        Case40Element = 19,
        OrganizationalUnit = 20,
        Project = 21,
        ProjectUser = 22,
        Mixed = 23,
        ptDecimal = 24,
        ptBoolean = 25,
        ptString = 26,
        ptEnumNative = 27,
        ptInteger = 28,
        ptDate = 29,
        ptByteArray = 30,
        ptByte = 31,
        ptChar = 32,
        ptDateTime = 33,
        ptGuid = 34,
        ptShort = 35,
        ptSmallDateTime = 36,
        ptStringAnsi = 37,
        ptTicks = 38,
        ptTime = 39
    }

    public enum isPropertyVisibleState
    {
        State_Visible = 0,
        State_inVisible = 1,
        State_NotAvailable = 2
    }

    public static class isRegistry
    {
        public const string REG_STRING_SILENT_LOGON = "SilentLogon";
        public const string REG_STRING_LAST_SERVER = "LastServer";
        public const string REG_STRING_LAST_SYSTEM = "LastSystem";
        public const string REG_STRING_INSTALL_OFFICEINTEGRATION = "InstallOfficeTemplatesOnFirstUse";
    }

    /// <summary>
    /// CurrentUser and LocalMachine hold the same key path string. DialogSettings is that path with
    /// "\Dialogs" appended, so editing the base path means editing DialogSettings by hand too.
    /// </summary>
    public static class isRegKey
    {
        public const String CurrentUser = @"SOFTWARE\ixteVo GmbH\in-Step\2.0";
        public const String LocalMachine = @"SOFTWARE\ixteVo GmbH\in-Step\2.0";
        public const String InStepServer = @"SOFTWARE\ixteVo GmbH\in-Step Server\2.0";
        public const String WebClient = @"SOFTWARE\ixteVo GmbH\in-Step WebClient\2.0";
        public const String DialogSettings = @"SOFTWARE\ixteVo GmbH\in-Step\2.0\Dialogs";
    }

    public enum isRelation
    {
        Rel_Equal = 0,
        Rel_NotEqual = 1,
        Rel_More = 2,
        Rel_Less = 3,
        Rel_MoreEqual = 4,
        Rel_LessEqual = 5
    }

    public enum isReportTarget
    {
        rept_None = 0,
        rept_Word = 1,
        rept_Excel = 2,
        rept_XML = 3,
        rept_Printer = 4,
        rept_PDF = 5
    }

    public enum isResourcePlanningColorType
    {
        rpc_Default = 0,
        rpc_UserDefined = 1,
        rpc_NoColors = 2
    }

    public enum isResourcePlanningUserInfoType
    {
        uit_UserAvailability = 1,
        uit_ProjectUserAvailability = 2,
        uit_ActivityResourceTimes = 3
    }

    /// <summary>
    /// rpv_Count is 5, the number of view members before it (0 to 4). It can bound loops or arrays
    /// over the view types, but it is not a view itself.
    /// </summary>
    public enum isResourcePlanningViewType
    {
        rpv_Day = 0,
        rpv_Week = 1,
        rpv_Month = 2,
        rpv_Quarter = 3,
        rpv_Year = 4,
        rpv_Count = 5
    }

    public enum isResourcePlanningWorkTimeDisplayType
    {
        rwd_Hours = 0,
        rwd_Days = 1,
        rwd_DependingOnZoomlevel = 10
    }

    public enum isResourcePoolType
    {
        rpt_Free = 0,
        rpt_OrgUnit = 1,
        rpt_Role = 2
    }

    public enum isResourceType
    {
        rtUser = 0,
        rtRole = 1,
        rtPlannedWork = 2,
        rtProjectGroup = 3,
        rtResourceRequest = 4
    }

    /// <summary>
    /// The colour indexes run from 1 to 14, then jump to 100 for the value-difference entry. That
    /// last value matches isColor.COLORINDEX_VALUEDIFF.
    /// </summary>
    public enum isResourceViewColorIndex
    {
        rvci_BackColor_User = 1,
        rvci_BackColor_Project = 2,
        rvci_BackColor_WorkDay = 3,
        rvci_BackColor_No_WorkDay = 4,
        rvci_BackColor_No_WorkDay_Mix = 5,
        rvci_BackColor_UserAvailability = 6,
        rvci_BackColor_ProjectUserAvailability = 7,
        rvci_BackColor_ProjectUserAvailability_Project = 8,
        rvci_BackColor_ResourcePool = 9,
        rvci_BackColor_ResourcePool_Capacity = 10,
        rvci_BackColor_ResourcePool_ResourceRequest = 11,
        rvci_ForeColor_WorkTime_Critical = 12,
        rvci_BackColor_User_SuitableRole_Primary = 13,
        rvci_BackColor_User_SuitableRole_Secondary = 14,
        rvci_BackColor_ValueDiff = 100
    }

    public enum isResourceViewRowItemType
    {
        rit_Unknown = 0,
        rit_User = 1,
        rit_UserSummary = 2,
        rit_Project = 3,
        rit_Activity = 4,
        rit_SummaryProject = 5,
        rit_ResourcePool = 6,
        rit_ResourcePoolCapacity = 7,
        rit_ResourcePoolUser = 8,
        rit_ResourcePoolRequestsAndApproved = 9,
        rit_ResourcePoolRequests = 10,
        rit_ResourcePoolRequestsForProject = 11,
        rit_ResourcePoolRequestsForHiddenProject = 12,
        rit_ResourcePoolSingleRequest = 13,
        rit_ResourcePoolApproved = 14,
        rit_ResourcePoolApprovedUser = 15,
        rit_ResourcePoolApprovedUserProject = 16,
        rit_ResourcePoolApprovedUserHiddenProject = 17
    }

    public enum isResourceViewType
    {
        rvtActivities = 0,
        rvtResources = 1,
        rvtActivitiesWithUsers = 2,
        rvtResourcesAvailability = 3,
        rvtProjects = 4,
        rvtProjectsAndUsers = 5,
        rvtResourcePoolPlanning = 6,
        rvtResourcePoolOverview = 7
    }

    public enum isSaveWindowContent
    {
        NoWindows = 0,
        TopWindow = 1,
        AllWindows = 2
    }

    public static class isSettingGroupName
    {
        public const string Case40Systems = "case40Systems";
        public const string ObjectiFSystems = "objectiFSystems";
        public const string COMCOMPONENT_CONFIGURATION = "ComComponentConfiguration";
        public const string COREPROC = "CoreProcess";
        public const string SPECIALCOLUMNS_RISKPRIORITY = "SpecialColumns.RiskPriority";
        public const string COPYFILE_CHECKIN = "CopyFileCheckIn";
        public const string STDREVISION = "StdRevisionNumber";
        public const string PLUGIN_PROPERTYFILE = "StdPlugin.ProdWordCheckOut";
        public const string STDPROJECTCS = "StdProjectCS";
        public const string PROJECTPLANNINGCS = "ProjectPlanningCS";
        public const string ISPLANNINGEXT = "isPlanningExt";
    }

    public enum isSettingType
    {
        st_GlobalSetting = 0,
        st_UserSetting = 1,
        st_ProjectSetting = 2,
        st_ProjectUserSetting = 3
    }

    public enum isStateMachineActionInvokeType
    {
        Transition = 0,
        StateEntry = 1,
        InState = 2,
        StateExit = 3
    }

    public enum isTimeManagerAllowedWorkEntries
    {
        isAWEActivitiesOnly = 0,
        isAWEActivitiesOrPredefinedTimes = 1,
        isAWEAll = 2
    }

    public enum isTimeManagerWorkEntryType
    {
        isTMEnterTimesOnly = 0,
        isTMEnterTotalOnly = 1,
        isTMEnterTimesOrTotal = 2
    }
    public enum isTimeUnit
    {
        isMinutes = 0,
        isHours = 1,
        isDays = 2,
        isWeeks = 3,
        isMonth = 4,
        isYears = 5
    }

    public enum isUserNotification
    {
        un_User_ProjectAssignmentChanged = 0,
        un_User_RoleAssignmentChanged = 1,
        un_Product_NewVersion = 20,
        un_Product_Editable = 21,
        un_Product_StateReached = 22,
        un_View_Content = 40
    }

    public enum isUserNotificationIntervalType
    {
        unit_DefinedWeekDays = 0,
        unit_DefinedDayOfMonth = 1
    }

    public enum isUserNotificationSubType
    {
        unst_None = 0,
        unst_ReferenceAdded = 1,
        unst_ReferenceRemoved = 2,
        unst_ContextObjectRemoved = 3
    }

    /// <summary>
    /// SystemAdmin is -1, with all bits set, so CheckRight passes it for any right. AllRights is
    /// 0x7FFF (32767), which covers the four single-bit rights: 1|2|4|8 = 15.
    /// </summary>
    public static class isUserRight
    {
        public const int NoRights = 0;
        public const int SystemAdmin = -1;
        public const int CanCreateProjects = 0x1;
        public const int CanEditOwnCalendar = 0x2;
        public const int CanViewAllProjects = 0x4;
        public const int CanViewAllOrgUnits = 0x8;
        public const int AllRights = 0x7fff;
    }

    /// <summary>
    /// isViewContentUnknown is -1, so the default value 0 of an unset field means products, not
    /// unknown.
    /// </summary>
    public enum isViewContentType
    {
        isViewContentUnknown = -1,
        isViewContentProducts = 0,
        isViewContentActivities = 1,
        isViewContentProductTypes = 2,
        isViewContentActivityTypes = 3,
        isViewContentRoles = 4,
        isViewContentStateMachines = 5,
        isViewContentTemplateProducts = 6,
        isViewContentProjectUsers = 7,
        isViewContentReports = 8,
        isViewContentMessages = 9,
        isViewContentPlanningActivities = 10,
        isViewContentBaseRequirements = 11,
        isViewContentDerivedRequirements = 12,
        isViewContentResourcePlanning = 13,
        isViewContentProductBaseline = 14,
        isViewContentProductHistory = 15,
        isViewContentOrgStructure = 16,
        isViewContentSystemUsers = 17,
        isViewContentProcessComponents = 18,
        isViewContentProcessModules = 19
    }

    public enum isViewGroupLinkBuiltInActionType
    {
        ProcessDiagram = 0,
        ProjectPlan = 1,
        ProjectDiagram = 2,
        OutlookExport = 3
    }

    public enum isViewGroupLinkType
    {
        BuiltIn = 0,
        ExternalLink = 1,
        ExternalComponent = 2
    }

    public enum isVisioAdapterAxis
    {
        UseCalculation = 0,
        UseUserDefinedProperty = 1,
        UseRoles = 2
    }
}
