using System.Net;
using System.IO;

using ComNet;
using DataParser;

namespace FileManager.CmdTxRx
{
	public class SenderSRV
	{
		public bool Runnig { get; set; }
 
		private readonly TCP_SrvCli srv;

		// TCP Commands
		internal ReciveFrameDelegate ReciveListFrames_Proc;

		MemoryStream ms;
		private readonly MakeHDR MakeHDR = new MakeHDR();
		private string RemoteIp
		{
			get;
			set;
		}

		public SenderSRV( TCP_SrvCli _srv )
		{
			srv = _srv;
			ms = new MemoryStream();
			
			Runnig = true;

			srv.ReciveBufProc += ReciveBuf;

			IPAddress address = IPAddress.Parse( ( ( IPEndPoint )_srv.Client.Client.RemoteEndPoint ).Address.ToString() );

			this.RemoteIp = address.ToString();

			srv.ConnectLostProc += () =>
			{
				Runnig = false;
				srv.ReciveBufProc -= ReciveBuf;
			};
		}

		internal int SendBuf( byte[] buf )
		{
			MakeHDR mhdr = new MakeHDR();

			byte[] bufwyslij = mhdr.Do( buf );
			return srv.Send( bufwyslij );
		}

		internal void Stop()
		{
			Runnig = false;
			srv.Stop();
			srv.ReciveBufProc -= ReciveBuf;
			ms.Close();
			ms.Dispose();
		}

		private void ReciveBuf( byte[] buf, int l )
		{
			ms.Position = ms.Length;
			ms.Write( buf, 0, l );

			MakeHDR.FrameDecoder( ref ms, ReciveListFrames_Proc, RemoteIp );
		}
	}
}
