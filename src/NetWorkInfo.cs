/*
 * Picks one network adapter's physical address as a string. It walks
 * NetworkInterface.GetAllNetworkInterfaces in order and logs each adapter's Description.
 */
using UnityEngine;
using System;
using System.Net.NetworkInformation;

//该类获取本机网络信息
public class NetWorkInfo {

    public NetWorkInfo() { }

    //获取mac地址
    public static string GetMacAddress()
    {
        string physicalAddress = string.Empty;
        NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
       
        foreach (NetworkInterface adaper in interfaces)
        {
            Utility.DebugLog("adaper.Description:" + adaper.Description);
            // An adapter described exactly "en0" wins at once. Otherwise the first non-empty
            // address wins. With none found, an empty string is returned.
            if (adaper.Description == "en0")
            {
                physicalAddress = adaper.GetPhysicalAddress().ToString();
                break;
            }
            else
            {
                physicalAddress = adaper.GetPhysicalAddress().ToString();
                if (physicalAddress != String.Empty)
                {
                    break;
                }
            }
        }
        Utility.DebugLog("physicalAddress : " + physicalAddress);
        return physicalAddress;
    }
}
