/*
 * Gathers machine details once per process and exposes them as read-only properties for report
 * payloads. The first Instance access constructs the object and runs ReadInfo. ReadInfo queries
 * WMI for hardware, OS and network data, reads culture and time zone from .NET, and takes a MAC
 * address from the first running network adapter. A failed WMI read leaves that value at its
 * default: null for strings, zero for numbers.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Globalization;
using System.Management;
using System.IO;

namespace ZenveTor.Utils
{
    public class LocalInfoReader
    {
        private static LocalInfoReader localInfoReader;

        public static LocalInfoReader Instance { get 
            {
                if (localInfoReader == null)
                {
                    localInfoReader = new LocalInfoReader();
                    localInfoReader.ReadInfo();
                }

                return localInfoReader; 
            }
        }
        private LocalInfoReader()
        { 
        }

        public string MACAddress { get; private set; }
        public string IPAddress { get; private set; }
        public string TimeZone { get; private set; }
        public string Language { get; private set; }
        public string Country { get; private set; }
        public long UpdateTime { get; private set; }
        public long InstallTime { get; private set; }

        /// <summary>
        /// Category and OS are fixed strings, not read from the machine.
        /// </summary>
        public string Category => "desk";
        public string OS => "Windows";
        public string OSVersion { get; private set; }
        public string DeviceBrand { get; private set; }
        public string DeviceModels { get; private set; }
        public string PhysicalMemory { get; private set; }
        public int ScreenHeight { get; private set; }
        public int ScreenWidth { get; private set; }
        public string ScreenResolution { get; private set; }

        /// <summary>
        /// Takes the first interface with status Up, in the order the OS lists them, and formats
        /// its address as colon-separated uppercase hex. An Up interface with an empty physical
        /// address, such as loopback, yields "", which triggers the fallback to the machine UUID
        /// from Win32_ComputerSystemProduct. Any exception is swallowed, and whatever was found so
        /// far is returned, possibly empty.
        /// </summary>
        public string GetMacByNetworkInterface()
        {
            string macAddress = string.Empty;
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus == OperationalStatus.Up)
                    {
                        macAddress = BitConverter.ToString(nic.GetPhysicalAddress().GetAddressBytes()).Replace("-", ":");
                        break;
                    }
                }

                if (string.IsNullOrEmpty(macAddress))
                {
                    using (ManagementObjectSearcher query = new ManagementObjectSearcher(new SelectQuery("select * from Win32_ComputerSystemProduct")))
                    {
                        foreach (var item in query.Get())
                        {
                            using (item)
                            {
                                macAddress = item["UUID"].ToString();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception em)
            {
            }

            return macAddress;
        }
        /// <summary>
        /// 通过WMI查询信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="wmiScope">查询域</param>
        /// <param name="wmiObjName">查询对象名</param>
        /// <param name="wmiObjProperty">对象属性</param>
        /// <param name="condition">附加条件</param>
        /// <returns>返回属性值，不存在则返回泛型的默认值</returns>
        private T ReadByWMI<T>(string wmiScope, string wmiObjName, string wmiObjProperty, string condition = null)
        {
            // Arguments are concatenated into WQL as given. Returns the first non-null value. WMI
            // failures, a system without WMI included, and cast failures give default(T), and
            // other exceptions propagate.
            string wmiQuery;
            if (string.IsNullOrWhiteSpace(condition))
            {
                wmiQuery = "Select " + wmiObjProperty + " FROM " + wmiObjName;
            }
            else
            {
                wmiQuery = "Select " + wmiObjProperty + " FROM " + wmiObjName + " where " + condition;
            }

            try
            {
                // The cast below is a direct unbox, so T must match the CIM type exactly: ulong
                // for TotalPhysicalMemory and uint for the screen sizes.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiScope, wmiQuery))
                using (ManagementObjectCollection collection = searcher.Get())
                {
                    T result = default(T);

                    foreach (ManagementObject obj in collection)
                    {
                        using (obj)
                        {
                            object o = obj[wmiObjProperty];

                            if (o != null)
                            {//.存在才转换
                                result = (T)o;

                                return result;
                            }
                        }
                    }

                    return result;
                }
            }
            catch (ManagementException)
            {
                System.Console.WriteLine(@"查询失败");
            }
            catch (InvalidCastException)
            {
                System.Console.WriteLine(@"转换值失败");
            }
            catch (PlatformNotSupportedException)
            {
            }
            return default(T);
        }

        private void ReadInfo()
        {
            DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            //主板之类
            var DeviceBrand = ReadByWMI<string>("root\\cimv2", "Win32_Computersystem", "Manufacturer");


            var DeviceModels = ReadByWMI<string>("root\\cimv2", "Win32_Computersystem", "Model");

            var PhysicalMemory = ReadByWMI<ulong>("root\\cimv2", "Win32_Computersystem", "TotalPhysicalMemory");


            // Takes the first monitor instance with a non-null ScreenHeight; if there is none, the
            // value is 0.
            var ScreenHeight = ReadByWMI<uint>("root\\cimv2", "Win32_DesktopMonitor", "ScreenHeight");

            var ScreenWidth = ReadByWMI<uint>("root\\cimv2", "Win32_DesktopMonitor", "ScreenWidth");

            // Country holds the full UI culture name, such as "en-US", and Language holds its
            // two-letter part, "en".
            var Country = CultureInfo.CurrentUICulture.Name;

            var Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            // StandardName is the zone's display name for standard time, not an offset value.
            var TimeZone = TimeZoneInfo.Local.StandardName;
            
            var OSVersion = ReadByWMI<string>("root\\cimv2", "Win32_OperatingSystem", "Version");
            var OSArc = ReadByWMI<string>("root\\cimv2", "Win32_OperatingSystem", "OSArchitecture");


            // The condition keeps only IP-enabled adapters that have a MAC. IPAddress comes back
            // as a string array, and its first element is used.
            var IpAddress = ReadByWMI<string[]>("root\\cimv2", "Win32_NetworkAdapterConfiguration ", "IPAddress", "IPEnabled  = true and MacAddress is not null");
            this.MACAddress = GetMacByNetworkInterface();
            if (IpAddress != null && IpAddress.Length > 0)
            {
                this.IPAddress = IpAddress[0];
            }


            // Both reads must succeed, otherwise OSVersion stays null; the version and the
            // architecture are joined with a dash.
            if (OSVersion != null && OSArc != null)
            {
                this.OSVersion = OSVersion + "-" + OSArc;
            }

            this.TimeZone = TimeZone;
            this.Language = Language;
            this.Country = Country;
            this.ScreenHeight = (int)ScreenHeight;
            this.ScreenWidth = (int)ScreenWidth;

            // Bytes are divided by 1024 twice in integer math, then by 1024.0, and the result is
            // rounded up. Example: 17,054,425,088 bytes → 16,264 → 15.88 → "16GB". A failed read
            // gives "0GB".
            this.PhysicalMemory = Math.Ceiling((PhysicalMemory / 1024 / 1024 / 1024.0)).ToString() + "GB";

            this.DeviceModels = DeviceModels;
            this.DeviceBrand = DeviceBrand;
        }

    }
}
