/*
 * A shop card that sells a team or a field position for coins or crystals, and lets an owned item
 * become the player's current choice. Start builds the card from flags stored in Prefs and, for
 * teams, recomputes the price from the team's stats. MouseDown either buys the item (deducting
 * currency, saving a purchase flag and sending an analytics event) or selects an already owned
 * one. Update keeps the labels, the selection marker and the Interactable overlay in step with
 * Prefs and the wallet, because another card's selection changes what this card shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class CardShop : MonoBehaviour
{

    /// <summary>
    /// Picks the branch that runs in Start, MouseDown and Update. None gets only its cost text,
    /// currency icon and button label.
    /// </summary>
    public eType type;
    public int cost;
    public bool isCrystals;
    public Image iconСurrency;
    public Sprite iconCoins;
    public Sprite iconCrystals;
    public team teamConfig;
    public position positionConfig;
    public Text NameText;
    public Text CostText;
    /// <summary>
    /// Made active whenever GetBuyAvilable is false, that is, while the item is neither owned nor
    /// affordable.
    /// </summary>
    public GameObject Interactable;
    public Text buttonText;
    public bool isFree;
    /// <summary>
    /// Becomes true through isFree, a stored purchase flag, or a successful MouseDown.
    /// </summary>
    public bool isBuy;
    public bool isSelected;
    public GameObject selectable;
    [System.Serializable]
    public class team
    {
        public string Name;
        public GameObject[] aims;
        public GameObject[] times;
        public GameObject[] forces;
        public Image skin;
        public int Aim = 1;
        public int Time = 1;
        public int Force = 1;
        public void Config()
        {
            for (int i = 0; i < aims.Length; i++)
            {
                aims[i].SetActive(false);
            }
            for (int i = 0; i < times.Length; i++)
            {
                times[i].SetActive(false);
            }
            for (int i = 0; i < forces.Length; i++)
            {
                forces[i].SetActive(false);
            }
            for (int i = 0; i < Aim; i++)
            {
                aims[i].SetActive(true);
            }
            for (int i = 0; i < Time; i++)
            {
                times[i].SetActive(true);
            }
            for (int i = 0; i < Force; i++)
            {
                forces[i].SetActive(true);
            }
            skin.sprite = SkinCache.instance.GetSkin(Name);
        }
    }

    [System.Serializable]
    public class position
    {
        public string Name;
        /// <summary>
        /// ID is stored as the selected position, while Name keys the purchase flag.
        /// </summary>
        public int ID;
    }

    public enum eType
    {
        None, Team, Position
    }

    /// <summary>
    /// Owned cards always count as available. Otherwise the chosen currency must cover the cost;
    /// for example, cost 3000 with 2500 coins returns false.
    /// </summary>
    public bool GetBuyAvilable()
    {
        bool isAval = false;

        if (isCrystals == false)
        {
            if (Stats.coins >= cost)
            {
                isAval = true;
            }
        }
        else
        {
            if (Stats.crystals >= cost)
            {
                isAval = true;
            }
        }

        if (isBuy == true)
        {
            isAval = true;
        }

        return isAval;
    }

    private void SetIconCurrency()
    {
        if (isCrystals)
        {
            iconСurrency.sprite = iconCrystals;
        }
        else
        {
            iconСurrency.sprite = iconCoins;
        }
    }

    // Use this for initialization
    void Start()
    {
        imgDis = GetComponent<Image>();
        // The pattern groups digits in threes with spaces, and Trim drops the leading spaces left
        // by unused # positions, so 3000 shows as "3 000".
        CostText.text = cost.ToString("# ### ##0").Trim();
        buttonText.text = Loc.Get("Купить");
        // Free items count as owned from the start and show the free label instead of a price.
        if (isFree)
        {
            CostText.text = Loc.Get("Бесплатно");
            isBuy = true;
        }

        if (type == eType.Team)
        {
            teamConfig.Config();
            NameText.text = teamConfig.Name;

            // Team prices replace the inspector cost with a sum built from the stats. In coins it
            // is Aim×1000 + Force×1500 + Time×500, so 1/1/1 costs 3000 and 3/2/1 costs 6500. In
            // crystals it is Aim×4 + Force×5 + Time×2, so 1/1/1 costs 11.
            cost = 0;
            if (isFree == false)
            {
                if (isCrystals == false)
                {
                    cost += teamConfig.Aim * 1000;
                    cost += teamConfig.Force * 1500;
                    cost += teamConfig.Time * 500;
                }
                if (isCrystals == true)
                {
                    cost += teamConfig.Aim * 4;
                    cost += teamConfig.Force * 5;
                    cost += teamConfig.Time * 2;
                }
                if (!GetBuyAvilable())
                {
                    Interactable.SetActive(true);
                }
                // Rewritten because the cost text was formatted before the price was recomputed.
                CostText.text = cost.ToString("# ### ##0").Trim();
            }

            // A stored value of 1 marks a past purchase. It is read after pricing, so an owned
            // team keeps its price text but shows the choose label.
            if (Prefs.GetInt("buyTeam_" + teamConfig.Name) == 1)
            {
                isBuy = true;
                buttonText.text = Loc.Get("Выбрать");
                selectable.SetActive(false);
            }

            if (Prefs.GetString("selectedTeam") == teamConfig.Name)
            {
                buttonText.text = Loc.Get("Выбрано");
                isSelected = true;
                selectable.SetActive(true);
            }

            // This check only turns the overlay on; hiding it again is left to Update.
            if (!GetBuyAvilable())
            {
                Interactable.SetActive(true);
            }
        }

        if (type == eType.Position)
        {
            NameText.text = positionConfig.Name;

            // Positions keep the inspector cost; no price is derived for them.
            if (Prefs.GetInt("buyPosition_" + positionConfig.Name) == 1)
            {
                isBuy = true;
                buttonText.text = Loc.Get("Выбрать");
                selectable.SetActive(false);
            }

            if (Prefs.GetInt("selectedPosition") == positionConfig.ID)
            {
                buttonText.text = Loc.Get("Выбрано");
                isSelected = true;
                selectable.SetActive(true);
            }
        }

        //кошельки
        SetIconCurrency();
    }

    /// <summary>
    /// One click handles both buying and selecting: a successful purchase also selects the item at
    /// once. A click on an owned, unselected card only selects it. A click on a selected card, or
    /// on one that can't be afforded, changes nothing.
    /// </summary>
    public void MouseDown()
    {
        if (!isBuy)
        {
            // The same affordability test as GetBuyAvilable, without the ownership case.
            if ((isCrystals == false && Stats.coins >= cost) || (isCrystals == true && Stats.crystals >= cost))
            {
                if (isCrystals == false)
                {
                    Stats.coins -= cost;
                }
                if (isCrystals == true)
                {
                    Stats.crystals -= cost;
                }

                isBuy = true;

                if (type == eType.Team)
                {
                    // This key must match the one read in Start, or the purchase is not recognised
                    // on the next load.
                    Prefs.SetInt("buyTeam_" + teamConfig.Name, 1);
                    string category = "Team";
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("Name", teamConfig.Name);
                    Analytics.CustomEvent(category, eventData);
                }

                if (type == eType.Position)
                {
                    Prefs.SetInt("buyPosition_" + positionConfig.Name, 1);
                    string category = "Position";
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("Name", positionConfig.Name);
                    Analytics.CustomEvent(category, eventData);
                }

                SetSelectable();
            }
        }
        else
        {
            if (!isSelected)
            {
                SetSelectable();
            }
        }
    }

    /// <summary>
    /// Stores the choice in Prefs. For teams it also saves the stats and replaces the user's
    /// current Team, so the new team is used at once. Other cards notice the changed Prefs value in
    /// their own Update and show themselves as unselected.
    /// </summary>
    private void SetSelectable()
    {
        if (type == eType.Team)
        {
            isSelected = true;
            Prefs.SetString("selectedTeam", teamConfig.Name);
            Prefs.SetInt("selectedTeamAim", teamConfig.Aim);
            Prefs.SetInt("selectedTeamTime", teamConfig.Time);
            Prefs.SetInt("selectedTeamForce", teamConfig.Force);

            Users.User1.Team = new Team(teamConfig.Name, teamConfig.Aim, teamConfig.Time, teamConfig.Force);

            string category = "Team";
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("Name", teamConfig.Name);
            Analytics.CustomEvent(category, eventData);
        }

        if (type == eType.Position)
        {
            isSelected = true;
            Prefs.SetInt("selectedPosition", positionConfig.ID);

            string category = "Position";
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("Name", positionConfig.Name);
            Analytics.CustomEvent(category, eventData);
        }
    }

    // Update is called once per frame
    int counterOptimization;
    /// <summary>
    /// The counter cycles 0, 1, 2, 3→0, so this body runs on one frame in every three, which cuts
    /// down the Prefs reads.
    /// </summary>
    void Update()
    {
        if (counterOptimization == 0)
        {
            if (type == eType.Team)
            {
                if (isBuy)
                {
                    if (Prefs.GetString("selectedTeam") == teamConfig.Name)
                    {
                        buttonText.text = Loc.Get("Выбрано");
                        isSelected = true;
                        selectable.SetActive(true);
                    }
                    else
                    {
                        isSelected = false;
                        buttonText.text = Loc.Get("Выбрать");
                        selectable.SetActive(false);
                    }
                    // An owned team never needs the overlay.
                    Interactable.SetActive(false);
                }
                else
                {
                    selectable.SetActive(false);

                    // The two checks let the overlay follow the wallet, so a card unlocks as soon
                    // as the balance reaches its price.
                    if (!GetBuyAvilable())
                    {
                        Interactable.SetActive(true);
                    }

                    if (GetBuyAvilable())
                    {
                        Interactable.SetActive(false);
                    }
                }
            }

            if (type == eType.Position)
            {
                if (isBuy)
                {
                    if (Prefs.GetInt("selectedPosition") == positionConfig.ID)
                    {
                        buttonText.text = Loc.Get("Выбрано");
                        isSelected = true;
                        selectable.SetActive(true);
                    }
                    else
                    {
                        isSelected = false;
                        buttonText.text = Loc.Get("Выбрать");
                        selectable.SetActive(false);
                    }
                }
                else
                {
                    selectable.SetActive(false);
                    if (!GetBuyAvilable())
                    {
                        Interactable.SetActive(true);
                    }

                    if (GetBuyAvilable())
                    {
                        Interactable.SetActive(false);
                    }
                }
            }
        }
        counterOptimization++;
        if (counterOptimization > 2)
        {
            counterOptimization = 0;
        }
    }

    public GameObject Content;
    [HideInInspector]
    public Image imgDis;
}
