using System.Collections.Generic;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// The NSGA-II options in the order the solver reads them; a NaN pm means 1 / number of
    /// variables.
    /// </summary>
    public class NsgarTwoDictionary : Dictionary<string, double>
    {
        public NsgarTwoDictionary()
        {
            Add("N", 200);
            Add("generation", 200);
            Add("pc", 0.9);
            Add("pm", double.NaN);
            Add("ncmin", 10);
            Add("ncmax", 10);
            Add("nmmin", 10);
            Add("nmmax", 10);
            Add("oferror", 1e-6);
            Add("cferror", 1e-6);
            Add("xerror", 1e-6);
            Add("BLX_ZPF", 1);
            Add("spc", 0);
        }
    }
}
