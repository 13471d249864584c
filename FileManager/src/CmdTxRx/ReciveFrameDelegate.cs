/*
 * Callback signature that receives a FrameFileMngr frame together with an accompanying string.
 */
namespace FileManager.CmdTxRx
{
    public delegate void ReciveFrameDelegate(FrameFileMngr frame, string tx);

}
