// STAND-IN: starts the simulated AMT web server on the addresses given (see SimulatedListener).
namespace Intel.Manageability.Simulation
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            SimulatedListener.Run(args);
        }
    }
}
