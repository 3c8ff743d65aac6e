/*
 * Drives one player's piece. Each frame it checks session and config flags to decide whether this
 * side may act. A press that lands on the piece's collider selects it, the sight follows the
 * cursor, and the release applies an impulse away from the cursor, or towards it for a reverse
 * shot. A quick tap opens the touch menu instead, and the menu calls back RevertShot or MegaShot
 * by name to arm the next shot. SetTeam runs from Start and turns the team's stats into aim,
 * force, turn time and skin. Collisions play speed-scaled sounds, and the teleport hooks move the
 * piece and free its reserved position in Game.
 */
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public enum eType
    {
        None,
        Player1,
        Player2
    }

    public eType type;

    public Shaiba shaiba;

    public GameObject pricel;
    public SpriteRenderer pricelSpr;
    public GameObject activeCircle;

    public ZoneShaiba zoneShaiba;
    public bool isShaibaInZone;

    public bool isSelected;
    public bool isRevertShot;
	public bool isMegaShot;
	/// <summary>
	/// Deadline 0.2 s after a press. A release before it counts as a tap and opens the touch menu,
	/// and no shot follows.
	/// </summary>
	float timeToTouchMenu;

    public Rigidbody2D rig;

    public bool inVorota;
    public bool leftVorota;
    public bool rightVorota;

    public GameObject flare;

    public TouchMenu touchMenu;

    /// <summary>
    /// Sight length multiplier from Team.GetAddAim, from 0.6 to 1.32. It scales only the sight,
    /// never the impulse.
    /// </summary>
    private float aim;
    /// <summary>
    /// Flat bonus from Team.GetAddForce, from 0 to 48, added to the base strength of every shot.
    /// </summary>
    private float force;

    public AnimationCurve curveForce;

    public SpriteRenderer skin;

    /// <summary>
    /// Last seen state of Config.GetActiveLayer(0), so the colliders are switched only when that
    /// state changes, not every frame.
    /// </summary>
    private bool isLayerActive;

    /// <summary>
    /// Any non-zero value blocks input during a match. The tutorial input branch ignores it.
    /// </summary>
    public int isFoul;
    public bool isUnParking;
    public bool isAnimTeleport;
    public bool isAnimTeleportCheck;
    public Vector3 teleportPos;

	public Gradient gradientColorPricel;

    /// <summary>
    /// Base turn time is 10 s plus 2 s for each Time point above 1, so a Time of 5 gives 18 s.
    /// </summary>
    public void SetTeam()
    {
        if (type == eType.Player1)
        {
            aim = Users.User1.Team.GetAddAim();
            Users.User1.timeTurn = 10 + Users.User1.Team.GetAddTime();
            force = Users.User1.Team.GetAddForce();

            skin.sprite = SkinCache.instance.GetSkin(Users.User1.Team.Name);
        }

        if (type == eType.Player2)
        {
            aim = Users.User2.Team.GetAddAim();
            Users.User2.timeTurn = 10 + Users.User2.Team.GetAddTime();
            force = Users.User2.Team.GetAddForce();

            // When both sides picked the same team, Player2's team in the shared Users.User2
            // record is renamed so the two pieces get different skins. Star Blue and Star Red
            // swap, and any other clash becomes Star Red. The rename stays for every later read of
            // User2's team.
            if(Users.User1.Team.Name == Users.User2.Team.Name)
            {
                if(Users.User2.Team.Name == "Star Blue")
                {
                    Users.User2.Team.Name = "Star Red";
                }
                else if(Users.User2.Team.Name == "Star Red")
                {
                    Users.User2.Team.Name = "Star Blue";
                }
                else
                {
                    Users.User2.Team.Name = "Star Red";
                }
            }

            skin.sprite = SkinCache.instance.GetSkin(Users.User2.Team.Name);
        }
    }

    /// <summary>
    /// Clears all per-turn state: selection, sight, an armed reverse or mega shot and the held
    /// puck. It also closes the menu and the zone.
    /// </summary>
    public void Deselect()
    {
        isSelected = false;
        pricel.SetActive(false);
        activeCircle.SetActive(false);

        isRevertShot = false;
        isMegaShot = false;

        isShaibaInZone = false;

        touchMenu.Hide();
        zoneShaiba.Hide();
    }

    void Start()
    {
        pricel.SetActive(false);
        activeCircle.SetActive(false);

        rig = GetComponent<Rigidbody2D>();

        SetTeam();

        pricelSpr = pricel.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Reached only by name through SendMessage from TouchMenu, so renaming it cuts off the menu's
    /// reverse button without any compile error.
    /// </summary>
    private void RevertShot()
    {
        isRevertShot = true;
    }

	/// <summary>
	/// Reached by name from TouchMenu like RevertShot. The flag adds 50 to the base of the next
	/// shot's impulse.
	/// </summary>
	void MegaShot()
	{
		isMegaShot = true;
	}

	public void Update()
    {
        if (Session.CurrentPlayer == type)
        {
            flare.SetActive(true);
        }
        else
        {
            flare.SetActive(false);
        }

        // In the tutorial, input is allowed whenever nothing is moving. In a match it also needs
        // no shot made yet this turn, a running session, no goal on show and no foul.
        if ((!Config.isMotion && Session.InstanceType == Session.eType.tutorial) ||
            (!Config.isKicked && !Config.isMotion && Session.InstanceType != Session.eType.none && !Game.Instance.isGoal && isFoul == 0))
        {
            if (Session.CurrentPlayer == type && Session.GetTryTouch())
            {
                if (Input.GetMouseButtonDown(0) && Config.GetActiveLayer(0))
                {
					// The deadline is set on every press, even one that misses the piece; only
					// isSelected decides whether it counts.
					timeToTouchMenu = Time.time + 0.2f;
                    // RaycastAll along z from the cursor's world point returns every collider
                    // under it, so the piece is found even when other colliders overlap it.
                    RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);

                    foreach (RaycastHit2D hit in hits)
                    {
                        if (hit.collider != null)
                        {
                            if (hit.collider.gameObject == gameObject)
                            {
                                isSelected = true;
                                pricel.SetActive(true);
                                activeCircle.SetActive(false);
                            }
                        }
                    }
                }

                // On this side's turn, the circle marks the piece as ready while it is not being
                // aimed.
                if (!activeCircle.activeSelf && !isSelected)
                {
                    activeCircle.SetActive(true);
                }

				if (Input.GetMouseButtonUp(0) && Time.time < timeToTouchMenu && isSelected)
				{
					isSelected = false;
					touchMenu.SetObject(gameObject.transform);
				}
            }

            if (isSelected)
            {
                Vector3 cursorPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // Subtracting 90 points the sight sprite's up axis along the shot, away from the
                // cursor; a reverse shot turns it round by 180.
                float angle = Tools.Angle2(transform.position, cursorPos, 1) - 90;
                if (isRevertShot)
                {
                    angle += 180;
                }

                pricel.transform.rotation = Quaternion.Euler(0, 0, angle);

                // Distance is scaled so 1.4 world units reach the maximum of 3. At 0.7 units d is
                // 1.5, the colour is taken at 0.5 of the gradient and the sight length is 0.5 ×
                // aim. Below 0.9 (about 0.42 units) d drops to 0, the same dead zone that cancels
                // the shot below.
                float d = (Vector2.Distance(transform.position, cursorPos) / 1.4f) * 3;

                if (d < 0.9f) {
                    d = 0;
                }

                if (d > 3)
                {
                    d = 3;
                }

                // While the puck is held in the zone, the shot is always at full strength,
                // whatever the cursor distance.
                if(isShaibaInZone)
                {
                    d = 3;
                }

				pricelSpr.color = gradientColorPricel.Evaluate(d / 3);

                d = (d / 3) * aim;
                if(isShaibaInZone)
                {
                    d = aim;
                }

                // The sight sits 0.35 units from the piece's centre, and a held puck sits 0.8
                // units from it. Both are placed in the direction of angle + 90, so they follow
                // the aim every frame.
                Vector2 sightOffset = Tools.Angle2Vector(angle + 90, 1) * 0.35f;
                pricel.transform.position = new Vector2(transform.position.x + sightOffset.x, transform.position.y + sightOffset.y);
                pricel.transform.localScale = new Vector3(1, d, 1);

                // The held puck is moved in front of the piece on every aiming frame and is
                // switched to position lerp, so it is not synced as a rigidbody.
                if(isShaibaInZone)
                {
                    Vector2 puckOffset = Tools.Angle2Vector(angle + 90, 1) * 0.8f;
                    shaiba.transform.position = new Vector2(transform.position.x + puckOffset.x, transform.position.y + puckOffset.y);
                    shaiba.SetLerp();

                    zoneShaiba.Hide();
                }
            }

            if (Input.GetMouseButtonUp(0) && isSelected && Session.GetTryMove())
            {
                Vector3 cursorPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The impulse points from the cursor to the piece, so dragging back shoots
                // forward. A reverse shot points towards the cursor instead. z is dropped before
                // normalising, so only the 2D direction counts.
                Vector3 toForce = new Vector3((transform.position - cursorPos).x, (transform.position - cursorPos).y).normalized;
                if (isRevertShot)
                {
                    toForce = new Vector3((cursorPos - transform.position).x, (cursorPos - transform.position).y).normalized;
                }

                // Uses the same scale as the sight, but the zone case is set before the clamp and
                // the dead zone is applied after it. The result is 0 or a value from 0.9 to 3.
                float dist = (Vector2.Distance(transform.position, cursorPos) / 1.4f) * 3;
                if (isShaibaInZone)
                {
                    dist = 3;
                }

                if(dist > 3)
                {
                    dist = 3;
                }

                if (dist < 0.9f)
                {
                    dist = 0;
                }

                if (dist >= 0.9f)
                {
                    float megaShotBonus = 0;
                    if (isMegaShot)
                    {
                        megaShotBonus = 50;
                        touchMenu.MegaShotUsed();
                    }
                    // With dist 3, force 12 and no mega shot, the magnitude is (160 + 12) ×
                    // curveForce(1). With dist 1.5 it is (80 + 12) × curveForce(0.5). The curve
                    // therefore scales the whole base, team and mega bonuses included.
                    Vector3 impulse = toForce * ((((dist / 3) * 160) + force + megaShotBonus) * curveForce.Evaluate(dist / 3));

                    // When the curve leaves both components at 0.6 or less, the impulse is
                    // multiplied by 3.5.
                    if(Mathf.Abs(impulse.x) <= 0.6f && Mathf.Abs(impulse.y) <= 0.6f)
                    {
                        impulse *= 3.5f;
                    }

                    rig.AddForce(impulse, ForceMode2D.Impulse);

                    activeCircle.SetActive(false);

                    // While isKicked stays set, the match input condition above is false, so no
                    // second shot can follow in the same turn.
                    Config.isKicked = true;

					isMegaShot = false;

                    isShaibaInZone = false;

                    if (Game.Instance != null)
                    {
                        Game.Instance.SetTimeToResetTurn();
                        Game.Instance.SetShaibaToRigidbody();
                        Game.Instance.ClearZone();
                        Game.Instance.countStepKick++;
                    }

                    // Sends the computed impulse vector itself, not the cursor position, under CMD
                    // "Force".
                    if (Session.IsOnlineMode())
                    {
                        ISFSObject package = new SFSObject();
                        package.PutUtfString("CMD", "Force");
                        package.PutFloat("x", impulse.x);
                        package.PutFloat("y", impulse.y);
                        Net.AddData(GetComponent<NetObject>().SendID, package);
                    }
                }
            }
        }

		// Runs after the shot code, so this release's shot uses the armed flags before they are
		// cleared. An aim that ends inside the dead zone loses them too.
		if (Input.GetMouseButtonUp(0) && isSelected)
		{
			isRevertShot = false;
			isMegaShot = false;
		}

        if (Config.isMotion || Session.CurrentPlayer != type)
        {
            if (activeCircle.activeSelf) { activeCircle.SetActive(false); }
        }

        // Catches a release the shot branch never saw, for example while input was blocked, so the
        // piece never stays selected without the button held.
        if (!Input.GetMouseButton(0) && isSelected)
        {
            isSelected = false;
            pricel.SetActive(false);
            isRevertShot = false;
        }
        
        if (Session.InstanceType == Session.eType.none)
        {
            pricel.SetActive(false);
            activeCircle.SetActive(false);
        }

        if(Config.isMotion)
        {
            pricel.SetActive(false);
        }

        // The piece's colliders, children included, are enabled only while layer 0 is active. When
        // it turns inactive they are disabled, so raycasts and physics skip them.
        if(Config.GetActiveLayer(0) && !isLayerActive)
        {
            isLayerActive = true;

            Collider2D[] colliders = transform.GetComponentsInChildren<Collider2D>();
            foreach(Collider2D c in colliders)
            {
                c.enabled = true;
            }
        }

        if (!Config.GetActiveLayer(0) && isLayerActive)
        {
            isLayerActive = false;

            Collider2D[] colliders = transform.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D c in colliders)
            {
                c.enabled = false;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Impact speed sets the volume at 0.1 per unit, capped at 1, then scaled by 0.7. A speed
        // of 5 plays at 0.35, and any speed of 10 or more plays at 0.7.
        float volume = rig.velocity.magnitude / 10;
        if(volume > 1)
        {
            volume = 1;
        }

        float soundPower = volume * 0.7f;

        if (collision.collider.tag == "Player")
        {
            // Only a hit on another piece shows the flare, placed at the first contact point.
            Flare.Instance.Set(collision.contacts[0].point);
            Sound.Instance.PlaySound("Player", soundPower, false, true);
        }

        if (collision.collider.tag == "Shaiba")
        {
            Sound.Instance.PlaySound("Ball", soundPower, false, true);
        }

        if (collision.collider.tag == "Border")
        {
            Sound.Instance.PlaySound("Board", soundPower, false, true);
        }
    }

    /// <summary>
    /// Moves the piece to teleportPos in local space and forces an immediate NetObject sync.
    /// </summary>
    public void SetIsAnimTeleportTrue()
    {
        isAnimTeleport = true;
        transform.localPosition = teleportPos;
        GetComponent<NetObject>().Sync();
    }

    /// <summary>
    /// Frees teleportPos from Game's list of taken teleport targets. Nothing is removed when it is
    /// not in the list.
    /// </summary>
    public void SetIsAnimTeleportFalse()
    {
        isAnimTeleport = false;
        isAnimTeleportCheck = false;

        if (Game.Instance.teleportPositions.Contains(teleportPos))
	    {
            Game.Instance.teleportPositions.Remove(teleportPos);
	    }
    }
}
