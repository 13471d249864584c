/*
 * Callback signature that reports a CMD_FILE_MNGR state together with free text.
 */
namespace FileManager
{
    public delegate void CmdFileMmngStanProcesu_Delegate(CMD_FILE_MNGR st, string anyTxt);
}
