namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// ViewData for generic copy to clipboard dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class GenericCopyToClipboardDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// The text that will be copied to the clipboard.
        /// </summary>
        [DataMember]
        public string TextToCopy { get; set; }

        /// <summary>
        /// The message that will be logged to infolog upon success.
        /// </summary>
        [DataMember]
        public string SuccessLocalizationKey { get; set; }

        /// <summary>
        /// The message that will be logged to Error upon failiure.
        /// </summary>
        [DataMember]
        public string FailueLocalizationKey { get; set; }

        /// <summary>
        /// The title of the messagedialog. So this can be adjusted, to tell the user, i.e. what was copied to the clipboard.
        /// </summary>
        [DataMember]
        public string TitleKey { get; set; }

        /// <summary>
        /// Indicates whether the <see cref="TextToCopy"/> is a JSON or a plain text. JSON yields nicer format upon pasting.
        /// </summary>
        [DataMember]
        public bool IsJsonText { get; set; }
        #endregion
    }
}
