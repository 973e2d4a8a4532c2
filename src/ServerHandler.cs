/*
 * Keeps one TCP session to a phone-system server for a host add-in. It loads settings from the
 * current user's registry and finds the user's extensions, either in a local XML file or by
 * posting credentials to an HTTPS authentication service. It picks one extension, gets the server
 * port from a RegistryClient, connects and logs on through a nonce challenge. Received bytes are
 * split into messages on blank lines and dispatched by response or event type; this drives login
 * state, status events, per-call records, contact prompts and call wrap-up. A background thread
 * pings or reconnects at a set interval in minutes, and the static callType field carries the
 * inbound or outbound classification from one message to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.CompilerServices;
using ADXAddIn8x8;
using System.Timers;
using Act.UI;

namespace ADXAddIn8x8
{
    /// <summary>
    /// Only SendMessageToServer is synchronized; the other members are reached from the UI thread,
    /// thread-pool delegates, socket receive callbacks and the connectivity thread.
    /// </summary>
    public class ServerHandler
    {
        /// <summary>
        /// Raised through UpdateLoginStatus with Messages.Configuration strings; it can fire on
        /// background threads, so handlers run off the UI thread.
        /// </summary>
        internal event StatusUpdateHandler LoginStatusUpdate;
        /// <summary>
        /// Raised through UpdateDialingStatus with Messages.DialOut strings, including from the
        /// dialing timer's Elapsed callback on a thread-pool thread.
        /// </summary>
        internal event StatusUpdateHandler DialingStatusUpdate;

        /// <summary>
        /// Numbers with an add-contact dialog open; a number is added before its prompt starts and
        /// removed when the dialog closes, so repeated events for the same number don't stack
        /// dialogs while one is showing.
        /// </summary>
        private ArrayList addContactNumbers = ArrayList.Synchronized(new ArrayList());

        /// <summary>
        /// Call records keyed by server call id: created on PLACECALL OK or INCOMINGCALL, marked
        /// answered on PHONEOFFHOOK, removed on CALLDROPPED or CALLFAILED, and cleared on each new
        /// connection.
        /// </summary>
        private Dictionary<String, Call> calls = new Dictionary<String, Call>();

        /// <summary>
        /// Set true only by a LOGIN OK without an upgrade flag; when loaded from the registry as
        /// true, it makes Startup reconnect on its own.
        /// </summary>
        private Boolean myLoggedIn = false;
        /// <summary>
        /// When true, the network choice is read from and written to the registry and the local
        /// extensions file is tried before the web lookup.
        /// </summary>
        private Boolean myUnlocked = false;
        private NetworkType myNetwork = NetworkType.Production;

        /// <summary>
        /// Display flags start true; a registry value other than the exact text No also leaves them
        /// true.
        /// </summary>
        private Boolean myDisplayKnownContact = true;
        private Boolean myDisplayUnknownContact = true;
        private Boolean myDisplayCallSummary = true;

        private String myCRMUsername = "";
        private String myCRMPassword = "";
        private String myServerIPAddress = "";
        private String myPBXname = "";
        private String myPhoneExtension = "";
        private String myPBXpassword = "";
        private String myExtPassword = "";
        private String myPhoneNumber = "";

        /// <summary>
        /// 0 when the registry says Yes or has no value, 1 otherwise.
        /// </summary>
        private Int32 myShowButton = 0;
        private Int32 myLogLevel = 0;
        /// <summary>
        /// Minutes between connectivity checks; 0 or less stops the checking thread as soon as it
        /// starts.
        /// </summary>
        private Int32 myConnectionInterval = 5;

        /// <summary>
        /// Holds Inbound or Outbound. Within this class it only moves from Inbound to Outbound, and
        /// INCOMINGCALL events are acted on only while it reads Inbound.
        /// </summary>
        public static String callType = "Inbound";
        private int outboundDisconnectedCount = 0;

        /// <summary>
        /// One-shot 32-second timer started when the server accepts a placed call; if the own
        /// extension isn't reported off hook first, dialing status shows a call error.
        /// </summary>
        private System.Timers.Timer dialingTimer;

        /// <summary>
        /// Socket and stream are replaced on each connect and set to null by StopConversation,
        /// which the receive callback checks for.
        /// </summary>
        private Socket myTcpSocket;
        private NetworkStream myNetworkStream;
        /// <summary>
        /// Cached so every receive posted by WaitForData reuses one delegate.
        /// </summary>
        private AsyncCallback dataCallBack;
        /// <summary>
        /// Created at most once per session; a reconnect started from this thread finds it non-null
        /// and does not start a second one.
        /// </summary>
        private Thread connectivityCheckingThread;

        private AddinModule addinModule;

        /// <summary>
        /// Does not connect; Startup or StartConversation does. Turning off Expect100Continue is
        /// process-wide and lets the WebClient post in getExtensions send its body without waiting
        /// for a 100 Continue reply.
        /// </summary>
        public ServerHandler(AddinModule addinModule)
        {
            this.addinModule = addinModule;
            ServicePointManager.Expect100Continue = false;
            SetupDialingTimer();
        }

        public AddinModule Host
        {
            get
            {
                return addinModule;
            }
        }

        /// <summary>
        /// Gates the registry network value, the local extension file and whether
        /// SaveInfoToRegistry writes or deletes the unlocked and network values.
        /// </summary>
        internal Boolean Unlocked
        {
            get
            {
                return myUnlocked;
            }
            set
            {
                myUnlocked = value;
            }
        }

        internal Boolean LoggedIn
        {
            get
            {
                return myLoggedIn;
            }
        }

        internal NetworkType Network
        {
            get
            {
                return myNetwork;
            }
            set
            {
                myNetwork = value;
            }
        }

        internal Boolean DisplayKnownContact
        {
            get
            {
                return myDisplayKnownContact;
            }
            set
            {
                myDisplayKnownContact = value;
            }
        }

        internal Boolean DisplayUnknownContact
        {
            get
            {
                return myDisplayUnknownContact;
            }
            set
            {
                myDisplayUnknownContact = value;
            }
        }

        internal Boolean DisplayCallSummary
        {
            get
            {
                return myDisplayCallSummary;
            }
            set
            {
                myDisplayCallSummary = value;
            }
        }

        internal String CRMUsername
        {
            get
            {
                return myCRMUsername;
            }
            set
            {
                myCRMUsername = value;
            }
        }

        internal String CRMPassword
        {
            get
            {
                return myCRMPassword;
            }
            set
            {
                myCRMPassword = value;
            }
        }

        /// <summary>
        /// Filled by StartConversationWithExtension from the chosen extension; despite its name
        /// this holds a host name built from the PBX name plus a network-specific suffix, which
        /// Connect resolves.
        /// </summary>
        internal String ServerIPAddress
        {
            get
            {
                return myServerIPAddress;
            }
        }

        internal String PBXname
        {
            get
            {
                return myPBXname;
            }
        }

        internal String PhoneExtension
        {
            get
            {
                return myPhoneExtension;
            }
        }

        internal String PBXpassword
        {
            get
            {
                return myPBXpassword;
            }
        }

        internal String ExtPassword
        {
            get
            {
                return myExtPassword;
            }
        }

        internal String PhoneNumber
        {
            get
            {
                return myPhoneNumber;
            }
        }

        internal Int32 ShowButton
        {
            get
            {
                return myShowButton;
            }
            set
            {
                myShowButton = value;
            }
        }

        internal Int32 LogLevel
        {
            get
            {
                return myLogLevel;
            }
            set
            {
                myLogLevel = value;
            }
        }

        /// <summary>
        /// CheckConnectivity reads this at the start of each sleep, so a change takes effect after
        /// the current wait ends.
        /// </summary>
        internal Int32 ConnectionInterval
        {
            get
            {
                return myConnectionInterval;
            }
            set
            {
                myConnectionInterval = value;
            }
        }

        /// <summary>
        /// Sends a MAKECALL command from the own extension with a fresh sequence number; the
        /// server's answer comes back later as a PLACECALL response in ProcessInboundMessage. When
        /// not connected the command is dropped without error.
        /// </summary>
        internal void PlaceCall(String numberToCall)
        {
            CommandGenerator cg = new CommandGenerator();
            cg.FromPhoneNumber = myPhoneExtension;
            cg.ToPhoneNumber = numberToCall;
            cg.Sequence = UtilityClass.FormSequenceNumber();

            string pcMsg = cg.CommandGenerationFactory("MAKECALL");

            Logger.Info("Placing Call:\r\n" + pcMsg);
            SendMessageToServer(pcMsg);
        }
        /// <summary>
        /// First called with an empty nonce to send a LOGIN without hashes; the server's CHALLENGE
        /// reply carries a nonce and ProcessInboundMessage calls this again with it. For extension
        /// 1001, password 1234 and nonce abc, the extension hash is MD5 of 1001:1234:abc, written
        /// as 32 lowercase hex characters.
        /// </summary>
        private void LogonToServer(String sNonce)
        {
            CommandGenerator cg = new CommandGenerator();

            String password;
            MD5 md5;
            byte[] hashBytes;

            if (sNonce != "")
            {
                md5 = MD5.Create();
                password = myPBXpassword + ":" + sNonce;

                // Encoding.Default is the machine's ANSI code page, so non-ASCII password
                // characters hash differently on machines with different code pages.
                hashBytes = md5.ComputeHash(Encoding.Default.GetBytes(password));

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // Each byte becomes two lowercase hex digits, so the 16-byte digest gives a
                    // 32-character string.
                    sb.Append(hashBytes[i].ToString("x2"));
                }
                cg.PBXPassword = sb.ToString();
                md5.Clear();

                md5 = MD5.Create();
                password = myPhoneExtension + ":" + myExtPassword + ":" + sNonce;

                hashBytes = md5.ComputeHash(Encoding.Default.GetBytes(password));

                StringBuilder sb2 = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    sb2.Append(hashBytes[i].ToString("x2"));
                }
                cg.ExtPassword = sb2.ToString();
                md5.Clear();
            }
            else
            {
                // Without a nonce both hash fields are empty; the reply to this first request is
                // handled as CHALLENGE in ProcessInboundMessage.
                cg.ExtPassword = "";
                cg.PBXPassword = "";
            }
            cg.ServerIPAddress = myServerIPAddress;
            cg.PBXName = myPBXname;
            cg.FromPhoneNumber = myPhoneExtension;
            cg.Nonce = sNonce;
            cg.Sequence = UtilityClass.FormSequenceNumber();

            string liMsg = cg.CommandGenerationFactory("LOGIN");

            Logger.Info("Logging in to ipbx");
            SendMessageToServer(liMsg);
        }

        /// <summary>
        /// The instance lock keeps writes from PlaceCall, the login path and the ping thread from
        /// interleaving bytes on the stream. Text is ASCII-encoded, so non-ASCII characters go out
        /// as question marks; if the socket isn't connected the message is dropped, and write
        /// errors are only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SendMessageToServer(string sMsg)
        {
            try
            {
                if (myTcpSocket != null && myTcpSocket.Connected && myNetworkStream != null && myNetworkStream.CanWrite)
                {
                    Byte[] sendBytes = Encoding.ASCII.GetBytes(sMsg);
                    myNetworkStream.Write(sendBytes, 0, sendBytes.Length);
				}
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
        }

        /// <summary>
        /// If the key is missing, OpenSubKey returns null and the first GetValue throws; the catch
        /// logs it and the fields keep their defaults. A failure partway keeps the values already
        /// assigned.
        /// </summary>
        private void LoadInfoFromRegistry()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(UtilityClass.FenvevioRegistryPath);
                // Any value but the exact string Logon, including a missing one, means logged off.
                myLoggedIn = "Logon".Equals(key.GetValue("LogonStatus"));
                myCRMUsername = key.GetValue("CRMUsername", "").ToString();
                myCRMPassword = UtilityClass.Decrypt(key.GetValue("CRMPassword", ""));
                myPBXname = key.GetValue("iPBXName", "").ToString();
                myPhoneExtension = key.GetValue("DeskPhoneExtension", "").ToString();
                // SaveInfoToRegistry stores this as the text True, which Convert.ToBoolean parses;
                // a missing value gives false.
                myUnlocked = Convert.ToBoolean(key.GetValue("unlocked", false));
                // Stored as an integer and cast back to the enum; a locked install keeps
                // Production.
                if (myUnlocked) myNetwork = (NetworkType)Convert.ToInt32(key.GetValue("network", 0));

                myShowButton = "Yes".Equals(key.GetValue("WantDialingButton", "Yes")) ? 0 : 1;
                myLogLevel = Convert.ToInt32(key.GetValue("Administration", "0"));

                // A stored 88 becomes level 1 and 1262007616 becomes 2, other numbers are kept as
                // read; SaveInfoToRegistry writes the mapped level back, so the raw value is
                // replaced after the next save.
                if (myLogLevel == 88)
                {
                    myLogLevel = 1;
                }
                else if (myLogLevel == 1262007616)
                {
                    myLogLevel = 2;
                }

                myDisplayKnownContact = !"No".Equals(key.GetValue("DisplayKnownContact"));
                myDisplayUnknownContact = !"No".Equals(key.GetValue("DisplayUnknownContact"));
                myDisplayCallSummary = !"No".Equals(key.GetValue("DisplayCallSummary"));

                // Stored as text by SaveInfoToRegistry; non-numeric text throws and is caught
                // below.
                myConnectionInterval = Convert.ToInt32(key.GetValue("ConnectionInterval", 5));

                key.Close();
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. The CRM password goes through
        /// UtilityClass.Encrypt and is read back with Decrypt, and network is the only value
        /// written as an integer.
        /// </summary>
        public void SaveInfoToRegistry()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey(UtilityClass.FenvevioRegistryPath, RegistryKeyPermissionCheck.ReadWriteSubTree);
                key.SetValue("LogonStatus", myLoggedIn ? "Logon" : "Logoff");
                key.SetValue("CRMUsername", myCRMUsername);
                key.SetValue("CRMPassword", UtilityClass.Encrypt(myCRMPassword));
                key.SetValue("iPBXName", myPBXname);
                key.SetValue("DeskPhoneExtension", myPhoneExtension);
                if (myUnlocked)
                {
                    key.SetValue("unlocked", myUnlocked.ToString());
                    key.SetValue("network", (Int32)myNetwork);
                }
                else
                {
                    key.DeleteValue("unlocked", false);
                    key.DeleteValue("network", false);
                }
                key.SetValue("WantDialingButton", myShowButton == 0 ? "Yes" : "No");
                key.SetValue("Administration", myLogLevel.ToString());

                key.SetValue("DisplayKnownContact", myDisplayKnownContact ? "Yes" : "No");
                key.SetValue("DisplayUnknownContact", myDisplayUnknownContact ? "Yes" : "No");
                key.SetValue("DisplayCallSummary", myDisplayCallSummary ? "Yes" : "No");

                key.SetValue("ConnectionInterval", myConnectionInterval.ToString());
                key.Close();
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread through BeginInvoke, so the modal box blocks only that
        /// thread. The new contact is labelled with month/day and short time, and the number is
        /// removed from the pending list whatever the answer, so a later call from it prompts
        /// again.
        /// </summary>
        private void AddContactPrompt(String sPhoneNumber)
        {
            DateTime now = DateTime.Now;
            if (MessageBox.Show("You have a call from: " + sPhoneNumber + "\n\nDo you want to create a new contact for this person?", "Add New Contact?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                addinModule.AddContact("Inbound Caller (" + now.Month + "/" + now.Day + " " + now.ToShortTimeString() + ")", sPhoneNumber);
            }
            addContactNumbers.Remove(sPhoneNumber);
        }

        /// <summary>
        /// Called once per fragment by OnDataReceived on the socket callback thread, before the
        /// next receive is posted. Parsing fills locals first; if it fails, respType and eventResp
        /// stay empty and the dispatch below matches nothing.
        /// </summary>
        private void ProcessInboundMessage(String sMsg)
        {
            sMsg = sMsg.Trim();

            if (sMsg.Length == 0)
            {
                return;
            }

            Logger.Info("Response/Inbound Message Received from iPBX:\r\n" + sMsg);

            string respType = "";
            string eventResp = "";
            string fromPhoneOrig = "";
            string toPhoneOrig = "";
            string callid = "";
            string callstatus = "";
            string nonceFromServer = "";
            string majorUpgrade = "";
            string upgradeURL = "";
            string phoneNumber = "";
            string callerName = "";

            try
            {
                InboundParser inboundParser = new InboundParser();
                if (inboundParser.ParsingResponse(sMsg))
                {
                    List<String> callerNameItems = new List<String>();
                    respType = inboundParser.ResponseType;
                    eventResp = inboundParser.EventType;
                    // The from number loses a leading 1 and the to number loses a leading dialing
                    // prefix 9, so comparisons with myPhoneExtension and with each other use these
                    // forms.
                    fromPhoneOrig = UtilityClass.RemoveLeading1(inboundParser.FromPhoneNumber);
                    toPhoneOrig = UtilityClass.RemoveDialingPrefix(inboundParser.ToPhoneNumber, "9", true);
                    callid = inboundParser.CallID;
                    callstatus = inboundParser.CallStatus;
                    nonceFromServer = inboundParser.Nonce;
                    majorUpgrade = inboundParser.MajorUpgrade;
                    upgradeURL = inboundParser.UpgradeURL;

                    callerName = String.Empty;
                    try
                    {
                        // Splits on both CallerName: and a space; item 1 is the text between the
                        // first two separator hits, so CallerName:Ann Lee alone gives Ann.
                        callerNameItems.AddRange(sMsg.Split(new[] { "CallerName:", " " }, StringSplitOptions.None));
                        if (callerNameItems.Count > 0)
                        {
                            callerName = callerNameItems[1];
                        }
                    }
                    catch (Exception)
                    {
                        // possible index out of bounds
                    }

                    // An event from the own extension means a call the user dialed, so the number
                    // comes from DialOutForm. Otherwise the current callType decides: Inbound uses
                    // the caller's number and Outbound keeps the dialed one.
                    if (fromPhoneOrig == myPhoneExtension)
                    {
                        phoneNumber = DialOutForm.phoneNumber;
                        callType = "Outbound";
                    }
                    else
                    {
                        if (callType.Equals("Inbound"))
                        {
                            phoneNumber = fromPhoneOrig;
                            callType = "Inbound";
                        }
                        else if (callType.Equals("Outbound"))
                        {
                            phoneNumber = DialOutForm.phoneNumber;
                            callType = "Outbound";
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }

            try
            {
                // Response types are tested first; event types are reached only when respType
                // matches none of them. Ping replies are only logged.
                if (respType == "OUTLOOK_PING")
                {
                    Logger.Info("ProcessingReceivedMessage: server responded to ping");
                }
                else if (respType == "LOGIN")
                {
                    // An OK with an empty upgrade flag completes login; YES shows a blocking
                    // dialog on the receive thread and then disconnects. Any other flag value
                    // changes nothing.
                    if (callstatus == "OK")
                    {
                        if (majorUpgrade.Length == 0)
                        {
                            myLoggedIn = true;
                            UpdateLoginStatus(Messages.Configuration.logonOK);
                            UpdateDialingStatus(Messages.DialOut.disconnected);
                            Logger.Info("ProcessingReceivedMessage: Got Login OK");
                        }
                        else if (majorUpgrade == "YES")
                        {
                            MessageBox.Show(
                                "There is an upgrade available for the zaltatro Virtual Office " + UtilityClass.HostApplicationName + " Plugin.\n"
                                + (upgradeURL.Length > 0 ? "You can download it from: " + upgradeURL + "\n" : "")
                                + "Please download it, install it, and restart " + UtilityClass.HostApplicationName + ".\nYour current software may not work without this upgrade.",
                                "Please Upgrade",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning
                            );
                            StopConversation();
                            UpdateLoginStatus(Messages.Configuration.notLoggedOn);
                        }
                    }
                    else if (callstatus == "CHALLENGE")
                    {
                        // Second step of the logon: resend LOGIN with hashes built from the
                        // server's nonce.
                        LogonToServer(nonceFromServer);
                    }
                    else
                    {
                        // Any other login status tears down the connection and reports failure.
                        StopConversation();
                        UpdateLoginStatus(Messages.Configuration.logonFailed);
                    }
                }
                else if (respType == "PLACECALL")
                {
                    // Set before the status check, so even a failed placement makes later events
                    // count as outbound.
                    callType = "Outbound";
                    if (callstatus == "OK")
                    {
                        dialingTimer.Start();
                        UpdateDialingStatus(Messages.DialOut.callPlaced);

                        // Indexer assignment replaces any existing record with the same call id.
                        calls[callid] = new Call();

                        // The return leaves the method with the call record already stored, so
                        // duration tracking still works.
                        if (!myDisplayKnownContact && !myDisplayUnknownContact)
                        {
                            return;
                        }

                        if (phoneNumber.Length > 0)
                        {
                            // An unknown number gets at most one open prompt at a time.
                            // StatusUpdateHandler serves here as a string-to-void delegate, and
                            // BeginInvoke hands the prompt to a thread-pool thread so message
                            // processing continues.
                            if (!addinModule.FindContactOutbound(phoneNumber))
                            {
                                if (myDisplayUnknownContact)
                                {
                                    if (!addContactNumbers.Contains(phoneNumber))
                                    {
                                        addContactNumbers.Add(phoneNumber);
                                        new StatusUpdateHandler(AddContactPrompt).BeginInvoke(phoneNumber, null, null);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        UpdateDialingStatus(Messages.DialOut.callError);
                    }
                }
                else if (eventResp == "INCOMINGCALL" && callType.Equals("Inbound"))
                {
                    // The record's start time is its creation time until PHONEOFFHOOK marks it
                    // answered.
                    calls[callid] = new Call();

                    if (!myDisplayKnownContact && !myDisplayUnknownContact)
                    {
                        return;
                    }

                    if (phoneNumber.Length > 0)
                    {
                        if (!addinModule.FindContactInbound(phoneNumber))
                        {
                            if (myDisplayUnknownContact)
                            {
                                if (!addContactNumbers.Contains(phoneNumber))
                                {
                                    addContactNumbers.Add(phoneNumber);
                                    // Here fromPhoneOrig equals phoneNumber, because this branch
                                    // requires callType Inbound, which sets phoneNumber from
                                    // fromPhoneOrig.
                                    new StatusUpdateHandler(AddContactPrompt).BeginInvoke(fromPhoneOrig, null, null);
                                }
                            }
                        }
                    }
                }
                else if (eventResp == "PHONEOFFHOOK" )
                {
                    // Only the own extension going off hook stops the timer; any party's off-hook
                    // marks a tracked call answered, which resets its start time so duration
                    // counts talk time. TryGetValue leaves call null when the id isn't tracked.
                    if (fromPhoneOrig == myPhoneExtension)
                    {
                        dialingTimer.Stop();
                        UpdateDialingStatus(Messages.DialOut.offHook);
                    }

                    Call call;
                    calls.TryGetValue(callid, out call);
                    if (call != null)
                        call.Answer();
                }
                else if (eventResp == "CALLDROPPED" || eventResp == "CALLFAILED")
                {
                    if (fromPhoneOrig == myPhoneExtension)
                    {
                        UpdateDialingStatus(Messages.DialOut.disconnected);
                    }

                    Call call;
                    calls.TryGetValue(callid, out call);
                    if (call != null)
                    {
                        // A summary needs the setting on and either an outbound call, dropped or
                        // failed, or an answered call that dropped. The duration runs from answer
                        // time, or from creation if never answered: answered at 10:00:00 and
                        // dropped at 10:03:20 gives 3 min 20 s. Events whose from and to numbers
                        // match get no wrap-up.
                        if (myDisplayCallSummary && (callType.Equals("Outbound") ||
                            call.Answered && eventResp == "CALLDROPPED"))
                        {
                            DateTime now = DateTime.Now;
                            if (now > call.StartTime)
                            {
                                if (!fromPhoneOrig.Equals(toPhoneOrig))
                                {
                                    TimeSpan duration = now - call.StartTime;
                                    addinModule.CallWrapup(duration, phoneNumber);
                                }
                            }
                            outboundDisconnectedCount = 0;
                        }
                        // The record is removed whether or not a summary was shown.
                        calls.Remove(callid);
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors before login finishes tear down the session and report failure; once
                // logged in, errors are only logged.
                if (!myLoggedIn)
                {
                    StopConversation();
                    UpdateLoginStatus(Messages.Configuration.logonFailed);
                }
                Logger.Error(exc);
            }
        }

        /// <summary>
        /// Reconnects only when the last saved state was logged on and both CRM credentials are
        /// present. The connection is built on a thread-pool thread with userInitiated false, so
        /// with several extensions the saved PBX and extension are matched rather than asked for.
        /// </summary>
        public void Startup()
        {
            LoadInfoFromRegistry();

            Logger.Info("zaltatro plugin startup");

            if (myLoggedIn)
            {
                if (string.IsNullOrEmpty(myCRMUsername) || string.IsNullOrEmpty(myCRMPassword))
                    myLoggedIn = false;
                else
                    new StartConversationDelegate(StartConversationMethod).BeginInvoke(false, null, null);
            }
        }

        /// <summary>
        /// Passes true so that, with several extensions, the user picks one in a dialog.
        /// </summary>
        public void StartConversation()
        {
            new StartConversationDelegate(StartConversationMethod).BeginInvoke(true, null, null);
        }

        /// <summary>
        /// The extension source is the local file when unlocked and it lists any; otherwise the web
        /// lookup is used. A null choice reaches StartConversationWithExtension and becomes a logon
        /// failure.
        /// </summary>
        private void StartConversationMethod(Boolean userInitiated)
        {
            UpdateLoginStatus(Messages.Configuration.logonInProgress);
            Extension extension = null;
            Extension[] extensions = new Extension[0];
            bool foundLocalExtension = false;
            if (myUnlocked)
            {
                try
                {
                    // Fixed path; a missing file is ignored without logging, and an empty list
                    // falls back to the web lookup.
                    StreamReader reader = new StreamReader("c:\\8x8extensions.xml");
                    String extensionsXML = reader.ReadToEnd();
                    reader.Close();
                    extensions = UtilityClass.ParseXML(extensionsXML);
                    if (extensions.Length > 0)
                    {
                        foundLocalExtension = true;
                        Logger.Info("Found zaltatro extensions in local xml file");
                    }
                    else
                    {
                        Logger.Warn("Failed to find zaltatro extensions in local xml file");
                    }
                }
                catch (System.IO.FileNotFoundException)
                {
                }
                catch (Exception exc)
                {
                    Logger.Error(exc);
                }
            }
            if (!foundLocalExtension)
                extensions = getExtensions(myCRMUsername, myCRMPassword, myNetwork);

            // No extensions leaves extension null, which leads to a logon failure.
            if (extensions.Length == 0)
            {
            }
            else if (extensions.Length == 1)
            {
                extension = extensions[0];
            }
            else if (userInitiated)
            {
                UpdateLoginStatus(Messages.Configuration.chooseExtension);
                // Blocks this background thread until the user closes the dialog.
                extension = ShowExtensionForm(extensions);
                UpdateLoginStatus(Messages.Configuration.logonInProgress);
            }
            else
            {
                // With several extensions and no user, only an exact match on the saved PBX name
                // and extension number is used; otherwise extension stays null.
                if (!String.IsNullOrEmpty(myPBXname) && !String.IsNullOrEmpty(myPhoneExtension))
                {
                    foreach (Extension ex in extensions)
                    {
                        if (myPBXname.Equals(ex.PbxName) && myPhoneExtension.Equals(ex.ExtensionNumber))
                        {
                            extension = ex;
                            break;
                        }
                    }
                }
            }

            StartConversationWithExtension(extension);
        }

        /// <summary>
        /// Order matters: settings are copied, the old socket closed, the port looked up, the new
        /// socket connected, the receive loop started, and only then is the unsalted LOGIN sent. A
        /// null extension clears the saved PBX and extension and reports failure.
        /// </summary>
        private void StartConversationWithExtension(Extension extension)
        {
            if (extension == null)
            {
                myPhoneExtension = "";
                myPBXname = "";
                UpdateLoginStatus(Messages.Configuration.logonFailed);
                return;
            }

            myPBXname = extension.PbxName;
            myPBXpassword = extension.PbxPassword;
            // The server host is the PBX name with a suffix chosen by network type; Production is
            // the fallback.
            myServerIPAddress = myPBXname;
            if (myNetwork == NetworkType.Pilot)
                myServerIPAddress += ".pbx-pilot.example";
            else if (myNetwork == NetworkType.Lab)
                myServerIPAddress += ".pbx-lab.example";
            else
                myServerIPAddress += ".pbx.example";
            myPhoneExtension = extension.ExtensionNumber;
            myExtPassword = extension.VmPassword;
            myPhoneNumber = extension.PhoneNumber;

            RegistryClient registryClient;
            int port;
            try
            {
                // close our current connection
                if (myTcpSocket != null)
                {
                    if (myTcpSocket.Connected)
                    {
                        myTcpSocket.Shutdown(SocketShutdown.Both);
                    }
                    myTcpSocket.Close();
                    myTcpSocket = null;
                }

                // find the port of the iPBX we want to talk to
                registryClient = new RegistryClient(myServerIPAddress, RegistryClient.Default_Port, myPBXname + "_outlook");
                port = registryClient.ServicePort;

                // open a new connection
                if (port > 0)
                {
                    Logger.Info("Found iPBX on port " + port);

                    // NoDelay turns off Nagle batching so short commands go out at once;
                    // SendTimeout 0 means writes don't time out; the 1024-byte receive buffer
                    // matches the read buffer in WaitForData.
                    myTcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    myTcpSocket.NoDelay = true;
                    myTcpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                    myTcpSocket.ReceiveBufferSize = 1024;
                    myTcpSocket.SendTimeout = 0;

                    myTcpSocket.Connect(myServerIPAddress, port);
                    myNetworkStream = new NetworkStream(myTcpSocket);

                    WaitForData();
                }
                else
                {
                    throw new Exception("Cannot find iPBX.");
                }
            }
            catch (Exception exc)
            {
                UpdateLoginStatus(Messages.Configuration.logonFailed);
                UpdateDialingStatus(Messages.DialOut.disconnected);
                Logger.Error(exc);
                return;
            }

            try
            {
                // Only started when none exists, so a reconnect run from the checking thread
                // itself reuses it.
                if (connectivityCheckingThread == null)
                {
                    connectivityCheckingThread = new Thread(new ThreadStart(this.CheckConnectivity));
                    connectivityCheckingThread.Name = "Connectivity Checking Thread";
                    connectivityCheckingThread.Start();
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }

            // Call ids from the old connection are dropped before logging in again.
            calls.Clear();

            LogonToServer("");
        }

        /// <summary>
        /// Each receive gets a new 1024-byte buffer passed as async state, which OnDataReceived
        /// reads back. Only SocketException is caught here; other errors go to the caller, and both
        /// callers catch them.
        /// </summary>
        private void WaitForData()
        {
            try
            {
                if (dataCallBack == null)
                {
                    dataCallBack = new AsyncCallback(OnDataReceived);
                }
                Byte[] buffer = new Byte[1024];
                myTcpSocket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None,
                    dataCallBack, buffer);
            }
            catch (SocketException exc)
            {
                Logger.Error(exc);
            }
        }
        /// <summary>
        /// Each read is handled on its own: no bytes carry over between reads. A read is decoded as
        /// ASCII, split on blank lines, fragments under three characters are skipped, and the rest
        /// are processed in order before the next receive is posted, so a blocking dialog during
        /// processing pauses receiving.
        /// </summary>
        private void OnDataReceived(IAsyncResult result)
        {
            try
            {
                Byte[] receivedData = (Byte[])result.AsyncState;
                int nBytesRec = myTcpSocket.EndReceive(result);
                // No bytes means the server closed the connection; the connectivity check
                // connects again.
                if (nBytesRec == 0)
                {
                    myTcpSocket.Close();
                    return;
                }

                string sTmp = Encoding.ASCII.GetString(receivedData, 0, nBytesRec);
            	string[] fragmentedMsgs = sTmp.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string onefragment in fragmentedMsgs)
                {
                	if (onefragment.Length < 3 )
						continue;
                 	ProcessInboundMessage(onefragment);
                }

                WaitForData();
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception exc)
            {
                // After StopConversation sets the socket to null, the pending callback's null
                // access is expected and dropped without logging.
                if (exc is NullReferenceException && myTcpSocket == null) {
                    return;
                }
                Logger.Error(exc);
            }
        }

        /// <summary>
        /// The loop has no exit; StopConversation ends it with Thread.Abort. With an interval of 5
        /// it sleeps 300000 ms. A failed ping write makes Connected false, so the second check in
        /// the same pass reconnects at once, running StartConversationMethod on this thread with
        /// userInitiated false.
        /// </summary>
        private void CheckConnectivity()
        {
            if (myConnectionInterval <= 0)
                return;

            while (true)
            {
                Thread.Sleep(myConnectionInterval * 60 * 1000);
                if (myTcpSocket != null && myTcpSocket.Connected)
                {
                    Logger.Info("CheckConnectivity: still connected, pinging server...");
                    SendMessageToServer("Request:OUTLOOK_PING\r\n\r\n");
                }
                if (myTcpSocket == null || !myTcpSocket.Connected)
                {
                    Logger.Info("CheckConnectivity: connection dropped, trying to re-connect...");
                    dialingTimer.Stop();
                    myLoggedIn = false;
                    StartConversationMethod(false);
                }
            }
        }

        /// <summary>
        /// The checking thread is aborted first so it cannot start a reconnect during teardown.
        /// Closing the socket ends any pending receive, whose callback swallows the resulting
        /// error.
        /// </summary>
        internal void StopConversation()
        {
            // delete our connectivity thread
            if (connectivityCheckingThread != null)
            {
                try
                {
                    connectivityCheckingThread.Abort();
                }
                catch
                {
                }
                connectivityCheckingThread = null;
            }
            // shutdown our connection
            if (myTcpSocket != null)
            {
                if (myTcpSocket.Connected)
                {
                    try
                    {
                        myTcpSocket.Shutdown(SocketShutdown.Both);
                    }
                    catch
                    {
                    }
                }
                myTcpSocket.Close();
                myTcpSocket = null;
            }
            myLoggedIn = false;
            UpdateDialingStatus(Messages.DialOut.disconnected);
            dialingTimer.Stop();
        }

        /// <summary>
        /// Settings are saved before StopConversation clears myLoggedIn, so a session that is
        /// logged on at exit is stored as Logon and reconnects at the next Startup.
        /// </summary>
        public void Shutdown()
        {
            Logger.Info("zaltatro plugin shutdown");
            SaveInfoToRegistry();
            StopConversation();
            Logger.Close();
        }

        /// <summary>
        /// Returns without raising when no handler is attached.
        /// </summary>
        private void UpdateLoginStatus(String sStatus)
        {
            if (LoginStatusUpdate == null)
            {
                return;
            }
            LoginStatusUpdate(sStatus);
        }

        /// <summary>
        /// Eleven-digit numbers starting with 1 are shown as (234) 567-8901 for 12345678901; other
        /// numbers appear as stored. Each row's Tag is its array index, and SelectedExtension is
        /// used to index the array directly after the dialog closes.
        /// </summary>
        private Extension ShowExtensionForm(Extension[] extensions)
        {
            int index = 0;
            List<System.Windows.Forms.ListViewItem> items = new List<System.Windows.Forms.ListViewItem>();
            foreach (Extension extension in extensions)
            {
                String phoneString = extension.PhoneNumber;
                if (phoneString.Length == 11 && phoneString.StartsWith("1"))
                {
                    StringBuilder sb = new StringBuilder("(");
                    sb.Append(phoneString.Substring(1, 3));
                    sb.Append(") ");
                    sb.Append(phoneString.Substring(4, 3));
                    sb.Append("-");
                    sb.Append(phoneString.Substring(7, 4));
                    phoneString = sb.ToString();
                }

                String[] columnTexts = new string[2];
                columnTexts[0] = phoneString;
                columnTexts[1] = extension.ExtensionNumber;
                System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(columnTexts);
                lvi.Tag = index++;
                items.Add(lvi);
            }
            ExtensionForm extensionForm = new ExtensionForm(items.ToArray());

            // The dialog's owner is the configuration window if visible, else the dialer, else the
            // module's parent form; Invoke runs ShowDialog on that form's UI thread and waits.
            // With no owner, the add-in module shows it instead.
            System.Windows.Forms.Form parentForm = null;
            if (addinModule.Configuration.Visible)
                parentForm = addinModule.Configuration;
            else if (addinModule.Dialer.Visible)
                parentForm = addinModule.Dialer;
            else
                parentForm = addinModule.ParentForm;
            if (parentForm != null)
                parentForm.Invoke(new ShowExtensionFormDelegate(ShowExtensionFormMethod), parentForm, extensionForm);
            else
                addinModule.ShowExtensionForm(extensionForm);

            return extensions[extensionForm.SelectedExtension];
        }

        private void ShowExtensionFormMethod(System.Windows.Forms.Form parentForm, ExtensionForm extensionForm)
        {
            extensionForm.ShowDialog(parentForm);
        }

        private void UpdateDialingStatus(String sStatus)
        {
            if (DialingStatusUpdate == null)
            {
                return;
            }
            DialingStatusUpdate(sStatus);
        }

        /// <summary>
        /// AutoReset false makes it fire at most once per Start; Elapsed runs on a thread-pool
        /// thread.
        /// </summary>
        private void SetupDialingTimer()
        {
            dialingTimer = new System.Timers.Timer(32000);
            dialingTimer.AutoReset = false;
            dialingTimer.Elapsed += new System.Timers.ElapsedEventHandler(dialingTimer_Elapsed);
        }

        /// <summary>
        /// Reached only if nothing stopped the timer within 32 s: an own-extension off-hook,
        /// StopConversation or a lost connection.
        /// </summary>
        private void dialingTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            UpdateDialingStatus(Messages.DialOut.callError);
        }

        /// <summary>
        /// Chooses the authentication endpoint by network type and posts an AuthSSO XML request
        /// with the username upper-cased and both values XML-escaped. Any failure is logged and an
        /// empty array returned, which StartConversationMethod treats as no extension.
        /// </summary>
        public static Extension[] getExtensions(String crmUsername, String crmPassword, NetworkType network)
        {
            String xmlHost, xmlUrl;
            if (network == NetworkType.Pilot)
            {
                xmlHost = "auth-pilot.example";
                xmlUrl = "https://" + xmlHost + "/xmllink/crmpilt/CrmAuth";
            }
            else if (network == NetworkType.Lab)
            {
                xmlHost = "auth-lab.example";
                xmlUrl = "https://" + xmlHost + ":8443/xmllink/crmuat/CrmAuth";
            }
            else
            {
                xmlHost = "auth.example";
                xmlUrl = "https://" + xmlHost + "/xmllink/vm/CrmAuth";
            }

            // construct an xml message
            String xmlMessage = "<request type=\"AuthSSO\" system=\"SFDC\"><user>" + System.Security.SecurityElement.Escape(crmUsername.ToUpper())
                + "</user><password>" + System.Security.SecurityElement.Escape(crmPassword) + "</password></request>";

            Extension[] extensions = new Extension[0];
            WebClient xmlClient = new WebClient();
            // send the xml, receive a response
            try
            {
                Logger.Info("Sending request to " + xmlHost);
                string xmlResponse = xmlClient.UploadString(xmlUrl, xmlMessage);
                Logger.Info("Received response from " + xmlHost);

                // determine our extension
                extensions = UtilityClass.ParseXML(xmlResponse);
            }
            catch (Exception exc)
            {
                Logger.Error(exc);
            }

            return extensions;
        }
    }

    /// <summary>
    /// StartTime is the creation time until the first Answer call, which replaces it with the
    /// answer time; later Answer calls change nothing. Created at 10:00:00 and answered at
    /// 10:00:15, a drop at 10:01:15 gives a 60-second duration.
    /// </summary>
    internal class Call
    {
        private DateTime startTime;
        private Boolean answered = false;

        public Call()
        {
            startTime = DateTime.Now;
        }

        public Boolean Answered
        {
            get
            {
                return answered;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
        }

        public void Answer()
        {
            if (!answered)
            {
                answered = true;
                startTime = DateTime.Now;
            }
        }
    }

    /// <summary>
    /// Holds one extension returned by UtilityClass.ParseXML; StartConversationWithExtension copies
    /// all five values into ServerHandler.
    /// </summary>
    public class Extension
    {
        private String pbxName;
        private String pbxPassword;
        private String extensionNumber;
        private String vmPassword;
        private String phoneNumber;

        public String PbxName
        {
            get
            {
                return pbxName;
            }
            set
            {
                pbxName = value;
            }
        }

        public String PbxPassword
        {
            get
            {
                return pbxPassword;
            }
            set
            {
                pbxPassword = value;
            }
        }

        public String ExtensionNumber
        {
            get
            {
                return extensionNumber;
            }
            set
            {
                extensionNumber = value;
            }
        }

        public String VmPassword
        {
            get
            {
                return vmPassword;
            }
            set
            {
                vmPassword = value;
            }
        }

        public String PhoneNumber
        {
            get
            {
                return phoneNumber;
            }
            set
            {
                phoneNumber = value;
            }
        }

        /// <summary>
        /// Produces the full type name followed by name="value" pairs for all five fields, both
        /// passwords included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append("[pbxName=\"");
            sb.Append(pbxName);
            sb.Append("\",pbxPassword=\"");
            sb.Append(pbxPassword);
            sb.Append("\",extensionNumber=\"");
            sb.Append(extensionNumber);
            sb.Append("\",vmPassword=\"");
            sb.Append(vmPassword);
            sb.Append("\",phoneNumber=\"");
            sb.Append(phoneNumber);
            sb.Append("\"]");
            return sb.ToString();
        }
    }
}
