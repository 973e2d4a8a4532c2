using System;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace ADXAddIn8x8
{
    /// <summary>
    /// Contains utility methods for phone number parsing, calls, and for encrypting/decrypting data
    /// </summary>
    public static class UtilityClass
    {
        private static readonly byte[] ENTROPY = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };

        /// <summary>
        /// Gets the path of the zaltatro registry branch of the host application
        /// </summary>
        public static string FenvevioRegistryPath
        {
            get
            {
                // The branch differs per host because HostApplicationName is either "ACT!" or
                // "Outlook".
                return "Software\\zaltatro Virtual Office\\" + UtilityClass.HostApplicationName;
            }
        }

        ///<description>
        /// Check p_String is a Number including Integer, Float, Negative or String beginning with 0
        ///</description>
        public static bool isNumber(string p_string)
        {

            // Any character besides digits, '.' and '-' rejects the string at once, so spaces and
            // signs like '+' are never accepted.
            if (new Regex(@"[^0-9.-]").IsMatch(p_string))
            {
                return false;
            }
            // Two dots or two dashes anywhere reject the string, so "1.2.3" and "1-2-3" fail,
            // while "-1.5" passes the later check.
            Regex reg1 = new Regex(@"[0-9]*[.][0-9]*[.][0-9]*");
            Regex reg2 = new Regex(@"[0-9]*[-][0-9]*[-][0-9]*");
            if (reg1.IsMatch(p_string) || reg2.IsMatch(p_string))
            {
                return false;
            }
            string regStr_dec = @"^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";
            string regStr_int = @"^[-]?[0-9]+$";
            // The decimal form allows a leading "-", "." or "-." and needs a digit at the end, so
            // "5." fails but ".5" and "-.5" pass. Null input throws from the first IsMatch.
            Regex reg3 = new Regex("(" + regStr_dec + ")|(" + regStr_int + ")");
            return reg3.IsMatch(p_string);

        }

        /// <summary>
        /// Check if p_string only contains integer numbers.
        /// </summary>
        /// <param name="p_string"></param>
        /// <returns></returns>
        public static bool IntegerNumber(string p_string)
        {
            if (p_string == null || p_string.Length == 0)
            {
                return false;
            }
            // \d also matches non-ASCII Unicode digits, so those pass this check as well.
            string regStr_int = @"^\d+$";
            return System.Text.RegularExpressions.Regex.IsMatch(p_string, regStr_int);

        }

        /// <summary>
        /// form the system date time the format as dd-hh-mm-ss.
        /// </summary>
        /// <returns></returns>
        public static string FormSequenceNumber()
        {
            string sDay, sHour, sMinute, sSecond;

            DateTime dt = System.DateTime.Now;

            sDay = dt.Day.ToString();
            sHour = dt.Hour.ToString();
            sMinute = dt.Minute.ToString();
            sSecond = dt.Second.ToString();

            // Each part is padded to two digits, so the 5th at 09:03:07 gives "05090307"; values
            // repeat every month, so this is unique only within one month and only to the second.
            return (sDay.Length == 2 ? sDay : "0" + sDay) +
                   (sHour.Length == 2 ? sHour : "0" + sHour) +
                   (sMinute.Length == 2 ? sMinute : "0" + sMinute) +
                   (sSecond.Length == 2 ? sSecond : "0" + sSecond);
        }

        /// <summary>
        /// remove the outlook extension number, extension number is devided by " x ".
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public static string RemoveOutlookExtensionNumber(string phoneNumber)
        {
            if (phoneNumber != null)
            {
                // Uses the last " x " so text before an earlier " x " is kept; a match at position
                // 0 is not stripped.
                int start = phoneNumber.LastIndexOf(" x ");
                if (start > 0) phoneNumber = phoneNumber.Substring(0, start);
            }
            return phoneNumber;
        }

        /// <summary>
        /// remove the extra characters in the string. the left part includes the integer number string.
        /// </summary>
        /// <param name="sFormatPhoneNo"></param>
        /// <returns></returns>
        public static string RemoveNoNumericCharacters(string sFormatPhoneNo)
        {
            // Strings that are already all digits are returned unchanged; any other string keeps
            // only its digits, so "(555) 123-4567" gives "5551234567" and a string with no digits
            // gives "".
            if (sFormatPhoneNo != null && !IntegerNumber(sFormatPhoneNo))
            {
                string sFormatNUmber = "";
                for (int i = 0; i < sFormatPhoneNo.Length; ++i)
                {
                    string c1 = sFormatPhoneNo[i].ToString();
                    if (IntegerNumber(c1))
                    {
                        sFormatNUmber += c1;
                    }
                }
                return sFormatNUmber;
            }
            return sFormatPhoneNo;
        }

        /// <summary>
        /// remove dialing prefix, if such properties are set
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <param name="dialingPrefix"></param>
        /// <param name="removeLeading1"></param>
        /// <returns></returns>
        public static string RemoveDialingPrefix(string phoneNumber, string dialingPrefix, bool removeLeading1)
        {
            // Nothing is removed, not even a leading 1, unless the number starts with the
            // non-empty prefix; e.g. "915551234567" with prefix "9" becomes "15551234567", then
            // "5551234567" when removeLeading1 is set.
            if (phoneNumber != null && dialingPrefix!=null && phoneNumber.Length > 0 && 
                dialingPrefix.Length>0 && phoneNumber.StartsWith(dialingPrefix))
            {
                phoneNumber = phoneNumber.Substring(dialingPrefix.Length, phoneNumber.Length - dialingPrefix.Length);
                
                if(removeLeading1)
                {
                   return RemoveLeading1(phoneNumber);
                }
                return phoneNumber;
            }
            else
                return phoneNumber;
        }

        /// <summary>
        /// remove the leading 1 before 10 digits.
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        public static string RemoveLeading1(string phoneNumber)
        {
            // Only an 11-digit string starting with 1 is trimmed, to its last ten digits; other
            // lengths come back unchanged.
            if (phoneNumber != null && phoneNumber.Length == 11 && phoneNumber[0].ToString() == "1")
            {
                return phoneNumber.Substring(1, 10);
            }
            else
                return phoneNumber;
        }

        /// <summary>
        /// checks the pattern of the string. Its is a valid ip address like "***.***.***.***"
        /// </summary>
        ///<description>Checks to see if the IP Address follows the *.*.*.* pattern</description>
        ///<param name = "sIPAddress">A string containing the IP Address</param>
        ///<returns>bool indicating if the sIPAddress field matches the pattern for an IP Address</returns>
        public static bool IsValidIPAddress(string sIPAddress)
        {


            string pattern = @"^(?<First>2[0-4]\d|25[0-5]|[01]?\d\d?)\.(?<Second>2[0-4]\d|25[0-5]|[01]?\d\d?)\.(?<Third>2[0-4]\d|25[0-5]|[01]?\d\d?)\.(?<Fourth>2[0-4]\d|25[0-5]|[01]?\d\d?)$";


            return Regex.IsMatch(sIPAddress, pattern);
        }
        /// <summary>
        /// Checks if the phone number displayed in Outlook contact is with the format "+Digit (Thress Digits) Seven Digits"
        /// </summary>
        /// <param name="sPhone"></param>
        /// <returns></returns>
        public static bool IsDomesticPhoneNumberInOutlookPattern(string sPhone)
        {
            
            // The pattern is not anchored, so it matches anywhere inside longer text; "+1 (555)
            // 1234567" matches, and the country digit may be absent as in "+ (555) 1234567".
            string pattern = @"\+\d{0,1}\s\(\d{3}\)\s\d{7}";
            return Regex.IsMatch(sPhone, pattern);
        }
        /// <summary>
        /// Chekcs if the phone number displayed in Outlook contact is with the format "+Digits (One to Three Digits) Four to Twelve Digits"
        /// </summary>
        /// <param name="sPhone"></param>
        /// <returns></returns>
        public static bool IsInternationalPhoneNumberInOutlookPattern(string sPhone)
        {
            

            // Also unanchored, so a string matching the domestic pattern usually matches this one
            // too; callers that care must test domestic first.
            string pattern = @"\+\d{1,3}\s\(\d{1,3}\)\s\d{4,12}";
            return Regex.IsMatch(sPhone, pattern);
        }
        /// <summary>
        /// Encrypt a string
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        public static byte[] Encrypt(string dataString)
        {
            // Null, empty input and any protection failure all return an empty array, which
            // Decrypt in turn maps to "".
            byte[] encryptedData = new byte[0];
            if (! String.IsNullOrEmpty(dataString))
            {
                try
                {
                    // Encoding.Default is the machine's ANSI code page, so characters outside it
                    // are lost, and data protected on one code page may decode differently on
                    // another.
                    byte[] dataToEncrypt = Encoding.Default.GetBytes(dataString);
                    // Protected with the current user's key, so only the same Windows user can
                    // decrypt; the entropy passed here must match the one in Decrypt.
                    encryptedData = ProtectedData.Protect(dataToEncrypt, ENTROPY, DataProtectionScope.CurrentUser);
                }
                catch
                { }
            }
            return encryptedData;
        }

        /// <summary>
        /// Decrypt binary data
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        public static string Decrypt(object dataObject)
        {
            string sRet = "";
            // Anything that is not a non-empty byte array, such as a registry value of another
            // type, yields "".
            byte[] encryptedData = dataObject as byte[];
            if (encryptedData != null && encryptedData.Length > 0)
            {
                try
                {
                    byte[] decryptedData = ProtectedData.Unprotect(encryptedData, ENTROPY, DataProtectionScope.CurrentUser);
                    sRet = Encoding.Default.GetString(decryptedData);
                }
                catch
                { }
            }
            return sRet;
        }
        /// <summary>
        /// Get the value of an XmlNode child node.
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="childNodeName"></param>
        /// <returns></returns>
        private static string getValue(XmlNode parentNode, string childNodeName)
        {
            if (parentNode != null)
            {
                XmlNode childNode = parentNode[childNodeName];
                if (childNode != null)
                {
                    return childNode.InnerText;
                }
            }
            return "";
        }
        
        /// <summary>
        /// Parse xml to Extension objects
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        public static Extension[] ParseXML(string xmlString)
        {
            List<Extension> queryResult = new List<Extension>();

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities in the reply are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(xmlString);

            // check error code for success
            string status = doc.SelectSingleNode("/response/@code").Value;
            // Any code other than "0" returns an empty array rather than throwing.
            if (status == "0")
            {
                // select all the data nodes
                XmlNodeList extensionNodeList = doc.SelectNodes("/response/data/*");

                // build array of Extensions from each data node
                Extension extension;
                // Every element under data becomes one Extension whatever its name; missing child
                // fields come back as "" from getValue, never null.
                foreach (XmlNode child in extensionNodeList)
                {
                    extension = new Extension();
                    extension.PbxName = getValue(child, "P8_COMPANY_ID");
                    extension.PbxPassword = getValue(child, "PASSWORD");
                    extension.ExtensionNumber = getValue(child, "P8_EXTN_NUMBER");
                    extension.VmPassword = getValue(child, "P8_VM_PSWD");
                    extension.PhoneNumber = getValue(child, "PHONE");

                    queryResult.Add(extension);
                }
            }

            return queryResult.ToArray();
        }

        /// <summary>
        /// Indicates the outlook info registry path
        /// </summary>
        public static string OutlookInfoPath
        {
            get { return "Outlook.Application\\CurVer"; }
        }

        /// <summary>
        /// Gets the outlook version string on host application environment. If no outlook is found, it returns "" string.
        /// </summary>
        /// <returns></returns>
        public static string GetOutlookVersionOnHost()
        {
            // For hosts other than Outlook no registry lookup is made and "" is returned.
            if (!UtilityClass.HostApplicationName.Equals("Outlook"))
            {
                return "";
            }
            else
            {
                try
                {
                    Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(OutlookInfoPath);
                    // If the CurVer key is absent, OpenSubKey returns null and the call throws;
                    // the catch below turns that into "".
                    string value = key.GetValue("", "Outlook.Application.0").ToString();
                    key.Close();
                    // Only versions 9 to 14 are mapped; any other CurVer value, including the
                    // fallback, returns "".
                    if (value.CompareTo("Outlook.Application.14") == 0)
                    {
                        return "2010";
                    }
                    else if (value.CompareTo("Outlook.Application.12") == 0)
                    {
                        return "2007";
                    }
                    else if (value.CompareTo("Outlook.Application.11") == 0)
                    {
                        return "2003";
                    }
                    else if (value.CompareTo("Outlook.Application.10") == 0)
                    {
                        return "2002";
                    }
                    else if (value.CompareTo("Outlook.Application.9") == 0)
                    {
                        return "2000";
                    }
                    return "";
                }
                catch (Exception)
                {
                    return "";
                }
            }

        }

        /// <summary>
        /// Gets the Outlook major version number, e.g. 14 for Outlook 2010 and 11 for Outlook 2003.
        /// </summary>
        /// <returns></returns>
        public static short GetOutlookVersionNumberOnHost()
        {
            // For hosts other than Outlook 0 is returned, the same value as a lookup failure.
            if (!HostApplicationName.Equals("Outlook"))
            {
                return 0;
            }
            else
            {
                const char split = '.';

                string value = "";
                string[] values = { "" };
                try
                {
                    Microsoft.Win32.RegistryKey key = Registry.ClassesRoot.OpenSubKey(OutlookInfoPath);
                    // When CurVer has no default value the fallback "Outlook.Application.0" is
                    // used, which gives 0 here.
                    value = key.GetValue("", "Outlook.Application.0").ToString();
                    key.Close();
                    values = value.Split(split);
                    // "Outlook.Application.14" splits into three parts and the third is the major
                    // number; a value with fewer parts or a non-numeric third part throws and
                    // yields 0.
                    return Convert.ToInt16(values[2]);
                }
                catch (Exception)
                {
                    return 0;
                }

            }

        }
        /// <summary>
        /// Gets the add-in path
        /// </summary>
        /// <returns></returns>
        public static string GetAddInPath()
        {
            string addInName = Assembly.GetExecutingAssembly().CodeBase;
            string addInPath1 = addInName.Replace("file:///", "");
            string addInPath2 = addInPath1.Remove(addInPath1.LastIndexOf('/') + 1);
            return addInPath2.Replace("/", "\\");
        }

        /// <summary>
        /// Gets the name of Oprating System on the running environment
        /// </summary>
        /// <returns></returns>
        public static string GetOSName()
        {
            OperatingSystem os = Environment.OSVersion;
            string os_name = "UNKNOWN";
            switch (os.Platform)
            {
                case System.PlatformID.Win32Windows:
                    switch (os.Version.Minor)
                    {
                        case 0:
                            os_name = "Windows 95";
                            break;
                        case 10:
                            // Second Edition is build 2222 of version 4.10.
                            if (os.Version.Build == 2222)
                            {
                                os_name = "Windows 98 Second Edition";
                            }
                            else
                            {
                                os_name = "Windows 98";
                            }
                            break;
                        case 90:
                            os_name = "Windows Me";
                            break;
                        default:
                            break;
                    }
                    break;

                case System.PlatformID.Win32NT:
                    switch (os.Version.Major)
                    {
                        case 3:
                            os_name = "Windows NT 3.51";
                            break;
                        case 4:
                            os_name = "Windows NT 4.0";
                            break;
                        case 5:
                            if (os.Version.Minor == 0)
                            {
                                os_name = "Windows 2000";
                            }
                            else if (os.Version.Minor == 1)
                            {
                                os_name = "Windows XP";
                            }
                            else if (os.Version.Minor == 2)
                            {
                                os_name = "Windows Server 2003";
                            }
                            break;
                        case 6:
                            if (os.Version.Minor == 0)
                            {
                                os_name = "Windows Vista";
                            }
                            else if (os.Version.Minor == 1)
                            {
                                os_name = "Windows 7";
                            }
                            else if (os.Version.Minor == 2)
                            {
                                os_name = "Windows 8";
                            }
                            else if (os.Version.Minor == 3)
                            {
                                os_name = "Windows 8.1";
                            }
                            break;
                        default:
                            os_name = "Windows " + os.Version.Major;
                            break;

                    }
                    break;
            }
            return os_name;
        }

        /// <summary>
        /// Gets the plugin version on the running environment.
        /// </summary>
        /// <returns></returns>
        public static String GetPluginVersion()
        {
            Version adxVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // Only major and minor are reported; the build number comes from GetPluginBuild.
            return adxVersion.Major + "." + adxVersion.Minor;
        }

        /// <summary>
        /// Gets the plug-in build number.
        /// </summary>
        /// <returns></returns>
        public static int GetPluginBuild()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.Build;
        }

        /// <summary>
        /// Gets the name of the plug-in on the running environment.
        /// </summary>
        public static string PluginName
        {
            get
            {
                Assembly curAssembly = Assembly.GetExecutingAssembly();
                return curAssembly.GetName().Name;
            }
        }

        /// <summary>
        /// Gets the add-in's host application name on the running environment.
        /// </summary>
        public static string HostApplicationName
        {
            get
            {
                // The host is derived from the assembly name, so renaming the assembly switches
                // every host-dependent path and version check to Outlook.
                if(PluginName.Equals("dorreTro"))
                { 
                    return "ACT!";
                }
                return "Outlook";
            }
        }

    }//End of class UtilityClass
}//End of namespace
