/*
 * Receives UDP datagrams on one port on a dedicated thread and passes each datagram, with its
 * sender, to ReceiveDataProc. Replies are sent from the same socket. Init binds the port and
 * starts the thread. Stop sets the flag and closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ComNet
{
	public class UdpSrv
	{
		UdpClient listener;
		private bool _stop;
		
		public ReceiveDataDelegate ReceiveDataProc;
		
		public bool Init(int _port)
		{
		    try
		    {
				IPEndPoint sender=new IPEndPoint(IPAddress.Any, _port);				
				listener=new UdpClient(_port);
				if(listener==null){return false;}
				Thread thr=new Thread(()=>PoolRcvUdp(sender));
				thr.Name=String.Format("UdpSrvThr_{0}",_port);
				thr.Start();				
		    }
		    catch (Exception)
		    {
		        return false;
		    }

		    return true;
		}

		public void Stop()
		{
			_stop=true;
			if(listener!=null)
			{
				listener.Close();
				listener=null;
			}
		}

		/// <summary>
		/// Receive rewrites sender by ref with the source of each datagram. When Stop closes the
		/// socket, the pending Receive throws, the exception is swallowed, and the loop ends on
		/// _stop.
		/// </summary>
		private void PoolRcvUdp(IPEndPoint sender)
		{
			while (!_stop)
			{
				try
				{
					var data = listener.Receive(ref sender);
					if(data==null){continue;}
					if(ReceiveDataProc==null) continue;
					ReceiveDataProc(sender,data);				
				}
				catch(Exception){}
			}
		}

        /// <summary>
        /// Returns the byte count sent, or -1 for null data or any failure.
        /// </summary>
        public int Send(IPEndPoint remoteEp, byte[] data)
        {
            try
            {
                if(data==null){return -1;}
                return listener.Send(data,data.Length, remoteEp);
            }
            catch
            {
                return -1;
            }
        }
	}
}
