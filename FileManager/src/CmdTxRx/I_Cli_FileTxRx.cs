/*
 * Generic interface with a single Send that takes bytes and returns an int.
 */
namespace FileManager.CmdTxRx
{
    interface I_Cli_FileTxRx<T>
    {
        int Send(byte[] buf);
    }
}
