using System;
using System.Collections.Concurrent;

namespace Welvarix.ToolBase.OpenLogic.Extensions
{
    /// <summary>
    /// The results the calculation routines store, keyed by workflow instance id.
    /// </summary>
    public static class CalculationHelper
    {
        static readonly ConcurrentDictionary<Guid, CalculationEntity> caclulationResults = new ConcurrentDictionary<Guid, CalculationEntity>();

        public static ConcurrentDictionary<Guid, CalculationEntity> CaclulationResults
        {
            get { return caclulationResults; }
        }

        public static void ClearCaclulationResults()
        {
            caclulationResults.Clear();
        }
    }
}
