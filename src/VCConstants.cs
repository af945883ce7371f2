namespace VCUtility
{
    //**
    //* @brief  Constants shared by the library's classes.
    //*/
    public static class VCConstants
    {
        /// <summary>
        /// Log category of the HTML report process.
        /// </summary>
        public const string strHTMLProcess = "HTMLProcess";
    }
}
