using System;
using System.Collections.Generic;

/// <summary>
/// Class for easily saving and manipulating a table that contains player data.
/// </summary>
public class DataItem
{
    /// <summary>
    /// Function implementation for comparing two <c>DataItem</c>. All
    /// classes that inherit from <c>DataItem</c> must implement this
    /// functionality.
    /// </summary>
    public static Func<DataItem, DataItem, int> comparerFunction;

    /// <summary>
    /// Function implementation for displaying the value in a string format.
    /// All classes that inherit from <c>DataItem</c> must implement this
    /// functionality.
    /// </summary>
    public static Func<DataItem, string> getStringValueFunction;

    private Dictionary<string, object> m_table;

    /// <summary>
    /// Loads the data in table. If data is <c>null</c> then an empty table is
    /// loaded.
    /// </summary>
    /// <param name="data">Table in format <string, object> loaded externally.</param>
    public DataItem(Dictionary<string, object> data = null)
    {
        if (data == null)
        {
            m_table = new Dictionary<string, object>();
        }
        else
        {
            // The caller's dictionary is kept as is, so later changes made through either
            // reference are seen by both.
            m_table = data;
        }
    }

    /// <summary>
    /// Adds a new object to the table, indexed with a string.
    /// </summary>
    /// <param name="key">Object index.</param>
    /// <param name="obj">Object instance.</param>
    public void set(string key, object obj)
    {
        // Dictionary.Add throws ArgumentException when the key already exists. An existing key
        // must be deleted before it can be set again.
        m_table.Add(key, obj);
    }

    /// <summary>
    /// Deletes an object from the table.
    /// </summary>
    /// <param name="key">Object string index.</param>
    public void delete(string key)
    {
        // Removing a missing key does nothing.
        m_table.Remove(key);
    }

    // Gets an object from table. Indexed by a string.
    /// <summary>
    /// Gets an object from the table.
    /// </summary>
    /// <typeparam name="T">Type of the object.</typeparam>
    /// <param name="key">Object string index.</param>
    /// <returns>A generic object.</returns>
    public T get<T>(string key)
    {
        // Throws KeyNotFoundException for a missing key, and InvalidCastException when T differs
        // from the stored type. For example, a stored int cannot be read as float.
        return (T)m_table[key];
    }

    /// <summary>
    /// Returns if any object is indexed by a given string.
    /// </summary>
    /// <param name="key">Index string.</param>
    /// <returns>If an object is indexed by a given string.</returns>
    public bool hasKey(string key)
    {
        return m_table.ContainsKey(key);
    }

    /// <summary>
    /// Returns the table.
    /// </summary>
    /// <returns>DataItem table.</returns>
    public Dictionary<string, object> getDictionary()
    {
        // Returns the live table, so changes made to it alter this item.
        return m_table;
    }

    /// <summary>
    /// Function to compare two <c>DataItem</c>. It uses the private method
    /// <c>comparerFunction</c>, if it's not implemented, it returns zero.
    /// </summary>
    /// <param name="result"><c>DataItem</c> to compare to.</param>
    /// <returns>Zero if tables are equal or they can't be compared. Negative if
    /// <c>this</c> is worse than the other DataItem. Positive otherwise.</returns>
    public int compareTo(DataItem result)
    {
        // comparerFunction is static and shared by every DataItem. Without it every comparison
        // gives zero, so DataController.addResult treats each result as a new best.
        if (comparerFunction != null)
        {
            return comparerFunction(this, result);
        }

        return 0;
    }

    /// <summary>
    /// Returns the significative value of the table. It uses the private method
    /// <c>getStringValueFunction</c>, if it's not implemented it returns an empty
    /// string.
    /// </summary>
    /// <returns>The value of the DataItem in format string.</returns>
    public string getValueString()
    {
        if (getStringValueFunction != null)
        {
            return getStringValueFunction(this);
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns <c>DataItem</c> in format string.
    /// </summary>
    /// <returns>String version of <c>DataItem</c>.</returns>
    public override string ToString()
    {
        // The hash code prefix tells apart instances whose fields print the same.
        string result = GetHashCode() + "{\n";
        foreach (KeyValuePair<string, object> keyValuePair in m_table)
        {
            result = result + "\t" + keyValuePair.Key + ": " + keyValuePair.Value + "\n";
        }

        result += "\n}";
        return result;
    }
}
