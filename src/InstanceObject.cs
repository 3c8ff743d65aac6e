/*
 * Spawns a copy of the assigned object at the set position and rotation on every MouseDown
 * message.
 */
using UnityEngine;

public class InstanceObject : MonoBehaviour {

    public Object obj;
    public Vector3 pos = Vector3.zero;
    public Quaternion quart = Quaternion.identity;

    void MouseDown()
    {
        Instantiate(obj, pos, quart);
    }
}
