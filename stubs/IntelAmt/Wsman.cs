// STAND-IN for Intel's AMT SDK (Intel.Management.Wsman) and the AMT firmware of each client.
// Written from the project's calls only. A connection talks to the simulated AMT client of its
// address (SimulatedClient), not to a device.
namespace Intel.Management.Wsman
{
    /// <summary>
    /// A WS-Management connection to one AMT client.
    /// </summary>
    public interface IWsmanConnection
    {
        string Address { get; set; }

        string Username { get; set; }

        string Password { get; set; }

        string AuthenticationScheme { get; set; }

        void Close();
    }

    public class WsmanConnection : IWsmanConnection
    {
        public string Address { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string AuthenticationScheme { get; set; }

        public void Close()
        {
        }
    }
}
