/*
 * Loads localized strings from the XML text resource "localization" into a dictionary keyed by id,
 * each entry holding Russian and English text. Get loads the table on its first call and picks the
 * text by language. DefaultLanguage is worked out once, from the device language and a saved
 * "Language" value read through Prefs.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;



public  static class Loc {

	/// <summary>
	/// Reused as scratch for every element. Because s_loc is a struct, each Dictionary.Add stores
	/// its own copy.
	/// </summary>
	private static s_loc entry;
	

	private static Dictionary<string, s_loc> localization;

	public struct s_loc{
		public string id;
		public string rus_st;
		public string eng_st;
	}

	private static bool isInitDefLanguage = false;
	private static SystemLanguage DefaultLanguage_ = SystemLanguage.Russian;
	public static SystemLanguage DefaultLanguage {
		get {
			// The first read starts from the device language, and a saved Language of exactly
			// Russian or English then overrides it. For example, a French device with English
			// saved gives English.
			if(!isInitDefLanguage){
				DefaultLanguage_ = Application.systemLanguage;
				string pref_lang = Prefs.GetString ("Language");
				if (pref_lang == SystemLanguage.Russian.ToString ()) {
					DefaultLanguage_ = SystemLanguage.Russian;
				}
				if (pref_lang == SystemLanguage.English.ToString ()) {
					DefaultLanguage_ = SystemLanguage.English;
				}
				isInitDefLanguage = true;
			}
			
			return DefaultLanguage_;
		}
		set {
			DefaultLanguage_ = value;
		}
	}



	public static void load_localization(){
		localization = new Dictionary<string, s_loc> ();

		string text = Resources.Load<TextAsset>("localization").ToString();
		


		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(text);
		
		XmlTextReader reader = new XmlTextReader(new StringReader(text));
		reader.XmlResolver = null;
		
		while (reader.Read()) {
			// Each loc element needs id, rus and en attributes. A missing text attribute makes
			// Replace throw, and a repeated id makes Add throw.
			if (reader.Name == "loc") {
				string id = reader.GetAttribute ("id");
				string rus = reader.GetAttribute ("rus");
				string en = reader.GetAttribute ("en");
				
				entry.id = id;
				entry.rus_st = rus.Replace("\\n","\n");
				entry.eng_st = en.Replace("\\n","\n"); 
				
				localization.Add (id, entry);
			}
			isLoad = true;
		}
	}

	private static bool isLoad = false;

	public static string Get(string id)
	{
		if(!isLoad) load_localization();

		string text = string.Empty;

		// An unknown id comes back wrapped, so play gives -|play|-.
		if (!localization.ContainsKey (id)) {
			return "-|"+id+"|-";		
		}

		switch (DefaultLanguage) {
		case SystemLanguage.Belarusian:
		case SystemLanguage.Russian:
		case SystemLanguage.Ukrainian:{
			text = localization [id].rus_st;
				}
			break;

		case SystemLanguage.English: {
			text = localization [id].eng_st;
			}
			break;
		
		default:
			text = localization [id].eng_st;
			break;
		}

		
		
		return text;
	}
	
	public static string Get(string id, SystemLanguage language)
	{
		if(!isLoad) load_localization();
		
		string text = string.Empty;
		
		// Only Russian selects the Russian text here. Belarusian, Ukrainian and every other
		// language get English.
		switch (language) {
			
		case SystemLanguage.Russian: {
			text = localization [id].rus_st;
			}
			break;
			
		case SystemLanguage.English: {
			text = localization [id].eng_st;
			}
			break;
			
		default:
			text = localization [id].eng_st;
			break;
		}
		
		
		
		return text;
	}
	
	
}
