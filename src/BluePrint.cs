/*
 * Places a game piece at one of several preset local positions read from the "positions" XML
 * resource, keyed by this object's id. Start loads the presets, applies slot 0, and for Player1
 * then applies the slot stored under "selectedPosition". SetToBluePrintPosition begins a
 * half-second glide that Update carries out, during which network syncing is switched off. The set
 * and save flags let the current position be captured into a slot and all slots written back out
 * as XML.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Globalization;


public class BluePrint : MonoBehaviour {

	public Vector3 BluePrintPosition;
	private bool isMoveToBluePrintPosition;
	private float timeBluePrintPosition;
	private Vector3 oldBluePrintPosition;
	public NetObject netObj;

	public Player player;
	public int id;
	public Vector2[] positions;
	public int posI;
	public bool save;
	public bool set;
	public static string posStr;


	/// <summary>
	/// Update moves from the position recorded here toward BluePrintPosition until half a second
	/// has passed.
	/// </summary>
	public void SetToBluePrintPosition(){
		isMoveToBluePrintPosition = true;
		timeBluePrintPosition = Time.time + 0.5f;
		oldBluePrintPosition = transform.localPosition;
	}
	// Use this for initialization
	void Start () {
		if(player!=null)
		{
			Load ();
			SetPosition(0);
			if(player.type == Player.eType.Player1)
			{
				int currPos = Prefs.GetInt("selectedPosition");
				SetPosition(currPos);
			}
		}
	}

	/// <summary>
	/// Player1 accepts only slots 0 to 3 and ignores other values. Player2 has no range check and
	/// is mirrored through the origin, so a stored (1, 2) becomes (-1, -2).
	/// </summary>
	public void SetPosition(int pos){
		if(player.type == Player.eType.Player1 && pos>=0 && pos<=3){
			transform.localPosition = positions[pos];
			BluePrintPosition = transform.localPosition;
		}

		if(player.type == Player.eType.Player2){
			transform.localPosition = positions[pos]*-1f;
			BluePrintPosition = transform.localPosition;
		}
	}

	private void Load(){
		TextAsset asset = Resources.Load<TextAsset> ("positions");
		string text = asset.ToString();
		XmlDocument xmlDoc = new XmlDocument(); 
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(text); 
		XmlTextReader reader = new XmlTextReader(new StringReader(text));
		reader.XmlResolver = null;
		while( reader.Read())
		{
			if(reader.Name == "pos"){

				// Every pos element must carry numeric id, pos, x and y attributes or parsing
				// throws. x and y are read with a '.' decimal point whatever the device's culture.
				int tid = int.Parse(reader.GetAttribute("id"));
				// Only entries with this object's id are used, and the pos attribute is the slot
				// index in positions.
				if(tid == id)
				{
					int index = int.Parse(reader.GetAttribute("pos"));
					Vector2 pos = new Vector2( float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture), float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture));
					positions[index] = pos;
				}
				
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isMoveToBluePrintPosition == true) {
			// Progress runs from 0 at the start to 1 at the deadline. For example, 0.25 seconds in
			// gives 1 - 0.25/0.5 = 0.5, halfway.
			float progress = 1f - (timeBluePrintPosition - Time.time) / 0.5f;		
			if(progress <=1f){
				transform.localPosition = Vector3.Lerp(oldBluePrintPosition,BluePrintPosition,progress);
			}else{
				transform.localPosition = BluePrintPosition;
				isMoveToBluePrintPosition = false;
			}
		}

		// Keeps network sync off for this object while the glide runs.
		netObj.isNotSync = isMoveToBluePrintPosition;

		if (set) {
			set = false;
			positions[posI] = transform.localPosition;
		}
		
		// Writes every slot as a pos element with invariant-culture numbers, the same format Load
		// reads. The text is built in the static posStr, which all instances share.
		if (save) {
			save = false;
			int i = 0;
			posStr = string.Empty;
			foreach (Vector2 pos in positions) {
				posStr+="<pos id=\""+id+"\" pos=\""+i+"\" x=\""+pos.x.ToString(CultureInfo.InvariantCulture)+"\" y=\""+pos.y.ToString(CultureInfo.InvariantCulture)+"\"/>\n";
				i++;
			}
			File.AppendAllText(@"Assets/Resources/positions.xml", "<Positions>\n"+posStr+"</Positions>");
		}
	}

}
