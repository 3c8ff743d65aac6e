/*
 * Makes a sprite act as a clickable button, driven by the global 2D mouse events from MouseEvent.
 * Each handler first ignores colliders other than its own, then sets a tint and an animator
 * trigger for hover, exit or push. A click takes effect only through EndAnimAndSend, which raises
 * OnPushButton and sends a MouseDown message to the linked Script component; Back, OpenScene and
 * the other small handlers here expose that method. Layers registered with Config decide which
 * buttons take input.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Animator))]
public class Button : MonoBehaviour
{

    /// <summary>
    /// The collider is switched on only while Config reports this layer active, and each push is
    /// checked against the same layer.
    /// </summary>
    public int layer;
    public Color32 NormalColor = new Color32(255, 255, 255, 255);
    public Color32 OverColor = new Color32(203, 203, 203, 255);
    public Color32 PushColor = new Color32(137, 137, 137, 255);
    public Color32 DisabColor = new Color32(100, 100, 100, 255);
    public Component Script;
    public SpriteRenderer spr;
    public float speedAnim = 1.2f;
    private Animator anim;
    private Collider2D colliderButton;
    /// <summary>
    /// Shared by all buttons and set once any touch is seen. After that, hover highlighting happens
    /// only while the primary button or touch is held.
    /// </summary>
    public static bool isMobileInput = false;
    public bool isOnline = false;
    private bool isDisable_;
    public AudioClip sound;

    /// <summary>
    /// Starts as an empty delegate so it can be invoked without a null check.
    /// </summary>
    public System.Action<Button> OnPushButton = (a) => { };

    public bool isDisable
    {
        get
        {
            return isDisable_;
        }
        // Setting the flag also retints the sprite, so spr must be assigned before this is used.
        set
        {
            isDisable_ = value;
            if (value)
            {
                spr.color = DisabColor;
            }
            else
            {
                spr.color = NormalColor;
            }
        }
    }

    void OnMouseEnter2D(Collider2D collider)
    {
        if (collider != colliderButton)
        {
            return;
        }
        if (!isMobileInput || (isMobileInput && Input.GetMouseButton(0)))
        {
            if (!isDisable_)
            {
                anim.SetTrigger("over");
                spr.color = OverColor;
            }
        }
    }

    void OnMouseExit2D(Collider2D collider)
    {
        if (collider != colliderButton)
        {
            return;
        }
        if (!isDisable_)
        {
            anim.SetTrigger("normal");
            spr.color = NormalColor;
        }
    }

    void OnMouseDown2D(Collider2D collider)
    {
        if (collider != colliderButton)
        {
            return;
        }
        if (!isDisable_)
        {
            if (Config.isMouseTry)
            {
                if (Config.GetActiveLayer(layer))
                {
                    anim.SetTrigger("push");
                    spr.color = PushColor;
                    if (sound != null) Sound.PlaySound2DPoint("click", sound, 0.5f);
                }
            }
        }
    }

    public void EndAnimAndSend()
    {
        if (!isDisable_)
        {
            OnPushButton(this);
            if (Script != null)
            {
                Script.SendMessage("MouseDown");
            }
        }
    }

    void OnEnable()
    {
        Config.RegisterLayer(layer);
    }

    void OnDisable()
    {
        Config.UnRegisterLayer(layer);
    }

    void OnDestroy()
    {
        if (MouseEvent.Instance_ != null)
        {
            MouseEvent.Instance.OnMouseDown2D -= OnMouseDown2D;
            MouseEvent.Instance.OnMouseEnter2D -= OnMouseEnter2D;
            MouseEvent.Instance.OnMouseExit2D -= OnMouseExit2D;
        }
    }

    void Awake()
    {
        anim = GetComponent<Animator>();
        anim.speed = speedAnim;
        colliderButton = GetComponent<Collider2D>();
        // Subscription happens in Awake rather than OnEnable, so handlers stay attached while the
        // object is disabled. Input is then filtered by the disabled flag and the layer check.
        MouseEvent.Instance.OnMouseDown2D += OnMouseDown2D;
        MouseEvent.Instance.OnMouseEnter2D += OnMouseEnter2D;
        MouseEvent.Instance.OnMouseExit2D += OnMouseExit2D;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Config.GetActiveLayer(layer))
        {
            if (!colliderButton.enabled) colliderButton.enabled = true;
        }
        else
        {
            if (colliderButton.enabled) colliderButton.enabled = false;
        }

        if (!isMobileInput && Input.touches.Length > 0)
        {
            isMobileInput = true;
        }

        // Online-only buttons are disabled once Config reports offline mode; nothing in this class
        // enables them again.
        if (isOnline)
        {
            if (Config.isOffline)
            {
                isDisable = true;
            }
        }
    }
}
