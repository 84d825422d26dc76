// Stands in for the phone's Microsoft.Phone.Net.NetworkInformation.NetworkInterface: the kind of network the
// device is on, answered from .NET's own System.Net.NetworkInformation. Its NetworkInterfaceType is .NET's enum,
// so files that import both namespaces name one enum.
namespace Microsoft.Phone.Net.NetworkInformation
{
    using System.Linq;
    using System.Net.NetworkInformation;
    using NetInterface = System.Net.NetworkInformation.NetworkInterface;

    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get
            {
                NetInterface up = NetInterface.GetAllNetworkInterfaces().FirstOrDefault(
                    n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return up == null ? NetworkInterfaceType.Unknown : up.NetworkInterfaceType;
            }
        }
    }
}
