// VCSystemInfo.cs
//
// Created: 12/01/12

using System;
using System.Runtime.InteropServices;
using System.Management;
using System.Collections.Generic;
using KeyUtilities;

namespace VCUtility
{
    /// <summary>
    /// Gathers hardware and operating-system details from WMI and a few Win32 calls into the public
    /// system and product dictionaries, keyed by display names read from a region-specific XML
    /// file. GetSystemInfo is the single entry point: under a lock it loads the name maps, then
    /// runs each collector in turn, and sets a flag so later calls do nothing. Every collector
    /// queries through OpenTable, which replaces the shared scope, searcher and collection fields,
    /// so collectors must run one after another and finish enumerating moc before the next query.
    /// Most failures are caught and reported as "n/a", and values whose key has no display name are
    /// dropped.
    /// </summary>
    public class VCSystemInfo
    {
        #region "Structures"
        // OS Info structure:
        //for GetVersionEx API fuction
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
  	    private struct OSVersionInfo
  	    {
  		    /// <summary>
  		    /// Field order and types mirror the native OSVERSIONINFO layout, so reordering or
  		    /// retyping them breaks marshaling; EditOSCaption sets this size field before calling
  		    /// GetVersionEx.
  		    /// </summary>
  		    public int dwOSVersionInfoSize;
  		    public int dwMajorVersion;
  		    public int dwMinorVersion;
  		    public int dwBuildNumber;
  		    public int dwPlatformId;
            /// <summary>
            /// Marshaled inline as a fixed 128-character buffer, matching the native structure's
            /// embedded array.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
  		    public string szCSDVersion;
  	    }
        #endregion


        #region "Constants"

        // WMI constants:
        private const string WMI_NAMESPACE_ROOT_WMI = @"ROOT\WMI";
        /// <summary>
        /// Queries are passed to OpenTable; the Win32_ComputerSystem query is reused by three
        /// collectors, each re-running it.
        /// </summary>
        private const string WQL_QUERY_PROCESSOR = "SELECT * FROM Win32_Processor";
        private const string WQL_QUERY_CACHEMEMORY = "SELECT * FROM Win32_CacheMemory";
        private const string WQL_QUERY_COMPUTERSYSTEM = "SELECT * FROM Win32_ComputerSystem";
        private const string WQL_QUERY_PHYSICALMEMORY = "SELECT * FROM Win32_PhysicalMemory";
        private const string WQL_QUERY_BIOS = "SELECT * FROM Win32_BIOS";
        private const string WQL_QUERY_OPERATINGSYSTEM = "SELECT * FROM Win32_OperatingSystem";
        private const string WQL_QUERY_SYSTEMENCLOSURE = "SELECT * FROM Win32_SystemEnclosure";
        // WMI property names constants:
        private const string SIWMI_PR_NAME = "Name";
        /// <summary>
        /// Property names looked up in ManagementObject.Properties; a name the WMI class lacks
        /// makes the lookup throw, which the collectors' catch blocks absorb.
        /// </summary>
        private const string SIWMI_PR_MAXCLOCKSPEED = "MaxClockSpeed";
        private const string SIWMI_CM_MAXCACHESIZE = "MaxCacheSize";
        private const string SIWMI_CS_MANUFACTURER = "Manufacturer";
        private const string SIWMI_CS_MODEL = "Model";
        private const string SIWMI_CS_TOTALPHYSICALMEMORY = "TotalPhysicalMemory";
        private const string SIWMI_CS_OEMINFO = "OEMStringArray";
        private const string SIWMI_PM_CAPACITY = "Capacity";
        private const string SIWMI_BI_VERSION = "Version";
        private const string SIWMI_BI_SERIALNUMBER = "SerialNumber";
        private const string SIWMI_BI_SMBIOSBIOSVERSION = "SMBIOSBIOSVersion";
        private const string SIWMI_OS_VERSION = "Version";
        private const string SIWMI_OS_CAPTION = "Caption";
        private const string SIWMI_OS_CSDVERSION = "CSDVersion";
        private const string SIWMI_OS_SERIALNUMBER = "SerialNumber";
        private const string SIWMI_OS_MSSMBIOS = "MSSMBios_RawSMBiosTables";
        private const string SIWMI_OS_ARCHITECTURE = "OSArchitecture";


        // DLL constants:
        private const int SM_MEDIACENTER = 87;   // GetSystemMetrics API SM_MEDIACENTER
        /// <summary>
        /// Platform id that GetVersionEx reports for NT-family systems; EditOSCaption compares
        /// dwPlatformId against it.
        /// </summary>
        private const int VER_PLATFORM_WIN32_NT = 2;     

        // IERROR constants:
        private const string IDS_OS_CAPTION_MCE = "Microsoft Windows XP Media Center Edition";

        #endregion

        #region "Fields"

        /// <summary>
        /// Maps a display name to a processor, memory or cache value; filled only through
        /// AddSystemValue, whose Add throws if two keys share a display name.
        /// </summary>
        public Dictionary<string, string> system = new Dictionary<string, string>();
        /// <summary>
        /// Maps a display name to a machine, BIOS or OS value; filled through AddProductValue,
        /// except meVer, which GetMeVerInfo overwrites by indexer.
        /// </summary>
        public Dictionary<string, string> product = new Dictionary<string, string>();
        /// <summary>
        /// Internal key to display name, loaded by LoadXML; stays empty or partial if the XML
        /// cannot be read, and then nothing is added to system.
        /// </summary>
        private Dictionary<string, string> systemName = new Dictionary<string, string>();
        private Dictionary<string, string> productName = new Dictionary<string, string>(); 

        /// <summary>
        /// Shared WMI state owned by OpenTable; each call disposes and replaces the previous
        /// searcher and collection.
        /// </summary>
        ManagementScope scope;
        ObjectQuery query;
        ManagementObjectSearcher searcher;
        ManagementObjectCollection moc;

        /// <summary>
        /// Read and written only inside the lock in GetSystemInfo.
        /// </summary>
        private bool _isSysInfoChecked = false;

        #endregion

        #region "Imports"

        /// <summary>
        /// Fills its argument with installed RAM in kilobytes; GetSystemMemory prefers this figure
        /// over the WMI total.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPhysicallyInstalledSystemMemory")]
        static private extern bool GetPhysicallyInstalledSystemMemory(ref ulong totalMemoryInKilobytes);

        // GetVersionEx API function:
        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx", CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
  	    static private extern bool GetVersionEx(ref OSVersionInfo osvi);

        // GetSystemMetrics API function:
        [DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = true)]
        static private extern int GetSystemMetrics(int nIndex);

        #endregion

        /// <summary>
        /// Mutable name and value pair with no link to the dictionaries or the collection methods.
        /// </summary>
        public class AdItem
        {
            private string strName;
            private string strValue;
            public AdItem(string name, string value)
            {
                strName = name;
                strValue = value;
            }

            public string ItemName
            {
                get { return strName; }
                set { strName = value; }
            }

            public string ItemValue
            {
                get { return strValue; }
                set { strValue = value; }
            }
        }
       
        #region "Method"
        /// <summary>
        /// Consturctor
        /// </summary>
        public VCSystemInfo()
        {
        }

        /// <summary>
        /// Reads langregion\&lt;RegionFolder&gt;\startup_content.xml under the application base
        /// directory, takes the System and Product children of its SystemInfor element, and adds
        /// each child's name and value attributes to systemName and productName. Any exception ends
        /// loading silently, so pairs added before the failure remain and the maps may be partial.
        /// A repeated name attribute makes Add throw and skips the rest.
        /// </summary>
        private void LoadXML()
        {
            VCCommonFunc cf = new VCCommonFunc();
            String xmlPath = AppDomain.CurrentDomain.BaseDirectory + "langregion\\" + cf.RegionFolder + "\\startup_content.xml";
            XMLWrapper xmlWrapper = new XMLWrapper();
            XMLWrapper dataXmlWrapper = new XMLWrapper();
            XMLWrapper sChild = new XMLWrapper();
            int j = 0;
           

            try
            {
                xmlWrapper.LoadXmlFile(xmlPath);
                dataXmlWrapper = xmlWrapper.FindChild("SystemInfor");
                sChild = dataXmlWrapper.FindChild("System");

                for (j = 0; j < sChild.NumChildren; j++)
                {
                    systemName.Add(sChild.GetChild(j).GetAttrValue("name"), sChild.GetChild(j).GetAttrValue("value"));
                }

                sChild = dataXmlWrapper.FindChild("Product");

                for (j = 0; j < sChild.NumChildren; j++)
                {
                    productName.Add(sChild.GetChild(j).GetAttrValue("name"), sChild.GetChild(j).GetAttrValue("value"));
                }

                // Reached only when every entry loaded without an exception.
                xmlWrapper.Clear();
            }
            catch (Exception)
            {
              
            }

            
        }

        /// <summary>
        /// Each call disposes the last searcher and collection and replaces the shared scope, query,
        /// searcher and collection. Callers must finish enumerating moc before the next call. A
        /// default ManagementScope targets the default WMI namespace. Success means only that no
        /// exception was thrown, and enumeration can still throw later.
        /// </summary>
        private bool OpenTable(string strQuery)
        {
            bool isSuccess = false;
            try
            {
                // The previous collection and searcher are released before the fields are
                // reassigned.
                if (moc != null)
                {
                    moc.Dispose();
                }
                if (searcher != null)
                {
                    searcher.Dispose();
                }
                scope = new ManagementScope();

                query = new ObjectQuery(strQuery);

                // And create the catalog WMI search interface.
                searcher = new ManagementObjectSearcher(scope, query);

                // Return the matching entries.
                moc = searcher.Get();

                if (moc != null)
                {
                    isSuccess = true;
                }
            }
            catch (Exception)
            {
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Treats the input as kilobytes and divides by 1024 while the value is at least 1024,
        /// advancing through the unit names. Example: 8388608 becomes 8192 and then 8, giving "8
        /// GBytes"; 1536 becomes 1.5, giving "1.50 MBytes"; 0 gives "0 KBytes".
        /// </summary>
        private string convertKByteToString(UInt64 nSize)
        {
            int i = 0;
            double fSize = 0f;
            string strUnit = string.Empty;
            string[] arrUnit = { @" KBytes", @" MBytes", @" GBytes", @" TBytes", @" PBytes" };

            fSize = Convert.ToDouble(nSize);

            for (i = 0; fSize >= 1024 && i < 5; fSize = fSize / 1024, i++);

            // A value with a fractional part prints with two decimals; whole values print with
            // none.
            if (fSize % 1 != 0)
            {
                strUnit = string.Format("{0:F2}" + arrUnit[i], fSize);
            }
            else
            {
                strUnit = string.Format("{0}" + arrUnit[i], fSize);
            }
            return strUnit;
        }

        /// <summary>
        /// Add a system value under its display name, if the key is known.
        /// </summary>
        private void AddSystemValue(string key, string value)
        {
            // Keys missing from the XML are dropped, so the XML decides which values appear and
            // under what names.
            if (systemName.ContainsKey(key))
            {          
                system.Add(systemName[key], value);
            }
        }

        /// <summary>
        /// Add a product value under its display name, if the key is known.
        /// </summary>
        private void AddProductValue(string key, string value)
        {
            // Same rule as AddSystemValue: unknown keys are dropped, and a repeated display name
            // makes Add throw.
            if (productName.ContainsKey(key))
            {
                product.Add(productName[key], value);
            }
        }


        /// <summary>
        /// Joins caption and service pack, or substitutes the fixed Media Center caption. If
        /// GetVersionEx fails, the version fields stay zero, the Media Center test fails and the
        /// generic join is used. An exception returns an empty string, which the caller reports as
        /// "n/a".
        /// </summary>
        private string EditOSCaption(string strOSCaption, string strOSSPVer)
        {
            string strEditedOSCaption = string.Empty;
 
  	        OSVersionInfo osversioninfo = new OSVersionInfo();

            try
            {
                // The OSVERSIONINFO structure must be initialized before the function call is made
                osversioninfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVersionInfo));
                GetVersionEx(ref osversioninfo);
             
                // Media Center detection requires an NT platform at version 5.1 and a nonzero
                // SM_MEDIACENTER metric; for example, 6.1 always takes the generic branch.
                if (osversioninfo.dwPlatformId == VER_PLATFORM_WIN32_NT &&
                    osversioninfo.dwMajorVersion == 5 &&
                    osversioninfo.dwMinorVersion == 1 &&
                    GetSystemMetrics (SM_MEDIACENTER) != 0)     // MCE OS
                {
                    strEditedOSCaption = EditOSCaptionForMCE(strOSCaption, strOSSPVer);
                }
                else
                {
                    // An empty service pack leaves a trailing space that GetOperatingSystemInfo
                    // removes with Trim.
                    strEditedOSCaption = strOSCaption + " " + strOSSPVer;                    
                }
            }
            catch (Exception)
            {
            }

            return strEditedOSCaption;
        }

        /// <summary>
        /// Discards the WMI caption entirely and keeps only the service-pack text.
        /// </summary>
        private string EditOSCaptionForMCE(string strOSCaption, string strOSSPVer)
        {
            return IDS_OS_CAPTION_MCE + " " + strOSSPVer;
        }

        /// <summary>
        /// Reads Name and MaxClockSpeed from every Win32_Processor instance, and the last instance
        /// wins. A null Name makes ToString throw; the catch keeps whatever values earlier
        /// instances set.
        /// </summary>
        private void GetProcessorInfo()
        {
            UInt64 nFreqMax = 0;
            string strCPUBrandName = string.Empty;   
            string strCPUClock = string.Empty;

            try
            {
                if (true == OpenTable(WQL_QUERY_PROCESSOR))
                {
                    foreach (ManagementObject mo in moc)
                    {
                        // Retrieve the CPU Brand Name
                        strCPUBrandName = mo.Properties[SIWMI_PR_NAME].Value.ToString();

                        // Calculate the MaxClockSpeed
                        nFreqMax = Convert.ToUInt64(mo.Properties[SIWMI_PR_MAXCLOCKSPEED].Value);
                        // MaxClockSpeed is in MHz, so 2400 becomes "2.40 GHz"; a zero speed gives
                        // "0.00 GHz", which is reported as "n/a" below.
                        strCPUClock = string.Format("{0:F2} GHz", nFreqMax/1000.0);
                    }
                }      
            }
            catch (Exception)
            {
            }
           

            // Set CPU Brand Name
            if (string.IsNullOrEmpty(strCPUBrandName))
            {
                strCPUBrandName = "n/a";
            }
            this.AddSystemValue("cpu", strCPUBrandName);

            // Set CPU Clock
            if(string.IsNullOrEmpty(strCPUClock) || strCPUClock.Equals("0.00 GHz"))
            {
                 strCPUClock = "n/a";
            }
            this.AddSystemValue("cpuClock", strCPUClock);
        }


        /// <summary>
        /// Computes memory two ways: sums Win32_ComputerSystem TotalPhysicalMemory in bytes and
        /// rounds it up to a multiple of 4 MB, then prefers the kilobyte figure from
        /// GetPhysicallyInstalledSystemMemory when that call succeeds.
        /// </summary>
        private void GetSystemMemory()
        {
            double fSize = 0;
            UInt64 nRetSize = 0;
            UInt64 nTotalMemorySize = 0;
 
            string strRetStr = string.Empty;
            string strPhysicallyInstalled = string.Empty;
      
           
            try
            {
                    if (true == OpenTable(WQL_QUERY_COMPUTERSYSTEM))
                    {
                        // Get Total Physical Size
                        foreach (ManagementObject mo in moc)
                        {
                            nTotalMemorySize += Convert.ToUInt64(mo.Properties[SIWMI_CS_TOTALPHYSICALMEMORY].Value);
                        }
                    }

                    // The first division is integer division on bytes. Example: 4,200,000,000
                    // bytes gives 4,101,562 KB, then 4005.43 MB, then 1001.36 groups of 4 MB,
                    // rounded up to 1002; the next line gives 4,104,192 KB, shown as "3.91
                    // GBytes".
                    fSize = Math.Ceiling(Convert.ToDouble(nTotalMemorySize / 1024) / 1024 / 4);
                    nRetSize = Convert.ToUInt64(fSize) * 1024 * 4;
                    strRetStr = convertKByteToString(nRetSize);
            }
            catch (Exception)
            {
            }

            // Set System Membery
            if (nRetSize == 0 || string.IsNullOrEmpty(strRetStr))
            {
                // A zero WMI total reaches here as "0 KBytes", and the nRetSize test turns it into
                // "n/a".
                strRetStr = "n/a";
            }


            // Get total physically installed memory
            try
            {
                // This API reports kilobytes and overwrites the WMI byte total. The call throws,
                // for example with EntryPointNotFoundException, where kernel32 lacks the export,
                // or returns false. In either case the rounded WMI figure below is used.
                if (GetPhysicallyInstalledSystemMemory(ref nTotalMemorySize))
                {
                    strPhysicallyInstalled = convertKByteToString(nTotalMemorySize);
                }
            }
            catch (Exception)
            {

            }
            // convertKByteToString never returns an empty string, so this fallback only happens
            // when the native call threw or failed.
            if(string.IsNullOrEmpty(strPhysicallyInstalled))
            {
                // The rounded WMI string, possibly "n/a", is the fallback.
                strPhysicallyInstalled = strRetStr;
            }
            this.AddSystemValue("systemMemory", strPhysicallyInstalled);

        }

        /// <summary>
        /// Sums MaxCacheSize, in kilobytes, over all Win32_CacheMemory instances at level 4 and at
        /// level 5, each in its own try block so one failure does not stop the other. The result is
        /// "L4" or "L4/L5". Example: 256 and 3072 give "256 KBytes/3 MBytes".
        /// </summary>
        private void GetCacheMemory()
        {
            UInt64 nL4Size = 0;
            UInt64 nL5Size = 0;
            string strRetStr = string.Empty;
            string strL4Size = string.Empty;
            string strL5Size = string.Empty;
            string L4Query = "SELECT * FROM Win32_CacheMemory Where level = 4";
            string L5Query = "SELECT * FROM Win32_CacheMemory Where level = 5";

            try
            {
                // Get L4 cache size
                if (true == OpenTable(L4Query))
                {                  
                    foreach (ManagementObject mo in moc)
                    {
                        nL4Size += Convert.ToUInt64(mo.Properties[SIWMI_CM_MAXCACHESIZE].Value);
                    }
                }
                // Zero converts to "0 KBytes" rather than an empty string, so only the nL4Size
                // test below produces "n/a".
                strL4Size = convertKByteToString(nL4Size);
            }
            catch (Exception)
            {

            }

            try
            {

                //Get L5 Cache size
                if (true == OpenTable(L5Query))
                {
                    foreach (ManagementObject mo in moc)
                    {
                        nL5Size += Convert.ToUInt64(mo.Properties[SIWMI_CM_MAXCACHESIZE].Value);
                    }
                }
                strL5Size = convertKByteToString(nL5Size);
            }
            catch (Exception)
            {
            }

            // Set Cache Memory
            if (0 == nL4Size || string.IsNullOrEmpty(strL4Size))
            {
                strL4Size = "n/a";
            }
            
            strRetStr += strL4Size;
           
            // The level 5 size is appended only when a level 4 size exists and the level 5 total
            // is nonzero.
            if (!string.IsNullOrEmpty(strL5Size) && (0 != nL5Size) && !strRetStr.Equals("n/a"))
            {
                strRetStr += "/" + strL5Size;
            }
            this.AddSystemValue("cacheMemory", strRetStr); 
        
        }       

        /// <summary>
        /// Takes Manufacturer and Model from the last Win32_ComputerSystem instance. A null
        /// Manufacturer throws before Model is read, leaving both empty, so both are reported as
        /// "n/a".
        /// </summary>
        private void GetComputerSystemInfo()
        {
            string strCSManufacturer = string.Empty;
            string strCSModel = string.Empty;

            try
            {
                if (true == OpenTable(WQL_QUERY_COMPUTERSYSTEM))
                {
                    foreach (ManagementObject mo in moc)
                    {
                        // Retrieve the Manufacturer
                        strCSManufacturer = mo.Properties[SIWMI_CS_MANUFACTURER].Value.ToString();

                        // Retrieve the model name
                        strCSModel = mo.Properties[SIWMI_CS_MODEL].Value.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            // Set manufacturer
            if (string.IsNullOrEmpty(strCSManufacturer))
            {
                strCSManufacturer = "n/a";
            }
            this.AddProductValue("manufacturer", strCSManufacturer);

            // Set model
            if (string.IsNullOrEmpty(strCSModel))
            {
                strCSModel = "n/a";
            }
            this.AddProductValue("modelName", strCSModel);

        }

        /// <summary>
        /// Takes SerialNumber and SMBIOSBIOSVersion from the last Win32_BIOS instance; a null
        /// serial number throws before the version is read, so both become "n/a".
        /// </summary>
        private void GetBIOSInfo()
        {
            string strSerialNum = string.Empty;
            string strBios = string.Empty;

            try
            {
                if (true == OpenTable(WQL_QUERY_BIOS))
                {
                    foreach (ManagementObject mo in moc)
                    {
                        strSerialNum = mo.Properties[SIWMI_BI_SERIALNUMBER].Value.ToString();                      
                        strBios = mo.Properties[SIWMI_BI_SMBIOSBIOSVERSION].Value.ToString();                        
                    }
                }
            }
            catch (Exception)
            {
            }

            // Set serial number
            if (string.IsNullOrEmpty(strSerialNum))
            {
                strSerialNum = "n/a";
            }
            this.AddProductValue("serialNum", strSerialNum);

            // Set BIOS version
            if (string.IsNullOrEmpty(strBios))
            {
                strBios = "n/a";
            }
            this.AddProductValue("biosVer", strBios);
         }

        /// <summary>
        /// Reads OSArchitecture, Caption and CSDVersion, each in its own try block, so a property
        /// missing on one system does not block the others. It adds osVer, the meVer placeholder
        /// and systemType. It must run before GetMeVerInfo.
        /// </summary>
        private void GetOperatingSystemInfo()
        {
            string strOSCaption = string.Empty;         // string : MicrosoftEdition
            string strCSDVersion = string.Empty;     	// string : OS Service Pack
            string strRetStr = string.Empty;
            string strSystemType = string.Empty;
            VCCommonFunc cf = new VCCommonFunc();
         

            // Get OS Version
            try
            {
                if (true == OpenTable(WQL_QUERY_OPERATINGSYSTEM))
                {
                    foreach (ManagementObject mo in moc)
                    {
                        //Get System Type
                        try
                        {
                            strSystemType = mo.Properties[SIWMI_OS_ARCHITECTURE].Value.ToString();
                        }
                        catch (Exception)
                        {
                        }

                        // Get OS Caption string
                        try
                        {
                            if (mo.Properties[SIWMI_OS_CAPTION].Value != null)
                            {
                                strOSCaption = mo.Properties[SIWMI_OS_CAPTION].Value.ToString();
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // Get OS CSD Version
                        try
                        {
                            if (mo.Properties[SIWMI_OS_CSDVERSION].Value != null)
                            {
                                strCSDVersion = mo.Properties[SIWMI_OS_CSDVERSION].Value.ToString();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            

            // Rewrite OSCaption in case of MCE
            strRetStr = EditOSCaption(strOSCaption, strCSDVersion).Trim();
                 
            if (string.IsNullOrEmpty(strRetStr))
            {
                strRetStr = "n/a";
            }
            this.AddProductValue("osVer", strRetStr);
            // Placeholder; GetMeVerInfo replaces it by indexer and would fail on a missing key
            // without it.
            this.AddProductValue("meVer","n/a");

            if (string.IsNullOrEmpty(strSystemType))
            {
                strSystemType = "n/a";
            }
            else
            {
                // The architecture, such as "64-bit", is followed by a space and a localized
                // resource string.
                strSystemType = strSystemType + " " + cf.ReadResourceValue("PELVOVANResource", "OperatingSystem");
            }
            this.AddProductValue("systemType", strSystemType);                       
        }

        /// <summary>
        /// Takes the fifth entry of the last OEMStringArray when the array has at least five
        /// entries, otherwise "n/a", and writes it into the existing meVer entry. If productName
        /// has no meVer key, the lookup throws KeyNotFoundException, the catch absorbs it and
        /// product is unchanged.
        /// </summary>
        private void GetMeVerInfo()
        {
            string strMEVer = string.Empty;
            string[] oemString = null;

            try
            {
                if (true == OpenTable(WQL_QUERY_COMPUTERSYSTEM))
                {
                     foreach (ManagementObject mo in moc)
                     {
                         // Get the OEM Info
                         oemString = (string[])mo.Properties[SIWMI_CS_OEMINFO].Value;
                     }
                }

                if (oemString != null && oemString.Length >= 5)
                {
                    strMEVer = oemString[4];
                }

                if (string.IsNullOrEmpty(strMEVer))
                {
                    strMEVer = "n/a";
                }
                // Indexer assignment rather than Add, because the key was already added in
                // GetOperatingSystemInfo and Add would throw on the duplicate.
                this.product[this.productName["meVer"]] = strMEVer;    
            }
            catch (Exception)
            {
            }  
           
        }

        /// <summary>
        /// Collects all machine info once; later calls do nothing.
        /// </summary>
        public void GetSystemInfo()
        {
            // Serializes concurrent callers so that only one collection run happens and the
            // dictionaries are filled once.
            lock (this)
            {
                if (!this._isSysInfoChecked)
                {
                    CommonInfor com = new CommonInfor();

                    // Update Service Tag
                  
                    string serviceTag = string.Empty;
                    // GetServiceTag fills serviceTag by reference; an empty result becomes "n/a".
                    com.GetServiceTag(ref serviceTag);

                    if (string.IsNullOrEmpty(serviceTag))
                    {
                        serviceTag = "n/a";
                    }

                    // Must run before the collectors, because every Add call looks up display
                    // names in the maps it loads.
                    LoadXML();

                    GetProcessorInfo();
                    GetSystemMemory();
                    GetCacheMemory();
                    GetComputerSystemInfo();
                    this.AddProductValue("serviceTag", serviceTag);
                    GetBIOSInfo();
                    GetOperatingSystemInfo();
                    // Depends on the meVer placeholder added by GetOperatingSystemInfo on the line
                    // above.
                    GetMeVerInfo();
                    // Set after the run whether or not each collector found data, so values
                    // reported as "n/a" are not retried by later calls.
                    this._isSysInfoChecked = true;
                }
            }
        }



        #endregion

    }
}
