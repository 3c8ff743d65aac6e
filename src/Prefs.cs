/*
 * Wraps PlayerPrefs so that each non-local Set also queues an SFSObject record holding a type, an
 * increasing id, the key and the value. The queue is saved under PrefsList as XML holding a list
 * of JSON strings, so it survives restarts. While Fox is connected and logged in, Update sends the
 * first queued record at most every 30 seconds. RemovePref drops a record by id and resets the
 * wait. The instance is created on first use and survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Text;

using Sfs2X.Entities.Data;
using Sfs2X.Protocol;


public class Prefs : MonoBehaviour {

	private static Prefs Instance_ = null;
	public static Prefs Instance{
		get{
			if(Instance_ == null){
				
				GameObject go = new GameObject("Prefs");
				Instance_ = go.AddComponent<Prefs>();
			}
			return Instance_;
		}
	}

	public List<SFSObject> prefs;

	private int id_ = 0;

	public float timeOut = 0;

	[SerializeField]
	List<string> prefsJsons = new List<string>();

	/// <summary>
	/// Saved with isLocal true, because the non-local setter would queue a record and increment id
	/// again, recursing without end.
	/// </summary>
	public int id{
		get{
			return id_;
		}
		set{
			id_ = value;
			SetInt ("idPref", value, true);
		}
	}

	/// <summary>
	/// Rewrites the whole queue to PrefsList on every add, so the saved copy matches the list in
	/// memory.
	/// </summary>
	public void AddPref(SFSObject pref){
		lock (prefs) {
			prefs.Add (pref);
			
			XmlSerializer xmlSerializer = new XmlSerializer (typeof(List<string>));
			
			StringWriter textWriter = new StringWriter ();
			
			prefsJsons.Clear ();
			foreach (SFSObject record in prefs) {
				prefsJsons.Add(record.ToJson ());
			}
			
			xmlSerializer.Serialize (textWriter, prefsJsons);
			PlayerPrefs.SetString ("PrefsList", textWriter.ToString ());
		}
	}

	/// <summary>
	/// Drops the first record whose id matches. An unknown id changes nothing.
	/// </summary>
	public void RemovePref(int id){
		lock (prefs) {
			SFSObject data = null;
			foreach (SFSObject record in prefs) {
				if(record.GetInt("id") == id){
					data = record;
					break;
				}
			}
			if(data != null){
				prefs.Remove(data);
				
				// Zero lets the next Update send the following queued record at once instead of
				// waiting 30 seconds.
				timeOut = 0;
				
				XmlSerializer xmlSerializer = new XmlSerializer (typeof(List<string>));
				
				StringWriter textWriter = new StringWriter ();
				
				prefsJsons.Clear ();
				foreach (SFSObject record in prefs) {
					prefsJsons.Add(record.ToJson ());
				}
				
				xmlSerializer.Serialize (textWriter, prefsJsons);
				
				PlayerPrefs.SetString ("PrefsList", textWriter.ToString ());
				
				print ("Remove Record: "+id);
			}
		}
	}

	void Awake(){
		DontDestroyOnLoad (gameObject);
		// Restores the counter so ids continue across sessions: a stored 41 makes the next record
		// 42.
		id = GetInt ("idPref");
		prefs = new List<SFSObject> ();
		string savedList = GetString ("PrefsList");
		// PlayerPrefs returns an empty string for an absent key, so a first run skips restoring.
		if (savedList.Length > 0) {
			XmlSerializer xmlSerializer = new XmlSerializer (typeof(List<string>));
			
			XmlTextReader reader = new XmlTextReader (new System.IO.StringReader (savedList));
			reader.XmlResolver = null;
			
			List<string>jsons = (List<string>)xmlSerializer.Deserialize (reader);
			

			foreach (string json in jsons) {
				prefs.Add(SFSObject.NewFromJsonData (json) as SFSObject);
			}
		}

		print ("Prefs Count:" + prefs.Count);
	}

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		if (Fox.Instance != null && Fox.Instance.isConnected && Fox.Instance.isLogin) {
			if(prefs.Count > 0){
				// prefs[0] stays queued until RemovePref removes it, so a record is resent every
				// 30 seconds until then.
				if (Time.time > timeOut) {
					timeOut = Time.time + 30;

					Fox.Instance.SendPref(prefs[0]);
					print ("Send Record: "+prefs[0].GetInt("id"));
				}
			}
		}
	}

	public static void SetInt(string key, int value){
		PlayerPrefs.SetInt (key, value);

		SFSObject pref = new SFSObject ();
		pref.PutUtfString ("type", "int");
		// Going through the id property saves the new counter to idPref before the record uses it.
		Instance.id++;
		pref.PutInt("id",Instance.id);
		pref.PutUtfString ("key", key);
		pref.PutInt ("value", value);
		Instance.AddPref (pref);
	}

	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	/// <param name="isLocal">If set to <c>true</c> is local.</param>
	public static void SetInt(string key, int value, bool isLocal){
		// With isLocal true only PlayerPrefs is written. With false it behaves like the
		// two-argument overload.
		if (isLocal) {
			PlayerPrefs.SetInt (key, value);
		} else {
			SetInt(key, value);
		}
	}

	public static int GetInt(string key){
		return PlayerPrefs.GetInt (key);
	}

	public static void SetString(string key, string value){
		PlayerPrefs.SetString (key, value);
		
		SFSObject pref = new SFSObject ();
		pref.PutUtfString ("type", "string");
		Instance.id++;
		pref.PutInt("id",Instance.id);
		pref.PutUtfString ("key", key);
		pref.PutUtfString ("value", value);
		Instance.AddPref (pref);
	}

	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	/// <param name="isLocal">If set to <c>true</c> is local.</param>
	public static void SetString(string key, string value, bool isLocal){
		if (isLocal) {
			PlayerPrefs.SetString (key, value);
		} else {
			SetString(key, value);
		}
	}
	
	public static string GetString(string key){
		return PlayerPrefs.GetString (key);
	}

	public static void SetFloat(string key, float value){
		PlayerPrefs.SetFloat (key, value);
		SFSObject pref = new SFSObject ();
		pref.PutUtfString ("type", "float");
		Instance.id++;
		pref.PutInt("id",Instance.id);
		pref.PutUtfString ("key", key);
		pref.PutFloat ("value", value);
		Instance.AddPref (pref);
	}

	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	/// <param name="isLocal">If set to <c>true</c> is local.</param>
	public static void SetFloat(string key, float value, bool isLocal){
		if (isLocal) {
			PlayerPrefs.SetFloat (key, value);
		} else {
			SetFloat(key, value);
		}
	}

	public static float GetFloat(string key){
		return PlayerPrefs.GetFloat (key);
	}
}
