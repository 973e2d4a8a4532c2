/*
 * Holds a contact's name and a table of phone numbers keyed by type. AddNumber stores a number in
 * its original text only when UtilityClass.IntegerNumber accepts it with non-numeric characters
 * removed. Callers list types with GetNumberTypes, then fetch each with GetNumber.
 */
using System;
using System.Collections;
using System.Windows.Forms;



namespace ADXAddIn8x8
{
#region CustomContact class
///<summary>
///CustomContact class
///</summary>
public class CustomContact
{
  private string    contactName;
  private Hashtable contactNumbers;


  public string Name
  {
    get { return contactName; }
  }

  public int NumberCount
  {
    get { return contactNumbers.Count;  }
  }

  public object[] GetNumberTypes()
  {
    ArrayList alNumberTypes = new ArrayList();

    foreach (object key in contactNumbers.Keys)
    {
      alNumberTypes.Add(key);
    }

    return alNumberTypes.ToArray();
  }

  public string GetNumber(object type)
  {
    return contactNumbers[type] as String;
  }

  public void AddNumber(string type, string number)
  {
    if (!UtilityClass.IntegerNumber(UtilityClass.RemoveNoNumericCharacters(number)))
      return;

    // Hashtable.Add throws ArgumentException on a duplicate type, so a second number of the same
    // type is rejected.
    contactNumbers.Add(type, number);
  }

  public CustomContact(string contactName)
  {
    if (contactName == null)
      contactName = "";

    this.contactName = contactName;
    this.contactNumbers = new Hashtable();
  }

}
#endregion

}
