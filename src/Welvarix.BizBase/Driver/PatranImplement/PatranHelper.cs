namespace Welvarix.BizBase.Driver.PatranImplement

{
    internal class PatranHelper

    {

        /// <summary>
        /// Same key that both script parsers look up in the run parameters to get the
        /// close-database flag.
        /// </summary>
        internal const string DB_CLOSE = "db_close";

    }

}
