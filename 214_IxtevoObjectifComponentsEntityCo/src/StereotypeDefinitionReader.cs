using System.Windows.Forms;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;

using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;
using NHibernate.Linq.Functions;
using NHibernate.Proxy;


using System.Xml.Linq;
using System.IO;
using System.Reflection;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	//Note: This class can be extended to define/customize the StereotypeDefinition object being loaded during the deployment.
	//It inherits, Ixtevo.RiaFramework.RiaServices.StereotypeDefinitionReaderBase.  
    public class StereotypeDefinitionReader : Ixtevo.RiaFramework.RiaServices.StereotypeDefinitionReaderBase
	{
        /// <summary>
        /// Implementation should return the stereotype definition document as an <see cref="XDocument"/>.
        /// </summary>
        /// <returns></returns>
        public override XDocument GetStereotypeDefinitionDocument()
        {
            // The resource name must be this assembly's default namespace plus the embedded file
            // name. If the name does not match, the stream is null and XDocument.Load throws.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeDefinition.xml"))
            {
                // The whole document is read before the using block disposes the stream, so the
                // returned XDocument does not depend on the stream.
                return XDocument.Load(stream);
            }
        }

    }
}
