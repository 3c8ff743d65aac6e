/*
 * Relays one call to EndLevel, which swaps the bid text for VSObject.
 */
using UnityEngine;

public class CoinsEndAnimation : MonoBehaviour
{

	public void SendToEndLevel()
	{
		EndLevel.Instance.EndShowCoins();
	}
}
