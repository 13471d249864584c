// Stand-in for OpenNETCF.WindowsCE.Messaging.Message: the bytes of one message of a P2PMessageQueue.
namespace OpenNETCF.WindowsCE.Messaging
{
    public class Message
    {
        public byte[] MessageBytes;

        public Message()
        {
        }

        public Message(byte[] bytes)
        {
            MessageBytes = bytes;
        }
    }
}
