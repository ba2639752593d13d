using Welvarix.BizBase.Simulation.DriverProcess;

namespace Welvarix.BizBase.Simulation.IFactory
{
    /// <summary>
    /// Gives an executer what belongs to one host program: the setting naming its version and its process library.
    /// </summary>
    public abstract class AbstractFactory
    {
        public abstract string VersionSettingKey { get; }

        public virtual AbstractProcessLibrary CreateProcessLibrary()
        {
            return new ProcessLibrary();
        }
    }

    public class AnsysFactory : AbstractFactory
    {
        public override string VersionSettingKey
        {
            get { return "AnsysVersion"; }
        }
    }

    public class PatranFactory : AbstractFactory
    {
        public override string VersionSettingKey
        {
            get { return "PatranVersion"; }
        }
    }
}
