/*
 * Destroys the assigned object when a MouseDown message arrives, for example from Button.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{

    public Object obj;

    void MouseDown()
    {
        Destroy(obj);
    }
}
