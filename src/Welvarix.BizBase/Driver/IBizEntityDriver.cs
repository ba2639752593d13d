/*
 * Extends the driver contract with a single extra call that returns the location parameters of a
 * named entity file.
 */
using Welvarix.FrameBase.Service;

namespace Welvarix.BizBase.Driver
{
    public interface IBizEntityDriver:IBizDriver
    {
         /// <summary>
        ///   获取实体的位置参数
        /// </summary>
        /// <param name="entityFileName">实体文件名</param>
        /// <returns></returns>
        Parameters GetLocationParameters( string entityFileName);
    }
}
