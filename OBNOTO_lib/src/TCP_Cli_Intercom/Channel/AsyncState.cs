namespace TCP_Cli_Intercom.Channel
{
    /// <summary>
    /// Stan jednego odbioru asynchronicznego: bufor wielokrotnego użytku.
    /// </summary>
    class AsyncState
    {
        public const int BufferSize = 1024;
        public byte[] Buffer = new byte[BufferSize];
    }
}
