using System;
using Welvarix.FrameBase.Service;

namespace Welvarix.BizBase.Simulation.DriverParameter
{
    /// <summary>
    /// A parameter as a simulation engine names it (types INTEGER, DOUBLE, STRING...).
    /// </summary>
    public class EngineParameter
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public object Value { get; set; }
        public ParameterAccessMode AccessMode { get; set; }
    }
}
