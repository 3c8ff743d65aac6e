/*
 * Renames the local player from an input field. Start fills the field with the current name.
 * changeName strips a fixed set of punctuation characters, then applies the result to the label,
 * the user record and, when a Fox instance exists, the network layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeName : MonoBehaviour {

    public Text textName;
    public InputField input;

    private void Start()
    {
        input.text = Users.User1.Name;
    }

    public void changeName()
    {
        string newName = input.text;

        newName = newName.Replace("*", string.Empty);
        newName = newName.Replace("\"", string.Empty);
        newName = newName.Replace("'", string.Empty);
        newName = newName.Replace(":", string.Empty);
        newName = newName.Replace(";", string.Empty);
        newName = newName.Replace("}", string.Empty);
        newName = newName.Replace("{", string.Empty);
        newName = newName.Replace("(", string.Empty);
        newName = newName.Replace(")", string.Empty);
        newName = newName.Replace("[", string.Empty);
        newName = newName.Replace("]", string.Empty);

        // Names shorter than two characters after stripping are ignored; for example, "(a)"
        // becomes "a" and changes nothing.
        if (newName.Length > 1)
        {
            textName.text = newName;
            Users.User1.Name = newName;
            if (Fox.Instance)
            {
                Fox.Instance.ChangeName(newName);
            }
        }
    }
}
