/*
 * Wraps Unity Analytics custom events: SendEvent packs up to five key/value pairs plus the system
 * language into a dictionary and sends it, and a quit event is sent when the component is
 * destroyed.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;

using P31RestKit;
using KitchenDebugGUI;

public class AnalyticsHelper : MonoBehaviour
{
    GameController game;

    private void Start()
    {
        game = GameController.current;
        
    }

	private string CustomEventName(string str)
	{
        return str;
	}

	public AnalyticsResult SendEvent(string eventName, string key1=null, object item1=null, string key2=null, object item2=null, string key3=null, object item3=null, string key4=null, object item4=null, string key5=null, object item5=null)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>();

        // Pairs with a null key are skipped and null values become "null"; repeating a key, or
        // passing systemLang, makes Add throw.
        if(key1 != null) eventData.Add(key1, NToString(item1));
    	if(key2 != null) eventData.Add(key2, NToString(item2));
    	if(key3 != null) eventData.Add(key3, NToString(item3));
    	if(key4 != null) eventData.Add(key4, NToString(item4));
    	if(key5 != null) eventData.Add(key5, NToString(item5));
        eventData.Add("systemLang", Application.systemLanguage.ToString());
		AnalyticsResult res = AnalyticsResult.UnsupportedPlatform;
        res = Analytics.CustomEvent(CustomEventName(eventName), eventData);
		return res;
    }

	string NToString(object Value)
	{
        return Value == null ? "null" : Value.ToString();
    }
    private void OnDestroy()
    {
        SendEvent("quit");
    }

}
