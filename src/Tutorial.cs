/*
 * Runs a three-step shooting tutorial. Each step places the piece and puck from playerPos and
 * shaibaPos, shows an animated hand and a step counter, and waits for the puck to enter Vorota2. A
 * shot that stops without scoring, or ten idle seconds, resets the same step. A goal shows the
 * goal objects for five seconds, and then ExitGoal advances; after the third step it loads
 * nextScene.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    public static Tutorial Instance;

    public Player player;
    public Shaiba shaiba;

    public Animator hand;

    public TextMesh title;

    public int num;

    public GameObject goal1;
    public GameObject goal2;

    public Vector2[] playerPos;
    public Vector2[] shaibaPos;

    public bool isShow;

    public float toTimeHint;

    public Rigidbody2D[] rigs;

    public string nextScene;

    public bool isFindVel;

    public bool isGoal;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Setting Session and Config here makes Player's tutorial input branch apply from the
        // first frame.
        Session.InstanceType = Session.eType.tutorial;
        Session.CurrentPlayer = Player.eType.Player1;
        Session.isStartGame = true;
        Session.isEndGame = false;

        Config.isKicked = false;
        Config.isMotion = false;
        
        SetShoot();
    }

    void Update()
    {
        bool isMoving = false;
        // A body counts as moving while either velocity part is above 0.01, so straight
        // horizontal or vertical motion counts too.
        foreach(var body in rigs)
        {
            if(Mathf.Abs(body.velocity.x) > 0.01f || Mathf.Abs(body.velocity.y) > 0.01f)
            {
                isMoving = true;
                Config.isMotion = true;
            }
        }

        // Every body has stopped after moving and no goal was scored, so the shot missed and the
        // step restarts.
        if(!isMoving && Config.isMotion && !isGoal)
        {
            player.Deselect();
            SetShoot();
        }

        if (Input.GetMouseButton(0))
        {
            // Holding the button keeps pushing the deadline 10 s ahead, so the reset below needs
            // 10 s without input.
            toTimeHint = Time.time + 10f;
        }

        // isShow blocks this reset while the hand is already showing.
        if(!isShow && !isMoving && !Input.GetMouseButton(0))
        {
            if(Time.time > toTimeHint)
            {
                player.Deselect();
                SetShoot();
            }
        }

        if(Input.GetMouseButtonDown(0))
        {
            isShow = false;
            hand.gameObject.SetActive(false);
        }

        if(isMoving)
        {
            isShow = false;
            hand.gameObject.SetActive(false);
        }
    }

    public void SetShoot()
    {
        isShow = true;
        hand.gameObject.SetActive(true);
        // playerPos and shaibaPos need an entry for each step index from 0 to 2, and rigs needs at
        // least two bodies.
        player.transform.localPosition = playerPos[num];

        hand.transform.position = player.transform.position;

        shaiba.transform.localPosition = shaibaPos[num];

        // The hand's animator trigger is named after the step index, "0" to "2".
        hand.SetTrigger(num.ToString());
        rigs[0].velocity = Vector2.zero;
        rigs[1].velocity = Vector2.zero;

        title.text = (num + 1) + "/3";

        // The last step starts with the puck held in the shot zone, so Player fires it at full
        // strength.
        if(num == 2)
        {
            player.isShaibaInZone = true;

            player.zoneShaiba.Show();
        }

        Config.isMotion = false;
    }

    public void Goal()
    {
        if(!isGoal)
        {
            isGoal = true;
            goal1.SetActive(true);

            goal1.GetComponent<Animator>().SetTrigger("goal");

            goal2.SetActive(true);

            // ExitGoal is called by name after 5 s, so the method must keep that name.
            Invoke("ExitGoal", 5);
        }
    }

    public void ExitGoal()
    {
        goal1.SetActive(false);
        goal2.SetActive(false);

        num++;

        // num passes 2 only after the third goal.
        if(num > 2)
        {
            GoogleLogin.UnlockAchievementById("ACHIEVEMENT_ID");

            SceneManager.LoadScene(nextScene);
        }
        else
        {
            isGoal = false;

            SetShoot();
        }
    }
}
