/*
 * Callback signature that receives a CMD_FILE_MNGR command together with a byte buffer.
 */
namespace FileManager.FileMngrCli
{
    public delegate void ReciveNewCmdDelegate(CMD_FILE_MNGR rcvcmd, byte[] buf);
}
