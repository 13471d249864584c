/*
 * Callback signature that receives one CMD_FILE_MNGR value, passed as rcvcmd.
 */
namespace FileManager.FileMngrCli
{
    public delegate void ReciveCmdOKDelegate(CMD_FILE_MNGR rcvcmd);
}
