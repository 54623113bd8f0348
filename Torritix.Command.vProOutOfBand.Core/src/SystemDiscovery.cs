/*
 * Finds systems on the network through AmtDiscovery and keeps the list of available systems in
 * storage. StartSearch passes its callbacks to a second instance, which either scans an explicit
 * IP range or looks up computer accounts in the directory and uses the lowest and highest of their
 * resolved addresses as the range ends. Events from either path arrive in
 * Discover_OnDiscoveryEvent. That handler reports each TLS system through the progress callback
 * and signals completion when the scan finishes. The remaining public methods read, add and remove
 * stored systems, and each opens its own Storage instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;

using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Utils;
using Torritix.Command.vProOutOfBand.Utils.Settings;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Execution.AMTUtils;
using Torritix.Command.vProOutOfBand.Core.Repository;
using System.Threading;
using System.DirectoryServices;
using System.Net.NetworkInformation;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// CLS Description: System Discovery class
    /// </summary>
    public class SystemDiscovery
    {
        /// <summary>
        /// Receives each TLS system found during a scan. It is set by the three-argument
        /// constructor or by StartSearch and stays null with the parameterless constructor, so its
        /// one invocation checks for null first.
        /// </summary>
        private DiscoveryProgressCallback _discoveryProgressCallBack;

        /// <summary>
        /// System Discovery completed call back
        /// </summary>
        private DiscoveryCompleteCallback _discoveryCompleteCallback;

        /// <summary>
        /// System Discovery failed with error
        /// </summary>
        private DiscoveryFatalErrorCallback _discoveryErrorCallback;

        /// <summary>
        /// Constructor function
        /// </summary>
        public SystemDiscovery()
        {
        }

        /// <summary>
        /// SystemDiscovery Constructor with discovery properties
        /// </summary>
        /// <param name="discoveryProgress">Discovery progress count</param>
        /// <param name="discoveryComplete">Discovery complete</param>
        /// <param name="discoveryError">Dsicovery error</param>
        public SystemDiscovery(DiscoveryProgressCallback discoveryProgress, DiscoveryCompleteCallback discoveryComplete, DiscoveryFatalErrorCallback discoveryError)
        {
            // Combining a null field with += yields just the passed delegate, so each field ends
            // up holding exactly the argument given, null included.
            this._discoveryProgressCallBack += discoveryProgress;
            this._discoveryCompleteCallback += discoveryComplete;
            this._discoveryErrorCallback += discoveryError;
        }

        /// <summary>
        /// Getting list of existing systems
        /// </summary>
        /// <returns>List of exsiting systems found</returns>
        public List<DiscoveredSystem> GetExistingSystems()
        {
            // Returned on every path, so callers get an empty list instead of null when storage
            // does not initialise, yields nothing or throws. After an exception partway through
            // the loop, it holds the systems mapped so far.
            List<DiscoveredSystem> systems = new List<DiscoveredSystem>();
            try
            {
                Storage storage = new Storage(true);

                // Stored systems are read only when storage initialised; otherwise the empty list
                // is returned.
                if (storage is IStorage && storage.InitSuccessful)
                {
                    IEnumerable<DiscoveredSystem> result = storage.GetDiscoveredSystems();
                    if (result == null)
                    {
                        return systems;
                    }
                    else
                    {
                        // Codes are rewritten in place on each returned object: "0" becomes
                        // "None", "1" becomes "TLS", and any other value passes through unchanged.
                        foreach (DiscoveredSystem system in result)
                        {
                            //table lookup for status
                            if (system.Provisioned == "0")
                                system.Provisioned = "None";
                            if (system.Provisioned == "1")
                                system.Provisioned = "TLS";
                            systems.Add(system);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so the caller cannot tell it apart from an
                // empty store.
                Log.Write(LogLevelEnum.Error, ex, "CSD-GES01");
            }

            return systems;
        }

        /// <summary>
        /// Removing from available systems list
        /// </summary>
        /// <param name="selectedClients">List of selected systems</param>
        public void RemoveFromAvailableSystems(IEnumerable<DiscoveredSystem> selectedClients)
        {
            try
            {
                // Only host names are passed on, so storage removes the systems by host name.
                List<string> HostName = new List<string>();
                Storage storage = new Storage(true);
                foreach (DiscoveredSystem endPoint in selectedClients)
                {
                    HostName.Add(endPoint.HostName);
                }

                storage.CleanTorritix_OOBSystems(HostName);
            }
            catch (Exception ex)
            {
                // Unlike the other list methods, this one logs the failure and then rethrows it to
                // the caller. A null selectedClients throws in the foreach and also ends up here.
                Log.Write(LogLevelEnum.Error, ex, "CSD-RFAS01");
                throw ex;
            }
        }

        /// <summary>
        /// Queries and stores each selected system, and returns at the first client that fails. It
        /// returns ConnectionFailure when the query reports it, SecurityError when the query throws
        /// NullReferenceException, and Error for any other exception. Clients stored before the
        /// failure stay stored. An empty sequence gives Success.
        /// </summary>
        public SystemDiscoveryAddResultType AddToAvailableSystems(bool clear, IEnumerable<DiscoveredSystem> selectedClients)
        {
            Storage storage = new Storage(true);
            if (!(storage is IStorage))
            {
                return SystemDiscoveryAddResultType.Error;
            }

            // Clearing happens before any client is queried, so the old list is gone even if the
            // first query fails.
            if (clear)
            {
                storage.ClearTorritix_OOBSystems();
            }

            int currentClientCount = 0;
            foreach (DiscoveredSystem currentClient in selectedClients)
            {
                DiscoveredSystem CurrentClient = currentClient;
                currentClientCount++;
                try
                {
                    // A fresh storage for each client supplies the connection settings; the outer
                    // storage is the one read and written below.
                    Storage storage1 = new Storage(true);
                    Connection connection1 = storage1.GetConnection();

                    Log.Write(LogLevelEnum.Verbose, "CSD-ASD01", "HostName:" + CurrentClient.HostName);

                    // The connection targets the IP address unless its Tls flag is set, in which
                    // case the host name is used instead.
                    connection1.NetworkAddress = CurrentClient.IPAddress;
                    if (connection1.Tls)
                    {
                        connection1.NetworkAddress = CurrentClient.HostName;
                    }

                    Client client1 = new Client(CurrentClient.IPAddress);
                    SystemInfo systemInfo1 = new SystemInfo(client1);

                    try
                    {
                        QuerySystemInfo query1 = new QuerySystemInfo();
                        TaskResults taskResult1 = query1.GetSystemInfo(connection1, systemInfo1);

                        // Only ConnectionFailure ends the method here. Other result codes fall
                        // through, and the system is stored with whatever the query filled in.
                        if (taskResult1.ResultCode == TaskResultCode.ConnectionFailure)
                        {
                            return SystemDiscoveryAddResultType.ConnectionFailure;
                        }
                    }
                    catch (NullReferenceException nullEx1)
                    {
                        Log.Write(LogLevelEnum.Error, "CSD-ASD04", "Invalid connection information \n {0}", nullEx1.Message);

                        return SystemDiscoveryAddResultType.SecurityError;
                    }

                    // From here the host name is the system's network address, and both the split
                    // and the duplicate check below use it.
                    systemInfo1.NetworkAddress = CurrentClient.HostName.ToString();

                    // When the device reports no host or domain, the name is split at the first
                    // dot only. "pc01.corp.example.com" gives host "pc01" and domain
                    // "corp.example.com". A name without a dot gets an empty domain name.
                    if (String.IsNullOrEmpty(systemInfo1.HostName) || String.IsNullOrEmpty(systemInfo1.DomainName))
                    {
                        string[] strArr = systemInfo1.NetworkAddress.Split(new char[] { '.' }, 2, StringSplitOptions.None);
                        systemInfo1.DomainName = strArr.Length > 1 ? strArr[1] : String.Empty;
                        systemInfo1.HostName = strArr[0];
                    }
                    // A system already stored under this address is left untouched, so repeated
                    // adds neither duplicate it nor refresh its data.
                    if (storage.GetSystemInfo(systemInfo1.NetworkAddress.ToString()) == null)
                    {
                        storage.SetSystemInfo(systemInfo1);
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(LogLevelEnum.Error, "CSD-ASD02", "Unknown error while discovering system \n {0}", ex.Message);
                    return SystemDiscoveryAddResultType.Error;
                }
            }
            return SystemDiscoveryAddResultType.Success;
        }

        /// <summary>
        /// With DNS false, both addresses are parsed and handed to a range scan. An empty or
        /// malformed address, such as the StartSearch default "", makes Parse throw FormatException
        /// to the caller. With DNS true, the addresses are ignored and the directory lookup
        /// supplies the range.
        /// </summary>
        private void DiscoverExecute(bool DNS, string startAddress, string endAddress)
        {
            if (!DNS)
            {
                System.Net.IPAddress startip = System.Net.IPAddress.Parse(startAddress);
                System.Net.IPAddress endip = System.Net.IPAddress.Parse(endAddress);
                byte[] addr = startip.GetAddressBytes();
                byte[] endaddress = endip.GetAddressBytes();

                AmtDiscovery discovery = new AmtDiscovery();
                // Events from the scan, including the finished event, arrive in
                // Discover_OnDiscoveryEvent.
                discovery.OnDiscoveryEvent += new AmtDiscovery.AmtDiscoveryEventHandler(Discover_OnDiscoveryEvent);
                discovery.Start(startip, endip);
            }
            else
            { 
                getAllEntriesfromDNS();
            }
        }
                
                
           
        private void getAllEntriesfromDNS()
        {
            Log.Write(LogLevelEnum.Error, "CSD-GAD01", "Start - Get all entries from DNS");
            List<Defs.DiscoveredSystem> dicoveredSystems = new List<DiscoveredSystem>();	
                        
            // These lookups sit outside the try, so a failure here propagates to the caller
            // without the completion callback. The fully qualified name is used both as the LDAP
            // server and as the name skipped below.
            string hostServer = System.Net.Dns.GetHostEntry(System.Environment.MachineName).HostName;
            // The local machine's DNS domain is appended to every computer name found.
            string domainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            DirectoryEntry _rootDirectoryEntry = new DirectoryEntry("LDAP://" + hostServer);

            try
            {
                Log.Write(LogLevelEnum.Error, "CSD-GAD02", "Start Discovery");
                DirectorySearcher _directorySearcher = new DirectorySearcher(_rootDirectoryEntry);
                _directorySearcher.Filter = "(objectClass=computer)";
                // Extends the client-side timeout by 1000 seconds over its previous value.
                _directorySearcher.ClientTimeout = _directorySearcher.ClientTimeout.Add(TimeSpan.FromSeconds(1000));
                SearchResultCollection results = _directorySearcher.FindAll();
                _directorySearcher.Dispose();
                
                SortedList blist_IP_hostname = new SortedList(new NumericIPAddressComparer());
                foreach (SearchResult result in results)
                {

                    // Remove(0, 3) drops the first three characters of the entry name, so
                    // "CN=PC01" with domain corp.local yields "pc01.corp.local".
                    string hostname_without_CN = result.GetDirectoryEntry().Name.ToString().Remove(0, 3);
                    string hostname = hostname_without_CN +"."+ domainName;
                    hostname = hostname.ToLower();

                        //Bypass the local host server
                        if (hostname.ToLower()==hostServer.ToLower())
                        {
                            // The names are compared case-insensitively, so the machine running
                            // the search is left out when its directory name matches its own DNS
                            // name.
                            Log.Write(LogLevelEnum.Verbose, "CSD-GAD03", "Bypassing the host server");
                        }
                        else
                        {
                            try
                            {
                                // Only the first resolved address is kept. A name that does not
                                // resolve throws SocketException and is skipped, while other
                                // exceptions end the whole lookup through the outer catch.
                                System.Net.IPAddress[] hostIPAddress = System.Net.Dns.GetHostAddresses(hostname);
                                Log.Write(LogLevelEnum.Verbose, "CSD-GAD04", "IP Address : " + System.Net.Dns.GetHostAddresses(hostname)[0].ToString() + " Hostname:" + hostname);
                                // if discovery already includes that IP address DO NOT add.. 
                                if (!blist_IP_hostname.ContainsKey(hostIPAddress[0].ToString()))
                                {
                                    // A later host that shares an address is dropped, because Add
                                    // would throw on a duplicate key.
                                    blist_IP_hostname.Add(hostIPAddress[0].ToString(), hostname);
                                }
                            }
                            catch (System.Net.Sockets.SocketException)
                            {
                                Log.Write(LogLevelEnum.Verbose, "CSD-GAD05", "Skipped Adding System To the List- " + hostname);
                            }
                        }
                
                }
                Log.Write(LogLevelEnum.Error, "CSD-GAD06", "Number of Systems discovered: " + blist_IP_hostname.Count);
                
                try
                {
                    AmtDiscovery discovery = new AmtDiscovery();
                    // With no resolved hosts, GetKey(0) throws an exception other than
                    // SocketException. The outer catch then logs it and still reports completion
                    // with true.
                    System.Net.IPAddress startip = System.Net.IPAddress.Parse(blist_IP_hostname.GetKey(0).ToString());
                    System.Net.IPAddress endip = System.Net.IPAddress.Parse(blist_IP_hostname.GetKey(blist_IP_hostname.Count - 1).ToString());

                    discovery.OnDiscoveryEvent += new AmtDiscovery.AmtDiscoveryEventHandler(Discover_OnDiscoveryEvent);
                    discovery.Start(startip, endip);
                }
                catch (SocketException exp)
                {
                    Log.Write(LogLevelEnum.Error, "CSD-GAD07", "Skipped adding system to the available list - Socket Exception: " + exp.Message);
                }
                catch (ThreadAbortException)
                {
                }
    
                Log.Write(LogLevelEnum.Error, "CSD-GAD08", "Discovery Complete");
            }
            catch (Exception ex)
            {
                // Failures of the directory search, including the empty case above, are logged and
                // reported to the completion callback with true.
                Log.Write(LogLevelEnum.Verbose, ex.Message, "CSD-GAD09");

                if (this._discoveryCompleteCallback != null)
                {
                    // The field is copied to a local before the call, so a reassignment between
                    // the check and the call cannot lead to invoking null.
                    var discoveryCompleteLocal = this._discoveryCompleteCallback;
                    if (discoveryCompleteLocal != null)
                    {
                        discoveryCompleteLocal(true);
                    }
                }
            }
            finally
            {
                // Close releases the directory entry on success and on failure alike.
                if (_rootDirectoryEntry != null)
                {
                    _rootDirectoryEntry.Close();
                }
            }

            Log.Write(LogLevelEnum.Verbose, "CSD-GAD10", "DNS retrieval of systems complete");
        }

        /// <summary>
        /// Method triggered on Amt Discovery
        /// </summary>
        /// <param name="amtDiscovery">Amt discovery status</param>
        /// <param name="ep">System details</param>
        /// <param name="e">Wait status</param>
        /// <param name="computer">Discovered systems</param>
        private void Discover_OnDiscoveryEvent(AmtDiscovery amtDiscovery, System.Net.IPEndPoint ep, AmtDiscovery.AmtDiscoveryEvent e, AmtDiscovery.AmtDiscoveredComputer computer)
        {
            // Any exception raised in the handler is logged at verbose level and is not passed
            // back to AmtDiscovery.
            try
            {
                // The event is compared by its name as text. On the finished event, the discovery
                // is stopped and completion is reported, and the same event's computer, if any, is
                // still examined below.
                if (this.isDiscoveryComplete(e.ToString(), amtDiscovery))
                {
                    if (this._discoveryCompleteCallback != null)
                    {
                        var discoveryCompleteLocal = this._discoveryCompleteCallback;
                        if (discoveryCompleteLocal != null)
                        {
                            discoveryCompleteLocal(true);
                        }
                    }
                }

                //check if TLS is provisioned by default since discovery is done with the FQDN and not the IP address
                if (computer != null && computer.UseTls)
                {
                    // TLS provisioned system found
                    Log.Write(LogLevelEnum.Error, "CSD-DODE01", "TLS provisioned system discovered.");

                    // AddtoList
                    DiscoveredSystem discoveredSystem = new DiscoveredSystem(computer.Hostname.ToString(), computer.AmtRev.ToString()+"."+computer.AmtRevMin.ToString(), computer.Hostname.ToString(), string.Empty, string.Empty,string.Empty, "true");

                    // The system built above goes to the progress callback, with its version
                    // joined from the two revision numbers (AmtRev 7 and AmtRevMin 1 give "7.1").
                    // Systems without TLS are not reported.
                    if (_discoveryProgressCallBack != null)
                    {
                        var discoveryProgressLocal = this._discoveryProgressCallBack;
                        if (discoveryProgressLocal != null)
                        {
                            discoveryProgressLocal(discoveredSystem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Verbose, ex, "CSD-DODE02");
            }
        }

        /// <summary>
        /// Checks Discovery complete status
        /// </summary>
        /// <param name="status">Discovery completion status</param>
        /// <param name="discovery">Discovery</param>
        /// <returns>Discovery complete status</returns>
        private bool isDiscoveryComplete(string status, AmtDiscovery discovery)
        {
            // Matches the event name exactly and case-sensitively; every other event returns
            // false.
            if (String.Equals(status, "DiscoveryFinished"))
            {
                try
                {
                    // A failure to stop is logged and ignored, so completion is still reported.
                    discovery.Stop();
                }
                catch (Exception ex)
                {
                    Log.Write(LogLevelEnum.Verbose, ex, "CSD-IDC01");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The assignment expressions store the callbacks on this instance and also hand them to a
        /// new SystemDiscovery. That new instance runs the search and is not kept, so its events
        /// reach the callbacks through its own fields.
        /// </summary>
        public void StartSearch(DiscoveryProgressCallback progress, DiscoveryFatalErrorCallback error, DiscoveryCompleteCallback complete, bool isDNS, string ipStartAddress = "", string ipEndAddress = "")
        {
            SystemDiscovery systemDiscovery = new SystemDiscovery(this._discoveryProgressCallBack = progress, this._discoveryCompleteCallback = complete, this._discoveryErrorCallback = error);
            systemDiscovery.DiscoverExecute(isDNS,  ipStartAddress,  ipEndAddress);
        }

        /// <summary>
        /// Orders IP address strings by their numeric address bytes.
        /// </summary>
        private class NumericIPAddressComparer : IComparer
        {
            /// <summary>
            /// Compares two IP address strings byte by byte, most significant byte first. A
            /// malformed string makes Parse throw FormatException.
            /// </summary>
            public int Compare(object x, object y)
            {
                byte[] a = System.Net.IPAddress.Parse((string)x).GetAddressBytes();
                byte[] b = System.Net.IPAddress.Parse((string)y).GetAddressBytes();
                // Addresses of different lengths are ordered by length, so every 4-byte IPv4
                // address sorts before any 16-byte IPv6 address.
                if (a.Length != b.Length)
                {
                    return a.Length.CompareTo(b.Length);
                }
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] != b[i])
                    {
                        return a[i].CompareTo(b[i]);
                    }
                }
                // Identical bytes count as an equal key, which lets ContainsKey find a repeated
                // address.
                return 0;
            }
        }
    }
}
