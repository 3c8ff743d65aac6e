using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Sfs2X.Entities.Data;

public class Net:MonoBehaviour {
	// класс сетевого обмена
	public static Net instance;
	
	// содержит информацию об объекте, к которому применяется обмен
	public class ActionData {
		public string id;
		public long time;
		public string data;
		public bool isSystem;
	}
	
	// готовность к работе
	public bool isInit;
	
	// массив нужных данных
	[SerializeField]
	public static List<ActionData> actionData = new List<ActionData>();
	
	// буфер задержки в секундах
	public float buffer = 1f;
	
	// промежуток для организации обмена
	public float timeToSend = 0.15f;
	
	private bool IsText;
	
	public System.Action<long, SFSObject, long> OnSystemMessage = (a,b,c) => {};
	
	// событие получение юзер данных
	public System.Action<string, long, SFSObject> OnObjectMessage = (a,b,c) => {};
	
	// нулевое время
	public long snulltime;
	public long nullTime;
	
	// распаковка входных данных
	public void ReciveData(string data, bool IsText) {
		// декодируем xml массив Net.ActionData
		XmlSerializer sr = new XmlSerializer(typeof(List<ActionData>));
		StringReader TR = new StringReader(data);
		XmlReaderSettings settings = new XmlReaderSettings();
		// With a null resolver, external references in the incoming XML are not resolved.
		settings.XmlResolver = null;
		
		List<ActionData> actions = sr.Deserialize(XmlReader.Create(TR, settings)) as List<ActionData>;
		
		this.IsText = IsText;
		
		// разбираем каждый элемент
		foreach(ActionData a in actions)
		{			
			// This maps the sender's time onto the local clock plus the delay buffer. For example,
			// nullTime 5000, snulltime 2000, a.time 2300 and buffer 1 s give 5000 + 300 + 1000 =
			// 6300 ms.
			long time = nullTime + a.time - snulltime + (long)(buffer*1000f);
			// если системная информация - значит игра создана, игрок может получить данные, неактивные до исполнения этого действия
			if(!a.isSystem)
			{
				// не системная - значит данные о игроке, его позиция, поворот, скорость и т.д.
				if(isInit) {
					OnObjectMessage(a.id, time, (SFSObject)SFSObject.NewFromJsonData(a.data));						
				}

			} else {
				OnSystemMessage(time, (SFSObject)SFSObject.NewFromJsonData(a.data), a.time);
			}	
		}
	}
	
	// отсылка исходящих данных
	public void SentData()
	{
		// This runs every timeToSend seconds, and sends nothing when the queue is empty.
		if(actionData.Count > 0) {
			// кодирование массива в xml
			XmlSerializer sr = new XmlSerializer(typeof(List<ActionData>));
			StringWriter TW= new StringWriter();
			
			sr.Serialize(TW,actionData);		
			
			// сброс очереди исходящих данных
			lock (actionData) {
				actionData.Clear();
			}
			
			
			//остылка
			Fox.Instance.SendRoomData(TW.ToString(), IsText);
		}
	}
	
	
	// в события посылается id объекта и его данные
	public static void AddData(string id, ISFSObject package) {
		// Object data is dropped unless an initialised instance exists. System data is always
		// queued.
		if (instance != null && instance.isInit) {
			ActionData ni = new ActionData();
			
			ni.time  = Tools.GetMilliSeconds();
			ni.data = package.ToJson();
			ni.id = id;
			
			lock (actionData) {
				actionData.Add(ni);
			}
		}
	}
	
	
	// в события посылаются системные данные
	public static void AddSystemData(ISFSObject package) {
		ActionData ni = new ActionData();
		
		ni.time = Tools.GetMilliSeconds();
		ni.isSystem = true;
		ni.data = package.ToJson();
		ni.id = string.Empty;
		
		lock(actionData){
			actionData.Add(ni);
		}
	}

	// событие выхода из игры
	private void OnLeaveRoomUser(string login) {
		// If another user leaves before the game ends, this player wins.
		if (!Session.isEndGame)
			Game.Instance.SetWin(true);
	}
	
	// создание обработки событий для обмена
	private void Awake() {
		instance = GetComponent<Net>();
		
		Fox.Instance.OnUpdateData += ReciveData;
		Fox.Instance.OnLeaveRoomUser += OnLeaveRoomUser;
	}
	
	// очистка события
	private void OnDestroy() {
		Fox.Instance.OnUpdateData -= ReciveData;
		Fox.Instance.OnLeaveRoomUser -= OnLeaveRoomUser;
	}
	
	// активация втоматических событий обмена
	private void Start()
	{
		// The first send happens after one interval, then repeats at that interval.
		InvokeRepeating("SentData", timeToSend, timeToSend);
	}
	
	private void Update () {
	}
}
