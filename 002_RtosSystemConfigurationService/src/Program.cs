using System;
using System.ServiceProcess;
using Topshelf;

namespace RtosSystemConfigurationService
{
    static class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Welcome to the RtosSystemConfigurationService!");

            HostFactory.Run(x =>
            {
                x.Service<RtosSystemConfigurationService>();
                // If the service stops unexpectedly, Topshelf restarts it after one minute, which
                // runs the check and restore pass again.
                x.EnableServiceRecovery(r => r.RestartService(1));
                x.SetServiceName("RtosSystemConfigurationService");
                x.StartAutomatically();
            });
        }
    }
}
