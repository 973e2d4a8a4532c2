/*
 * Act! plugin that, on each logon, starts a ServerHandler, builds the configuration and dial-out
 * dialogs around it, and adds two menu commands and a Call toolbar button; on logoff it shuts the
 * handler down and removes them. The dial command opens the DialOutForm while a background thread
 * fills it with contacts whose numbers are formatted as "+code local". ServerHandler calls back
 * into the internal methods to find a contact by number for inbound and outbound calls, to record
 * call history after a call, and to save a caller as a new or existing contact. State shared
 * across these paths includes the static client, the two contact lists fed to the dialer and the
 * contact fields read by the Updated event handlers, which are marked Synchronized and so lock on
 * this instance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Act.UI;
using Act.UI.Core;
using Act.Framework;
using Act.Framework.Lookups;
using Act.Framework.Views;
using Act.Framework.Phones;
using Act.Framework.Contacts;
using Act.Framework.MutableEntities;
using Act.Shared.Collections;

namespace ADXAddIn8x8
{
	public class AddinModule : IPlugin
	{
		/// <summary>
		/// Contacts with at least one number, rebuilt by processData when the dialer opens outside
		/// the contact views; CreateNewContact adds to it only while it is empty.
		/// </summary>
		private ArrayList validCustomContacts = new ArrayList();

		/// <summary>
		/// Background loader for the dialer; ShowDialer aborts a still-running one before starting
		/// the next.
		/// </summary>
		private Thread popupThread = null;

		#region Fields

			/// <summary>
			/// These toolbar and menu bar names index application.Explorer.CommandBarCollection.
			/// </summary>
			private const string		CONNECTED_MENUBAR				= "Connected Menus";
			private const string		CONTACT_LIST_TOOLBAR			= "Contact List Toolbar";
			private const string		CONTACT_DETAIL_TOOLBAR			= "Contact Detail Toolbar";
			private const string		ACT_TOOLBAR						= "ACT! Toolbar";
			private const string		CALL_TOOLTIP					= "Call a contact with your zaltatro Virtual Office phone.";
			/// <summary>
			/// Each URN serves both as the registered command ID and as a menu path;
			/// GetParentControlURN drops its last segment to find the menu it is placed under.
			/// </summary>
			private const string		FENVEVIO_CONFIG_URN				= "act-ui://com.act/application/menu/tools/fenvevio";
			private const string		FENVEVIO_CALL_URN				= "act-ui://com.act/application/menu/contact/fenvevio";

			private ActApplication		application;
			/// <summary>
			/// One Call button instance, created at each logon, is added to every toolbar used and
			/// removed by reference on logoff.
			/// </summary>
			private CommandBarButton	newButton;
			/// <summary>
			/// Parked by DisplayContact until CurrentContact_Updated fires and shows it.
			/// </summary>
			private Contact				contactToBeDisplayed;
			/// <summary>
			/// Kept in fields so each Updated handler can unsubscribe and display its own contact;
			/// see the note above UpdateExistingContact.
			/// </summary>
			private Contact				existingContact;
			private Contact				newContact;

			private ImageList			imagesSmall;
			private ImageList			imagesLarge;

			/// <summary>
			/// Static and replaced at each logon; BeforeLogoff sets it to null, and AddContact uses
			/// that null to tell that the database is closed.
			/// </summary>
			private static ServerHandler client;

			private Configure5Dialogs	configuration;
			private DialOutForm			dialer;

			/// <summary>
			/// Holds the single entry shown when the dialer opens from a contact view or after
			/// CreateNewContact.
			/// </summary>
			private ArrayList			validSingleCustomContacts = new ArrayList();
		#endregion

		#region Plugin methods
		/// <summary>
		/// Only builds the icon lists and hooks logon and logoff; the client, dialogs, menus and
		/// button are all created in Application_AfterLogon.
		/// </summary>
		void IPlugin.OnLoad(Act.UI.ActApplication application)
		{
			imagesSmall		= CreateImageList(false,	FenvevioActPlugin.Resources.Icon8);
			imagesLarge		= CreateImageList(true,		FenvevioActPlugin.Resources.Icon8);
			this.application	= application;

			application.AfterLogon	+= new EventHandler(Application_AfterLogon);
			application.BeforeLogoff+= new EventHandler(Application_BeforeLogoff);
		}

		/// <summary>
		/// Small lists keep the ImageList default size, large ones take the icon's own size; any
		/// failure is swallowed, so the list may come back without an image.
		/// </summary>
		private ImageList CreateImageList(bool largeImages, Icon icon)
		{
			ImageList list = new ImageList();
			try
			{
				list.ColorDepth		= ColorDepth.Depth32Bit;
				if (largeImages)
					list.ImageSize	= icon.Size;

				list.Images.Add(icon);
			}
			catch {}

			return list;
		}

		/// <summary>
		/// Removing a freshly built delegate works because delegate equality compares target and
		/// method, so the handlers added in OnLoad are the ones removed.
		/// </summary>
		void IPlugin.OnUnLoad()
		{
			if (application != null)
			{
				application.AfterLogon	-= new EventHandler(Application_AfterLogon);
				application.BeforeLogoff-= new EventHandler(Application_BeforeLogoff);
			}
		}

		/// <summary>
		/// Creates the client and both dialogs anew for every logon, starts the client, then
		/// registers the two menu commands and places the Call button.
		/// </summary>
		private void Application_AfterLogon(object sender, System.EventArgs e)
		{
			client	= new ServerHandler(this);

			configuration	= new Configure5Dialogs(client);
			dialer			= new DialOutForm(client);

			client.Startup();

			AddMenuItem(FENVEVIO_CONFIG_URN,
				"&zaltatro Virtual Office Configuration...",
				new CommandHandler(ShowConfig),
				"Configure settings for your zaltatro Virtual Office phone.");
			AddMenuItem(FENVEVIO_CALL_URN,
				"Phone Contact with &zaltatro Virtual Office...",
				new CommandHandler(ShowDialer),
				CALL_TOOLTIP);

			newButton = new CommandBarButton("Call", CALL_TOOLTIP, null, FENVEVIO_CALL_URN,
				FenvevioActPlugin.Resources.Icon8, CommandBarControl.ItemDisplayStyle.PictureOnly, true);

			// A ShowButton value of 1 leaves out the toolbar button. The button first goes onto
			// the main toolbar with its icon; only if that fails does it switch to the image-list
			// bitmaps and go onto both contact toolbars.
			if (client.ShowButton != 1)
			{
				if (!AddCallButton(ACT_TOOLBAR))
				{
					newButton.Icon				= null;
					newButton.LargeImage		= imagesLarge.Images[0];
					newButton.SmallImage		= imagesSmall.Images[0];
					AddCallButton(CONTACT_DETAIL_TOOLBAR);
					AddCallButton(CONTACT_LIST_TOOLBAR);
				}
			}
		}

		/// <summary>
		/// Menu items and buttons are removed even when no client exists; each removal swallows its
		/// own errors, so something never added does not stop the rest.
		/// </summary>
		private void Application_BeforeLogoff(object sender, System.EventArgs e)
		{
			if (client != null)
			{
				client.Shutdown();
				client = null;
				// The next logon makes new dialogs, so this logon's are released.
				configuration.Dispose();
				dialer.Dispose();
			}
			// remove menu item
			RemoveMenuItem(FENVEVIO_CONFIG_URN);
			RemoveMenuItem(FENVEVIO_CALL_URN);

			// remove toolbar items
			RemoveCallButton(ACT_TOOLBAR);
			RemoveCallButton(CONTACT_DETAIL_TOOLBAR);
			RemoveCallButton(CONTACT_LIST_TOOLBAR);
		}

		#endregion

		#region Accessor methods
		public DialOutForm Dialer
		{
			get { return dialer; }
		}

		public Configure5Dialogs Configuration
		{
			get { return configuration; }
		}

		/// <summary>
		/// The ActApplication itself is returned as the owner form for dialogs and message boxes.
		/// </summary>
		public Form ParentForm
		{
			get { return application; }
		}

		public static ServerHandler Client
		{
			get { return client; }
		}

		#endregion

		/// <summary>
		/// Shows the given form modally; the call blocks until it closes.
		/// </summary>
		public void ShowExtensionForm(ExtensionForm extensionForm)
		{
			extensionForm.ShowDialog();
		}

		#region Menu Item Handling Methods
		/// <summary>
		/// Shows the Extension configuration form
		/// </summary>
		/// <param name="s"></param>
		private void ShowConfig(string s)
		{
			// Fields are reinitialized before every showing, and a dialog result of Abort closes
			// the Act! application window.
			configuration.InitializeFields();
			if (configuration.ShowDialog() == DialogResult.Abort)
			{
				application.Close();
			}
		}

		/// <summary>
		/// Shows the Extension dialer form
		/// </summary>
		/// <param name="s"></param>
		private void ShowDialer(string s)
		{
			// The loader starts before ShowDialog blocks, so contacts reach the already open
			// dialog through dialer.RefreshContacts. Errors while aborting or starting the thread
			// are ignored and the dialog still opens.
			try
			{
				//Check if popup thread is already running, if yes abort its
				if (popupThread != null && popupThread.IsAlive)
				{
					popupThread.Abort();
				}

				//Create and initialize the thread.
				popupThread = new Thread(new ParameterizedThreadStart(processData));

				// Start the thread.
				popupThread.Start();
			}
			catch { }


			if (dialer.ShowDialog() == DialogResult.Abort)
			{
				application.Close();
			}
		}

		/// <summary>
		/// Runs on the popup thread and ignores stateInfo. Outside the contact list and detail
		/// views it loads every contact sorted by full name then company, keeps those with a name
		/// or company and at least one number, and preselects the current contact. In a contact
		/// view it shows only one contact: the first selected one in the list view, otherwise the
		/// application's current contact.
		/// </summary>
		private void processData(object stateInfo)
		{
			try
			{
			int defaultIndex = 0;
			// currentContactFlag is set only in the all-contacts branch, so the test in the
			// single-contact branch reads it as false.
			bool currentContactFlag = false;
				
			SortCriteria[] newSort = new SortCriteria[]
							{
								new SortCriteria(application.ActFramework.Contacts.GetFieldDescriptor("TBL_CONTACT.FULLNAME", true), System.ComponentModel.ListSortDirection.Ascending),
                                new SortCriteria(application.ActFramework.Contacts.GetFieldDescriptor("TBL_CONTACT.COMPANYNAME", true), System.ComponentModel.ListSortDirection.Ascending),
							};

			Contact currentContact = application.ApplicationState.CurrentContact;

			if (!application.CurrentViewName.Equals("Act.UI.IContactListView") && !application.CurrentViewName.Equals("Act.UI.IContactDetailView"))
			{
				int i = 0;
				currentContactFlag = true;
				validCustomContacts = new System.Collections.ArrayList();
				ContactList contactList = application.ActFramework.Contacts.GetContacts(newSort);

				// The list is emptied with index -1, meaning no selection, and the wait cursor set
				// before the loop over all contacts.
				dialer.RefreshContacts(new System.Collections.ArrayList().ToArray(), -1);

				dialer.setWaitCursor();

				foreach (Contact contact in contactList)
				{
					string contactString = formContactString(contact);
					// Contacts with neither a name nor a company give an empty string and are
					// skipped.
					if (contactString.Length == 0)
					{
						continue;
					}

					CustomContact tempCustomContact = generateCustomContact(contactString, contact);
 
					// Only add contacts with phone numbers...
					if (tempCustomContact.NumberCount > 0)
					{
						validCustomContacts.Add(tempCustomContact);
						// i counts only kept contacts, so defaultIndex is a position in
						// validCustomContacts; if the current contact is the third one kept,
						// defaultIndex is 2, and if it is never kept, entry 0 is selected.
						if (contact.Equals(currentContact))
						{
							defaultIndex = i;
						}

						i++;
					}
				}

				dialer.RefreshContacts(validCustomContacts.ToArray(), defaultIndex);
				dialer.setDefaultCursor();
			}
			else
			{
				// display contact selected in contact list, instead of current contact
				if (application.CurrentViewName.Equals("Act.UI.IContactListView"))
				{
					try
					{
						// Any failure here, such as an empty selection, leaves currentContact as
						// the application's current contact.
						currentContact = application.UIContactManager.GetDefaultContactView().GetSelectedContacts()[0];
					}
					catch {}
				}

				validSingleCustomContacts = new System.Collections.ArrayList();
				
				if ((currentContact != null) && !currentContactFlag)
				{
					// This branch requires a non-blank full name but adds the contact even without
					// numbers, unlike the all-contacts branch.
					if ((currentContact.FullName != null) && (currentContact.FullName.Trim().Length > 0))
					{
						string contactString = formContactString(currentContact);
						CustomContact tempCustomContact = generateCustomContact(contactString, currentContact);
						validSingleCustomContacts.Add(tempCustomContact);
					}
				}

				// defaultIndex is still 0 here, selecting the single entry; an empty list is sent
				// with -1 and a warning is shown.
				if (validSingleCustomContacts.Count > 0)
				{
					dialer.RefreshContacts(validSingleCustomContacts.ToArray(), defaultIndex);
				}
				else
				{
					dialer.RefreshContacts(validSingleCustomContacts.ToArray(), -1);
					MessageBox.Show(application, "No valid numbers to dial.", "zaltatro Virtual Office", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			}
			catch (Exception exc)
			{
				Logger.Error(exc);
			}
			finally //exit this thread
			{
				// The current thread aborts itself at the end of its own work; popupThread may
				// already name a newer loader, which is left running.
				if (Thread.CurrentThread.IsAlive)
				{
					Thread.CurrentThread.Abort();
					validCustomContacts = null;
				}
			}
		}

		/// <summary>
		/// Builds "Last, First [Company]", the name part only when FullName is non-blank and the
		/// company part only when Company is non-blank. Last "L", first "F", company "C" gives "L,
		/// F [C]"; company only gives " [C]" with a leading space; neither gives an empty string.
		/// </summary>
		private string formContactString(Contact contact)
		{
			string contactString = "";

			if ((contact.FullName != null) && (contact.FullName.Trim().Length > 0))
			{
				contactString += contact.LastName + ", " + contact.FirstName;
			}

			if ((contact.Company != null) && (contact.Company.Trim().Length > 0))
			{
				contactString += " [" + contact.Company + "]";
			}

			return contactString;
		}

		/// <summary>
		/// Adds five labelled numbers in a fixed order; each value passed is null when its field is
		/// empty, and callers read NumberCount to decide whether the contact has any.
		/// </summary>
		private CustomContact generateCustomContact(string contactString, Contact contact)
		{
			CustomContact tempCustomContact = new CustomContact(contactString);

			tempCustomContact.AddNumber("Alternate", getPhoneWithCountryCode("TBL_CONTACT.ALTERNATE_PHONE", contact));
			tempCustomContact.AddNumber("Business", getPhoneWithCountryCode("TBL_CONTACT.BUSINESS_PHONE", contact));
			tempCustomContact.AddNumber("Home", getPhoneWithCountryCode("TBL_CONTACT.HOME_PHONE", contact));
			tempCustomContact.AddNumber("Mobile", getPhoneWithCountryCode("TBL_CONTACT.MOBILE_PHONE", contact));
			tempCustomContact.AddNumber("Pager", getPhoneWithCountryCode("TBL_CONTACT.PAGER_PHONE", contact));

			return tempCustomContact;
		}

		/// <summary>
		/// Returns four spellings of a stored number: code plus raw, raw, "0" plus raw, and "0"
		/// plus code plus raw. Code 44 with raw 1234567 gives 441234567, 1234567, 01234567 and
		/// 0441234567; a raw number of one character or less adds nothing.
		/// </summary>
		private List<string> getPhoneNumberVariations(string fieldName, Contact contact)
		{
			List<string> phoneNumbers = new List<string>();
			try
			{
				PhoneNumber phone = null;
				ContactFieldDescriptor fieldDesc = application.ActFramework.Contacts.GetContactFieldDescriptor(fieldName, true);

				if (fieldDesc.GetValue(contact) != null)
				{
					string temp = fieldDesc.GetValue(contact).ToString();
					if ((temp != null) && (temp != string.Empty))
					{
						PhoneNumberFieldDescriptor desc = application.ActFramework.PhoneManager.GetPhoneNumberFieldDescriptor(fieldName);
						phone = (PhoneNumber)desc.GetValue(contact);
					}
				}

				// An empty field leaves phone null, so this access throws and the catch turns it
				// into a logged warning and an empty list.
				if (phone.RawNumber.Length > 1) // catch empty numbers!
				{
					phoneNumbers.Add(phone.CountryCode + phone.RawNumber);

					phoneNumbers.Add(phone.RawNumber);
					phoneNumbers.Add("0" + phone.RawNumber);
					phoneNumbers.Add("0" + phone.CountryCode + phone.RawNumber);
				}
			}
			catch (Exception e)
			{
				Logger.Warn(e.Message);
			}
			return phoneNumbers;
		}

		/// <summary>
		/// Reads the field twice: the plain value only to test for emptiness, then the PhoneNumber
		/// from the phone manager for its parts. One leading 0 is dropped, so code 49 with raw
		/// 0301234 gives "+49 301234"; an empty field or raw number returns null.
		/// </summary>
		private string getPhoneWithCountryCode(string fieldName, Contact contact)
		{
			PhoneNumber phone = null;
			string finalNumber = null;

			ContactFieldDescriptor contactDesc = application.ActFramework.Contacts.GetContactFieldDescriptor(fieldName, true);
			if (contactDesc.GetValue(contact) != null)
			{
				string temp = contactDesc.GetValue(contact).ToString();
				if ((temp != null) && (temp != string.Empty))
				{
					PhoneNumberFieldDescriptor phoneDesc = application.ActFramework.PhoneManager.GetPhoneNumberFieldDescriptor(fieldName);
					phone = (PhoneNumber) phoneDesc.GetValue(contact);

					if ((phone != null) && (phone.RawNumber != null) && (phone.RawNumber != string.Empty))
					{
						string localNumber = null;

						if (phone.RawNumber.StartsWith("0"))
						{
							localNumber = phone.RawNumber.Substring(1);
						}
						else
						{
							localNumber = phone.RawNumber;
						}

						finalNumber = "+" + phone.CountryCode + " " + localNumber;
					}
				}
			}

			return finalNumber;
		}
		#endregion

		#region Menu Management Methods

		/// <summary>
		/// Add a menu item to ACT!'s menu bar
		/// </summary>
		/// <param name="urn">URN of the command</param>
		/// <param name="text">Menu Item Text</param>
		/// <param name="handler">Callback Handler</param>
		/// <param name="tooltip">Description</param>
		private void AddMenuItem(string urn, string text, CommandHandler handler, string tooltip)
		{
			// An item with the same URN is removed first, so another logon replaces rather than
			// duplicates it. The command is registered before the button joins its parent menu,
			// and any failure, such as a missing parent, is swallowed and the item is not added.
			try
			{
				if (MenuItemExists(urn))
				{
					RemoveMenuItem(urn);
				}

				CommandBarControl parentControl = application.Explorer.CommandBarCollection[CONNECTED_MENUBAR].ControlCollection[GetParentControlURN(urn)];
				CommandBarButton button = new CommandBarButton(
					text, tooltip, null, urn,
					imagesLarge.Images[0],
					imagesSmall.Images[0],
					CommandBarControl.ItemDisplayStyle.PictureOnly, true);
				application.RegisterCommand(urn, handler, RegisterType.Query);
				parentControl.AddSubItem(button);
			}
			catch {}
		}

		/// <summary>
		/// Removes a menu item from ACT!'s Menu Bar
		/// </summary>
		/// <param name="urn">URN of the menu item</param>
		private void RemoveMenuItem(string urn)
		{
			// The command is revoked before the item is detached; errors are swallowed, which lets
			// logoff call this for items that may not exist.
			try
			{
				application.RevokeCommand(urn);
				CommandBarControl item = application.Explorer.CommandBarCollection[CONNECTED_MENUBAR].ControlCollection[urn];
				application.Explorer.CommandBarCollection[CONNECTED_MENUBAR].ControlCollection[GetParentControlURN(urn)].RemoveSubItem(item);
			}
			catch {}
		}

		private bool MenuItemExists(string urn)
		{
			// True when the connected menu bar's controls give a non-null entry for the URN.
			return null != application.Explorer.CommandBarCollection[CONNECTED_MENUBAR].ControlCollection[urn];
		}

		private string GetParentControlURN(string urn)
		{
			// The parent is the URN up to its last slash, e.g. ".../menu/tools/fenvevio" has
			// parent ".../menu/tools".
			return urn.Substring(0, urn.LastIndexOf("/"));
		}

		/// <summary>
		/// Returns false if the toolbar is missing or the add fails; Application_AfterLogon uses
		/// that to pick the fallback toolbars.
		/// </summary>
		private bool AddCallButton(string toolbar)
		{
			try
			{
				if (CallButtonExists(toolbar)) RemoveCallButton(toolbar);
				application.Explorer.CommandBarCollection[toolbar].ControlCollection.Add(newButton);
				return true;
			}
			catch{}

			return false;
		}

		private void RemoveCallButton(string toolbar)
		{
			try
			{
				// Removal is by reference, so it finds only the newButton created at the current
				// logon.
				application.Explorer.CommandBarCollection[toolbar].ControlCollection.Remove(newButton);
			}
			catch{}
		}

		private bool CallButtonExists(string toolbar)
		{
			return null != application.Explorer.CommandBarCollection[toolbar].ControlCollection[FENVEVIO_CALL_URN];
		}


		#endregion

		#region Backgound Worker

		/// <summary>
		/// Add a new contact to Act!
		/// </summary>
		/// <param name="param"></param>
		internal void AddContact(string param, string number)
		{
			// Saves a caller's number in Act!. client is checked both before and after the modal
			// form because a logoff while the form is open sets it to null. A 10-digit 1234567890
			// is shown as "(123) 456-7890"; other lengths stay as given. A contact whose company
			// and full name both equal the trimmed boxes is offered for update: Yes updates it, No
			// or no match creates a new contact, Cancel changes nothing.
			if (client == null)
			{
				MessageBox.Show(application, "Cannot add contact.\nDatabase is closed.", "zaltatro Virtual Office", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			ActContactForm contactForm = new ActContactForm();
			contactForm.comboBoxPhone.SelectedIndex = 0;

			if (number.Length == 10)
			{
				number = "(" + number.Substring(0, 3) + ") " + number.Substring(3, 3) + "-" + number.Substring(6, 4);
			}

			contactForm.textBoxPhone.Text = number;

			if (contactForm.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			if (client == null)
			{
				MessageBox.Show(application, "Cannot save contact.\nDatabase is closed.", "zaltatro Virtual Office", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			string companyName = contactForm.textBoxCompany.Text.Trim();
			string contactName = contactForm.textBoxContact.Text.Trim();

			// The first combo item is preselected; GetACTnumberType maps the chosen label to a
			// field name.
			string guiNumberType = contactForm.comboBoxPhone.SelectedItem as string;
			string actNumberType = GetACTnumberType(guiNumberType);

			// search existing Act! contacts, comparing company and contact text boxes only
			// don't check user numbers, they might make one of the fields empty, when in fact it isn't

			Contact contact = null;

			// With both boxes empty no search is made and a new contact is always created.
			if ((companyName.Length > 0) || (contactName.Length > 0))
			{
				ContactList contactList = application.ActFramework.Contacts.GetContacts(null);

				foreach (Contact tempContact in contactList)
				{
					// The comparison is case-sensitive, between trimmed input and stored values as
					// read; the first match ends the loop.
					string tempCompanyName = tempContact.ContactFields["TBL_CONTACT.COMPANYNAME", true] as string;
					if (tempCompanyName == null) tempCompanyName = "";

					string tempContactName = tempContact.ContactFields["TBL_CONTACT.FULLNAME", true] as string;
					if (tempContactName == null) tempContactName = "";

					if ((tempCompanyName == companyName) && (tempContactName == contactName))
					{
						contact = tempContact;
						break;
					}
				}
			}

			if (contact != null)
			{
				DialogResult answer = MessageBox.Show
				(
					"The following contact already exists:\n" +
					(companyName.Length > 0 ? "Company - " + companyName + "\n" : "") +
					(contactName.Length > 0 ? "Contact - " + contactName + "\n" : "" ) +
					"\nThe new " + guiNumberType.ToLower() + " number is:\n" +
					number +
					"\n\nWould you like to add this number to the existing contact?\n\n" + 
					"Yes - add the number to the existing contact\n" +
					"No - create a new contact\n" +
					"Cancel - do not make any changes",
					"Add number to existing contact?",
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question
				);

				if (answer == DialogResult.Cancel)
				{
					return;
				}

				if (answer == DialogResult.Yes)
				{
					UpdateExistingContact(contact, actNumberType, number);
					return;
				}
			}
				
			CreateNewContact(companyName, contactName, actNumberType, number);
		}

		private string GetACTnumberType(string guiNumberType)
		{
			// Maps the four labels to contact phone fields; any other value, including null, gives
			// an empty string.
			if (guiNumberType == "Business")
			{
				return "TBL_CONTACT.BUSINESS_PHONE";
			}
			else if (guiNumberType == "Mobile")
			{
				return "TBL_CONTACT.MOBILE_PHONE";
			}
			else if (guiNumberType == "Home")
			{
				return "TBL_CONTACT.HOME_PHONE";
			}
			else if (guiNumberType == "Alternate")
			{
				return "TBL_CONTACT.ALTERNATE_PHONE";
			}

			return "";
		}

		// this is only necessary b/c Act! requires a separate update notification handler to assign
		// 'new' contacts to menu options, otherwise ExistingContact_Updated
		// won't get called leaving the contact's entries unavailable to the dialer
		// until restart, etc.
		//
		// 'newContact' and 'existingContact' MUST be seperate b/c Act! might otherwise call the
		// handler for the 'wrong' contact

		/// <summary>
		/// Update an existing Act! contact (after confirmation)
		/// </summary>
		/// <param name="contact"></param>
		/// <param name="actNumberType"></param>
		/// <param name="number"></param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void UpdateExistingContact(Contact contact, string actNumberType, string number)
		{
			// set the existing params
			existingContact = contact;
			// The handler is attached before Update so an Updated event raised by the save reaches
			// it.
			existingContact.ContactFields[actNumberType, true] =  number;
			existingContact.Updated += new MutableEntity.UpdatedEventHandler(ExistingContact_Updated);
			existingContact.Update();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void ExistingContact_Updated()
		{
			// Unsubscribes so the handler runs once per update; BeginInvoke queues DisplayContact
			// on the application window's thread and returns without waiting.
			existingContact.Updated -= new MutableEntity.UpdatedEventHandler(ExistingContact_Updated);
			application.BeginInvoke(new DisplayContactDelegate(DisplayContact), new object[] {existingContact});
		}


		/// <summary>
		/// Create a new Act! contact
		/// </summary>
		/// <param name="companyName"></param>
		/// <param name="contactName"></param>
		/// <param name="actNumberType"></param>
		/// <param name="number"></param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void CreateNewContact(string companyName, string contactName, string actNumberType, string number)
		{
			// Saves the contact, then builds its dialer entry from the fields just set and
			// refreshes the dialer with it at index 0.
			newContact = application.ActFramework.Contacts.CreateContact();

			newContact.ContactFields["TBL_CONTACT.COMPANYNAME", true] = companyName;
			newContact.ContactFields["TBL_CONTACT.FULLNAME", true] = contactName;
			newContact.ContactFields[actNumberType, true] = number;
			newContact.Updated += new MutableEntity.UpdatedEventHandler(NewContact_Updated);
			newContact.Update();

			// create printable string
			string contactString = formContactString(newContact);

			CustomContact tempCustomContact = generateCustomContact(contactString, newContact);

			if (tempCustomContact.NumberCount > 0)
			{
				// A loaded validCustomContacts is left as is; the entry is added only to an empty
				// one.
				if (validCustomContacts.Count == 0)
				{
					validCustomContacts.Add(tempCustomContact);
				}

				validSingleCustomContacts = new System.Collections.ArrayList();
				validSingleCustomContacts.Add(tempCustomContact);
			}

			// If the new contact has no numbers, validSingleCustomContacts keeps its previous
			// content, or is empty if processData never ran, and that is what the dialer is
			// refreshed with.
			dialer.RefreshContacts(validSingleCustomContacts.ToArray(), 0);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void NewContact_Updated()
		{
			// Same steps as ExistingContact_Updated, for the contact made by CreateNewContact.
			newContact.Updated -= new MutableEntity.UpdatedEventHandler(NewContact_Updated);
			application.BeginInvoke(new DisplayContactDelegate(DisplayContact), new object[] {newContact});
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void CurrentContact_Updated()
		{
			// Second half of the detail-view display started in DisplayContact: after the current
			// contact's save it unsubscribes, shows the parked contact and refreshes the detail
			// view.
			application.ApplicationState.CurrentContact.Updated -= new MutableEntity.UpdatedEventHandler(CurrentContact_Updated);
			application.UIContactManager.ShowContact(contactToBeDisplayed);
			application.RefreshView("Act.UI.IContactDetailView");
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void DisplayContact(Contact contact)
		{
			// work around strange Act! UI bug, where contacts don't display until a refreshing event happens,
			// b/c we switch to the detail form to display that contact
			if ((application.CurrentViewName == "Act.UI.IContactDetailView") && (application.ApplicationState.CurrentContact != null))
			{
				// In the detail view with a current contact, the target is parked and the current
				// contact is saved unchanged, and CurrentContact_Updated then shows the target;
				// otherwise it is shown at once.
				contactToBeDisplayed = contact;
				application.ApplicationState.CurrentContact.Updated += new MutableEntity.UpdatedEventHandler(CurrentContact_Updated);
				application.ApplicationState.CurrentContact.Update();
			}
			else
			{
				application.UIContactManager.ShowContact(contact);
				application.RefreshView("Act.UI.IContactDetailView");
			}
		}

		#endregion

		#region Backgound Worker - search methods

		internal bool FindContactOutbound(string number)
		{
			// Returns whether any contact matches the number; when client.DisplayKnownContact is
			// set, the match is also shown on the UI thread.
			Contact contact = ContactSearchFast(number);

			if (contact == null)
			{
				return false;
			}

			if (client.DisplayKnownContact)
				application.BeginInvoke(new DisplayContactDelegate(DisplayContact), new object[] {contact});

			return true;
		}

		internal bool FindContactInbound(string number)
		{
			// Same steps as FindContactOutbound, used for incoming calls.
			Contact contact = ContactSearchFast(number);

			if (contact == null)
			{
				return false;
			}

			if (client.DisplayKnownContact)
				application.BeginInvoke(new DisplayContactDelegate(DisplayContact), new object[] {contact});

			return true;
		}

		private delegate void DisplayContactDelegate(Contact contact);

		internal void CallWrapup(TimeSpan duration, string number)
		{
			// With a matching contact, queues RecordHistory with the call's duration on the UI
			// thread and then sets ServerHandler.callType to "Inbound"; without a match it returns
			// before that assignment.
			Contact contact = ContactSearchFast(number);
			if (contact == null) return;

			application.BeginInvoke(new DisplayWrapupDelegate(application.UIHistoryManager.RecordHistory), new object[] {duration, contact});

			ServerHandler.callType = "Inbound";
		}

		private delegate bool DisplayWrapupDelegate(TimeSpan duration, Contact contact);

		private Contact ContactSearchFast(string number)
		{
			// This is a query using Act!'s built in Lookup library.
			// On large databases this may result in faster lookups
			if (number.Length >= 9)
				number = number.Substring(number.Length - 9);

			CriteriaColumn businessPhone	= application.ActFramework.Lookups.GetCriteriaColumn("TBL_CONTACT.BUSINESS_PHONE", true);
			CriteriaColumn mobilePhone		= application.ActFramework.Lookups.GetCriteriaColumn("TBL_CONTACT.MOBILE_PHONE", true);
			CriteriaColumn homePhone		= application.ActFramework.Lookups.GetCriteriaColumn("TBL_CONTACT.HOME_PHONE", true);
			CriteriaColumn otherPhone		= application.ActFramework.Lookups.GetCriteriaColumn("TBL_CONTACT.ALTERNATE_PHONE", true);
			CriteriaColumn faxPhone			= application.ActFramework.Lookups.GetCriteriaColumn("TBL_CONTACT.FAX_PHONE", true);
			CriteriaColumn pagerPhone		= application.ActFramework.Lookups.GetCriteriaColumn("TBL_CONTACT.PAGER_PHONE", true);

			OperatorEnum op					= OperatorEnum.Like;
		
			Criteria[] criteria = new Criteria[]
				{
					new Criteria(LogicalOperator.Or, 0, 0, businessPhone,	op, number),
					new Criteria(LogicalOperator.Or, 0, 0, mobilePhone,		op, number),
					new Criteria(LogicalOperator.Or, 0, 0, homePhone,		op, number),
					new Criteria(LogicalOperator.Or, 0, 0, otherPhone,		op, number),
					new Criteria(LogicalOperator.Or, 0, 0, faxPhone,		op, number),
					new Criteria(LogicalOperator.And,0, 0, pagerPhone,		op, number),
				};
			
			ContactLookup lookup = application.ActFramework.Lookups.LookupContactsReplace(criteria, true, true);

			ContactList contactList = lookup.GetContacts(null);

			// In some cases, we get more than one contact back, because of repetitions.
			// We'd like to display the right ones, therefore we compare to know ones.
			if (contactList.Count > 1)
			{
				foreach(Contact c in contactList)
				{
					if (DialOutFormNamesMatch(c))
					{
						return c;
					}
				}
				// Just pick the first one if there are more than one matches...
				return contactList[0];
			}
			else if (contactList.Count == 1)
			{
				return contactList[0];
			}

			return null;
		}

		/// <summary>
		/// Reads DialOutForm.phoneContactName as "Last, First [Company]" text, the layout
		/// formContactString builds, and requires first name, last name and company all to equal
		/// the contact's trimmed, lowercased values. "L, F [C]" splits on brackets into "L, F ",
		/// "C" and "", then on the comma into last "l" and first "f". Any exception returns false.
		/// </summary>
		private bool DialOutFormNamesMatch(Contact contact)
		{
			try
			{
				string phoneContactName = DialOutForm.phoneContactName;

				// The text field can contain up to 3 elements: full name | company | location (optional)
				string[] names = phoneContactName.Split('[', ']');
				string name = string.Empty;
				string company = string.Empty;
				string lastName = string.Empty;

				string act_firstName = string.Empty;
				string act_lastName = string.Empty;
				string act_company = string.Empty;

				//
				// BEGIN act! name/company data
				//

				try
				{
					// A null company, last or first name throws here and becomes an empty string.
					act_company = contact.Company.Trim().ToLower();
				}
				catch(Exception)
				{
					act_company = string.Empty;
				}

				try
				{
					act_lastName = contact.LastName.Trim().ToLower();
				}
				catch(Exception)
				{
					act_lastName = string.Empty;
				}
				try
				{
					act_firstName = contact.FirstName.Trim().ToLower();
				}
				catch(Exception)
				{
					act_firstName = string.Empty;
				}

				// Without a bracket the company stays empty, so only contacts with a blank company
				// can match.
				if(names.Length > 1) // there is a company?
				{
					try
					{
						company = names[1].Trim().ToLower();
					}
					catch(Exception)
					{
						company = string.Empty;
					}
				}
				name = names[0];
				// Here the part before the comma holds the last name and is compared with the
				// contact's LastName; the part after the comma holds the first name. Without a
				// comma both stay empty or raw, and the match then only succeeds for contacts
				// without names.
				string[] namesplit = name.Split(',');
				if(namesplit.Length > 1)
				{
					try
					{
						name = namesplit[1].Trim().ToLower();
					}
					catch(Exception)
					{
						name = string.Empty;
					}
					try
					{
						lastName = namesplit[0].Trim().ToLower();
								
					}
					catch(Exception)
					{
						lastName = string.Empty;
					}
				}

				//
				// END act! name/company data
				//

				if (
					(act_firstName.Equals(name)) &&
					(act_lastName.Equals(lastName)) &&
					(act_company.Equals(company))
					)
				{
					return true;
				}

				return false;
			}
			catch (Exception) {}

			return false;
		}

		/// <summary>
		/// True only when both lists are non-null, equal in length and hold the same IDs in the
		/// same order; a null on either side, even on both, gives false.
		/// </summary>
		private bool compareContact(ContactList newContactList, ContactList oldContactList)
		{
			if ((newContactList != null) && (oldContactList != null))
			{
				if (newContactList.Count != oldContactList.Count)
				{
					return false;
				}
				else
				{
					for (int searchCounter = 0; searchCounter < newContactList.Count; searchCounter++)
					{
						if (!newContactList[searchCounter].ID.ToString().Equals(
							oldContactList[searchCounter].ID.ToString()))
						{
							return false;
						}
					}

					return true;
				}
			}

			return false;
		}
		#endregion
	}
}
