/*
 * Exposes a Matlab robot whose manifest and body files sit beside its own assembly. LoadManifest
 * sets the content folder and loads Manifest.xml, and GetParameters and GetBody both read that
 * folder and document. GetParameters turns each ParameterItem into a MatlabParameter and returns
 * the list as JSON. GetParameter re-parses that JSON for every lookup, and GetBody maps a body ID
 * to the bytes of a file under the Bodies subfolder.
 */
namespace Welvarix.BizBase.MatlabRobotProxy
{
    using System;
    using System.Reflection;
    using System.IO;
    using System.Xml;
    using Welvarix.FrameBase.RobotProxy;
    using Welvarix.FrameBase.Service;
    using Newtonsoft.Json;


    [Serializable]
    public class MatlabDefaultRobotProxy : DefaultRobotProxy
    {
        public MatlabDefaultRobotProxy()
        {
        }

        /// <summary>
        /// 从程序集所在目录加载Manifest.xml
        /// </summary>
        protected override void LoadManifest()
        {
            // The content folder is the directory of the assembly file that defines this class, so
            // Manifest.xml and Bodies must be deployed next to it; if no assembly is found the
            // folder keeps its earlier value.
            Assembly asm = Assembly.GetAssembly(typeof(MatlabDefaultRobotProxy));
            if (asm != null)
                this.m_robotContentFolder = Path.GetDirectoryName(asm.Location);

            // When the folder does not exist, no manifest is loaded and no exception is raised
            // here.
            if (Directory.Exists(this.m_robotContentFolder))
            {
                m_manifestFile.Load(Path.Combine(this.m_robotContentFolder, "Manifest.xml"));
            }

        }

        /// <summary>
        /// 描述Robot的功能
        /// </summary>
        /// <returns></returns>
        public override string GetRobotDescription()
        {
            return "Matlab Robot";
        }

        public override object GetParameter(string key)
        {
            // Each call rebuilds the whole list from the manifest and round-trips it through JSON,
            // so every lookup costs a full manifest scan.
            MatlabParameters ps = JsonConvert.DeserializeObject<MatlabParameters>(this.GetParameters());
            return ps[key];
        }

        public override string GetParameters()
        {
            MatlabParameters ps = new MatlabParameters();

            // Each ParameterItem needs every base child element read below; an absent one makes
            // the indexer return null and InnerText throw, which aborts the whole list.
            XmlNodeList nodes = this.m_manifestFile.GetElementsByTagName("ParameterItem");

            foreach (XmlNode node in nodes)
            {
                MatlabParameter parameter = new MatlabParameter();
                parameter.Name = node["ParameterName"].InnerText;
                // Enum.Parse here is case-sensitive and throws if the text names no
                // ParameterDirection member.
                parameter.Direction = (ParameterDirection)System.Enum.Parse(typeof(ParameterDirection), node["ParameterDirection"].InnerText);
                // An empty AccessMode element falls back to 2, while non-numeric text throws.
                parameter.AccessMode = int.Parse(string.IsNullOrEmpty(node["AccessMode"].InnerText) ? "2" : node["AccessMode"].InnerText);
                parameter.DataType = node["ParameterDataType"].InnerText;
                parameter.DefaultValue = node["ParameterDefaultValue"].InnerText;
                parameter.Description = node["ParameterDesc"].InnerText;
                parameter.ID = new Guid(node["ParameterID"].InnerText);
                // The Matlab-specific fields are read separately, so a manifest lacking them still
                // yields a parameter.
                SetMatlabParameter(parameter, node);
                ps.Add(parameter);
            }
            return JsonConvert.SerializeObject(ps);
        }

        /// <summary>
        /// Fills the fields in order inside a catch-all: the first missing or non-numeric element
        /// stops the rest, which keep MatlabParameter's initial values; for example, with no Order
        /// element, MatlabType stays empty and row and column stay 0.
        /// </summary>
        protected void SetMatlabParameter(MatlabParameter parameter, XmlNode node)
        {
            try
            {
                parameter.Order = int.Parse(string.IsNullOrEmpty(node["Order"].InnerText) ? "0" : node["Order"].InnerText);
                parameter.MatlabType = node["MatlabType"].InnerText;
                // An empty column or row element means 1, unlike the 0 kept when the element is
                // missing or an earlier step fails.
                parameter.InputValueColumn = int.Parse(string.IsNullOrEmpty(node["InputValueColumn"].InnerText) ? "1" : node["InputValueColumn"].InnerText);
                parameter.InputValueRow = int.Parse(string.IsNullOrEmpty(node["InputValueRow"].InnerText) ? "1" : node["InputValueRow"].InnerText);
            }
            catch
            {
            }
        }

        public override object GetBody(Guid bodyID)
        {
            RobotBodies bodies = JsonConvert.DeserializeObject<RobotBodies>(this.GetBodiesArchitecture());
            RobotBody body = bodies[bodyID];
            if (body != null)
            {
                // The body's name is taken as a file name under the Bodies subfolder of the
                // content folder.
                string name = Path.Combine(this.m_robotContentFolder, "Bodies\\" + body.Name);
                if (File.Exists(name))
                {
                    return File.ReadAllBytes(name);
                }
            }
            // Null covers both a body ID with no match and a body whose file is absent.
            return null;
        }
    }
}
