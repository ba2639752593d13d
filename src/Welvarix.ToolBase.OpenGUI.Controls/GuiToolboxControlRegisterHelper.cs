/*
 * Builds the toolbox groups from an XML config. The constructor loads the file, loads each group's
 * assembly by name, resolves each control's type in it, and stores the group under its Name
 * attribute. Failures to load an assembly or a type are swallowed and give null, so only the
 * controls that resolve are kept.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace Welvarix.ToolBase.OpenGUI.Core
{
    /// <summary>
    /// Reads the toolbox config: one AssemblyNode per toolbox group, each listing its controls by
    /// name and type. Controls whose type cannot be loaded are left out.
    /// </summary>
    public class GuiToolboxControlRegisterHelper
    {
        public IDictionary<string, AssemblyGUINode> AssemblyNodes { get; private set; }

        public GuiToolboxControlRegisterHelper(string configPath)
        {
            AssemblyNodes = new Dictionary<string, AssemblyGUINode>();
            // XDocument.Load is not guarded, so a missing or malformed config throws from the
            // constructor.
            foreach (XElement assemblyNode in XDocument.Load(configPath).Root.Elements("AssemblyNode"))
            {
                // A failed assembly load gives null; every type lookup in that group then gives
                // null, and the group is still stored, with no controls.
                Assembly assembly = Load((string)assemblyNode.Attribute("Assembly"));
                List<GUIControlNode> controls = new List<GUIControlNode>();
                foreach (XElement control in assemblyNode.Elements("Control"))
                {
                    Type type = GetType(assembly, (string)control.Attribute("Type"));
                    if (type != null)
                    {
                        // A control without a Name attribute is kept with a null Name.
                        controls.Add(new GUIControlNode { Name = (string)control.Attribute("Name"), Type = type });
                    }
                }
                // A repeated group name replaces the earlier group, and a missing Name attribute
                // gives a null key, which the dictionary rejects with ArgumentNullException.
                AssemblyNodes[(string)assemblyNode.Attribute("Name")] = new AssemblyGUINode { Controls = controls };
            }
        }

        private static Assembly Load(string assemblyName)
        {
            try
            {
                return Assembly.Load(assemblyName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Type GetType(Assembly assembly, string typeName)
        {
            try
            {
                // With throwOnError false, an unknown type name gives null; the catch turns other
                // load errors into null as well.
                return assembly == null ? null : assembly.GetType(typeName, false);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class AssemblyGUINode
    {
        public IEnumerable<GUIControlNode> Controls { get; set; }
    }

    public class GUIControlNode
    {
        public string Name { get; set; }

        public Type Type { get; set; }
    }
}
