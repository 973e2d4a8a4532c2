using System;

namespace ADXAddIn8x8
{
	/// <summary>
	/// Creates the command messages to send on TAPI lines
	/// </summary>
	public class CommandGenerator
	{
		//Constants
		const string sCRLN  = "\r\n";

		//Class members
		//Variables of the call command
		private string sSequence;
		/// <summary>
		/// Each field holds whatever its property was last given, so one instance reuses values
		/// between commands unless they are reset.
		/// </summary>
		private string sCallID;
		private string sPBXName;
		private string sToPhoneNumber;
		private string sFromPhoneNumber;
		private string sPBXPassword;
		private string sExtPassword;
		private string sNonce;
		private string sServerIPAddress;		



		/// <summary>
		/// Constructor
		/// </summary>
		public CommandGenerator()
		{

		}

		/// <summary>
		/// Property - Sequence
		/// </summary>
		public string Sequence
		{
			// Sequence is sent as the SeqNum field in every request, so keep it unique per request
			// if replies are matched by it.
			get
			{
				return sSequence;
			}
			set
			{
				sSequence = value;
			}
		}
		/// <summary>
		/// Property - CallID
		/// </summary>
		public string CallID
		{
			get
			{
				return sCallID;
			}
			set
			{
				sCallID = value;
			}
		}
		/// <summary>
		/// Property - PBXName
		/// </summary>
		public string PBXName
		{
			get
			{
				return sPBXName;
			}
			set
			{
				sPBXName = value;
			}
		}
		/// <summary>
		/// Property - ToPhoneNumber
		/// </summary>
		public string ToPhoneNumber
		{
			get
			{
				return sToPhoneNumber;
			}
			set
			{
				sToPhoneNumber = value;
			}
		}
		/// <summary>
		/// Property - FromPhoneNumber
		/// </summary>
		public string FromPhoneNumber
		{
			get
			{
				return sFromPhoneNumber;
			}
			set
			{
				sFromPhoneNumber = value;
			}
		}
		/// <summary>
		/// Property - PBXPassword
		/// </summary>
		public string PBXPassword
		{
			get
			{
				return sPBXPassword;
			}
			set
			{
				sPBXPassword = value;
			}
		}
		/// <summary>
		/// Property - ExtPassword
		/// </summary>
		public string ExtPassword
		{
			get
			{
				return sExtPassword;
			}
			set
			{
				sExtPassword = value;
			}
		}
		/// <summary>
		/// Property - Nonce
		/// </summary>
		public string Nonce
		{
			get
			{
				return sNonce;
			}
			set
			{
				sNonce = value;
			}
		}
        /// <summary>
        /// Property - ServerIPAddress
        /// </summary>
		public string ServerIPAddress
		{
			get
			{
				return sServerIPAddress;
			}
			set
			{
				sServerIPAddress = value;
			}
		}
		/// <summary>
		/// Deals with the log in command
		/// </summary>
		private string FormLogonCommand()
		{
			// Each field ends with CRLN and the whole request ends with a blank line, so the
			// receiver can split fields on line breaks and find the end of the message. A null
			// property is written as an empty value after the colon.
			string sCommand = "Request:Login" + sCRLN +
						"SeqNum:" + Sequence + sCRLN +
						"ServerName:" + ServerIPAddress + sCRLN +
						"IpbxName:" + PBXName + "_outlook" + sCRLN +
						"Passwd:" + PBXPassword + sCRLN +
						"Ext:" + FromPhoneNumber + sCRLN +
						"ExtPasswd:" + ExtPassword + sCRLN +
						"Nonce:" + Nonce + sCRLN +
						"Version:" + UtilityClass.GetPluginVersion() + sCRLN +
						"Build:" + UtilityClass.GetPluginBuild() + sCRLN +
						"InstallLocation:" + UtilityClass.GetAddInPath() + sCRLN + sCRLN;

			return sCommand;
		}

		/// <summary>
		/// Deals with the Place Call Command
		/// </summary>
		private string FormPlaceCallCommand()
		{
			// Only From and To are sent besides the sequence, so FromPhoneNumber and ToPhoneNumber
			// must both be set before asking for "MAKECALL".
			string sCommand = "Request:placeCall" + sCRLN +
							"SeqNum:" + Sequence + sCRLN +
							"From:" + FromPhoneNumber + sCRLN +
							"To:" + ToPhoneNumber + sCRLN + sCRLN;
			return sCommand;
		}

		/// <summary>
		/// Deals with the Disconnect Call Command
		/// </summary>
		private string FormDisconnectCommand()
		{
			// The call to drop is named by CallID, so it must be set before asking for "STOPCALL".
			// The field is spelt "CallId" here, not "CallID".
			string sCommand = "Request:disconnectCall" + sCRLN +
				"SeqNum:" + Sequence + sCRLN +
				"CallId:" + CallID + sCRLN +
				"To:" + ToPhoneNumber + sCRLN + sCRLN;
			return sCommand;
		}

		/// <summary>
		/// Factory method to return all command strings
		/// </summary>
		public string CommandGenerationFactory(string sCommandType)
		{
			// Matching is exact and case-sensitive, so "login" or "Login" falls through and yields
			// an empty string. A null command type throws rather than returning empty.
			if (sCommandType.CompareTo("LOGIN") == 0)			
				return (FormLogonCommand());

			else if(sCommandType.CompareTo("MAKECALL") == 0)
				return (FormPlaceCallCommand());

			else if(sCommandType.CompareTo("STOPCALL") == 0)
				return (FormDisconnectCommand());

			else
				return "";


		}		
	
	}
}
