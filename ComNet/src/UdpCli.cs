/*
 * Wraps a UdpClient bound to a port on all local addresses, with a background thread started by
 * Init. That thread passes each received datagram and its sender to ReceiveDataProc until Stop
 * sets the flag and closes the socket. Byte-array and string sends go to the broadcast address on
 * the bound port; sends return the byte count or -1.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public delegate void ReceiveDataDelegate(IPEndPoint localEp, byte[] data);

namespace ComNet
{
	public class UdpCli
	{
		UdpClient client;
		private bool _stop;
		IPEndPoint localEp;
		IPAddress IPBroadCast;
		int port;
		public ReceiveDataDelegate ReceiveDataProc;
		
		public bool Init(int _port)
		{
			try
			{
				client=new UdpClient();
				IPBroadCast=IPAddress.Parse("255.255.255.255");
				port=_port;
				localEp = new IPEndPoint(IPAddress.Any, port);
				if(localEp==null){return false;}
				client.Client.Bind(localEp);
				Thread thr=new Thread(PoolRcvUdp);
				thr.Name=String.Format("{0}_{1}","UdpClientThr",port);
				thr.Start();
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}
		
		public bool Init(string ip,int _port)
		{
			try
			{
				port=_port;
				IPBroadCast=IPAddress.Parse(ip);
				localEp=new IPEndPoint(IPAddress.Any,_port);
				client=new UdpClient();
				client.Client.Blocking = true;
				client.Client.Bind(localEp);
				Thread thr=new Thread(PoolRcvUdp);
				thr.Name=String.Format("{0}_{1}_{2}","UdpClientThr",ip,port);
				thr.Start();
			}
			catch(Exception){return false;}
			return true;
		}
		
		public void Stop()
		{
			// The flag is set before closing so the loop exits when the blocking Receive fails,
			// instead of retrying.
			_stop=true;
			if(client==null)return;
			if (client.Client != null)
			{
				client.Client.Close();
            }
            client.Close();
		}
		
		private void PoolRcvUdp()
		{
			while (!_stop)
			{
				try
				{
					// Receive overwrites localEp with the sender's endpoint, so the callback gets
					// the sender, not the local address.
					var data = client.Receive(ref localEp);
					if(data==null){continue;}
					if(ReceiveDataProc==null)continue;
					ReceiveDataProc(localEp,data);									
				}
				catch(Exception){}
			}
		}

		public int SendBroadCast(byte[] data)
		{
			try
			{
				var remoteEp=new IPEndPoint(IPBroadCast,port);
				return Send(remoteEp,data);
			}
			catch
			{
				return -1;
			}
		}

        public int Send(IPEndPoint remoteEp, byte[] data)
        {
        	return Send(remoteEp, data, data.Length);
        }
        
        public int Send(IPEndPoint remoteEp,byte[] data,int len)
        {
            try
            {
                return client.Send(data, len, remoteEp);
            }
            catch(Exception)
            {
                return -1;
            }
        }
        public int Send(byte[] data)
		{
			try
			{
				if(data==null){return -1;}
				return SendBroadCast(data);
			}
			catch
			{
				return -1;
			}
		}
        public int Send(string msgtx)
        {
            // Characters outside ASCII are encoded as '?'.
            byte[] msg = Encoding.ASCII.GetBytes(msgtx);
            return Send(msg);
        }
	}
}
