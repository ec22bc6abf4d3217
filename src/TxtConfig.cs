/*
 * Parses text made of key=value lines into a string map and skips lines that start with #. Load
 * stores the text, Analyze rebuilds the map from it, and GetInt and GetString read from the map
 * with a fallback default.
 */
using System.Collections.Generic;
using System.Text;

public class TxtConfig
{
    private string _data;
    private Dictionary<string, string> _paramMap = new Dictionary<string, string>();

    public TxtConfig()
    {
    }

    public bool Analyze()
    {
        if (_data == null)
        {
            return false;
        }
        _paramMap.Clear();

        // Splitting on both \r and \n with empty entries removed handles Windows and Unix line
        // endings and drops blank lines.
        string[] strs = _data.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string item in strs)
        {
            if (item.StartsWith("#"))
                continue;
            // Spaces and '=' are both separators, so "url = a?b=1" splits into url, a?b and 1, and
            // the parts after the key are rejoined with '=' into "a?b=1". Spaces inside a value
            // also come back as '='.
            string[] pair = item.Split(new char[] { ' ', '=' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (pair.Length == 2)
            {
                // A repeated key keeps the value from its last line. Lines that split into fewer
                // than two parts are skipped.
                _paramMap[pair[0]] = pair[1];
            }
            if (pair.Length > 2)
            {
                string value = string.Empty;
                for (int i = 1; i < pair.Length; i++)
                {
                    if (i != pair.Length - 1)
                    {
                        value += pair[i] + "=";
                    }
                    else
                    {
                        value += pair[i];
                    }
                }
                _paramMap[pair[0]] = value;
            }
        }
        return true;
    }

    public void Dispose()
    {
        if (this._paramMap != null)
        {
            this._paramMap.Clear();
        }

        // After this the map is null, so no getter or ToString can be called on the instance
        // again.
        _paramMap = null;
        _data = null;
    }
    public int GetInt(string name,int defaultValue)
    {
        string temp;
        if (_paramMap.TryGetValue(name, out temp))
        {
            // A value that is not an integer makes Convert.ToInt32 throw instead of returning the
            // default.
            return System.Convert.ToInt32(temp);
        }
        return defaultValue;
    }
    public string GetString(string name, string defaultValue)
    {
        string temp;
        if (_paramMap.TryGetValue(name, out temp))
        {
            return temp;
        }
        return defaultValue;
    }
    public void Load(string texts)
    {
        if (texts != null)
            _data = texts;
    }
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("\n");
        foreach (string key in _paramMap.Keys)
        {
            stringBuilder.AppendFormat("{0} = {1}\n",key,_paramMap[key]);
        }
        return stringBuilder.ToString();
    }
}
