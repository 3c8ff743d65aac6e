/*
 * Logs the player out. It sends a "Logout" message with the saved provider ID to each listed
 * provider component. It then clears the stored provider, disconnects Fox and loads loadScene one
 * second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Logout: MonoBehaviour
{

    public Text namePlayer;
    public string providerID;
    public Component[] providersLogout;
    public string loadScene = "Login";

    public void MouseDown()
    {
        foreach (var item in providersLogout)
            item.SendMessage("Logout", providerID);

        Prefs.SetString("ProviderID", string.Empty, true);
        Fox.Instance.Disconnect();
        Invoke("Load", 1);
    }

    void Load()
    {
        SceneManager.LoadScene(loadScene);
    }

    void Start()
    {
        providerID = Prefs.GetString("ProviderID");
        namePlayer.text = Users.User1.Name;
    }
}
