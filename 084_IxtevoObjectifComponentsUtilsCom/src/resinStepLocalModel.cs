/*
 * Gives fixed integer codes to a long list of names as public constants in one static class, with
 * no state and no methods. The values come in blocks by name prefix, and each block starts at a
 * round thousand or at 500 past one. Inside a block the values mostly rise by one in declaration
 * order, with a few numbers skipped. Callers refer to the names and get plain int values back. No
 * two names in the class share a value.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ISIConstants
{
    /// <summary>
    /// Being static, the class cannot be instantiated, and it is used only as
    /// `resinStepLocalModel.Name`. Every member is a `const int`, so the C# compiler copies each
    /// value into any assembly that uses it at build time. If a value here changes, callers built
    /// earlier still hold the old number until they are rebuilt. The ints can be used directly as
    /// `switch` case labels. The lowest value is 10000 (`Abstract`) and the highest is 27128, so
    /// every code fits in an int and none is zero or negative.
    /// </summary>
    public static class resinStepLocalModel
    {
        /// <summary>
        /// The first block runs from 10000 to 10014 and its names have no prefix. `Cardinality`
        /// comes last, at 10014, after the VIEW_ pair. The next block starts at 10500, so values
        /// 10015 to 10499 are left free.
        /// </summary>
        public const int Abstract = 10000;
        public const int CheckOutPath = 10001;
        public const int CheckOutUser = 10002;
        /// <summary>
        /// `Date_Renamed` keeps that exact name, with its suffix, as the identifier callers use.
        /// Its value 10003 sits in declaration order between `CheckOutUser` (10002) and
        /// `DefaultProjectName` (10004).
        /// </summary>
        public const int Date_Renamed = 10003;
        public const int DefaultProjectName = 10004;
        public const int DescriptionsIf = 10005;
        public const int Name = 10006;
        public const int Position = 10007;
        public const int ProductType = 10008;
        public const int RefProductType = 10009;
        public const int State = 10010;
        public const int TemplateProjectName = 10011;
        /// <summary>
        /// `VIEW_and` (10012) and `VIEW_or` (10013) are the only names in the first block with an
        /// upper-case prefix. They still follow its one-step count.
        /// </summary>
        public const int VIEW_and = 10012;
        public const int VIEW_or = 10013;
        public const int Cardinality = 10014;
        /// <summary>
        /// The err-prefixed block starts at 10500, halfway between the first block and 11000, and
        /// ends at 10509 with `errNoAdmin`. More err-prefixed names with no other prefix appear
        /// much later, at 27002 to 27007, so a name's prefix does not fix which numeric block it
        /// belongs to.
        /// </summary>
        public const int errCreatingComponent = 10500;
        public const int errDBObjDeleted = 10501;
        public const int errDBObjNotFound = 10502;
        public const int errDuplicateNoMoreActAllowed = 10503;
        public const int errLoadingXML = 10504;
        public const int errMetaTypeNotFound = 10505;
        public const int errProjectGroupDisabled = 10506;
        public const int errProjectUserDisabled = 10507;
        public const int errUserDisabled = 10508;
        public const int errNoAdmin = 10509;
        /// <summary>
        /// The ACM_ block holds thirteen column names, from 11000 to 11012. Several of them share a
        /// suffix with names in the first block, for example `ACM_ColCheckOutPath` (11007) and
        /// `CheckOutPath` (10001). These are separate constants with different values.
        /// </summary>
        public const int ACM_ColActivityName = 11000;
        public const int ACM_ColActivityPortName = 11001;
        public const int ACM_ColActivityPortState = 11002;
        public const int ACM_ColActivityState = 11003;
        public const int ACM_ColActivityTypeName = 11004;
        public const int ACM_ColCardinality = 11005;
        public const int ACM_ColCheckOutComputerName = 11006;
        public const int ACM_ColCheckOutPath = 11007;
        public const int ACM_ColCheckOutUser = 11008;
        public const int ACM_ColDate = 11009;
        public const int ACM_ColProductTypeName = 11010;
        public const int ACM_ColStateTypeName = 11011;
        public const int ACM_ColUsers = 11012;
        /// <summary>
        /// The AM_ block starts at 12000 and runs without a gap to 12080. Most operations here take
        /// three values in a row: a base name, then its Failed name, then its Success name. For
        /// example, `AM_LOG_AssignActivityUsers` is 12003, `AM_LOG_AssignActivityUsersFailed` is
        /// 12004 and `AM_LOG_AssignActivityUsersSuccess` is 12005.
        /// </summary>
        public const int AM_errDeleteRootActivity = 12000;
        public const int AM_LOG_Activities = 12001;
        public const int AM_LOG_Activity = 12002;
        public const int AM_LOG_AssignActivityUsers = 12003;
        public const int AM_LOG_AssignActivityUsersFailed = 12004;
        public const int AM_LOG_AssignActivityUsersSuccess = 12005;
        /// <summary>
        /// The same three-step pattern repeats for each assignment operation.
        /// `AM_LOG_AssignProducts` is 12006, its Failed name 12007 and its Success name 12008. The
        /// next operation's base follows at 12009.
        /// </summary>
        public const int AM_LOG_AssignProducts = 12006;
        public const int AM_LOG_AssignProductsFailed = 12007;
        public const int AM_LOG_AssignProductsSuccess = 12008;
        public const int AM_LOG_AssignProductsToActivities = 12009;
        public const int AM_LOG_AssignProductsToActivitiesFailed = 12010;
        public const int AM_LOG_AssignProductsToActivitiesSuccess = 12011;
        public const int AM_LOG_AssignSuccessorActivities = 12012;
        public const int AM_LOG_AssignSuccessorActivitiesFailed = 12013;
        public const int AM_LOG_AssignSuccessorActivitiesSuccess = 12014;
        public const int AM_LOG_CopyActivity = 12015;
        public const int AM_LOG_CopyActivityFailed = 12016;
        public const int AM_LOG_CopyActivitySuccess = 12017;
        public const int AM_LOG_CreateActivity = 12018;
        public const int AM_LOG_CreateActivityFailed = 12019;
        public const int AM_LOG_CreateActivitySuccess = 12020;
        public const int AM_LOG_CreateAndAssignSuccessorActivity = 12021;
        public const int AM_LOG_CreateAndAssignSuccessorActivityFailed = 12022;
        public const int AM_LOG_CreateAndAssignSuccessorActivitySuccess = 12023;
        public const int AM_LOG_DeleteActivities = 12024;
        public const int AM_LOG_DeleteActivitiesFailed = 12025;
        public const int AM_LOG_DeleteActivitiesSuccess = 12026;
        /// <summary>
        /// The FireEvents group uses four values, not three. Base 12027 and Failed 12028 come
        /// first, then the Recursive success name at 12029, and the plain Success name at 12030.
        /// Here Success is base + 3, not base + 2 as in most three-value groups.
        /// </summary>
        public const int AM_LOG_FireEvents = 12027;
        public const int AM_LOG_FireEventsFailed = 12028;
        public const int AM_LOG_FireEventsRecursiveSuccess = 12029;
        public const int AM_LOG_FireEventsSuccess = 12030;
        public const int AM_LOG_Product = 12031;
        public const int AM_LOG_Products = 12032;
        public const int AM_LOG_ProjectUser = 12033;
        public const int AM_LOG_ProjectUsers = 12034;
        /// <summary>
        /// RefineActivity follows the same four-value order as FireEvents. Base 12035, Failed
        /// 12036, RecursiveSuccess 12037, Success 12038.
        /// </summary>
        public const int AM_LOG_RefineActivity = 12035;
        public const int AM_LOG_RefineActivityFailed = 12036;
        public const int AM_LOG_RefineActivityRecursiveSuccess = 12037;
        public const int AM_LOG_RefineActivitySuccess = 12038;
        public const int AM_LOG_RemoveActivityPorts = 12039;
        public const int AM_LOG_RemoveActivityPortsFailed = 12040;
        public const int AM_LOG_RemoveActivityPortsSuccess = 12041;
        /// <summary>
        /// RemoveActivityPorts also has a fourth name, at 12042, but its extra Success variant
        /// comes after the plain Success name (12041), not before it. Where a group's extra name
        /// falls differs from group to group.
        /// </summary>
        public const int AM_LOG_RemoveActivityPortsWithControlFlowsSuccess = 12042;
        public const int AM_LOG_SetState = 12043;
        public const int AM_LOG_SetStateFailed = 12044;
        public const int AM_LOG_SetStateSuccess = 12045;
        /// <summary>
        /// From 12046 the block mixes AM_err names and further AM_LOG groups, but the values keep
        /// rising by one in declaration order. The three AM_errMultiplePorts names take 12046,
        /// 12047 and 12048, one after the other.
        /// </summary>
        public const int AM_errMultiplePortsWithProduct = 12046;
        public const int AM_errMultiplePortsInput = 12047;
        public const int AM_errMultiplePortsOutput = 12048;
        /// <summary>
        /// In the SavePlannedValues group the plain Success name (12051) comes before the Recursive
        /// success name (12052). This is the opposite of FireEvents (12029 Recursive, 12030
        /// Success). A Success value therefore cannot be worked out from its base with one fixed
        /// offset across groups.
        /// </summary>
        public const int AM_LOG_SavePlannedValues = 12049;
        public const int AM_LOG_SavePlannedValuesFailed = 12050;
        public const int AM_LOG_SavePlannedValuesSuccess = 12051;
        public const int AM_LOG_SavePlannedValuesRecursiveSuccess = 12052;
        public const int AM_LOG_MoveActivities = 12053;
        public const int AM_LOG_MoveActivitiesFailed = 12054;
        public const int AM_LOG_MoveActivitiesSuccess = 12055;
        /// <summary>
        /// `AM_WrongCardinality` (12056) has no LOG_ or err prefix after AM_. A similarly named
        /// `PM_WrongCardinality` lives far away, at 27001, not in the PM_ block.
        /// </summary>
        public const int AM_WrongCardinality = 12056;
        public const int AM_LOG_CopyActivities = 12057;
        public const int AM_LOG_CopyActivitiesFailed = 12058;
        public const int AM_LOG_CopyActivitiesSuccess = 12059;
        public const int AM_errCostCategoryNotFound = 12060;
        /// <summary>
        /// The three LOG_Move names have no AM_ prefix, yet they hold 12061, 12062 and 12063 inside
        /// the AM_ block. The name alone does not show that these values belong to this range.
        /// </summary>
        public const int LOG_MoveAfter = 12061;
        public const int LOG_MoveBefore = 12062;
        public const int LOG_MoveAsChild = 12063;
        public const int AM_errRefine = 12064;
        public const int AM_errNoStateMachine = 12065;
        /// <summary>
        /// In the DrawBaseline group the Success name (12067) comes before the Failed name (12068),
        /// so here Failed is base + 2. In most AM_ groups Failed is base + 1.
        /// </summary>
        public const int AM_LOG_DrawBaseline = 12066;
        public const int AM_LOG_DrawBaselineSuccess = 12067;
        public const int AM_LOG_DrawBaselineFailed = 12068;
        public const int AM_LOG_ResetActivities = 12069;
        public const int AM_LOG_ResetActivitiesFailed = 12070;
        public const int AM_LOG_ResetActivitiesSuccess = 12071;
        public const int AM_errResetActivitiesActualValuesDefined = 12072;
        public const int AM_LOG_CreateAndAssignProduct = 12073;
        public const int AM_LOG_CreateAndAssignProductFailed = 12074;
        public const int AM_LOG_CreateAndAssignProductSuccess = 12075;
        /// <summary>
        /// The five AM_CreateAndAssignProductErr names take 12076 to 12080 and close the AM_ block.
        /// The next value after this block is 12081, well below the ATM_ block's start at 13000.
        /// </summary>
        public const int AM_CreateAndAssignProductErrPortType = 12076;
        public const int AM_CreateAndAssignProductErrPortOfTypeExists = 12077;
        public const int AM_CreateAndAssignProductErrProductTypeNoTemplate = 12078;
        public const int AM_CreateAndAssignProductErrProductTypeNotUnique = 12079;
        public const int AM_CreateAndAssignProductErrProductOfTypeExists = 12080;
        /// <summary>
        /// The ATM_ block starts at 13000 with column names. It reaches 13049 at
        /// `ATM_errNoDefaultRoleInterest` without skipping a number.
        /// </summary>
        public const int ATM_ColCardinality = 13000;
        public const int ATM_ColFreeActivitiesAllowed = 13001;
        public const int ATM_ColIsAbstract = 13002;
        public const int ATM_ColName = 13003;
        public const int ATM_ColStateMachine = 13004;
        public const int ATM_errChangePortTypeInOut = 13005;
        public const int ATM_errDeleteRootType = 13006;
        public const int ATM_errMoveActivityTypes = 13007;
        public const int ATM_errPortStateConsistency = 13008;
        public const int ATM_errPortStatesChanged = 13009;
        public const int ATM_errProductflow = 13010;
        public const int ATM_InputPorts = 13011;
        public const int ATM_LOG_ActivityType = 13012;
        public const int ATM_LOG_ActivityTypes = 13013;
        public const int ATM_LOG_CreateActivityType = 13014;
        public const int ATM_LOG_CreateActivityTypeFailed = 13015;
        public const int ATM_LOG_CreateActivityTypeSuccess = 13016;
        public const int ATM_LOG_DeleteActivityTypes = 13017;
        public const int ATM_LOG_DeleteActivityTypesFailed = 13018;
        public const int ATM_LOG_DeleteActivityTypesSuccess = 13019;
        /// <summary>
        /// MoveActivityType puts three Insert names between Failed and Success. Base 13020, Failed
        /// 13021, InsertAfter 13022, InsertAsChild 13023, InsertBefore 13024, and Success 13025. So
        /// Success is base + 5 in this group.
        /// </summary>
        public const int ATM_LOG_MoveActivityType = 13020;
        public const int ATM_LOG_MoveActivityTypeFailed = 13021;
        public const int ATM_LOG_MoveActivityTypeInsertAfter = 13022;
        public const int ATM_LOG_MoveActivityTypeInsertAsChild = 13023;
        public const int ATM_LOG_MoveActivityTypeInsertBefore = 13024;
        public const int ATM_LOG_MoveActivityTypeSuccess = 13025;
        public const int ATM_LOG_RecalculateIDs = 13026;
        public const int ATM_LOG_RecalculateIDsFailed = 13027;
        public const int ATM_LOG_RecalculateIDsSuccess = 13028;
        public const int ATM_LOG_UpdateActivityType = 13029;
        public const int ATM_LOG_UpdateActivityTypeFailed = 13030;
        public const int ATM_LOG_UpdateActivityTypeSuccess = 13031;
        public const int ATM_LOG_UpdateProductFlow = 13032;
        public const int ATM_LOG_UpdateProductFlowFailed = 13033;
        public const int ATM_LOG_UpdateProductFlowSuccess = 13034;
        /// <summary>
        /// `ATM_OutputPorts` (13035) is far from its counterpart `ATM_InputPorts` (13011). The
        /// names are not kept alphabetical or paired by value.
        /// </summary>
        public const int ATM_OutputPorts = 13035;
        public const int ATM_LOG_DeleteProductFlowTypes = 13036;
        public const int ATM_LOG_DeleteProductFlowTypesFailed = 13037;
        public const int ATM_LOG_DeleteProductFlowTypesSuccess = 13038;
        public const int ATM_LOG_CreateChildActivityTypesFromTemplate = 13039;
        public const int ATM_LOG_CreateChildActivityTypesFromTemplateFailed = 13040;
        public const int ATM_LOG_CreateChildActivityTypesFromTemplateSuccess = 13041;
        public const int ATM_LOG_UpdateProductFlowType = 13042;
        public const int ATM_LOG_UpdateProductFlowTypeFailed = 13043;
        public const int ATM_LOG_UpdateProductFlowTypeSuccess = 13044;
        public const int ATM_errUpdateActivityType_Instances = 13045;
        public const int ATM_errEditFlowForStructurePoint = 13046;
        public const int ATM_errUpdateActivityType_Flows = 13047;
        public const int ATM_errNoDefaultStateMachine = 13048;
        public const int ATM_errNoDefaultRoleInterest = 13049;
        /// <summary>
        /// The CCM_ block is short, 14000 to 14008. It is an error name and two singular/plural
        /// names, then two operation groups in the base, Failed, Success order.
        /// </summary>
        public const int CCM_errInterfaceTypeNotFound = 14000;
        public const int CCM_LOG_Component = 14001;
        public const int CCM_LOG_Components = 14002;
        public const int CCM_LOG_CreateCOMComponents = 14003;
        public const int CCM_LOG_CreateCOMComponentsFailed = 14004;
        public const int CCM_LOG_CreateCOMComponentsSuccess = 14005;
        public const int CCM_LOG_DeleteCOMComponents = 14006;
        public const int CCM_LOG_DeleteCOMComponentsFailed = 14007;
        public const int CCM_LOG_DeleteCOMComponentsSuccess = 14008;
        /// <summary>
        /// The MM_ block runs from 15000 to 15013. After two singular/plural names, four operations
        /// each take a base, Failed, Success run, for example SendMessage at 15005, 15006 and
        /// 15007.
        /// </summary>
        public const int MM_LOG_Message = 15000;
        public const int MM_LOG_Messages = 15001;
        public const int MM_LOG_SaveDraft = 15002;
        public const int MM_LOG_SaveDraftFailed = 15003;
        public const int MM_LOG_SaveDraftSuccess = 15004;
        public const int MM_LOG_SendMessage = 15005;
        public const int MM_LOG_SendMessageFailed = 15006;
        public const int MM_LOG_SendMessageSuccess = 15007;
        public const int MM_LOG_UpdateMessage = 15008;
        public const int MM_LOG_UpdateMessageFailed = 15009;
        public const int MM_LOG_UpdateMessageSuccess = 15010;
        public const int MM_LOG_SendShortMessage = 15011;
        public const int MM_LOG_SendShortMessageFailed = 15012;
        public const int MM_LOG_SendShortMessageSuccess = 15013;
        /// <summary>
        /// The MTM_ block runs from 16000 to 16016 and starts with an error name at 16000. Each of
        /// its operation groups keeps the base, Failed, Success order.
        /// </summary>
        public const int MTM_errMetaTypeExists = 16000;
        public const int MTM_LOG_CreateMetaType = 16001;
        public const int MTM_LOG_CreateMetaTypeFailed = 16002;
        public const int MTM_LOG_CreateMetaTypeSuccess = 16003;
        public const int MTM_LOG_DeleteMetaTypes = 16004;
        public const int MTM_LOG_DeleteMetaTypesFailed = 16005;
        public const int MTM_LOG_DeleteMetaTypesSuccess = 16006;
        public const int MTM_LOG_MetaType = 16007;
        public const int MTM_LOG_MetaTypes = 16008;
        public const int MTM_LOG_Properties = 16009;
        public const int MTM_LOG_Property = 16010;
        public const int MTM_LOG_UpdateMetaType = 16011;
        public const int MTM_LOG_UpdateMetaTypeFailed = 16012;
        public const int MTM_LOG_UpdateMetaTypeSuccess = 16013;
        public const int MTM_LOG_UpdateUserDefinedProperties = 16014;
        public const int MTM_LOG_UpdateUserDefinedPropertiesFailed = 16015;
        public const int MTM_LOG_UpdateUserDefinedPropertiesSuccess = 16016;
        /// <summary>
        /// The PM_ block is the largest one, running from 17000 to 17090 with no gap. Its first
        /// groups follow the base, Failed, Success pattern, for example CheckIn at 17000, 17001 and
        /// 17002.
        /// </summary>
        public const int PM_LOG_CheckIn = 17000;
        public const int PM_LOG_CheckInFailed = 17001;
        public const int PM_LOG_CheckInSuccess = 17002;
        public const int PM_LOG_CheckOut = 17003;
        public const int PM_LOG_CheckOutFailed = 17004;
        public const int PM_LOG_CheckOutSuccess = 17005;
        public const int PM_LOG_CreateFreeProduct = 17006;
        public const int PM_LOG_CreateFreeProductFailed = 17007;
        public const int PM_LOG_CreateFreeProductSuccess = 17008;
        /// <summary>
        /// CreateProduct is split by another group. Its base is 17009, but the
        /// CreateProductDependency run (17010 to 17012) comes next, so `PM_LOG_CreateProductFailed`
        /// is 17013 and `PM_LOG_CreateProductSuccess` is 17014. Base + 1 is not this operation's
        /// Failed code.
        /// </summary>
        public const int PM_LOG_CreateProduct = 17009;
        public const int PM_LOG_CreateProductDependency = 17010;
        public const int PM_LOG_CreateProductDependencyFailed = 17011;
        public const int PM_LOG_CreateProductDependencySuccess = 17012;
        public const int PM_LOG_CreateProductFailed = 17013;
        public const int PM_LOG_CreateProductSuccess = 17014;
        /// <summary>
        /// CreateReferences has two success names: `PM_LOG_CreateReferencesMoreSuccess` (17017)
        /// comes before `PM_LOG_CreateReferencesOneSuccess` (17018), after Failed at 17016.
        /// </summary>
        public const int PM_LOG_CreateReferences = 17015;
        public const int PM_LOG_CreateReferencesFailed = 17016;
        public const int PM_LOG_CreateReferencesMoreSuccess = 17017;
        public const int PM_LOG_CreateReferencesOneSuccess = 17018;
        public const int PM_LOG_File = 17019;
        public const int PM_LOG_FileFolder = 17020;
        public const int PM_LOG_Files = 17021;
        public const int PM_LOG_FilesFolders = 17022;
        /// <summary>
        /// The PM_ FireEvents and RefineProduct groups use the same four-value order as their AM_
        /// namesakes. For example, FireEvents is base 17023, Failed 17024, RecursiveSuccess 17025
        /// and Success 17026.
        /// </summary>
        public const int PM_LOG_FireEvents = 17023;
        public const int PM_LOG_FireEventsFailed = 17024;
        public const int PM_LOG_FireEventsRecursiveSuccess = 17025;
        public const int PM_LOG_FireEventsSuccess = 17026;
        public const int PM_LOG_oFCheckOut = 17027;
        public const int PM_LOG_oFCheckOutFailed = 17028;
        public const int PM_LOG_oFCheckOutSuccess = 17029;
        public const int PM_LOG_oFGetLatestVersion = 17030;
        public const int PM_LOG_oFGetLatestVersionFailed = 17031;
        public const int PM_LOG_oFGetLatestVersionSuccess = 17032;
        public const int PM_LOG_Product = 17033;
        public const int PM_LOG_ProductRevision = 17034;
        public const int PM_LOG_ProductRevisions = 17035;
        public const int PM_LOG_Products = 17036;
        /// <summary>
        /// `PM_LOG_Produkten` (17037) is a distinct constant from `PM_LOG_Products` (17036). Both
        /// names exist, each with its own value.
        /// </summary>
        public const int PM_LOG_Produkten = 17037;
        public const int PM_LOG_RecoverProducts = 17038;
        public const int PM_LOG_RecoverProductsFailed = 17039;
        public const int PM_LOG_RecoverProductsSuccess = 17040;
        public const int PM_LOG_RefineProduct = 17041;
        public const int PM_LOG_RefineProductFailed = 17042;
        public const int PM_LOG_RefineProductRecursiveSuccess = 17043;
        public const int PM_LOG_RefineProductSuccess = 17044;
        public const int PM_LOG_RemoveProducts = 17045;
        public const int PM_LOG_RemoveProductsFailed = 17046;
        public const int PM_LOG_RemoveProductsSuccess = 17047;
        public const int PM_LOG_RemoveRevisions = 17048;
        public const int PM_LOG_RemoveRevisionsFailed = 17049;
        public const int PM_LOG_RemoveRevisionsSuccess = 17050;
        public const int PM_LOG_SetState = 17051;
        public const int PM_LOG_SetStateFailed = 17052;
        public const int PM_LOG_SetStateSuccess = 17053;
        public const int PM_LOG_UndoCheckOut = 17054;
        public const int PM_LOG_UndoCheckOutFailed = 17055;
        public const int PM_LOG_UndoCheckOutSuccess = 17056;
        public const int PM_LOG_UpdateProduct = 17057;
        public const int PM_LOG_UpdateProductFailed = 17058;
        public const int PM_LOG_UpdateProductSuccess = 17059;
        public const int PM_LOG_UpdateReferences = 17060;
        public const int PM_LOG_UpdateReferencesFailed = 17061;
        public const int PM_LOG_UpdateReferencesSuccess = 17062;
        public const int PM_LOG_UpdateInStepReference = 17063;
        public const int PM_LOG_UpdateInStepReferenceFailed = 17064;
        public const int PM_LOG_UpdateInStepReferenceSuccess = 17065;
        /// <summary>
        /// From here several PM_ groups put Success before Failed. IncrementUserSettings is 17066,
        /// 17067 (Success) and 17068 (Failed). DrawBaseline (17069 to 17071), CreateAttachments
        /// (17072 to 17074) and SetRevisionNumber (17081 to 17083) use the same order.
        /// UpdateProducts at 17085 goes back to Failed before Success.
        /// </summary>
        public const int PM_LOG_UpdateProductIncrementUserSettings = 17066;
        public const int PM_LOG_UpdateProductIncrementUserSettingsSuccess = 17067;
        public const int PM_LOG_UpdateProductIncrementUserSettingsFailed = 17068;
        public const int PM_LOG_DrawBaseline = 17069;
        public const int PM_LOG_DrawBaselineSuccess = 17070;
        public const int PM_LOG_DrawBaselineFailed = 17071;
        public const int PM_LOG_CreateAttachments = 17072;
        public const int PM_LOG_CreateAttachmentsSuccess = 17073;
        public const int PM_LOG_CreateAttachmentsFailed = 17074;
        public const int PM_CreateAttachmentsErrNoParent = 17075;
        public const int PM_entryNone = 17076;
        public const int PM_errRoleInterestNotFound = 17077;
        public const int PM_CreateAttachmentsErrNoFreeProductsAllowed = 17078;
        public const int PM_errRefine = 17079;
        public const int PM_errNoStateMachine = 17080;
        public const int PM_LOG_SetRevisionNumber = 17081;
        public const int PM_LOG_SetRevisionNumberSuccess = 17082;
        public const int PM_LOG_SetRevisionNumberFailed = 17083;
        public const int PM_SetRevisionNumberErrorEmptyNumber = 17084;
        public const int PM_LOG_UpdateProducts = 17085;
        public const int PM_LOG_UpdateProductsFailed = 17086;
        public const int PM_LOG_UpdateProductsSuccess = 17087;
        public const int PM_entryNonew = 17088;
        public const int PM_errNoFreeProductStateMachine = 17089;
        public const int PM_errPropertyTypesWithSameNameFound = 17090;
        /// <summary>
        /// `PCM_errProjectActivityTypeNotFound` is the only name with the PCM_ prefix. Its value,
        /// 17500, sits halfway between the PM_ block and the PMM_ block at 18000.
        /// </summary>
        public const int PCM_errProjectActivityTypeNotFound = 17500;
        public const int PMM_errActivityDeleted = 18000;
        public const int PMM_errGroupDisabled = 18001;
        public const int PMM_errGroupHasWrongRole = 18002;
        public const int PMM_errMultipleControlFlow = 18003;
        public const int PMM_errObjectsFromDifferentProjects = 18004;
        public const int PMM_errObjectsNotFromProjectToImport = 18005;
        public const int PMM_errPredecessorNotFound = 18006;
        public const int PMM_errProductViewExpected = 18007;
        public const int PMM_errProjectActivityNotFound = 18008;
        /// <summary>
        /// The PMM_ block skips 18010. `PMM_errProjectGroupNotFound` is 18009 and the next name,
        /// `PMM_errProjectUserNotFound`, is 18011. No name in the class holds 18010.
        /// </summary>
        public const int PMM_errProjectGroupNotFound = 18009;
        public const int PMM_errProjectUserNotFound = 18011;
        public const int PMM_errResourceRequestNotFound = 18012;
        public const int PMM_errProjectUserNameNotUnique = 18013;
        public const int PMM_errRecursiveGroupMember = 18014;
        public const int PMM_errUserDisabled = 18015;
        public const int PMM_errUserHasWrongRole = 18016;
        public const int PMM_LOG_Project = 18017;
        public const int PMM_LOG_ProjectUser = 18018;
        public const int PMM_LOG_Update = 18019;
        public const int PMM_LOG_UpdateCalendar = 18020;
        public const int PMM_LOG_UpdateCalendarFailed = 18021;
        public const int PMM_LOG_UpdateCalendarSuccess = 18022;
        public const int PMM_LOG_UpdateFailed = 18023;
        public const int PMM_LOG_UpdateSuccess = 18024;
        public const int PMM_LOG_User = 18025;
        public const int PMM_errRoleNotFound = 18026;
        public const int PMM_errRolePIDNotFound = 18027;
        public const int PMM_errWrongRoleForActivity = 18028;
        public const int PMM_errNoProjectFound = 18029;
        public const int PMM_errNoWorkForProjectUserDefined = 18030;
        public const int PMM_errPartNewCreated = 18031;
        /// <summary>
        /// The PMM_msg names run from 18032 to 18038 inside this block. Two more PMM_msg names,
        /// `PMM_msgProjectUserMappedByName` and `PMM_msgUserCreated`, have values in the 27000
        /// block instead.
        /// </summary>
        public const int PMM_msgProjectUserCreated = 18032;
        public const int PMM_msgProjectUserMappedByLogin = 18033;
        public const int PMM_msgRoleMappedByName = 18034;
        public const int PMM_msgRoleCreated = 18035;
        public const int PMM_msgActivityMoved = 18036;
        public const int PMM_msgActivityMovedNewName = 18037;
        public const int PMM_msgActivityMovedNewType = 18038;
        public const int PMM_LOG_SetPlannedProjectStart = 18039;
        public const int PMM_LOG_SetPlannedProjectStartFailed = 18040;
        public const int PMM_LOG_SetPlannedProjectStartSuccess = 18041;
        public const int PMM_LOG_RecalculateProject = 18042;
        public const int PMM_LOG_RecalculateProjectFailed = 18043;
        public const int PMM_LOG_RecalculateProjectSuccess = 18044;
        /// <summary>
        /// The PRM_ block runs from 19000 to 19023. Seven column names come first, then error names
        /// and two groups in the base, Failed, Success order, MoveProducts and CopyProducts.
        /// </summary>
        public const int PRM_ColCheckOutComputerName = 19000;
        public const int PRM_ColCheckOutPath = 19001;
        public const int PRM_ColCheckOutUser = 19002;
        public const int PRM_ColDate = 19003;
        public const int PRM_ColName = 19004;
        public const int PRM_ColProductTypeName = 19005;
        public const int PRM_ColState = 19006;
        public const int PRM_errActiviyPortsExist = 19007;
        public const int PRM_errDeleteITSystem = 19008;
        public const int PRM_errDependenciesExists = 19009;
        public const int PRM_errNoIncrementFound = 19010;
        public const int PRM_errReferenceExists = 19011;
        public const int PRM_errRevisionIsAssignedToStates = 19012;
        public const int PRM_errTemplateUsageExists = 19013;
        public const int PRM_LOG_MoveProducts = 19014;
        public const int PRM_LOG_MoveProductsFailed = 19015;
        public const int PRM_LOG_MoveProductsSuccess = 19016;
        public const int PRM_errMoveProductNoFreeProductsAllowed = 19017;
        public const int PRM_errMoveProductProductCheckedOut = 19018;
        public const int PRM_errMoveProductNoParent = 19019;
        public const int PRM_LOG_CopyProducts = 19020;
        public const int PRM_LOG_CopyProductsFailed = 19021;
        public const int PRM_LOG_CopyProductsSuccess = 19022;
        public const int PRM_errMultipleStylesheetCatalogs = 19023;
        /// <summary>
        /// The PTM_ block runs from 20000 to 20037. MoveProductType repeats the ATM_ layout with
        /// three Insert names between Failed (20018) and Success (20022), so Success is base 20017
        /// + 5.
        /// </summary>
        public const int PTM_ColCardinality = 20000;
        public const int PTM_ColFreeProductAllowed = 20001;
        public const int PTM_ColIsAbstract = 20002;
        public const int PTM_ColIsExtern = 20003;
        public const int PTM_ColName = 20004;
        public const int PTM_ColStateMachine = 20005;
        public const int PTM_errDeleteRootType = 20006;
        public const int PTM_errMoveProductTypes = 20007;
        public const int PTM_LOG_CreateChildProductTypesFromTemplate = 20008;
        public const int PTM_LOG_CreateChildProductTypesFromTemplateFailed = 20009;
        public const int PTM_LOG_CreateChildProductTypesFromTemplateSuccess = 20010;
        public const int PTM_LOG_CreateProductType = 20011;
        public const int PTM_LOG_CreateProductTypeFailed = 20012;
        public const int PTM_LOG_CreateProductTypeSuccess = 20013;
        public const int PTM_LOG_DeleteProductTypes = 20014;
        public const int PTM_LOG_DeleteProductTypesFailed = 20015;
        public const int PTM_LOG_DeleteProductTypesSuccess = 20016;
        public const int PTM_LOG_MoveProductType = 20017;
        public const int PTM_LOG_MoveProductTypeFailed = 20018;
        public const int PTM_LOG_MoveProductTypeInsertAfter = 20019;
        public const int PTM_LOG_MoveProductTypeInsertAsChild = 20020;
        public const int PTM_LOG_MoveProductTypeInsertBefore = 20021;
        public const int PTM_LOG_MoveProductTypeSuccess = 20022;
        public const int PTM_LOG_ProductType = 20023;
        public const int PTM_LOG_ProductTypes = 20024;
        public const int PTM_LOG_RecalculateIDs = 20025;
        public const int PTM_LOG_RecalculateIDsFailed = 20026;
        public const int PTM_LOG_RecalculateIDsSuccess = 20027;
        public const int PTM_LOG_UpdateProductType = 20028;
        public const int PTM_LOG_UpdateProductTypeFailed = 20029;
        public const int PTM_LOG_UpdateProductTypeSuccess = 20030;
        public const int PTM_errUpdateProductType_Instances = 20031;
        public const int PTM_errUpdateProductType_ProductFlow = 20032;
        public const int PTM_errNoDefaultStateMachine = 20033;
        public const int PTM_errNoDefaultRoleInterest = 20034;
        public const int PTM_LOG_UpdateProductTypeIcons = 20035;
        public const int PTM_LOG_UpdateProductTypeIconsFailed = 20036;
        public const int PTM_LOG_UpdateProductTypeIconsSuccess = 20037;
        /// <summary>
        /// The PUM_ block runs from 21000 to 21068. ActivateUser has three success names:
        /// `PUM_LOG_ActivateUserSuccess` 21044, then two more at 21045 and 21046 for project users
        /// and project groups.
        /// </summary>
        public const int PUM_ColIsProjectAdministrator = 21000;
        public const int PUM_ColIsProjectUser = 21001;
        public const int PUM_ColIsSystemAdministrator = 21002;
        public const int PUM_ColLogin = 21003;
        public const int PUM_ColName = 21004;
        public const int PUM_ColProjectGroupDescription = 21005;
        public const int PUM_ColProjectGroupName = 21006;
        public const int PUM_ColProjectRoles = 21007;
        public const int PUM_errDeleteUserRole = 21008;
        public const int PUM_LOG_Activities = 21009;
        public const int PUM_LOG_Activity = 21010;
        public const int PUM_LOG_AssignProjectUserToActivities = 21011;
        public const int PUM_LOG_AssignProjectUserToActivitiesFailed = 21012;
        public const int PUM_LOG_AssignProjectUserToActivitiesSuccess = 21013;
        public const int PUM_LOG_CreateProjectGroup = 21014;
        public const int PUM_LOG_CreateProjectGroupFailed = 21015;
        public const int PUM_LOG_CreateProjectGroupSuccess = 21016;
        public const int PUM_LOG_CreateProjectUser = 21017;
        public const int PUM_LOG_CreateProjectUserFailed = 21018;
        public const int PUM_LOG_CreateProjectUserSuccess = 21019;
        public const int PUM_LOG_CreateUser = 21020;
        public const int PUM_LOG_CreateUserFailed = 21021;
        public const int PUM_LOG_CreateUserSuccess = 21022;
        public const int PUM_LOG_DeleteProjectGroup = 21023;
        public const int PUM_LOG_DeleteProjectGroupFailed = 21024;
        public const int PUM_LOG_DeleteProjectGroupSuccess = 21025;
        public const int PUM_LOG_Group = 21026;
        public const int PUM_LOG_Groups = 21027;
        public const int PUM_LOG_RemoveProjectUser = 21028;
        public const int PUM_LOG_RemoveProjectUserFailed = 21029;
        public const int PUM_LOG_RemoveProjectUserSuccess = 21030;
        public const int PUM_LOG_RemoveUser = 21031;
        public const int PUM_LOG_RemoveUserFailed = 21032;
        public const int PUM_LOG_RemoveUserSuccess = 21033;
        public const int PUM_LOG_UpdateGroup = 21034;
        public const int PUM_LOG_UpdateGroupFailed = 21035;
        public const int PUM_LOG_UpdateGroupSuccess = 21036;
        public const int PUM_LOG_UpdateUser = 21037;
        public const int PUM_LOG_UpdateUserFailed = 21038;
        public const int PUM_LOG_UpdateUserSuccess = 21039;
        public const int PUM_errNewRefProjectUserMissing = 21040;
        public const int PUM_errNewRefProjectUserFromDifferentProject = 21041;
        public const int PUM_LOG_ActivateUser = 21042;
        public const int PUM_LOG_ActivateUserFailed = 21043;
        public const int PUM_LOG_ActivateUserSuccess = 21044;
        public const int PUM_LOG_ActivateProjectUserSuccess = 21045;
        public const int PUM_LOG_ActivateProjectGroupSuccess = 21046;
        /// <summary>
        /// ImportUsers has one base (21047) and one Failed name (21048), then three success names
        /// for create, update and delete (21049, 21050 and 21051).
        /// </summary>
        public const int PUM_LOG_ImportUsers = 21047;
        public const int PUM_LOG_ImportUsersFailed = 21048;
        public const int PUM_LOG_ImportUsersSuccessCreate = 21049;
        public const int PUM_LOG_ImportUsersSuccessUpdate = 21050;
        public const int PUM_LOG_ImportUsersSuccessDelete = 21051;
        public const int PUM_LOG_LockUser = 21052;
        public const int PUM_LOG_LockUserFailed = 21053;
        public const int PUM_LOG_LockUserSuccess = 21054;
        public const int PUM_LOG_UnlockUser = 21055;
        public const int PUM_LOG_UnlockUserFailed = 21056;
        public const int PUM_LOG_UnlockUserSuccess = 21057;
        public const int PUM_LOG_CreateProjectUsers = 21058;
        public const int PUM_LOG_CreateProjectUsersFailed = 21059;
        public const int PUM_LOG_CreateProjectUsersSuccess = 21060;
        public const int PUM_LOG_RemoveProjectUsers = 21061;
        public const int PUM_LOG_RemoveProjectUsersFailed = 21062;
        public const int PUM_LOG_RemoveProjectUsersSuccess = 21063;
        public const int PUM_LOG_AssignProjectUserToProducts = 21064;
        public const int PUM_LOG_AssignProjectUserToProductsFailed = 21065;
        public const int PUM_LOG_AssignProjectUserToProductsSuccess = 21066;
        public const int PUM_ImportUsersErrCalendarPeriodTypesNotLoaded = 21067;
        public const int PUM_ImportUsersErrCalendarPeriodTypeWithWrongType = 21068;
        /// <summary>
        /// QYM_ holds only two values, 22000 and 22001. That leaves 22002 to 22999 free before the
        /// RM_ block.
        /// </summary>
        public const int QYM_ColName = 22000;
        public const int QYM_errCreateComponent = 22001;
        /// <summary>
        /// The RM_ block runs from 23000 to 23010. `ROM_ColName`, a different prefix, takes the
        /// next value, 23011.
        /// </summary>
        public const int RM_LOG_CreateRole = 23000;
        public const int RM_LOG_CreateRoleFailed = 23001;
        public const int RM_LOG_CreateRoleSuccess = 23002;
        public const int RM_LOG_DeleteRoles = 23003;
        public const int RM_LOG_DeleteRolesFailed = 23004;
        public const int RM_LOG_DeleteRolesSuccess = 23005;
        public const int RM_LOG_Role = 23006;
        public const int RM_LOG_Roles = 23007;
        public const int RM_LOG_UpdateRole = 23008;
        public const int RM_LOG_UpdateRoleFailed = 23009;
        public const int RM_LOG_UpdateRoleSuccess = 23010;
        public const int ROM_ColName = 23011;
        /// <summary>
        /// The SM_ names take 23500 to 23502, midway between the RM_ block and the SMM_ block at
        /// 24000. SM_ and SMM_ are different prefixes with separate ranges.
        /// </summary>
        public const int SM_LOG_UpdateSettings = 23500;
        public const int SM_LOG_UpdateSettingsFailed = 23501;
        public const int SM_LOG_UpdateSettingsSuccess = 23502;
        /// <summary>
        /// The SMM_ block runs from 24000 to 24018. Five column names come first, then operation
        /// groups. The first column name's spelling is part of the identifier callers must use.
        /// </summary>
        public const int SMM_ColIIsFreeProductStateMachine = 24000;
        public const int SMM_ColIsFreeActivityStateMachine = 24001;
        public const int SMM_ColName = 24002;
        public const int SMM_ColStartStateType = 24003;
        public const int SMM_ColStates = 24004;
        public const int SMM_LOG_CopyStateMachine = 24005;
        public const int SMM_LOG_CopyStateMachineFailed = 24006;
        public const int SMM_LOG_CopyStateMachineSuccess = 24007;
        public const int SMM_LOG_CreateStateMachine = 24008;
        public const int SMM_LOG_CreateStateMachineFailed = 24009;
        public const int SMM_LOG_CreateStateMachineSuccess = 24010;
        public const int SMM_LOG_DeleteStateMachines = 24011;
        public const int SMM_LOG_DeleteStateMachinesFailed = 24012;
        public const int SMM_LOG_DeleteStateMachinesSuccess = 24013;
        public const int SMM_LOG_StateMachine = 24014;
        public const int SMM_LOG_StateMachines = 24015;
        public const int SMM_LOG_UpdateStateMachine = 24016;
        public const int SMM_LOG_UpdateStateMachineFailed = 24017;
        public const int SMM_LOG_UpdateStateMachineSuccess = 24018;
        /// <summary>
        /// The SYM_ block starts at 25000 but is not continuous. After
        /// `SYM_errRoleInterestNotFound` at 25007, the next value is 25014, so 25008 to 25013 hold
        /// no name.
        /// </summary>
        public const int SYM_errCmdNotFound = 25000;
        public const int SYM_errDataDirectoryMissing = 25001;
        public const int SYM_errDemoCantCreateProject = 25002;
        public const int SYM_errDemoCantCreateSystem = 25003;
        public const int SYM_errExecutingCmd = 25004;
        public const int SYM_errLogon = 25005;
        public const int SYM_errNoRoleInterestMappingFound = 25006;
        public const int SYM_errRoleInterestNotFound = 25007;
        public const int SYM_LOG_CreateProjectUser = 25014;
        public const int SYM_LOG_CreateProjectUserFailed = 25015;
        public const int SYM_LOG_CreateProjectUserSuccess = 25016;
        /// <summary>
        /// The SYM_ operation groups here follow the base, Failed, Success order. For example,
        /// DeleteProject is 25017, 25018 and 25019. After GetProcessIntoProject ends at 25022, the
        /// block skips 25023 to 25025.
        /// </summary>
        public const int SYM_LOG_DeleteProject = 25017;
        public const int SYM_LOG_DeleteProjectFailed = 25018;
        public const int SYM_LOG_DeleteProjectSuccess = 25019;
        public const int SYM_LOG_GetProcessIntoProject = 25020;
        public const int SYM_LOG_GetProcessIntoProjectFailed = 25021;
        public const int SYM_LOG_GetProcessIntoProjectSuccess = 25022;
        /// <summary>
        /// The LogOff pair is 25026 for the base and 25028 for Success. No name holds 25027 and
        /// there is no LogOff Failed name. LogOn, right after it, has all three names (25029 to
        /// 25031).
        /// </summary>
        public const int SYM_LOG_LogOff = 25026;
        public const int SYM_LOG_LogOffSuccess = 25028;
        public const int SYM_LOG_LogOn = 25029;
        public const int SYM_LOG_LogOnFailed = 25030;
        public const int SYM_LOG_LogOnSuccess = 25031;
        public const int SYM_LOG_SetCurrentProject = 25032;
        public const int SYM_LOG_SetCurrentProjectFailed = 25033;
        public const int SYM_LOG_SetCurrentProjectSuccess = 25034;
        public const int SYM_LOG_UpdateProject = 25035;
        public const int SYM_LOG_UpdateProjectFailed = 25036;
        public const int SYM_LOG_UpdateProjectSuccess = 25037;
        public const int SYM_ViewActivity = 25038;
        public const int SYM_ViewProduct = 25039;
        public const int SYM_ViewQuery = 25040;
        public const int SYM_ViewUser = 25041;
        public const int SYM_errProjectFinished = 25042;
        /// <summary>
        /// UpdateProjectProcess puts Success (25044) before Failed (25045).
        /// `SYM_LOG_UpdateProjectPartOfProcessSuccess` stands alone at 25047, with no base or
        /// Failed name beside it.
        /// </summary>
        public const int SYM_LOG_UpdateProjectProcess = 25043;
        public const int SYM_LOG_UpdateProjectProcessSuccess = 25044;
        public const int SYM_LOG_UpdateProjectProcessFailed = 25045;
        public const int SYM_ErrDeleteActivityTimeType = 25046;
        public const int SYM_LOG_UpdateProjectPartOfProcessSuccess = 25047;
        public const int SYM_LOG_ImportPartOfProcess = 25048;
        public const int SYM_LOG_ImportPartOfProcessFailed = 25049;
        public const int SYM_LOG_ImportPartOfProcessSuccess = 25050;
        public const int SYM_errCantCreateSystemRemote = 25051;
        public const int SYM_LOG_TailorVMXTProject = 25052;
        public const int SYM_LOG_TailorVMXTProjectFailed = 25053;
        public const int SYM_LOG_TailorVMXTProjectSuccess = 25054;
        public const int SYM_LOG_ExecuteCommand = 25055;
        public const int SYM_LOG_TailorProject = 25056;
        public const int SYM_LOG_TailorProjectFailed = 25057;
        public const int SYM_LOG_TailorProjectSuccess = 25058;
        /// <summary>
        /// The SYM_ block jumps from 25058 to 25100 and runs on to 25132. The identifiers spell the
        /// two create groups differently between their base names and their Failed/Success names.
        /// Callers must use each spelling exactly as written here.
        /// </summary>
        public const int SYM_LOG_CreateUnitializedOrgUnit = 25100;
        public const int SYM_LOG_CreateUninitializedOrgUnitFailed = 25101;
        public const int SYM_LOG_CreateUninitializedOrgUnitSuccess = 25102;
        public const int SYM_LOG_CreateUnitializedProject = 25103;
        public const int SYM_LOG_CreateUninitializedProjectFailed = 25104;
        public const int SYM_LOG_CreateUninitializedProjectSuccess = 25105;
        /// <summary>
        /// InitializeProject has two success names, FromTemplateProject (25108) before FromXML
        /// (25109). InitializeOrgUnit lists the same two the other way round: FromXML is 25112 and
        /// FromTemplateProject is 25113.
        /// </summary>
        public const int SYM_LOG_InitializeProject = 25106;
        public const int SYM_LOG_InitializeProjectFailed = 25107;
        public const int SYM_LOG_InitializeProjectFromTemplateProjectSuccess = 25108;
        public const int SYM_LOG_InitializeProjectFromXMLSuccess = 25109;
        public const int SYM_LOG_InitializeOrgUnit = 25110;
        public const int SYM_LOG_InitializeOrgUnitFailed = 25111;
        public const int SYM_LOG_InitializeOrgUnitFromXMLSuccess = 25112;
        public const int SYM_LOG_InitializeOrgUnitFromTemplateProjectSuccess = 25113;
        public const int SYM_LOG_ImportProject = 25114;
        public const int SYM_LOG_ImportProjectFailed = 25115;
        public const int SYM_LOG_ImportProjectSuccess = 25116;
        public const int SYM_LOG_ImportOrgUnit = 25117;
        public const int SYM_LOG_ImportOrgUnitFailed = 25118;
        public const int SYM_LOG_ImportOrgUnitSuccess = 25119;
        public const int SYM_LOG_CopyProject = 25120;
        public const int SYM_LOG_CopyProjectFailed = 25121;
        public const int SYM_LOG_CopyProjectSuccess = 25122;
        public const int SYM_LOG_CopyOrgUnit = 25123;
        public const int SYM_LOG_CopyOrgUnitFailed = 25124;
        public const int SYM_LOG_CopyOrgUnitSuccess = 25125;
        public const int SYM_LOG_MoveOrgObject = 25126;
        public const int SYM_LOG_MoveOrgObjectFailed = 25127;
        public const int SYM_LOG_MoveOrgObjectSuccess = 25128;
        public const int SYM_errCreateProject_SetPlannedProjectStartFailed = 25129;
        public const int SYM_LOG_ChangeSystemSettings = 25130;
        public const int SYM_LOG_ChangeSystemSettingsFailed = 25131;
        public const int SYM_LOG_ChangeSystemSettingsSuccess = 25132;
        /// <summary>
        /// The VM_ block starts at 26000. UpdateView is split: its base is 26006, then the
        /// UpdateViewConfiguration run takes 26007 to 26009, so UpdateView's Failed is 26010 and
        /// its Success is 26011.
        /// </summary>
        public const int VM_LOG_CreateView = 26000;
        public const int VM_LOG_CreateViewFailed = 26001;
        public const int VM_LOG_CreateViewSuccess = 26002;
        public const int VM_LOG_DeleteView = 26003;
        public const int VM_LOG_DeleteViewFailed = 26004;
        public const int VM_LOG_DeleteViewSuccess = 26005;
        public const int VM_LOG_UpdateView = 26006;
        public const int VM_LOG_UpdateViewConfiguration = 26007;
        public const int VM_LOG_UpdateViewConfigurationFailed = 26008;
        public const int VM_LOG_UpdateViewConfigurationSuccess = 26009;
        public const int VM_LOG_UpdateViewFailed = 26010;
        public const int VM_LOG_UpdateViewSuccess = 26011;
        /// <summary>
        /// The two VWM_ names take 26012 and 26013 inside the VM_ block, between the VM_ UpdateView
        /// names and the VM_ CopyView names.
        /// </summary>
        public const int VWM_errNoBuilderFactorySpecified = 26012;
        public const int VWM_errViewName = 26013;
        public const int VM_LOG_CopyView = 26014;
        public const int VM_LOG_CopyViewFailed = 26015;
        public const int VM_LOG_CopyViewSuccess = 26016;
        public const int VM_LOG_CopyViewGroups = 26017;
        public const int VM_LOG_CopyViewGroupsFailed = 26018;
        public const int VM_LOG_CopyViewGroupsSuccess = 26019;
        /// <summary>
        /// SetDefaultView has three success names, 26022 for the plain one and 26023 and 26024 for
        /// project and project user. After 26024 the block skips 26025 and 26026.
        /// </summary>
        public const int VM_LOG_SetDefaultView = 26020;
        public const int VM_LOG_SetDefaultViewFailed = 26021;
        public const int VM_LOG_SetDefaultViewSuccess = 26022;
        public const int VM_LOG_SetDefaultViewSuccessProject = 26023;
        public const int VM_LOG_SetDefaultViewSuccessProjectUser = 26024;
        /// <summary>
        /// `VM_errComponentDoesntSupportInterface` holds 26027, the last value below the 27000
        /// block.
        /// </summary>
        public const int VM_errComponentDoesntSupportInterface = 26027;
        /// <summary>
        /// The 27000 block mixes prefixes: an unprefixed LOG_ name, a PM_ name, err names, PMM_msg
        /// names and a PUM_ group. Its values run from 27000 to 27013, with 27010 skipped between
        /// `PMM_msgUserCreated` (27009) and `PUM_LOG_UpdateRoleAssignment` (27011).
        /// </summary>
        public const int LOG_ProjectCalculations = 27000;
        public const int PM_WrongCardinality = 27001;
        public const int errObjectTypeNotSupported = 27002;
        public const int errCopyFile = 27003;
        public const int errInvalidHierarchyPath = 27004;
        public const int errSavingFile = 27005;
        public const int errCreatingDirectory = 27006;
        public const int errDeletingFile = 27007;
        public const int PMM_msgProjectUserMappedByName = 27008;
        public const int PMM_msgUserCreated = 27009;
        public const int PUM_LOG_UpdateRoleAssignment = 27011;
        public const int PUM_LOG_UpdateRoleAssignmentFailed = 27012;
        public const int PUM_LOG_UpdateRoleAssignmentSuccess = 27013;
        /// <summary>
        /// The RESM_ block runs from 27100 to 27128, above the mixed 27000 block, so the two ranges
        /// do not overlap. Create and Update groups use the base, Failed, Success order, for
        /// example CreateResourcePool at 27100, 27101 and 27102.
        /// </summary>
        public const int RESM_LOG_CreateResourcePool = 27100;
        public const int RESM_LOG_CreateResourcePoolFailed = 27101;
        public const int RESM_LOG_CreateResourcePoolSuccess = 27102;
        public const int RESM_LOG_CreateResourceRequest = 27103;
        public const int RESM_LOG_CreateResourceRequestFailed = 27104;
        public const int RESM_LOG_CreateResourceRequestSuccess = 27105;
        public const int RESM_LOG_UpdateResourcePool = 27106;
        public const int RESM_LOG_UpdateResourcePoolFailed = 27107;
        public const int RESM_LOG_UpdateResourcePoolSuccess = 27108;
        public const int RESM_LOG_UpdateResourceRequest = 27109;
        public const int RESM_LOG_UpdateResourceRequestFailed = 27110;
        public const int RESM_LOG_UpdateResourceRequestSuccess = 27111;
        /// <summary>
        /// The delete groups add extra success names after the plain one. DeleteResourcePool has a
        /// Multi name at 27115. DeleteResourceRequest has MultiRequests at 27119 and MultiPools at
        /// 27120.
        /// </summary>
        public const int RESM_LOG_DeleteResourcePool = 27112;
        public const int RESM_LOG_DeleteResourcePoolFailed = 27113;
        public const int RESM_LOG_DeleteResourcePoolSuccess = 27114;
        public const int RESM_LOG_DeleteResourcePoolSuccessMulti = 27115;
        public const int RESM_LOG_DeleteResourceRequest = 27116;
        public const int RESM_LOG_DeleteResourceRequestFailed = 27117;
        public const int RESM_LOG_DeleteResourceRequestSuccess = 27118;
        public const int RESM_LOG_DeleteResourceRequestSuccessMultiRequests = 27119;
        public const int RESM_LOG_DeleteResourceRequestSuccessMultiPools = 27120;
        public const int RESM_LOG_UpdateResourcePoolUsers = 27121;
        public const int RESM_LOG_UpdateResourcePoolUsersFailed = 27122;
        public const int RESM_LOG_UpdateResourcePoolUsersSuccess = 27123;
        /// <summary>
        /// `RESM_ErrResPoolWithRolesExists` (27124) is written with "Err" where other error names
        /// here use lower-case "err". Callers must match the name exactly as written.
        /// </summary>
        public const int RESM_ErrResPoolWithRolesExists = 27124;
        public const int RESM_LOG_AssignResourceRequestToActivities = 27125;
        public const int RESM_LOG_AssignResourceRequestToActivitiesFailed = 27126;
        public const int RESM_LOG_AssignResourceRequestToActivitiesSuccess = 27127;
        /// <summary>
        /// `RESM_LOG_AssignResourceRequestToActivitiesSuccessMulti` is 27128, the highest value in
        /// the class. It follows the plain Success name at 27127.
        /// </summary>
        public const int RESM_LOG_AssignResourceRequestToActivitiesSuccessMulti = 27128;
    }
}
