/*
 * String constants naming model roles for the meta-transformer: PIM, PSM, their metamodels, and
 * source and target.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils.MetaTransformer
{
    public abstract class METATRANSFORMER_NAME
    {
        public const string PIM = "PIM";
        public const string PSM = "PSM";
        public const string PIMMETAMODEL = "PIM_Metamodel";
        public const string PSMMETAMODEL = "PSM_Metamodel";
        public const string SOURCE = "Source";
        public const string TARGET = "Target";
    }
}
