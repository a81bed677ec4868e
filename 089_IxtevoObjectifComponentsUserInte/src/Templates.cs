using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    /// <summary>
    /// コントロールから利用する外部資源参照の生成を集約するクラス
    /// </summary>
    public class Templates
    {
        /// <summary>
        /// <see cref="TemplateKeys.ValidationErrorTemplate"/>を指定した<see cref="ComponentResourceKey"/>。
        /// </summary>
        public static ComponentResourceKey ValidationErrorTemplate
        {
            get
            {
                // The key equals another ComponentResourceKey with the same type and resource id.
                // A theme dictionary entry declared with typeof(Templates) and this enum value is
                // found even though each get creates a new instance.
                return new ComponentResourceKey(typeof(Templates), TemplateKeys.ValidationErrorTemplate);
            }
        }

        /// <summary>
        /// <see cref="ComponentResourceKey"/>で使用するリソース名
        /// </summary>
        /// <remarks>
        /// Unique ID of each component resource.
        /// ComponentResourceKey uses the unique value of a ComponentResourceKey to locate the actual resource. 
        /// For a system-provided DataTemplateKey, you might define new ComponentResourceKey types that are keyed by enumeration or
        /// other unique type that indicates the ComponentResourceKeyID for your system. 
        /// You can use whatever key values for your IDs, so long as the key value  is unique for each component resource and does not collide with
        /// the other resource resolution identifier key types, such as ThemeInfoKey. 
        /// </remarks>
        public enum TemplateKeys
        {
            /// <summary>
            /// 検証エラー表示用テンプレートのキー
            /// </summary>
            ValidationErrorTemplate
        }
    }
}
