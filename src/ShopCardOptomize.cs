/*
 * Hides a shop card's Content, its imgDis image and its CardShop component while the card's world
 * x is outside -31 to 31. It turns them back on once the card returns inside that range. It needs
 * a CardShop on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCardOptomize : MonoBehaviour {
	CardShop card;
	GameObject Content;

	void Start () {
		card = GetComponent<CardShop>();
		Content = card.Content;
	}

	void Update () {
		if (card!=null && Content!=null){
			if (transform.position.x < -31 || transform.position.x > 31){

				if (Content.activeSelf) Content.SetActive(false);
				card.imgDis.enabled = false;
				card.enabled = false;

			} else {
				if (transform.position.x > -31 ){
					if (transform.position.x < 31 ){
						if (!Content.activeSelf) Content.SetActive(true);
						card.imgDis.enabled = true;
						card.enabled = true;
					}
				} 
			}
		}
	}
}
