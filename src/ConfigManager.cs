/*
 * Turns the sheets in configs, keyed by a string taken from the record type's name, into typed
 * ConfigBase records and caches them per id in _allConfigs. GetConfigArray fills that cache one id
 * at a time, while GetAllConfig builds every record and adds cache entries for ids not yet
 * present. GetConfig and GetConfigBySearch sit on top of those two. A separate map holds
 * key-to-text pairs from the sheet stored as "Common". Clear empties every cache and all sheets,
 * so sheets must be put back into configs before the next lookup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class ConfigManager : Singleton<ConfigManager>
{
    public Dictionary<string, ConfigData> configs = new Dictionary<string, ConfigData>();
    /// <summary>
    /// Per sheet key, maps a record id to the array of records that share that id; a null array
    /// caches a miss.
    /// </summary>
    private Dictionary<string, Dictionary<int, System.Array>> _allConfigs;
    public Dictionary<string, string> _commonValue;
    public void Clear()
    {
        if (_allConfigs != null)
            _allConfigs.Clear();
        if (_commonValue != null)
            _commonValue.Clear();
        this.configs.Clear();
    }
    public T[] GetAllConfig<T>() where T : ConfigBase, new()
    {
        string url = GetUrl(typeof(T));
        if (url == null)
            return null;
        if(_allConfigs == null)
            _allConfigs = new Dictionary<string, Dictionary<int, Array>>();
        if(_allConfigs.ContainsKey(url) == false)
            _allConfigs.Add(url, new Dictionary<int, Array>());
        if(configs.ContainsKey(url) == false)
            return null;
        ConfigData configData = configs[url];
        if(configData != null)
        {
            Dictionary<int, Array> records = _allConfigs[url];
            // A fresh record is built for every line on each call, so the returned array is new
            // each time.
            T[] records2 = new T[configData.data.Length];
            Dictionary<int, List<ConfigBase>> tempRecords = new Dictionary<int, List<ConfigBase>>();
            for(int i =0;i< configData.data.Length; i++)
            {
                T record = new T();
                record.LoadConfigByLine(configData, configData.data[i]);
                records2[i] = record;
                // Ids already cached keep their existing arrays and only new ids are grouped, so
                // two lines with id 7 become one cached array of length two.
                if(!records.ContainsKey(record.NId))
                {
                    if (!tempRecords.ContainsKey(record.NId))
                        tempRecords.Add(record.NId, new List<ConfigBase>());
                    tempRecords[record.NId].Add(record as ConfigBase);
                }
            }
            foreach (var item in tempRecords)
            {
                if (item.Value.Count > 0)
                {
                    List<T> temp = new List<T>();
                    foreach (var record in item.Value)
                    {
                        temp.Add(record as T);
                    }
                    records.Add(item.Key, temp.ToArray());
                }
                else
                {
                    records.Add(item.Key, null);
                }
            }
            return records2;
        }
        return null;
    }
    public string GetCommmonValue(string key)
    {
        if (_commonValue == null)
        {
            ConfigData configData;
            // The Common map is built once, on first use, from columns 1 (key) and 2 (text), and
            // is only rebuilt after Clear. A key repeated in column 1 makes Dictionary.Add throw.
            if (configs.ContainsKey("Common"))
            {
                configData = configs["Common"];
                _commonValue = new Dictionary<string, string>();
            }
            else
            {
                return null;
            }
            foreach (ConfigSheetLine item in configData.data)
            {
                string keyValue = (string)item.GetData(1);
                string txtValue = (string)item.GetData(2);
                _commonValue.Add(keyValue, txtValue);
            }
        }
        if (_commonValue.ContainsKey(key) == false)
            return null;
        return _commonValue[key];
    }
    public T GetConfig<T>(int id) where T : ConfigBase, new()
    {
        // When several lines share an id, the first one in sheet order is returned.
        T[] data = GetConfigArray<T>(id);
        if (data != null && data.Length > 0)
            return data[0];
        return null;
    }
    public T[] GetConfigArray<T>(int id) where T : ConfigBase, new()
    {
        string url = GetUrl(typeof(T));
        if (url == null)
            return null;
        if (_allConfigs == null)
            _allConfigs = new Dictionary<string, Dictionary<int, Array>>();
        if (_allConfigs.ContainsKey(url) == false)
            _allConfigs.Add(url, new Dictionary<int, Array>());
        Dictionary<int, Array> records = _allConfigs[url];
        // A cached null is returned as null without searching again.
        if(records.ContainsKey(id))
            return records[id] as T[];
        ConfigData configData = configs[url];
        if (configData != null)
        {
            string[] fieldNames = { "id" };
            // The id is boxed as int, so it only matches lines whose "id" column holds an int.
            object[] values = { id };
            ConfigSheetLine[] lines = configData.GetLinesByFieldNameValue(fieldNames, values);
            if (lines != null)
            {
                T[] result = new T[lines.Length];
                for (int i = 0; i < lines.Length; i++)
                {
                    result[i] = new T();
                    result[i].LoadConfigByLine(configData, lines[i]);
                }
                records.Add(id, result);
                return result;
            }
            else
            {
                records.Add(id, null);
            }
        }
        return null;
    }

    public T[] GetConfigBySearch<T>(string[] fields, object[] values) where T : ConfigBase, new()
    {
        FieldInfo[] infos = new FieldInfo[fields.Length];
        for (int i = 0; i < fields.Length; i++)
        {
            infos[i] = typeof(T).GetField(fields[i]);            
            if (infos[i] == null)
                return null;
        }
        List<T> records = new List<T>(); 
        // GetAllConfig may return null when the sheet is missing; null is returned then.
        T[] allRecords = GetAllConfig<T>();
        if (allRecords == null)
            return null;
        foreach (T record in allRecords)
        {
            bool isRecord = true;
            for (int i = 0; i < infos.Length; i++)
            {
                // Fields are compared by their ToString text, so a field holding int 5 matches a
                // search value of "5" or long 5.
                if (!infos[i].GetValue(record).ToString().Equals(values[i].ToString()))
                {
                    isRecord = false;
                    break;
                }
            }
            if (isRecord)
                records.Add(record);
        }
        if (records.Count > 0)
            return records.ToArray();
        return null;
    }

    private string GetUrl(Type type)
    {
        // The key is the type name from its first "Config" onward; for example, ConfigHero stays
        // ConfigHero.
        return type.Name.Substring(type.Name.IndexOf("Config"));
    }
}
