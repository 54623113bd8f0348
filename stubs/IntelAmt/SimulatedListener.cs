// STAND-IN for the web server of a client's AMT firmware: listens on AMT's ports 16992 (HTTP) and
// 16993 (TLS port; the stand-in speaks plain HTTP there too) of one address and answers each
// request with an HTTP header whose Server line names the AMT version of that address's
// simulated client, as AMT's web server does. Enough for discovery to find the client.
namespace Intel.Manageability.Simulation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    public class SimulatedListener : IDisposable
    {
        private readonly List<TcpListener> listeners = new List<TcpListener>();
        private readonly string host;

        public SimulatedListener(IPAddress address)
        {
            this.host = address.ToString();
            foreach (int port in new[] { 16992, 16993 })
            {
                TcpListener listener = new TcpListener(address, port);
                listener.Start();
                this.listeners.Add(listener);
                new Thread(() => this.Serve(listener)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                using (client)
                {
                    try
                    {
                        NetworkStream stream = client.GetStream();
                        stream.ReadTimeout = 2000;
                        stream.Read(new byte[4096], 0, 4096);
                        string version = SimulatedClient.Open(this.host).Instances.First(i => i.ClassName == "CIM_SoftwareIdentity" && i.Get("InstanceID") == "AMT FW Core Version").Get("VersionString");
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 401 Unauthorized\r\nServer: Intel(R) Active Management Technology " + version +
                            "\r\nWWW-Authenticate: Digest realm=\"Digest:" + this.host + "\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public void Dispose()
        {
            this.listeners.ForEach(l => l.Stop());
        }

        /// <summary>
        /// Starts a listener for each address given (127.0.0.x) and runs until it is stopped.
        /// </summary>
        public static void Run(string[] args)
        {
            List<SimulatedListener> running = args.Select(a => new SimulatedListener(IPAddress.Parse(a))).ToList();
            Console.WriteLine("Simulated AMT listening on " + string.Join(", ", args) + " ports 16992 and 16993");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
