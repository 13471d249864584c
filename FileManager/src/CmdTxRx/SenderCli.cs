using FileManager;
using System.IO;
using ComNet;

using DataParser;

namespace FileManager.CmdTxRx
{
	public class SenderCli
	{
		TCP_Cli cli;

		// TCP Commands
		internal ReciveFrameDelegate ReciveListFrames_Proc;

		MemoryStream ms;
		private readonly MakeHDR MakeHDR = new MakeHDR();

		public SenderCli(string ip, int port)
		{
			ms = new MemoryStream();

			cli = new TCP_Cli();
			cli.IP = ip;
			cli.Port = port;
		}

		public string IP()
		{
			return cli.IP;
		}

		public bool Runnig()
		{
			return cli != null ? cli.Running : false;
		}

		internal int SendBuf( byte[] buf )
		{
			MakeHDR mhdr = new MakeHDR();

			byte[] bufwyslij = mhdr.Do( buf );
			return cli.Send( bufwyslij );
		}

		internal int SendBufRaw( byte[] buf, int len )
		{
			return cli.Send( buf, len );
		}

		internal bool Start()
		{
			cli.ReciveBufProc += ReciveBuf;

			cli.ConnectLostProc += () =>
			{
				cli.ReciveBufProc -= ReciveBuf;
			};

			return cli.Start();
		}

		internal void Stop()
		{
			cli.Stop();
			ms.Close();
			ms.Dispose();

			cli.ReciveBufProc -= ReciveBuf;
		}

		private void ReciveBuf( byte[] buf, int l )
		{

			ms.Position = ms.Length;
			ms.Write( buf, 0, l );

			MakeHDR.FrameDecoder( ref ms, ReciveListFrames_Proc, "" );
		}
	}
}
