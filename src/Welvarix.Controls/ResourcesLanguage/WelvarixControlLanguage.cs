using System;
using System.IO;
using System.Reflection;
using System.Resources;
using Welvarix.Core;

namespace Welvarix.Controls.ResourcesLanguage
{
    /// <summary>
    /// MQC控件语言资源管理类
    /// </summary>
    public class WelvarixControlLanguage
    {
        /// <summary>
        /// 初始化和加载语言资源
        /// </summary>
        public static void InitWindowsLanguage(Type t)
        {        
            //初始化应用程序根节点目录
            Assembly assembly = Assembly.GetAssembly(t);
            // Later resource and property lookups are resolved relative to the folder holding the
            // assembly that defines t, not the process working directory.
            FileUtility.ApplicationRootPath = Path.GetDirectoryName(assembly.Location);

            //获取国际语言资源文件
            ResourceService.RegisterNeutralStrings(new ResourceManager(assembly.GetName().Name + ".WelvarixStrImgRes", assembly));
            // Strings and images come from the same embedded resource set, named from the assembly
            // name plus WelvarixStrImgRes; both must exist in that assembly.
            ResourceService.RegisterNeutralImages(new ResourceManager(assembly.GetName().Name + ".WelvarixStrImgRes", assembly));

            //启动组件
            CoreStartup startup = new CoreStartup("alex's add-in test");
            // Core services must start only after the root path and neutral resources are
            // registered above.
            startup.PropertiesName = "myCfgParas";
            startup.StartCoreServices();
        }

        /// <summary>
        /// 初始化和加载语言资源
        /// </summary>
        public static void InitWindowsLanguage()
        {
            // Uses this library's own assembly, so its embedded resources are the ones loaded.
            InitWindowsLanguage(typeof(WelvarixControlLanguage));
        }

        /// <summary>
        /// 根据ID获取对应的语言字符串
        /// </summary>
        /// <param name="ID">资源ID</param>
        /// <returns>显示的字符串</returns>
        public static string GetString(string ID, string defaultString)
        {
            string msg = string.Empty;
            
            try
            {
                // Any exception from the lookup, such as uninitialized services, or a null or empty
                // result (an unknown ID) yields defaultString instead.
                msg = ResourceService.GetString(ID);
                if (string.IsNullOrEmpty(msg))
                {
                    msg = defaultString;
                }
            }
            catch
            {
                msg = defaultString;
            }

            return msg;
        }

        /// <summary>
        /// 修改当前语言
        /// </summary>
        public static void ChangeLanguage(string langStr)
        {
            // Both branches assign the same value, so the language is set whether or not it
            // already matches.
            if (ResourceService.Language == langStr)
            {
                ResourceService.Language = langStr;
            }
            else
            {
                ResourceService.Language = langStr;
            }
        }

        /// <summary>
        /// 获取当前语言
        /// </summary>
        public static string CurrentLanguage
        {            
            get { return ResourceService.Language; }
        }
    }
}
