using System;
using System.IO;
using System.Linq;

using ComNet;
using DataParser;


namespace FileManager.CmdTxRx
{
	public class MakeHDR
	{
		private static readonly byte[] __hdr = { 1, 2, 3, 4, 5, 6, 8, 9 };
		private static readonly int __lHdr = __hdr.Length;
		private static readonly int __lenAllHDR = __lHdr + MakeHDR.__sizeLen;
		private const int __sizeLen = 4;

		/// <summary>
		/// зажамповуем пакет
		/// HDR-11223344-bufer
		/// </summary>
		public byte[] Do( byte[] buf )
		{
			int lbuf = buf.Length;

			byte[] hdrlen = BitConverter.GetBytes( lbuf );
			if( BitConverter.IsLittleEndian )
				Array.Reverse( hdrlen );

			byte[] zamhdr = new byte[__lenAllHDR + lbuf];

			Array.Copy( __hdr, 0, zamhdr, 0, __lHdr );
			Array.Copy( hdrlen, 0, zamhdr, __lHdr, __sizeLen );
			Array.Copy( buf, 0, zamhdr, __lenAllHDR, lbuf );

			return zamhdr;
		}

		private byte[] getBuf( ref MemoryStream ms, int poz, int len, bool shiftBuff )
		{
			if( ms.Length < len )
				return null;

			byte[] retBuf = new byte[ len ];

			ms.Position = poz;
			ms.Read( retBuf, 0, len );

			if( !shiftBuff )
				return retBuf;
				
			ms.Seek( len, SeekOrigin.Begin );
			long allBL = ms.Length - len;
			byte[] newbuf = new byte[ allBL ];
			ms.Read( newbuf, 0, (int)allBL );
			ms.SetLength( 0 );
			ms.Write( newbuf, 0, newbuf.Length );

			return retBuf;
		}

		private void ShiftBuff( ref MemoryStream ms, int len )
		{
			ms.Seek( len, SeekOrigin.Begin );
			long allBL = ms.Length - len;
			byte[] newbuf = new byte[ allBL ];
			ms.Read( newbuf, 0, (int)allBL );
			ms.SetLength( 0 );
			ms.Write( newbuf, 0, newbuf.Length );
		}

		/// <summary>
		/// decode frames
		/// </summary>
		public void FrameDecoder( ref MemoryStream ms, ReciveFrameDelegate frameProc, string txInfo )
		{
			if( ms == null ) return;

			if( ms.Length < __lenAllHDR )
				return;

			int ile = 0;
			try
			{
				do
				{
					ile++;
					byte[] hdr = getBuf( ref ms, 0, __lHdr, false );

					if( (hdr == null) || ( hdr.Length < __lHdr ) ) break;

					if( !hdr.SequenceEqual<byte>( __hdr ) )
						ShiftBuff( ref ms, 1 );
					else
					{
						byte[] bLenBuf = getBuf( ref ms, __lHdr, MakeHDR.__sizeLen, false );
						int lframe = buf2int(bLenBuf);

						if( (ms.Length - __lenAllHDR) < lframe )
							break;

						byte[] frame = getBuf( ref ms, __lHdr + MakeHDR.__sizeLen, lframe, false );

						Bin2Class<FrameFileMngr> bin2frame = new Bin2Class<FrameFileMngr>();
						FrameFileMngr convertedFrame = bin2frame.Convert( frame );
						int lshift = (__lHdr + MakeHDR.__sizeLen + lframe);
						ShiftBuff( ref ms, lshift );

						if( (convertedFrame != null) && (frameProc != null) )
							frameProc( convertedFrame, txInfo );

						if( ms.Length == 0 ) break;
					}
				} while( true );
			}
			catch( Exception )
			{
			}

		}

		private int buf2int( byte[] buf )
		{
			int ret = 0;
			int l = 1;
			for( int i = buf.Length - 1; i >= 0; i-- )
			{
				ret += buf[ i ] * l;
				l *= 256;
			}

			return ret;
		}
	}
}
