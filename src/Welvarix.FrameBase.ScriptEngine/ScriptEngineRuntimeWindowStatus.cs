namespace Welvarix.FrameBase.ScriptEngine
{
    /// <summary>
    /// Result of a parameter dialog. Ok is the name robot drivers test; it is the same value as Confirm.
    /// </summary>
    public enum ScriptEngineRuntimeWindowStatus
    {
        Confirm,
        Cancel,
        Ok = Confirm
    }
}
