/*
 * Generic interface whose only member sends a byte buffer and returns an int.
 */
namespace FileManager.CmdTxRx
{
    interface IFileTxRx<T>
    {
        int Send(byte[] buf);
    }
}
