using System.Collections.Generic;
using System.Windows.Controls;
using Welvarix.FrameBase.Service;

namespace Welvarix.Controls
{
    /// <summary>
    /// A control that picks the parameters of a processing step from a source such as a script file.
    /// </summary>
    public interface IPickupParameters
    {
        Parameters Parameters { get; }

        Dictionary<string, object> GetAddtionalParameters();

        object PickupSource { get; set; }

        string Path { get; set; }

        string[] GetAddtionalFiles();
    }

    /// <summary>
    /// Holds the picked parameters and hands them out split by direction.
    /// </summary>
    public class PickupParameters : Control
    {
        private readonly Parameters parameters = new Parameters();

        public void Initialize()
        {
            parameters.Clear();
        }

        public void AddParameter(Parameter parameter)
        {
            parameters.Add(parameter);
        }

        public Parameters GetInputParameters()
        {
            return GetParameters(ParameterDirection.Input);
        }

        public Parameters GetOutputParameters()
        {
            return GetParameters(ParameterDirection.Output);
        }

        private Parameters GetParameters(ParameterDirection direction)
        {
            var result = new Parameters();
            result.AddRange(parameters.FindAll(p => p.Direction == direction));
            return result;
        }
    }
}
