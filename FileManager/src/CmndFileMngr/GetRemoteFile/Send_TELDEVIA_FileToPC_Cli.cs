/*
 * Sends a local file to a SenderSRV on a background thread as GET_FILE command frames. Init sets
 * and checks the path, then Send starts the worker. The worker reads 4096-byte blocks, sends each
 * one and calls the per-block callback. It ends with an end-of-process frame, or an error frame on
 * an exception, and then calls EndInnerClass. Stop only sets a flag that the worker polls.
 */
using System;
using System.IO;
using System.Threading;
using ComNet;
using DataParser;
using FileManager.CmdTxRx;
using FileManager.ToolsCmd;


namespace FileManager.CmndFileMngr.GetRemoteFile
{
  internal class Send_TELDEVIA_FileToPC_Cli
  {
    public delegate void SendBuffSygg_Delegate();
    /// <summary>
    /// Set by Send, SendRaw and RcvSndOK; RcvSndOK also refreshes dt, but only for GET_FILE.
    /// </summary>
    private bool sndOK;
    private bool stop;
    private string filename;
    private SenderSRV srv;
    public SendBuffSygg_Delegate SendBuffSygg_Func = null;

    public EndInnerClassDelegate EndInnerClass = null;

    private FrameFileMngr frame;
    private long dt = Environment.TickCount;
    internal Send_TELDEVIA_FileToPC_Cli(FrameFileMngr mframe)
    {
      frame = mframe;
    }

    ~Send_TELDEVIA_FileToPC_Cli()
    {
    }
    internal void RcvSndOK(CMD_FILE_MNGR lcmd)
    {
      if (lcmd == CMD_FILE_MNGR.GET_FILE)
      {
        sndOK = true;
        dt = Environment.TickCount;
      }
    }
    /// <summary>
    /// Returns false when the path does not exist, but the path is stored either way and
    /// ThrSendFile opens it later.
    /// </summary>
    public bool Init(string flNameRd)
    {
      filename = flNameRd;

      // Check if a file exists or not.
      if(!File.Exists(filename))
      {
        return false;
      }
      return true;
    }

    private void OpenRcvRawDataSRV()
    {
      ;
    }
    
    private void PodlaczenieKlienta(bool st)
    {
      const bool STOP = false;
      const bool START = !STOP;
      switch (st)
      {
        case START: 
          this.SendRaw(srv);
          break;
          
        case STOP:
          return;
          
      }
    }

    private void CloseRcvRawDataSRV()
    {
      ;
    }

    internal void Stop()
    {
      stop = true;
    }
    
    public void Send(SenderSRV _srv)
    {
      this.srv = _srv;
      sndOK = true;
      stop = false;
      Thread th = new Thread(ThrSendFile);
      th.Start();
    }
    private void SendRaw(SenderSRV _srv)
    {
      this.srv = _srv;
      sndOK = true;
      Thread th = new Thread(ThrSendFileRawTELDEVIA_2_PC);
      th.Name = "ThrSendFileRawTELDEVIA_2_PC";
      th.Start();
    }
    private void ThrSendFileRawTELDEVIA_2_PC()
    {
    }
    private void ThrSendFile()
    {
      dt = Environment.TickCount;
      try
      {
        using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
        {
          int cnt = 0;
          for (long i = 0; i < fileStream.Length;)
          {
            const int RD_BLOCK_SIZE = 4096;
            // read file bytes into an array
            byte[] buffer = new byte[RD_BLOCK_SIZE];
            int readCount = fileStream.Read(buffer, 0, RD_BLOCK_SIZE);

            // Stop is checked once per block, so a block already being sent still finishes.
            if (readCount == 0 || stop)
            {
              break;
            }
          
            i += readCount;
            // Only readCount bytes are framed, so a 5000-byte file goes out as a 4096-byte frame
            // and then a 904-byte frame.
            if(srv.SendBuf(new Class2Bin<FrameFileMngr>().Convert(new DoCmdSnd().Do
              (CMD_FILE_MNGR.GET_FILE, buffer, readCount))
              )<0)
            {
              break;
            }
            cnt++;
            if (SendBuffSygg_Func != null)
            {
                SendBuffSygg_Func();
            }
          }
        }
        // A failed SendBuf also ends the loop without setting stop, so the end frame is still sent
        // in that case.
        if (!stop)
          srv.SendBuf(new SendCmdEndProcess().Do(CMD_FILE_MNGR.GET_FILE));
      }
      catch (Exception)
      {
        srv.SendBuf(new SendCmdError().Do(CMD_FILE_MNGR.GET_FILE));
      }
      if (EndInnerClass != null)
      {
          EndInnerClass();
      }
    }
  }
}
