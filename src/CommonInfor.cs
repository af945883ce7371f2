using System;
using System.Configuration;
using System.Management;

namespace KeyUtilities
{
    //**
    //* @brief  Region and machine facts shared by the program's parts.
    //*/
    public class CommonInfor
    {
        /// <summary>
        /// Region the program was set up for.
        /// </summary>
        public enum Region
        {
            VOA,
            NotVOA
        }

        /// <summary>
        /// The region named by the program's appSettings key "Region"; NotVOA when it names none.
        /// </summary>
        public static Region GetRegionEnumValue()
        {
            try
            {
                return (Region)Enum.Parse(typeof(Region), ConfigurationManager.AppSettings["Region"], true);
            }
            catch (Exception)
            {
                return Region.NotVOA;
            }
        }

        /// <summary>
        /// Set the service tag: the SerialNumber of Win32_SystemEnclosure. Left as it is when WMI has none.
        /// </summary>
        public void GetServiceTag(ref string serviceTag)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ManagementScope(), new ObjectQuery("SELECT * FROM Win32_SystemEnclosure")))
                using (ManagementObjectCollection moc = searcher.Get())
                {
                    foreach (ManagementObject mo in moc)
                    {
                        serviceTag = mo.Properties["SerialNumber"].Value.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
