/*
 * Runs the RIA web service host as a console program. Before the services open, it titles the
 * console, prints a banner and any current database connection string, and subscribes so that
 * later database connections are printed too. After the base host opens, it lists each base
 * address the main service listens on.
 */
using System;
using System.Reflection;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Console = System.Console;


namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class ConsoleRiaWebServiceHost : RiaWebServiceHost
    {
        public override void Start()
        {
            Console.Title = string.Empty;
            InitConsole();

            string connectionString = RiaFramework.RiaServices.EntityService.GetConnectionString();

            if (!String.IsNullOrEmpty(connectionString))
            {
                Console.WriteLine(string.Format("Connected to Database with ConnectionString '{0}'.\n", connectionString));
            }

            // Subscribing after the direct print means a connection already made is printed once
            // here, and each later ConnectedToDataBase event prints the string again.
            RiaFramework.RiaServices.EntityService.ConnectedToDataBase += PrintConnectionString;

            base.Start();
        }

        static void InitConsole()
        {
            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();

            Console.Title = string.Format("{0} {1}", assemblyName.Name, ProductInfo.ProductVersion);

            // Ctrl+C is read as ordinary key input instead of ending the process.
            Console.TreatControlCAsInput = true;

            Console.WriteLine(string.Format("{0} RIA WebService Host", assemblyName.Name));
            Console.WriteLine("--------------------------------------------------------------");
        }

        protected override void OpenServiceHost()
        {
            base.OpenServiceHost();

            // This must follow the base call, because ServiceHost is only assigned inside
            // base.OpenServiceHost.
            foreach (Uri baseAddress in ServiceHost.BaseAddresses)
            {
                Console.WriteLine(string
                    .Format("Webservice listening on base address '{0}'.", baseAddress));
            }

            Console.WriteLine();
        }

        static void PrintConnectionString(object sender, EventArgs eventArgs)
        {
            string connectionString = RiaFramework.RiaServices.EntityService.GetConnectionString();

            Console.WriteLine(string.Format("Connected to Database with ConnectionString '{0}'.\n", connectionString));
        }
    }
}
