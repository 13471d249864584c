/*
 * Listens on two named message queues and passes each received message, decoded from bytes, to a
 * callback set by the caller. The ScreensaverMessage queue yields BuffMessagesSaver objects and
 * the MSG_CA_STATUS queue yields BufStatus objects. Close shuts both queues.
 */
using System;
using System.Text;
using OpenNETCF.WindowsCE.Messaging;
using DataParser;
using WidgetCommon;

public delegate void RcvMessBytes_Delegate(object obj);

public  class Message2P2
{
    readonly P2PMessageQueue msgAlerQueue;
    readonly P2PMessageQueue msgStatusQueue;
    public RcvMessBytes_Delegate RcvMessBytesAlertProc;
    public RcvMessBytes_Delegate RcvMessBytesStatusProc;

    public Message2P2()
    {
        msgAlerQueue = new P2PMessageQueue(true, MsgSendConst.ScreensaverMessage);
        msgAlerQueue.DataOnQueueChanged += new EventHandler(_msg_DataOnAlertQueueChanged);

        msgStatusQueue = new P2PMessageQueue(true, MsgSendConst.MSG_CA_STATUS);
        msgStatusQueue.DataOnQueueChanged += new EventHandler(_msg_DataOnStatusQueueChanged);
    }

    public void Close()
    {
        msgAlerQueue.Close();
        msgStatusQueue.Close();
    }

    void _msg_DataOnAlertQueueChanged(object sender, EventArgs e)
    {
        Message msg = new Message();
        // Receiving happens before the callback check, so a message that arrives while
        // RcvMessBytesAlertProc is null is taken off the queue and dropped.
        msgAlerQueue.Receive(msg);
        if (RcvMessBytesAlertProc != null)
        {
            BuffMessagesSaver messBuf = new Bin2Class<BuffMessagesSaver>().Convert(msg.MessageBytes);
            RcvMessBytesAlertProc(messBuf);
        }
    }

    void _msg_DataOnStatusQueueChanged(object sender, EventArgs e)
    {
        Message msg = new Message();
        // As in the alert handler, the message is dequeued even when no status callback is set.
        msgStatusQueue.Receive(msg);

        if (RcvMessBytesStatusProc != null)
        {
            BufStatus bufBuff = new Bin2Class<BufStatus>().Convert(msg.MessageBytes);
            RcvMessBytesStatusProc(bufBuff);
        }
    }
}
