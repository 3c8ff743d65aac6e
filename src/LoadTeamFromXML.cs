/*
 * Builds the team shop from an XML text asset when the object wakes. Each element named Team
 * becomes one CardShop instance under Rect. The card gets the element's Name, Aim, Time and Force
 * values plus two optional flags.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class LoadTeamFromXML : MonoBehaviour
{
    public TextAsset TeamTextXML;
    public GameObject CardPrefab;
    public RectTransform Rect;

    void Load()
    {
        XmlDocument TeamXML = new XmlDocument();
        // A null resolver stops external DTDs and entities from being fetched while parsing.
        TeamXML.XmlResolver = null;
        // The document is parsed only as a check: malformed XML throws here before any card is
        // created.
        TeamXML.LoadXml(TeamTextXML.ToString());
        XmlTextReader reader = new XmlTextReader(new StringReader(TeamTextXML.ToString()));
        reader.XmlResolver = null;

        while(reader.Read())
        {
            if(reader.Name == "Team")
            {
                string Name = reader.GetAttribute("Name");
                // Aim, Time and Force must be integer attributes, because int.Parse throws when
                // one is missing or not a number.
                int Aim = int.Parse(reader.GetAttribute("Aim"));
                int Time = int.Parse(reader.GetAttribute("Time"));
                int Force = int.Parse(reader.GetAttribute("Force"));
                bool isFree = false;
                bool isCrystals = false;

                // The flags are optional and default to false. bool.Parse accepts "true" or
                // "false" in any letter case.
                if (reader.GetAttribute("isFree") != null)
                {
                    isFree = bool.Parse(reader.GetAttribute("isFree"));
                }

                if (reader.GetAttribute("isCrystals") != null)
                {
                    isCrystals = bool.Parse(reader.GetAttribute("isCrystals"));
                }

                CreateCard(Name, Aim, Time, Force, isFree,isCrystals);
            }
        }
    }

    public void CreateCard(string Name, int Aim, int Time, int Force,bool isFree, bool isCrystals )
    {
        CardShop card = Instantiate(CardPrefab, Rect).GetComponent<CardShop>();
        card.name = Name;
        card.teamConfig.Name = Name;
        card.teamConfig.Aim = Aim;
        card.teamConfig.Time = Time;
        card.teamConfig.Force = Force;
        card.isFree = isFree;
        card.isCrystals = isCrystals;
        // Resets the scale to 1 after the card is placed under Rect.
        card.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    // Use this for initialization
    void Awake()
    {
        // Loading in Awake creates the cards before any Start runs.
        Load();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
