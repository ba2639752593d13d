namespace Welvarix.FrameBase.Utility
{
    /// <summary>
    /// Cache key parts and placeholder words; each value is its own name.
    /// </summary>
    public static class WelvarixConstWord
    {
        public const string RobotInstanceID = "RobotInstanceID";
        public const string RobotParameters = "RobotParameters";
        public const string RobotMappings = "RobotMappings";
        public const string WFInstanceID = "WFInstanceID";
        public const string DynamicProperties = "DynamicProperties";
        public const string RobotOutputFileXml = "RobotOutputFileXml";
        public const string RobotInputFileXml = "RobotInputFileXml";
        public const string RobotOutputFilePath = "RobotOutputFilePath";
        /// <summary>Mark word of input (value) placeholders.</summary>
        public const string FTPV = "FTPV";
        /// <summary>Mark word of output (name) placeholders.</summary>
        public const string FTPN = "FTPN";
    }
}
