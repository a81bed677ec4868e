using System;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension
{
    /// <summary>
    /// Base for loadable extensions. Name, description and author come from the subclass's assembly
    /// attributes, not from the base assembly.
    /// </summary>
    public abstract class ServiceExtensionBase : IServiceExtension
    {
        public delegate void ExtensionOutputEventHandler(IServiceExtension sender, string outputString);

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceExtensionBase));

        private readonly string _name;
        private readonly string _description;
        private readonly string _author;

        public event ExtensionOutputEventHandler ExtensionOutputEvent;

        // returns the product name of the extension
        public string Name
        {
            get
            {
                return _name;
            }
        }

        // returns a short extension description
        public string Description
        {
            get
            {
                return _description;
            }
        }

        // returns the extension author
        public string Author
        {
            get
            {
                return _author;
            }
        }

        public Version Version
        {
            get
            {
                // The assembly version of the concrete extension, since GetType returns the
                // derived type.
                return GetType().Assembly.GetName().Version;
            }
        }

        // returns the extension call priority
        public virtual int Priority
        {
            get
            {
                return 0;
            }
        }

        // internal setup of this base class
        protected ServiceExtensionBase()
        {
            // GetType in a constructor returns the most derived type, so these attributes are the
            // subclass assembly's.
            object[] attributes = GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);

            AssemblyProductAttribute assemblyProductAttribute = attributes.FirstOrDefault() as AssemblyProductAttribute;
            if (assemblyProductAttribute != null)
            {
                _name = assemblyProductAttribute.Product;
            }

            // Falls back to the assembly name when the product attribute is missing or empty.
            if (string.IsNullOrEmpty(_name))
            {
                _name = GetType().Assembly.GetName().Name;
            }

            attributes = GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);

            AssemblyDescriptionAttribute assemblyDescriptionAttribute = attributes.FirstOrDefault() as AssemblyDescriptionAttribute;
            _description = assemblyDescriptionAttribute == null ? string.Empty : assemblyDescriptionAttribute.Description;

            attributes = GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);

            AssemblyCompanyAttribute assemblyCompanyAttribute = attributes.FirstOrDefault() as AssemblyCompanyAttribute;
            _author = assemblyCompanyAttribute == null ? string.Empty : assemblyCompanyAttribute.Company;
        }

        // generate an output string using the specified format string and arguments
        protected void GenerateOutputFormat(string outputFormat, params object[] args)
        {
            GenerateOutput(string.Format(outputFormat, args));
        }

        // generate an output string
        protected void GenerateOutput(string outputString)
        {
            // The copy guards against a handler unsubscribing between the null check and the call.
            ExtensionOutputEventHandler copy = ExtensionOutputEvent;
            if (copy == null)
            {
                return;
            }

            // Each handler is called on its own, so one that throws does not stop the others. The
            // failure is logged by message only.
            foreach (ExtensionOutputEventHandler handler in copy.GetInvocationList().Cast<ExtensionOutputEventHandler>())
            {
                try
                {
                    handler.Invoke(this, outputString);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.Message);
                }
            }
        }

        // called after extension load and once before any other extension method is called 
        public virtual void Initialize()
        {
            // GenerateOutputFormat uses string.Format, so braces inside Author or Description are
            // passed as arguments and do not break the format.
            GenerateOutputFormat("Extension loaded. Author: {0}; Description: {1}", Author, Description);
        }

        // called on product server startup
        public virtual void OnServerStartUp()
        {
        }

        // called when product server had been started successfully 
        public virtual void OnServerStarted()
        {
        }

        // called to initiate product server shutdown
        public virtual void OnServerStop()
        {
        }

        // called on ObjectiF service start up
        public virtual void OnServiceStartUp(EndpointInformation endpointInformation)
        {
        }

        // called when ObjectiF service had been started
        public virtual void OnServiceStarted(EndpointInformation endpointInformation)
        {
        }

        // called to initiate ObjectiF service shutdown
        public virtual void OnServiceStop(EndpointInformation endpointInformation)
        {
        }

        // called when ObjectiF service had been stopped
        public virtual void OnServiceStopped(EndpointInformation endpointInformation)
        {
        }
    }
}
