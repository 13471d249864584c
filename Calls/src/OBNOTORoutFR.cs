/// <summary>
/// Plain data holder for one intercom call, with public fields for ids, MAC addresses, names, a
/// command, counters and a vt_msg object. The constructor zeroes the numbers, empties the strings
/// and sets cmd to IntercomCmd.NULL; the panel type, net number and obj keep their defaults.
/// </summary>
public class OBNOTORoutFR
{
    public int numOBNOTO;
    public int numVTO;
    public string deviceid;
    public string callID;
    public IntercomCmd cmd;
    public string macVTO;
    public string macTELDEVIA;
    public string vtoName;
    public string teldeviaName;
    public string description;
    public int count;
    public int countSender;
    public IntercomPanelType IntercomPanelType;
    public string intercomOBNOTONetNo;
    public IntercomsXML.vt_msg obj;

    public OBNOTORoutFR()
    {
        numOBNOTO = 0;
        numVTO = 0;
        deviceid = string.Empty;
        cmd = IntercomCmd.NULL;
        callID = string.Empty;
        macTELDEVIA = string.Empty;
        macVTO = string.Empty;
        vtoName = string.Empty;
        teldeviaName = string.Empty;
        description = string.Empty;
        count = 0;
        countSender = 0;
    }
}
