using System.IO;

namespace Welvarix.FrameBase.Resource
{
    internal static class FrameBaseResources
    {
        /// <summary>
        /// The icon of a robot whose package has none (PNG bytes).
        /// </summary>
        public static byte[] DefaultRobotIcon
        {
            get
            {
                using (Stream stream = typeof(FrameBaseResources).Assembly.GetManifestResourceStream("Welvarix.FrameBase.Resources.DefaultRobot.png"))
                using (MemoryStream buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    return buffer.ToArray();
                }
            }
        }
    }
}
