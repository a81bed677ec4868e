/*
 * Flags enum naming the hooks an entity extension asks for: five single-bit hooks plus aliases
 * that reuse or combine those bits. Consumers test each bit with &, so a combined value such as
 * AfterInsertOrUpdate (0x4 | 0x8 = 0xC) selects the save hook and the update hook together.
 */
namespace Ixtevo.RiaFramework.RiaServices
{
    using System;

    /// <summary>
    /// The hooks an entity extension registers on its entity or wrapper type; one flag each
    /// (see EntityExtensionBase.SetExtensionDelegates and
    /// <see cref="EntityWrapperExtensionBase{TEntityWrapper}"/>).
    /// </summary>
    [Flags]
    public enum EntityExtensionType
    {
        None = 0,
        Validation = 0x1,
        DeleteEntity = 0x2,
        SaveEntity = 0x4,
        UpdateEntityProperty = 0x8,
        EntityLifecycleUpdated = 0x10,

        /// <summary>
        /// Aliases share the value of the hook they name, so they cannot be told apart at run time;
        /// ToString of such a value may return any of the names that share it.
        /// </summary>
        Validate = Validation,
        OnValidate = Validation,
        NotifyOnValidation = Validation,
        OnValidateExtension = Validation,
        Custom = Validation,
        OnDelete = DeleteEntity,
        Delete = DeleteEntity,
        OnSave = SaveEntity,
        OnUpdate = UpdateEntityProperty,
        AfterInsertOrUpdate = SaveEntity | UpdateEntityProperty,
        IElementLifeCycleExtension = DeleteEntity | SaveEntity | UpdateEntityProperty,
        UpdateTrace = SaveEntity | DeleteEntity,
        ValidationCreateCheck = SaveEntity,
        ValidationUpdateCheck = DeleteEntity,
        /// <summary>
        /// These two bits lie outside the five hook bits that
        /// EntityWrapperExtensionBase.SetExtensionDelegates tests, so they register nothing there.
        /// </summary>
        RiaServices = 0x20,
        Server = 0x40,
        OnSystemCreation = SaveEntity,
        OnSystemModification = SaveEntity | DeleteEntity,
        OnCommit = SaveEntity | DeleteEntity,
        AutoRevision = SaveEntity | DeleteEntity,
        UseCaseReference = DeleteEntity | SaveEntity | UpdateEntityProperty,
        ElementQualityAssessment = SaveEntity | UpdateEntityProperty | DeleteEntity,
        PreUpdate = UpdateEntityProperty,
        ObjectExtension = SaveEntity | DeleteEntity,
        ObjectSave = SaveEntity,
        OnHandlingOnlyNHEvents = DeleteEntity | SaveEntity | UpdateEntityProperty,
        RelationExtension = SaveEntity | DeleteEntity,
        Event = UpdateEntityProperty,
        Activity = UpdateEntityProperty | DeleteEntity,
        ActivityBudget = UpdateEntityProperty,
        Delta = UpdateEntityProperty,
        HourlyRate = SaveEntity | DeleteEntity | UpdateEntityProperty,
        PostExecutionOperation = SaveEntity | UpdateEntityProperty,
        WorkingDayExtension = SaveEntity | UpdateEntityProperty | DeleteEntity
    }
}
