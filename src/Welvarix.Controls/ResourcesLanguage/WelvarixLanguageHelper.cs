/*
 * Builds a resource ID by joining a prefix and a key with a dot and returns that ID's localized
 * string, falling back to the key itself when the lookup is empty or throws.
 */
using Welvarix.Core;

namespace Welvarix.Controls.ResourcesLanguage
{
    /// <summary>
    /// MQC语言资源类
    /// </summary>
    public class WelvarixLanguageHelper
    {
        /// <summary>
        /// 获取当前语言的值
        /// </summary>
        /// <param name="preStr">语言资源ID前缀</param>
        /// <param name="valueKey">对应的控件名称</param>
        /// <returns>当前语言对应的显示字符</returns>
        public static string GetCurrentLanguageValue(string preStr,string valueKey)
        {
            try
            {
                // For example, prefix "Form1" and key "btnOk" look up "Form1.btnOk".
                string tempStr = ResourceService.GetString(preStr + "." + valueKey);
                string resultStr = string.Empty;
                if (string.IsNullOrEmpty(tempStr))
                {
                    resultStr = valueKey;
                }
                else
                {
                    resultStr = tempStr;
                }
                return resultStr;
            }
            catch 
            {
                // Any lookup exception also returns the bare key, so callers always get
                // displayable text.
                return valueKey;
            }
        }
    }
}
