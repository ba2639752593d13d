using System;
using System.ServiceModel;
using Welvarix.BizBase.MatlabWcfServices;

namespace Welvarix.MatlabServiceHost
{
    /// <summary>Hosts the MATLAB service at the endpoint of its config until Enter is pressed.</summary>
    internal static class Program
    {
        private static int Main()
        {
            var host = new ServiceHost(typeof(MatlabService));
            // One service object and one call at a time: the MATLAB engine behind it is shared.
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.Single;
            host.Open();
            foreach (var endpoint in host.Description.Endpoints)
                Console.WriteLine("MatlabService listening at " + endpoint.Address);
            Console.WriteLine("Press Enter to stop.");
            Console.ReadLine();
            host.Close();
            return 0;
        }
    }
}
