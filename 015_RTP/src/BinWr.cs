/*
 * Forwards writes, flushes and close to a binary writer, doing nothing while no writer is set.
 */
namespace RTP
{
	public class BinWr
	{
		private System.IO.BinaryWriter bwStream;

		/// <summary>
		/// The path is ignored and no writer is assigned, so the other methods do nothing.
		/// </summary>
		public BinWr(  string fl )
		{
		}

		public void Write( byte[] b )
		{
			if( this.bwStream != null )
			{
				this.bwStream.Write( b );			
			}
		}

		public void Flush()
		{
			if( this.bwStream != null ) this.bwStream.Flush();
		}

		public void Close()
		{
			if( this.bwStream != null ) 
			{
				this.bwStream.Close();
				// Clearing it makes later calls, including a second Close, do nothing.
				this.bwStream = null;
			}
		}

	}
}
