using System.Configuration;
using System.Resources;

namespace VCUtility
{
    //**
    //* @brief  Settings and resources shared by the library's classes.
    //*/
    public class VCCommonFunc
    {
        /// <summary>
        /// Shared instance.
        /// </summary>
        public static readonly VCCommonFunc Instance = new VCCommonFunc();

        /// <summary>
        /// Constructor.
        /// </summary>
        public VCCommonFunc()
        {
        }

        /// <summary>
        /// Folder under langregion for the program's culture, from the appSettings key "RegionFolder" (e.g. en-US).
        /// </summary>
        public string RegionFolder
        {
            get { return ConfigurationManager.AppSettings["RegionFolder"]; }
        }

        /// <summary>
        /// Read a string from the embedded resource of that name.
        /// </summary>
        public string ReadResourceValue(string resourceName, string key)
        {
            ResourceManager rm = new ResourceManager("VCUtility." + resourceName, typeof(VCCommonFunc).Assembly);
            return rm.GetString(key);
        }
    }
}
