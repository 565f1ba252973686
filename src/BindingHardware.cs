using System.Net.NetworkInformation;

/// <summary>
/// 设备硬件信息
/// </summary>
public static class BindingHardware
{
    /// <summary>
    /// The MAC address of the first network adapter that has one, or "" where there is none.
    /// </summary>
    public static string GetMacAddress()
    {
        foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
                continue;
            }
            byte[] address = adapter.GetPhysicalAddress().GetAddressBytes();
            if (address.Length > 0)
            {
                return System.BitConverter.ToString(address);
            }
        }
        return string.Empty;
    }
}
