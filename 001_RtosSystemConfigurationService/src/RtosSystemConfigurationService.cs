/*
 * Topshelf service control whose start and stop callbacks do no work and report success to the
 * host.
 */
namespace RtosSystemConfigurationService
{
    using Topshelf;
    public class RtosSystemConfigurationService : ServiceControl
    {
        public bool Start(HostControl hostControl)
        {
            return true;
        }

        public bool Stop(HostControl hostControl)
        {
            return true;
        }
    }
}
