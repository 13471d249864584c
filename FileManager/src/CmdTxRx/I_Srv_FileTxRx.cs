/*
 * Generic interface with a single Send that takes bytes and returns an int.
 */
namespace FileManager.CmdTxRx
{
    interface I_Srv_FileTxRx<T>
    {
        int Send(byte[] buf);
    } //I_Srv_FileTxRx
}
