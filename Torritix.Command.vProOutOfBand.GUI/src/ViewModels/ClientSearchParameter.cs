/*
 * Client fields a search can target; HostName is the zero default.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public enum ClientSearchParameter
    {
        HostName,
        DomainName,
        Model,
        OsName,
        ServiceTag
    }
}
