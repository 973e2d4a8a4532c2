using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Drawing.Drawing2D;
using System.Collections;



namespace ADXAddIn8x8
{
    /// <summary>
    /// Looks up which port a named service uses. It connects to the registry over TCP, sends one
    /// request, and reads one reply; ServicePort then holds the port, or -1 if no usable reply
    /// came.
    /// </summary>
    public class RegistryClient
    {
        public const int Default_Port = 2099;
        public int ServicePort
        {
            get
            {
                // Monitor.Wait releases thisLock while it waits, so OnDataReceived can take the
                // lock, store the port and pulse.
                lock (thisLock)
                {
                    if (!available)
                    {
                        // Waits at most 5000 ms for the reply. After a timeout it returns whatever
                        // servicePort holds, which is -1 if nothing arrived.
                        System.Threading.Monitor.Wait(thisLock, 5000);
                    }
                    return servicePort;
                }
            }
            set
            {
                lock (thisLock)
                {
                    servicePort = value;
                }
            }
        }

        // this attribute is used to Idenitfy that the request and response are new message     
        private bool available = false;

        // Asynchronous methods are used here for the network communication, We need a call back method
        private IAsyncResult m_result;
        private AsyncCallback m_pfnCallBack;

        // P2P socket, we only need 1 socket in our sample
        private Socket m_clientSocket;

        private object thisLock = new Object();
        private const string Get_Port = "g";
        /// <summary>
        /// -1 means no port is known: either no reply has arrived yet, or the reply could not be
        /// parsed.
        /// </summary>
        private int servicePort = -1;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="serviceName"></param>
        public RegistryClient(string host, int port, string serviceName)
        {
            try
            {
                // This socket is IPv4 only, so the host must resolve to an IPv4 address.
                m_clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_clientSocket.NoDelay = true;

                // 确保连接已经建立
                IAsyncResult result = m_clientSocket.BeginConnect(host, port, new AsyncCallback(ConnectedMethod), m_clientSocket);

                // Waits up to 5 s for the connect. If it times out, the socket is closed, a
                // SocketException is thrown and no object is built.
                if (result.AsyncWaitHandle.WaitOne(5000, false))//直到异步操作完成连接才能返回
                {
                    // The single read is posted before the request goes out, so OnDataReceived
                    // receives the reply.
                    if (m_clientSocket.Connected)//连接已经建立
                        WaitForData();
                    else
                        m_clientSocket.Close();
                }
                else
                {
                    throw new SocketException(10060);
                }
                // Now we can get port
                GetPortForService(serviceName);
            }
            catch (SocketException se)
            {
                m_clientSocket.Close();
                throw se;
            }
        }

        /// <summary>
        /// Connect to socket method and notify if connected
        /// </summary>
        /// <param name="asyn"></param>
        private void ConnectedMethod(IAsyncResult asyn)
        {
            // Completes the connect. Errors are swallowed here and show up only as Connected being
            // false in the constructor.
            try
            {
                Socket s = asyn.AsyncState as Socket;
                s.EndConnect(asyn);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Get the port for a specifiy service name
        /// </summary>
        /// <param name="serviceName"></param>
        private void GetPortForService(string serviceName)
        {
            try
            {
                lock (thisLock)
                {
                    // Cleared before sending, so a reader of ServicePort waits for the reply to
                    // this request.
                    available = false;
                }

                // For service "abc" the ASCII bytes sent are "gabc\r\n".
                string szSend = Get_Port + serviceName + "\r\n";

                // Convert the string as a byte array to send as the data
                byte[] bWrite = System.Text.Encoding.ASCII.GetBytes(szSend);
                if (m_clientSocket != null)
                {
                    if (m_clientSocket.Connected)
                    m_clientSocket.Send(bWrite);
                }
            }
            catch (SocketException se)
            {
                Logger.Error(se);
            }
        }

        /// <summary>
        /// Wait for data
        /// </summary>
        private void WaitForData()
        {
            try
            {
                if (m_pfnCallBack == null)
                {
                    m_pfnCallBack = new AsyncCallback(OnDataReceived);
                }

                // Let's start listening for data. 
                byte[] readBuffer = new byte[1024];
                // The buffer is passed as the state so the callback can decode it. A single
                // 1024-byte receive is all that is read.
                m_result = m_clientSocket.BeginReceive(readBuffer, 0, readBuffer.Length, SocketFlags.None, m_pfnCallBack, readBuffer);
                return;
            }
            catch (SocketException se)
            {
                Logger.Error(se);
            }
        }

        /// <summary>
        /// Called when data is received on the socket
        /// </summary>
        /// <param name="asyn"></param>
        private void OnDataReceived(IAsyncResult asyn)
        {
            try
            {

                byte[] readBuffer = (byte[])asyn.AsyncState;

                // End the receive using the wait handle from earlier
                int bytesRead = m_clientSocket.EndReceive(asyn);

                string message = System.Text.Encoding.ASCII.GetString(readBuffer, 0, bytesRead);
                // The first character of the reply is dropped and the rest is parsed as the port.
                // For a prefix character followed by "5000\r\n", Int32.Parse allows the trailing
                // CRLF as white space and gives 5000. An empty reply parses to -1.
                string iport = message.Length > 0 ? message.Substring(1) : "";
                lock (thisLock)
                {
                    try
                    {
                        // The setter locks thisLock again, which works because Monitor locks are
                        // reentrant.
                        ServicePort = Int32.Parse(iport);
                    }
                    catch (Exception)
                    {
                        ServicePort = -1;
                    }
                    available = true;
                    // Wakes every caller blocked in the ServicePort getter, not just one.
                    System.Threading.Monitor.PulseAll(thisLock);
                }

                //We don't bother waiting for data because we know we only get one

                m_clientSocket.Close();
            }
            catch (ObjectDisposedException)
            {
                // Raised when the socket was closed before this callback ran.
                Logger.Info("OnDataReceived: Socket has been closed");
            }
            catch (SocketException se)
            {
                Logger.Error(se);
                m_clientSocket.Close();
                lock (thisLock)
                {
                    available = true;
                    System.Threading.Monitor.PulseAll(thisLock);
                }
            }
        }

    } // RegistryClient class

    /// <summary>
    /// This class is used for sorting the columns of the volume list box
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        /// <summary>
        /// Specifies the column to be sorted
        /// </summary>
        public int SortColumn = 1;

        /// <summary>
        /// Specifies the order in which to sort (Ascending or Descending).
        /// </summary>
        public SortOrder Order = SortOrder.Ascending;

        /// <summary>
        /// Constructor
        /// </summary>
        public ListViewColumnSorter()
        {
        }

        /// <summary>
        /// This method is inherited from the IComparer interface.  It compares the two objects passed usings a case sensitive comparison.
        /// </summary>
        /// <param name = "x">First object to be compared</param>
        /// <param name = "y">Second object to be compared</param>
        /// <returns>The result of the comparison.  "0" if equal, negative if 'x' is less than 'y' and positive if 'x' is greater than 'y'</returns>
        public int Compare(object x, object y)
        {
            ListViewItem lvi1 = (ListViewItem) x;
            ListViewItem lvi2 = (ListViewItem) y;

            // The column tag is read from x's ListView, so both items must belong to the same
            // list.
            object columnTag = lvi1.ListView.Columns[SortColumn].Tag;

            // Text in a "Numeric" column must parse as int, otherwise int.Parse throws while
            // sorting.
            if (columnTag != null && columnTag.ToString() == "Numeric")
            {
                int int1 = int.Parse(lvi1.SubItems[SortColumn].Text);
                int int2 = int.Parse(lvi2.SubItems[SortColumn].Text);

                // Descending order swaps the operands instead of negating the result.
                return (Order == SortOrder.Ascending) ? int1.CompareTo(int2) : int2.CompareTo(int1);
            }
            else
            {
                string compare1 = lvi1.SubItems[SortColumn].Text;
                string compare2 = lvi2.SubItems[SortColumn].Text;

                return (Order == SortOrder.Ascending) ? compare1.CompareTo(compare2) : compare2.CompareTo(compare1);
            }
        }
    }

    /// <summary>
    /// Parses one message made of KEY:VALUE parts separated by "|" or CRLF. Keys and values are
    /// trimmed, and keys upper-cased.
    /// </summary>
    public class InboundParser
    {

        private const string sCRLN = "\r\n";
        private const string sDelim = "|";
        private const string sTwineBars = "||";
        private const char cDelim = '|';
        private const char sColon = ':';

        /// <summary>
        /// This table is never cleared, so each instance must parse exactly one message. A key
        /// repeated within a message, or across two calls, makes Add throw.
        /// </summary>
        private Hashtable myHTable;

        private bool bSucess = true;

        private string sEventType = "";
        public string EventType
        {
            get { return this.sEventType; }
            set { this.sEventType = value; }
        }

        private string sResponseType = "";
        public string ResponseType
        {
            get { return this.sResponseType; }
            set { this.sResponseType = value; }
        }

        private string sSequence = "";
        public string Sequence
        {
            get { return this.sSequence; }
            set { this.sSequence = value; }
        }

        private string sCallID = "";
        public string CallID
        {
            get { return this.sCallID; }
            set { this.sCallID = value; }
        }

        private string sPBXName = "";
        public string PBXName
        {
            get { return this.sPBXName; }
            set { this.sPBXName = value; }
        }

        private string sToPhoneNumber = "";
        public string ToPhoneNumber
        {
            get { return this.sToPhoneNumber; }
            set { this.sToPhoneNumber = value; }
        }

        private string sFromPhoneNumber = "";
        public string FromPhoneNumber
        {
            get { return this.sFromPhoneNumber; }
            set { this.sFromPhoneNumber = value; }
        }

        private string sNonce = "";
        public string Nonce
        {
            get { return this.sNonce; }
            set { this.sNonce = value; }
        }

        private string sCallStatus = "";
        public string CallStatus
        {
            get { return this.sCallStatus; }
            set { this.sCallStatus = value; }
        }

        private string sMajorUpgrade = "";
        public string MajorUpgrade
        {
            get { return this.sMajorUpgrade; }
            set { this.sMajorUpgrade = value; }
        }
        private string sUpgradeURL = "";
        public string UpgradeURL
        {
            get { return this.sUpgradeURL; }
            set { this.sUpgradeURL = value; }
        }
        private string sCallerName = "";

        public InboundParser()
        {
            myHTable = new Hashtable();

        }

        public bool ParsingResponse(String sOrigResponse)
        {
            // "EVENT:RING\r\nTO:100\r\n\r\n" becomes "EVENT:RING|TO:100||", and then
            // "EVENT:RING|TO:100".
            String sNewStr = sOrigResponse.Replace(sCRLN, sDelim);
            String sEndResult = sNewStr.Replace(sTwineBars, "");

            try
            {
                String[] properties = sEndResult.Split(cDelim);
                for (int i = 0; i < properties.Length; i++)
                {
                    // Only the first ':' ends the key, so a value such as an address keeps its
                    // colons, and its case.
                    String[] keyvalue = properties[i].Split(new char[] { sColon }, 2);
                    // A part without ':' (an empty trailing part, for example) has no keyvalue[1],
                    // and the whole parse fails.
                    myHTable.Add(keyvalue[0].Trim().ToUpper(), keyvalue[1].Trim());
                }
            }
            catch (Exception e)
            {
                bSucess = false;
                // Every failure is reported through this exception, so the method returns true
                // whenever it returns at all.
                throw new Exception("Invalid response: " + e.Message);
            }

            // Only keys present in the message overwrite a property. Absent keys keep their
            // earlier values, which default to "".
            if (myHTable.ContainsKey("EVENT"))
            {
                EventType = myHTable["EVENT"].ToString();

            }

            if (myHTable.ContainsKey("RESPONSE"))
            {
                ResponseType = myHTable["RESPONSE"].ToString();

            }
            if (myHTable.ContainsKey("SEQNUM"))
            {
                Sequence = myHTable["SEQNUM"].ToString();

            }
            if (myHTable.ContainsKey("CALLID"))
            {
                CallID = myHTable["CALLID"].ToString();

            }
            if (myHTable.ContainsKey("IPBXNAME"))
            {
                PBXName = myHTable["IPBXNAME"].ToString();

            }
            if (myHTable.ContainsKey("FROM"))
            {
                FromPhoneNumber = myHTable["FROM"].ToString();

            }
            if (myHTable.ContainsKey("TO"))
            {
                ToPhoneNumber = myHTable["TO"].ToString();

            }
            if (myHTable.ContainsKey("STATUS"))
            {
                CallStatus = myHTable["STATUS"].ToString();

            }
            if (myHTable.ContainsKey("NONCE"))
            {
                Nonce = myHTable["NONCE"].ToString();
            }
            if (myHTable.ContainsKey("MAJOR_UPGRADE"))
            {
                MajorUpgrade = myHTable["MAJOR_UPGRADE"].ToString();
            }
            if (myHTable.ContainsKey("UPGRADE_URL"))
            {
                UpgradeURL = myHTable["UPGRADE_URL"].ToString();
            }
            return bSucess;
        }
    }
}
