using System.Collections.Generic;

namespace Welvarix.Controls
{
    /// <summary>
    /// An external script file of a reference category, with its function signature and description.
    /// </summary>
    public class ExternalReference
    {
        public string SelectedFilePath { get; set; }

        public string FunctionSignture { get; set; }

        public string FunctionDescription { get; set; }
    }

    public class ExternalReferenceCollection : List<ExternalReference>
    {
    }
}
