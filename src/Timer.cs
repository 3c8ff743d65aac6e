/*
 * Keeps named countdown timers saved in PlayerPrefs as XML under TimersListBinary. Each deadline
 * is stored as absolute seconds from DateTime.Now ticks, so timers keep running while the app is
 * closed. A single instance is created on demand and survives scenes, and extra instances destroy
 * themselves in Awake. Every half second, Update marks expired timers as ended and raises OnTimer
 * once for each. It then purges timers flagged as removed and saves the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

using System.Text;
using System.Xml;
using System.Xml.Serialization;


public class Timer : MonoBehaviour {

	/// <summary>
	/// Starts as an empty handler, so Invoke has a target even when no one subscribes.
	/// </summary>
	public Action<timer> OnTimer = (a) => {

	};

	[SerializeField]
	private List<timer> timers = new List<timer>();

	private static Timer Instance_;
	public static Timer Instance{
		get{ 
			if(Instance_ == null){
				Instance_ = new GameObject("Timers").AddComponent<Timer>().GetComponent<Timer>();
			}
			return Instance_;
		}
	}

	private bool init = false;

	void Awake(){
		if (Instance_ == null) {
			Instance_ = this;
			Init ();
		} else {
			DestroyObject(gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
	}

	void OnDestroy(){
		if (Instance_ == this) {
			Instance_ = null;
		}
		Close ();
	}

	public void Init(){
		if (!init) {
			init = true;
			LoadList();
		}
	}
	
	public void Close(){
		if (init) {
			init = false;
		}
	}

	/// <summary>
	/// Returns null and leaves the existing deadline alone if the id is already present.
	/// AddTimer("chest", 60) at now = T stores time T + 60.
	/// </summary>
	public timer AddTimer(string id, int seconds){
		timer result = null;
		lock (timers) {
			bool isExist = false;
			foreach (timer t in timers) {
				if(t.id == id){
					isExist = true;
				}
			}

			if(!isExist){
				result = new timer(id, seconds);
				timers.Add(result);
				SaveList();
			}
		}
		return result;
	}

	void LoadList() { 
		lock (timers) { 
			string savedList = PlayerPrefs.GetString("TimersListBinary");
			if (savedList.Length > 0) {
				XmlSerializer xmlSerializer = new XmlSerializer (typeof(List<timer>));
				
				XmlTextReader reader = new XmlTextReader (new System.IO.StringReader (savedList));
				reader.XmlResolver = null;

				timers = xmlSerializer.Deserialize (reader) as List<timer>;
			}
			
			SaveList();
		}
	}
	
	void SaveList() {
		lock (timers) {
			XmlSerializer xmlSerializer = new XmlSerializer (typeof(List<timer>));
		
			StringWriter textWriter = new StringWriter ();
		
			xmlSerializer.Serialize (textWriter, timers);
		
			PlayerPrefs.SetString ("TimersListBinary", textWriter.ToString ());
		}
	}

	private double nextCheckTime = 0;

	// Update is called once per frame
	void Update () {
		// nextCheckTime starts at 0, so the first Update checks at once.
		if (nextCheckTime <= TimeSpan.FromTicks (DateTime.Now.Ticks).TotalSeconds) {
			if(init){
				lock(timers){
					foreach (timer t in timers) {
						// isEnded is set and saved before invoking, so each timer fires only once,
						// even across restarts.
						if(t.time <= TimeSpan.FromTicks (DateTime.Now.Ticks).TotalSeconds && !t.isEnded){
							t.isEnded = true;
							OnTimer.Invoke(t);
						}
					}

					nextCheckTime = TimeSpan.FromTicks (DateTime.Now.Ticks).TotalSeconds + 0.5f;
				}

			}

			lock(timers){
				bool isRemoved = false;
				foreach(timer t in timers){
					if(t.isRemoved){
						isRemoved = true;
					}
				}
				if(isRemoved){
					// Iterates over a copy, because removing from the list being enumerated would
					// throw.
					List<timer> newList = new List<timer>(timers);
					foreach(timer t in newList){
						if(t.isRemoved)
							timers.Remove(t);
					}
				}
				SaveList();
			}
		}
	}

	public timer GetTimer(string id){
		lock (timers) {
			timer result = null;
			foreach (timer t in timers) {
				if(t.id == id){
					result = t;
				}
			}
			return result;
		}
	}

	public void RemoveTimer(string id){
		lock (timers) {
			timer result = null;
			foreach (timer t in timers) {
				if(t.id == id){
					result = t;
				}
			}
			if(result != null)
				result.remove();
		}
	}

	public List<timer> GetTimers(){
		lock (timers) {
			return new List<timer>(timers);
		}
	}




	[Serializable]
	public class timer{
		[SerializeField]
		public string id;
		[SerializeField]
		public double time;

		[SerializeField]
		public bool isEnded = false;

		[SerializeField]
		public bool isRemoved = false;

		private timer(){	
		}

		public timer(string id, int seconds){
			this.id = id;
			time = TimeSpan.FromTicks (System.DateTime.Now.Ticks).TotalSeconds + seconds;
		}

		/// <summary>
		/// Clearing id lets AddTimer reuse the name at once, before Update purges the flagged
		/// timer.
		/// </summary>
		public void remove(){
			id = string.Empty;
			isRemoved = true;
		}

		/// <summary>
		/// Returns the whole seconds left, truncated, and negative after the deadline. For example,
		/// time 1000.7 with now 990.2 gives 10.
		/// </summary>
		public int GetSeconds(){
			return (int)(time - System.TimeSpan.FromTicks (System.DateTime.Now.Ticks).TotalSeconds);
		}
	}
}
