/*
 * Pop-up menu shown beside a piece after a tap, offering a reverse shot and a limited mega shot
 * for each side. While open it registers its layer with Config. A press on a button sends
 * RevertShot or MegaShot by name to the target, and any press closes the menu. count1 and count2
 * hold the mega shots left for Player1 and Player2, and MegaShotUsed lowers them when a shot
 * spends one.
 */
using UnityEngine;

public class TouchMenu : MonoBehaviour
{
    public int layer;
    public bool isRegistered;

    public GameObject revertObj;
    public GameObject forceObj;

    public Animator anim;

    public int count1 = 3;
    public int count2 = 3;

    public TextMesh countText;

    Component toSend;

    void Register()
    {
        // Unregistering first means this menu never holds its layer twice.
        if (isRegistered)
        {
            UnRegister();
        }

        Config.RegisterLayer(layer);

        isRegistered = true;
    }

    void UnRegister()
    {
        // The hide trigger fires only for a registered menu, so Hide on a closed menu changes
        // nothing on screen.
        if (isRegistered)
        {
            Config.UnRegisterLayer(layer);

            anim.SetTrigger("hide");
        }

        isRegistered = false;
    }

    public void SetObject(Component obj)
    {
        toSend = obj;

        Register();

        anim.SetTrigger("show");

        transform.position = obj.transform.position;

		// The mega-shot button appears only while the current side has shots left, and the text
		// shows that side's count.
		if (Session.CurrentPlayer == Player.eType.Player1)
		{
			if (count1 <= 0)
			{
				forceObj.SetActive(false);
			}
			else
			{
				forceObj.SetActive(true);
			}

			countText.text = count1.ToString();
		}
		
		if (Session.CurrentPlayer == Player.eType.Player2)
		{
			if (count2 <= 0)
			{
				forceObj.SetActive(false);
			}
			else
			{
				forceObj.SetActive(true);
			}

			countText.text = count2.ToString();
		}
    }

	public void MegaShotUsed()
	{
		if (Session.CurrentPlayer == Player.eType.Player1)
		{
			count1--;
		}
		
		if (Session.CurrentPlayer == Player.eType.Player2)
		{
			count2--;
		}
	}

    public void Hide()
    {
        toSend = null;

        UnRegister();
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0) && Config.GetActiveLayer(layer))
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);

            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider != null)
                {
                    if (hit.collider.gameObject == revertObj)
                    {
                        // SendMessage calls the named method on every component of the target's
                        // object, which is how Player's private RevertShot is reached.
                        toSend.SendMessage("RevertShot");

                        Hide();
                    }

                    if (hit.collider.gameObject == forceObj)
                    {
						toSend.SendMessage("MegaShot");

                        Hide();
                    }
                }
            }

            // A press that hits no button still closes the menu. After a button press, Hide has
            // already cleared toSend, so this step is skipped.
            if(toSend != null)
            {
                Hide();
            }
        }
    }
}
