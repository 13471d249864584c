/*
 * Wraps TCP sockets so that each connection has its own receive thread, which passes every
 * received chunk to a callback and reports the end of the connection through a second callback.
 * TCP_SrvCli holds a connected TcpClient and reads from it until the peer closes, Stop is called
 * or an exception occurs, and then raises ConnectLostProc. TCP_Cli opens its own connection to IP
 * and Port before it starts that thread. TCP_Srv accepts connections on all interfaces on a
 * background thread. It wraps each one in a TCP_SrvCli and keeps it in a locked list until that
 * connection is lost. Callbacks run on these worker threads.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace ComNet
{
    #region delegates

    public delegate void ConnectLostDelegate();

    public delegate void ReciveBufDelegate(byte[] buf, int l);

    #endregion delegates

    #region TCP_SrvCli

    public class TCP_SrvCli
	{
		#region vars
		public ReciveBufDelegate ReciveBufProc;
		public ConnectLostDelegate ConnectLostProc;
		private IPAddress address;
		public TcpClient Client {get;set;}
		public bool Running {get;set;}
		private bool stop;
		#endregion
		
		
		#region methods
		/// <summary>
		/// Client must already be connected, because its endpoints are read here for the address
		/// and the thread name. The Running check makes repeated calls do nothing while the thread
		/// is alive.
		/// </summary>
		internal void Start()
		{
			if(Running){return;}// выходим если запущен
			Running=true; stop=false;// ставим флаги в необходимое состояние
			address=((IPEndPoint)Client.Client.LocalEndPoint).Address;
			Thread thr=new Thread(ThrCli);
			thr.Name=String.Format("TCP_SrvCli_{0}",Client.Client.RemoteEndPoint.ToString());
			thr.Start();
		}

		/// <summary>
		/// Shutdown and Close make the worker's blocking Receive return or throw, so the thread
		/// ends and raises ConnectLostProc. The stop flag makes a second call return at once, and
		/// all errors are swallowed.
		/// </summary>
		public void Stop()
		{
			
			if(stop){return;}//если дважды стопим
			Running=false;
			stop=true;
			try
			{
				if (Client == null) return;
				Client.Client.Shutdown(SocketShutdown.Both);
                Client.Client.Close();
				Client.Close();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// The loop ends when Receive returns 0 (the peer closed cleanly), when the socket is no
		/// longer connected, or on any exception. The finally block raises ConnectLostProc on every
		/// one of these paths.
		/// </summary>
		private void ThrCli()
		{
			stop=false;
			int rb=0;
					Client.Client.Blocking = true;
					try
					{
						while (!stop)
						{
							if (!Client.Client.Connected) break;
							// A new 10240-byte array is allocated each pass, so a handler that
							// keeps the array it was given does not see it overwritten by the next
							// read.
							byte[] buf = new byte[1024 * 10];
							rb = Client.Client.Receive(buf);
							if (rb > 0)
							{
								if (ReciveBufProc != null) ReciveBufProc(buf, rb);
							}
							else break;
						}
						if (Client.Client.Connected) Client.Client.Close();
					}
					catch (IOException) { }
					catch (ObjectDisposedException) { }
					catch (SocketException) { }
					catch (Exception) { }
					finally
					{
						if (ConnectLostProc != null) ConnectLostProc();
					}
			Running = false;
			// The handler is cleared once the thread ends, so a restarted instance needs
			// ReciveBufProc assigned again.
			ReciveBufProc = null;
		}

		/// <summary>
		/// Returns the byte count sent, or -1 when the socket is disconnected or Send throws.
		/// </summary>
		public int Send(byte[] buf)
		{
			try
			{
				if (!Client.Client.Connected) return -1;
				return Client.Client.Send(buf);
			}
			catch (Exception)
			{
				return -1;
			}
		}
		public int Send(byte[] buf,int len)
		{
			try
			{
				if (!Client.Client.Connected) return -1;
				return Client.Client.Send(buf,len,SocketFlags.None);
			}
			catch (Exception)
			{
				return -1;
			}
		}
		#endregion
		
	}

    #endregion TCP_SrvCli

    #region TCP_Cli

    public class TCP_Cli : TCP_SrvCli
	{
		#region vars
		public int Port{get;set;}
		public string IP{get;set;}
		
		private bool stop;
		#endregion
		
		#region methods
		/// <summary>
		/// Returns false for a port of 0 or less, an empty IP, or a failed connect. Connect blocks
		/// until it succeeds or throws. NoDelay sends small writes at once instead of batching
		/// them.
		/// </summary>
		public bool Start()
		{
			try
			{
				stop=false;
				if(Port<=0){return false;}
				if(IP==""){return false;}
                Client =new TcpClient();
				Client.Connect(IP, Port);
                Client.NoDelay = true;
				base.Start();
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Because this is declared with new, a call through a TCP_SrvCli reference runs the base
		/// Stop directly.
		/// </summary>
		public new void Stop()
		{
			stop=true;
			if(Client==null){return;}			
			
			base.Stop();
		}
		#endregion
		

	}

    #endregion TCP_Cli
	

    #region TCP_Srv

    public delegate void NewClientTcpDelegate(TCP_SrvCli cli);

    public class TCP_Srv
	{
		#region vars
		private TcpListener listener;
		private bool stop;
		public int Port{get;set;}
		private bool connected;
		public bool Connected{get{return connected;}}
		#endregion
		public NewClientTcpDelegate NewClientTcpProc;
		private readonly List<TCP_SrvCli> lstCli=new List<TCP_SrvCli>();
		public int MaxCli;
		#region methods
		/// <summary>
		/// Returns true as soon as the thread is launched. A failure to bind or listen shows only
		/// as Connected staying false.
		/// </summary>
		public bool Start()
		{
			stop=false;
			if(Port<=0){return false;}
			listener=new TcpListener(IPAddress.Any, Port);
			Thread thr=new Thread(() => ThrListener());
			thr.IsBackground = true;
			thr.Name=String.Format("TCP_Srv_{0}",Port);
			thr.Start();
			return true;
		}

		/// <summary>
		/// Closing the listener makes the blocked AcceptTcpClient throw, which ends ThrListener.
		/// </summary>
		public void Stop()
		{
			this.stop=true;
			try
			{
                lock (lstCli) foreach (var cli in lstCli.Where(cli => cli != null)) cli.Stop();
			}
			catch (Exception) { }
			lock (lstCli) lstCli.Clear();
			listener.Stop();
		    connected = false;
		}

		private void ThrListener()
		{
			try
			{
				listener.Start();
				connected = listener.Server.IsBound;
			
			while(!stop)
			{
				TcpClient cl=listener.AcceptTcpClient();
				TCP_SrvCli cli=new TCP_SrvCli();
				cli.Client = cl;
				// A MaxCli of zero or less means no limit. With MaxCli = 2 and two clients listed,
				// a third connection is closed straight away.
				if (MaxCli <= 0 || lstCli.Count < MaxCli)
				{
					lock (lstCli) lstCli.Add(cli);

		            if (NewClientTcpProc != null) NewClientTcpProc(cli);
				    // Removing the client when its connection ends frees a slot under MaxCli.
				    cli.ConnectLostProc += delegate
				    {
				        cli.Stop();
				        lock (lstCli) lstCli.Remove(cli);
				    };
					cli.Start(); // только после подписки обработчиков: иначе сразу отключившийся клиент закроет сокет до них
				}
				else cl.Close();
			}
			}catch(Exception){}
		    connected = false;
		}
		#endregion			

	}

    #endregion TCP_Srv

}
