// Stand-in for the host CRM's data API (Act.Framework.*, Act.Shared.Collections): in-memory
// contacts read from a tab-separated data file, field descriptors, phone numbers and lookups.
// Only the members that the plug-in and the example call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Act.Framework.Contacts;
using Act.Framework.Lookups;
using Act.Framework.Phones;
using Act.Shared.Collections;

namespace Act.Framework
{
    /// <summary>The database session: contacts, phones and lookups.</summary>
    public class ActFramework
    {
        public ContactManager Contacts { get; } = new ContactManager();
        public PhoneManager PhoneManager { get; } = new PhoneManager();
        public LookupManager Lookups { get; }

        public ActFramework()
        {
            Lookups = new LookupManager(Contacts);
        }
    }
}

namespace Act.Framework.MutableEntities
{
    /// <summary>An entity whose changes are committed with Update.</summary>
    public abstract class MutableEntity
    {
        public delegate void UpdatedEventHandler();

        public event UpdatedEventHandler Updated;

        protected void OnUpdated()
        {
            Updated?.Invoke();
        }
    }
}

namespace Act.Framework.Contacts
{
    using Act.Framework.MutableEntities;

    public class Contact : MutableEntity
    {
        private readonly ContactManager manager;
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        internal Contact(ContactManager manager)
        {
            this.manager = manager;
            ContactFields = new ContactFieldCollection(fields);
        }

        public Guid ID { get; } = Guid.NewGuid();
        public ContactFieldCollection ContactFields { get; }

        /// <summary>History entries, newest last, shown in the detail view.</summary>
        public List<string> History { get; } = new List<string>();

        public string FullName => ContactFields["TBL_CONTACT.FULLNAME", true] as string;
        public string Company => ContactFields["TBL_CONTACT.COMPANYNAME", true] as string;
        public string FirstName => NamePart(true);
        public string LastName => NamePart(false);

        // The first word of the full name is the first name, the rest the last name.
        private string NamePart(bool first)
        {
            string name = (FullName ?? "").Trim();
            int space = name.IndexOf(' ');
            if (space < 0) return first ? name : "";
            return first ? name.Substring(0, space) : name.Substring(space + 1).Trim();
        }

        /// <summary>Commits the contact to the database (adding it if new) and raises Updated.</summary>
        public void Update()
        {
            manager.Commit(this);
            OnUpdated();
        }
    }

    public class ContactFieldCollection
    {
        private readonly Dictionary<string, object> fields;

        internal ContactFieldCollection(Dictionary<string, object> fields)
        {
            this.fields = fields;
        }

        public object this[string name, bool isRealName]
        {
            get { lock (fields) { object value; return fields.TryGetValue(name, out value) ? value : null; } }
            set { lock (fields) { fields[name] = value; } }
        }
    }

    public class ContactList : IEnumerable
    {
        private readonly List<Contact> contacts;

        public ContactList(IEnumerable<Contact> contacts)
        {
            this.contacts = contacts.ToList();
        }

        public int Count => contacts.Count;
        public Contact this[int index] => contacts[index];
        public IEnumerator GetEnumerator() => contacts.GetEnumerator();
    }

    public class ContactFieldDescriptor
    {
        public ContactFieldDescriptor(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public object GetValue(Contact contact) => contact.ContactFields[Name, true];
    }

    public class ContactManager
    {
        private readonly List<Contact> contacts = new List<Contact>();

        /// <summary>Raised after a contact is committed.</summary>
        public event EventHandler Changed;

        public ContactFieldDescriptor GetFieldDescriptor(string name, bool isRealName) => new ContactFieldDescriptor(name);
        public ContactFieldDescriptor GetContactFieldDescriptor(string name, bool isRealName) => new ContactFieldDescriptor(name);

        public Contact CreateContact() => new Contact(this);

        /// <summary>All contacts, ordered by each criterion in turn, or in database order for null.</summary>
        public ContactList GetContacts(SortCriteria[] sort)
        {
            List<Contact> all;
            lock (contacts) all = contacts.ToList();
            if (sort == null || sort.Length == 0) return new ContactList(all);
            IOrderedEnumerable<Contact> ordered = null;
            foreach (SortCriteria criteria in sort)
            {
                Func<Contact, string> key = c => (criteria.Field.GetValue(c) ?? "").ToString();
                bool descending = criteria.Direction == ListSortDirection.Descending;
                ordered = ordered == null
                    ? (descending ? all.OrderByDescending(key, StringComparer.CurrentCultureIgnoreCase) : all.OrderBy(key, StringComparer.CurrentCultureIgnoreCase))
                    : (descending ? ordered.ThenByDescending(key, StringComparer.CurrentCultureIgnoreCase) : ordered.ThenBy(key, StringComparer.CurrentCultureIgnoreCase));
            }
            return new ContactList(ordered);
        }

        internal void Commit(Contact contact)
        {
            lock (contacts)
            {
                if (!contacts.Contains(contact)) contacts.Add(contact);
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Loads contacts from a tab-separated file whose first line names the fields.</summary>
        public void Load(string path)
        {
            string[] lines = File.ReadAllLines(path);
            string[] names = lines[0].Split('\t');
            foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                Contact contact = CreateContact();
                string[] values = line.Split('\t');
                for (int i = 0; i < names.Length && i < values.Length; i++)
                {
                    if (values[i].Length > 0) contact.ContactFields[names[i], true] = values[i];
                }
                Commit(contact);
            }
        }
    }
}

namespace Act.Shared.Collections
{
    using Act.Framework.Contacts;

    public class SortCriteria
    {
        public SortCriteria(ContactFieldDescriptor field, ListSortDirection direction)
        {
            Field = field;
            Direction = direction;
        }

        public ContactFieldDescriptor Field { get; }
        public ListSortDirection Direction { get; }
    }
}

namespace Act.Framework.Phones
{
    using Act.Framework.Contacts;

    public class PhoneNumber
    {
        public int CountryCode { get; private set; }
        public string RawNumber { get; private set; }

        /// <summary>"+44 01234 567" gives 44 and "01234 567"; text without "+" gives 1 and the whole text.</summary>
        public static PhoneNumber Parse(string text)
        {
            text = text.Trim();
            int space = text.IndexOf(' ');
            int code;
            if (text.StartsWith("+") && space > 1 && int.TryParse(text.Substring(1, space - 1), out code))
            {
                return new PhoneNumber { CountryCode = code, RawNumber = text.Substring(space + 1).Trim() };
            }
            return new PhoneNumber { CountryCode = 1, RawNumber = text };
        }
    }

    public class PhoneNumberFieldDescriptor
    {
        private readonly string name;

        public PhoneNumberFieldDescriptor(string name)
        {
            this.name = name;
        }

        public object GetValue(Contact contact)
        {
            string text = contact.ContactFields[name, true] as string;
            return string.IsNullOrEmpty(text) ? null : PhoneNumber.Parse(text);
        }
    }

    public class PhoneManager
    {
        public PhoneNumberFieldDescriptor GetPhoneNumberFieldDescriptor(string name) => new PhoneNumberFieldDescriptor(name);
    }
}

namespace Act.Framework.Lookups
{
    using Act.Framework.Contacts;

    public enum LogicalOperator { And, Or }

    public enum OperatorEnum { Like }

    public class CriteriaColumn
    {
        public CriteriaColumn(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Criteria
    {
        /// <summary>
        /// The parenthesis counts are dropped in this stub, so criteria join strictly left to right
        /// with no grouping, unlike the host API, which groups them by these counts.
        /// </summary>
        public Criteria(LogicalOperator logicalOperator, int openParens, int closeParens, CriteriaColumn column, OperatorEnum op, object value)
        {
            LogicalOperator = logicalOperator;
            Column = column;
            Value = value;
        }

        /// <summary>Joins this criterion to the next one.</summary>
        public LogicalOperator LogicalOperator { get; }
        public CriteriaColumn Column { get; }
        public object Value { get; }

        /// <summary>Like: the field's digits contain the value's digits.</summary>
        internal bool Matches(Contact contact)
        {
            string field = Digits(contact.ContactFields[Column.Name, true] as string);
            return field.Length > 0 && field.Contains(Digits(Value as string));
        }

        private static string Digits(string text) => new string((text ?? "").Where(char.IsDigit).ToArray());
    }

    public class ContactLookup
    {
        private readonly ContactList contacts;

        internal ContactLookup(ContactList contacts)
        {
            this.contacts = contacts;
        }

        /// <summary>
        /// The sort argument is ignored in this stub, so contacts come in lookup order, unlike the
        /// host API, which orders them by it.
        /// </summary>
        public ContactList GetContacts(SortCriteria[] sort) => contacts;
    }

    public class LookupManager
    {
        private readonly ContactManager manager;

        internal LookupManager(ContactManager manager)
        {
            this.manager = manager;
        }

        public CriteriaColumn GetCriteriaColumn(string name, bool isRealName) => new CriteriaColumn(name);

        /// <summary>The contacts that meet the criteria, each joined to the next by its operator.</summary>
        public ContactLookup LookupContactsReplace(Criteria[] criteria, bool replace, bool includeUsers)
        {
            var found = new List<Contact>();
            foreach (Contact contact in manager.GetContacts(null))
            {
                bool result = criteria[0].Matches(contact);
                for (int i = 1; i < criteria.Length; i++)
                {
                    bool next = criteria[i].Matches(contact);
                    result = criteria[i - 1].LogicalOperator == LogicalOperator.Or ? result || next : result && next;
                }
                if (result) found.Add(contact);
            }
            return new ContactLookup(new ContactList(found));
        }
    }
}
