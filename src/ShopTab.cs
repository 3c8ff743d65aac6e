using UnityEngine;

/// <summary>
/// Tab switch: closes every object in closeObjects, then opens openObject, so openObject stays open
/// even if it is also listed.
/// </summary>
public class ShopTab : MonoBehaviour
{

    public GameObject openObject;
    public GameObject[] closeObjects;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void MouseDown()
    {
        foreach (var item in closeObjects)
        {
            item.SetActive(false);
        }
        openObject.SetActive(true);
    }
}
