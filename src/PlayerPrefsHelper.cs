/*
 * Stores an object as text by turning it into JSON and then Base64-encoding the UTF-8 bytes, and
 * reverses this on load.
 */
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

internal class PlayerPrefsHelper
{
    public static string ObjectToStr<T>(T _saveMe)
    {
        string _json = JsonConvert.SerializeObject(_saveMe);
        return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(_json));

    }

    public static T StrToObject<T>(string _data) where T : class
    {
        // Returns null both for null or empty input and, after logging the message, for any bad
        // Base64 or JSON.
        if (!string.IsNullOrEmpty(_data))
        {
            try
            {
                string _json = Encoding.UTF8.GetString(System.Convert.FromBase64String(_data));
                return JsonConvert.DeserializeObject<T>(_json);
            }
            catch (System.Exception _e)
            {
                Debug.Log(_e.Message);
                return null;
            }
        }
        return null;
    }

}
