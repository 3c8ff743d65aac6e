/*
 * Runs a prize wheel with steps slices. RandomNum spends one crystal and picks a target bonus id
 * by a luck roll. It then sets a start angle and an end angle several turns further on. Update
 * eases the wheel between these two angles along curve over 20 seconds and fires the stick
 * animation each time a new slice passes. When the easing reaches its end, Update pays the bonus
 * whose id matches the final slice and shows it. bonusGet blocks new spins until that payout, and
 * Update sets the spin button state every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;

public class FortuneSpin : MonoBehaviour {
	[System.Serializable]
	public class bonus
	{
		public enum etype{coins,crystal,energy,player}
		public int id;
		public etype type;
		public int count;
		public Sprite bonusSprite;
		public int randomLuck;
		/// <summary>
		/// The player type adds nothing here; Update handles it by unlocking a skin.
		/// </summary>
		public void Get()
		{
			if(type == etype.coins)
				Stats.coins += count;
			if(type == etype.crystal)
				Stats.crystals += count;
			if(type == etype.energy)
				Stats.energy += count;
		}
	}

	public int steps;
	float angleRange;
	public GameObject spin;
	public AnimationCurve curve;
	public int curSpinNum;
	public int spinNum;
	
	public float spinAngle;
	public float oldSpinAngle;
	public float curvePoint;
	public float curvePointT;
	public float currentAngle;
	public float offset;
	public List<bonus> bonuses;
	public int oldCurSpinNum;

	public Animator stickAnim;

	public SpriteRenderer sprBonus;
	public TextMesh countBonusText;
	public SpriteRenderer sprPlayer;
	public Animator bonusAnim;
	public GameObject normalBonus;
	public GameObject playerBonus;
    public Button SpinButton;
	bool bonusGet;
	// Use this for initialization
	void Start () {
		// Degrees per slice, so 8 steps give 45°.
		angleRange = 360.0f / steps;
		curSpinNum = 0;
		currentAngle = curSpinNum * angleRange + angleRange / 2;
		// Turns the angle into a slice index. With 8 steps at 22.5°, (22.5 − 360) / 45 = −7.5
		// truncates to −7, and adding 7 gives slice 0.
		curSpinNum = 7+(int)((currentAngle- Mathf.CeilToInt(currentAngle / 360) * 360) / angleRange);
		spinNum = curSpinNum;
		spin.transform.rotation = Quaternion.Euler(0,0,currentAngle);
		// Both easing values start at 1 and bonusGet starts true, so the wheel stands still with
		// no payout pending.
		curvePointT = 1;
		oldSpinAngle = currentAngle;
		oldCurSpinNum = curSpinNum;
		spinAngle = currentAngle;
		curvePoint = 1;
		bonusGet = true;
	}

	public void RandomNum()
	{
		if (bonusGet && Stats.crystals > 0) 
		{	
			spinNum = 0;
			int random = Random.Range(0,100);
			var candidates = new List<bonus>();
			foreach(var item in bonuses)
			{
				// A bonus can be drawn only when its randomLuck is at most the roll of 0–99, so
				// higher randomLuck values are drawn less often. candidates is never empty only if some
				// bonus has randomLuck 0.
				if(item.randomLuck<=random)
					candidates.Add(item);
			}

			// The int overload of Random.Range excludes its upper bound, so index falls within the
			// list.
			var index =  Random.Range(0,candidates.Count);
			spinNum = candidates[index].id;
			// Starts from the centre of the current slice plus the previous offset, so the wheel
			// picks up where it stopped. offset is then replaced for this spin.
			currentAngle = curSpinNum*angleRange + angleRange / 2+offset;
			oldSpinAngle = currentAngle;
			offset = Random.Range (-angleRange / 3, angleRange / 3);
			// 2160° adds six full turns. With 8 steps, target 3 and offset 0, the end angle is
			// 3·45 + 22.5 + 2160 = 2317.5°.
			spinAngle = spinNum*angleRange+offset + angleRange / 2+2160;
			curvePointT = 0;
			curvePoint = 0;
			oldCurSpinNum =  curSpinNum;

			sprPlayer.sprite = null;
			sprBonus.sprite = null;
			normalBonus.SetActive(false);
			playerBonus.SetActive(false);
			countBonusText.text = string.Empty;
			bonusAnim.SetTrigger("off");
			// Blocks further spins until Update pays this result.
			bonusGet = false;
			Stats.crystals--;
            AndroidGoogleAnalytics.Instance.SendEvent("Spin", "Spin", "Spin");
            AndroidGoogleAnalytics.Instance.SendView("Spin!");
		}
	}
	public void MouseDown()
	{
		RandomNum();
	}
	// Update is called once per frame
	void Update () {
		// curvePoint climbs from 0 to 1 over 20 seconds and is then held at 1.
		curvePoint += Time.deltaTime/20;
		if(curvePoint > 1)
			curvePoint = 1;

		curvePointT = curve.Evaluate(curvePoint);
		currentAngle = Mathf.Lerp(oldSpinAngle,spinAngle,curvePointT);
		spin.transform.rotation = Quaternion.Euler(0,0,currentAngle);
		
		curSpinNum = 7+(int)((currentAngle- Mathf.CeilToInt(currentAngle / 360) * 360) / angleRange);
		if(oldCurSpinNum != curSpinNum)
		{
			stickAnim.SetTrigger("stick");
		}
		oldCurSpinNum = curSpinNum;

		// The payout needs curve to evaluate to exactly 1 at its end point.
		if(!bonusGet && curvePointT == 1)
		{
			bonusGet = true;
			foreach(var item in bonuses)
			{
				if(item.id == curSpinNum)
				{
					print("Бонус: "+item.type+" " + item.count);
					item.Get();

					if(item.type!=bonus.etype.player)
					{
						sprBonus.sprite = item.bonusSprite;
						countBonusText.text = item.count.ToString("# ### ##0").Trim();
						playerBonus.SetActive(false);
						normalBonus.SetActive(true);
					}else{

						
                        // A player prize unlocks a random locked skin by setting "buyTeam_" plus
                        // its name to 1. A null result unlocks and shows nothing.
                        SkinCache.result result = SkinCache.instance.GetLockedRandomSkin();
						if(result!=null)
						{
							Prefs.SetInt("buyTeam_"+result.name,1);

							sprPlayer.sprite = result.spr;
							playerBonus.SetActive(true);
							normalBonus.SetActive(false);
						}
					}

					bonusAnim.SetTrigger("on");
				}
			}
            SpinButton.isDisable = false;
        }
        else if (!bonusGet || Stats.crystals <= 0)
        {
            SpinButton.isDisable = true;
        }
        else if (bonusGet && Stats.crystals > 0)
        {
            SpinButton.isDisable = false;
        }
	}
}
