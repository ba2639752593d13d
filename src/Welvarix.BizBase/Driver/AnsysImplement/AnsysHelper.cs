namespace Welvarix.BizBase.Driver.AnsysImplement
{
    internal class AnsysHelper
    {
        /// <summary>
        /// Parameter name looked up to read the clear flag passed to the engine as IsClear.
        /// </summary>
        internal const string DB_CLOSE = "db_close";
    }
}
