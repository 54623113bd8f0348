using System;
using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// This is the callback handler for discovery progress, that will get called every time 
    /// discovery processes one host.
    /// </summary>
    /// <param name="system">The host system that is currently on discovery</param>
    public delegate void DiscoveryProgressCallback(DiscoveredSystem system);

    /// <summary>
    /// This is the callback handler for discovery completion. This will be called when discovery is complete
    /// for one subnet. One discovery thread at any given time will process only one subnet. i.e ScanRange object.
    /// </summary>
    /// <param name="isComplete">Is the discovery complete for the given subnet</param>
    public delegate void DiscoveryCompleteCallback(bool isComplete);

    /// <summary>
    /// This is the callback handler in case there is a fatal error in discovery that has to stop discovery
    /// </summary>
    /// <param name="discoveryException">The stop discovery exception encountered by discovery thread</param>
    public delegate void DiscoveryFatalErrorCallback(Exception discoveryException);
}
