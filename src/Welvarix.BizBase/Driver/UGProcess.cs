/*
 * Starts the UG process only when the "UGVersion" setting contains "ug" in any letter case,
 * storing that setting on the parameter first. Otherwise it returns false without starting
 * anything.
 */
using Welvarix.BizBase.Simulation.DriverParameter;
namespace Welvarix.BizBase.Driver
{
    /// <summary>
    /// UGProcess
    /// </summary>
    public class UGProcess : Welvarix.BizBase.Simulation.DriverProcess.AbstractProcessLibrary
    {
        public override bool StartProcess(BaseDriverParameter para)
        {
            para.SoftWareVersion = base.GetSettingValue("UGVersion");
            bool result = false;
            if (para.SoftWareVersion.ToLower().Contains("ug"))
            {
                result = base.StartProcess(para);
            }
            return result;
        }
    }
}
