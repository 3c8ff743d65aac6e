/*
 * Keeps one persistent SmartFox client for the app and turns its socket, login, room, invitation
 * and server-extension traffic into C# delegate events for the rest of the game. Connect builds
 * the config and opens the socket, and a successful connection reports through
 * OnConnectionToServer and logs in again if a session was already active. Login or Registration
 * then lead to OnLogin, which starts a Ping loop and reports the user through OnActionLogin.
 * Requests go out as named extension commands, and the replies come back through
 * OnExensionResponse, which matches each reply by its command string and passes the data to a
 * delegate or a helper class. All handlers run on the main thread, because ThreadSafeMode holds
 * events in a queue until FixedUpdate calls ProcessEvents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using UnityEngine.SceneManagement;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Requests.Game;
using Sfs2X.Entities.Invitation;
using Sfs2X.Util;
using Sfs2X.Entities.Data;

public class Fox : MonoBehaviour {
  /// <summary>
  /// The single live instance, set by Awake or created on first access to Instance.
  /// </summary>
  private static Fox Instance_;
  public static Fox Instance
  {
    get
    {
      if (Instance_ == null)
      {
        // AddComponent runs Awake at once, so Instance_ is already set to the new component before
        // this assignment stores the same object again.
        Instance_ = new GameObject("Fox").AddComponent<Fox>().GetComponent<Fox>();
      }
      return Instance_;
    }
  }

  void Awake()
  {
    // The first Fox to wake becomes the shared instance and survives scene loads. A later copy,
    // for example one placed in a reloaded scene, destroys its own GameObject.
    if (Instance_ == null)
    {
      Instance_ = this;
    } else {
      DestroyObject(gameObject);
    }
    DontDestroyOnLoad(gameObject);
    // Stops the device screen from dimming or sleeping while the game is open.
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
  }

  //Connect
  public string zone;
  public string server;
  /// <summary>
  /// Default socket port, used by Connect as cfg.Port.
  /// </summary>
  public int port = 9933;
  public int WSSPort = 8843;
  public string login;
  public string password;

  /// <summary>
  /// Both flags are set by the connection and login handlers and cleared by Disconnect. Most
  /// request methods check them and silently drop the request when either is false.
  /// </summary>
  public bool isConnected;
  public bool isLogin;


  //Connect
  public ConfigData cfg;
  public bool isLocalTest;
  public string localServer;
  /// <summary>
  /// Created once by the first Connect and reused by later calls, so its event listeners must be
  /// detached and attached again around each connection.
  /// </summary>
  public SmartFox smartFox;

  #region AddListener/RemoveListener
  void AddListener() {
    if (smartFox != null) {
      smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
      smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
      smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
      smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnErrorLogin);
      smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnJoin);
      smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
      smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExensionResponse);
      smartFox.AddEventListener(SFSEvent.INVITATION_REPLY, OnInvitationReply);
      smartFox.AddEventListener(SFSEvent.INVITATION_REPLY_ERROR, OnInvitationReplyError);
      smartFox.AddEventListener(SFSEvent.INVITATION, OnInvitation);
    }
  }
  void RemoveListener() {
    if (smartFox != null) {
      // Removes every listener on the client, not only the ten added in AddListener, so handlers
      // attached elsewhere to this SmartFox object are dropped as well.
      smartFox.RemoveAllEventListeners();
    }
  }
  #endregion

  #region Connect/Disconnect/OnConnection/OnDestroy/Login/OnErrorLogin
  public void Connect() {//Подключение
    // The disconnect of the previous connection still raises CONNECTION_LOST (reason "manual"), queued
    // until the listeners are back; OnConnectionLost ignores it, so it schedules no other Connect.
    RemoveListener();
    if (smartFox != null) {
      smartFox.Disconnect();
    }
    // A new ConfigData is built on every call, so changes to server, port or zone take effect on
    // the next Connect.
    cfg = new ConfigData();
    cfg.Host = server;
    cfg.Port = port;
    cfg.Zone = zone;

    if (isLocalTest) {
      cfg.Host = localServer;
      // Overwriting server as well keeps the local host for every later Connect, including the
      // automatic reconnect.
      server = localServer;
    }

    if (smartFox == null) {
      smartFox = new SmartFox();
    }
    // Events are queued instead of being raised on the socket thread, so handlers can safely touch
    // Unity objects; FixedUpdate drains the queue.
    smartFox.ThreadSafeMode = true;
    AddListener();
    smartFox.Connect(cfg);
  }
  public void Disconnect() {//Отключение сокета
    // State is cleared before the socket closes, so a reconnect or a late OnConnection cannot log
    // in again with the old credentials.
    isConnected = false;
    isLogin     = false;
    login       = string.Empty;
    password    = string.Empty;

    if (smartFox != null) {
      smartFox.Disconnect();
    }
    RemoveListener();
  }
  void OnDestroy() {
    // Also runs on a duplicate destroyed in Awake. That copy normally has no client yet, so only
    // its own fields are reset.
    Disconnect();
  }
  void OnConnection(BaseEvent evt) {
    bool success = (bool)evt.Params["success"];
    if (success) {
      print("Connected to Server");
      isConnected = true;
      OnConnectionToServer(true);
      // isLogin is still true only when a logged-in session dropped, so the first connection never
      // logs in by itself.
      if (isLogin) {
        Login(login, password);
      }
    } else {
      isConnected = false;
      OnConnectionToServer(false);
      print ("Server is not available");
    }
  }

  void OnConnectionLost(BaseEvent evt) {
    if ((string)evt.Params["reason"] == ClientDisconnectionReason.MANUAL) return;
    isConnected = false;
    OnConnectionToServer(false);
    // Reconnects 5 seconds after a drop. Connect keeps login and password, and isLogin stays true,
    // so OnConnection logs in again with the stored credentials. Disconnect clears all of these
    // first, and a deliberate disconnect, reported as "manual", never reconnects by itself.
    Invoke("Connect", 5f);
  }
  void OnLogin(BaseEvent evt) {
    User user = (User)evt.Params["user"];
    // The login handshake's custom reply data. The Login key here becomes the stored login, which
    // later requests and OnUserExitRoom compare against.
    SFSObject data = (SFSObject)evt.Params["data"];
    login = data.GetUtfString("Login");
    isLogin = true;

    // On registration the server returns the stored password and name, and the handler reports
    // them at once. For an existing user the password is the one that Login or Registration sent,
    // and the name arrives later through the GetMyInfo reply, which raises OnActionLogin.
    bool NewUser = data.GetBool("NewUser");
    if (NewUser) {
      password = data.GetUtfString("Password");
      string name = data.GetUtfString("Name");

      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("Login"   , login);
      dataOut.PutUtfString("Password", password);
      dataOut.PutUtfString("Name"    , name);
      dataOut.PutBool("NewUser"      , NewUser);
      OnActionLogin(dataOut, false);
    } else {
      GetMyInfo();
    }

    // Starts the keep-alive loop. Ping sends now because isConnected and isLogin are both true,
    // and each Ping reply schedules the next one.
    Ping(); 
  }
  void OnErrorLogin(BaseEvent evt) {
    SFSObject dataOut = new SFSObject();
    // Subscribers tell a failure by the true flag. The Error key carries the stored login field,
    // which Login itself does not update.
    dataOut.PutUtfString("Error", login);
    OnActionLogin(dataOut, true);
  }
  public void GetMyInfo() {
    if (smartFox != null) {
      smartFox.Send(new ExtensionRequest("GetMyInfo", new SFSObject()));
    }
  }
  public void GetUserOnline(string login) {
    if (smartFox != null) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("Login", login);
      smartFox.Send(new ExtensionRequest("GetUserOnline", dataOut));
    }
  }
  public void GetUsersOnline(List<string> logins) {
    if (smartFox != null) {
      SFSObject dataOut = new SFSObject();
      // Throws if logins is null; an empty list sends an empty array.
      dataOut.PutUtfStringArray("Logins", logins.ToArray());
      smartFox.Send(new ExtensionRequest("GetUsersOnline", dataOut));
    }
  }
  /// <summary>
  /// The LoginRequest password is left empty, and the real password travels in the custom data with
  /// evt "login". The method uses smartFox and cfg directly, so Connect must have run first.
  /// </summary>
  public void Login(string login, string pass) {
    SFSObject dataOut = new SFSObject();
    dataOut.PutUtfString("evt", "login");
    dataOut.PutUtfString("Password", pass);
    password = pass;
    smartFox.Send(new LoginRequest(login, string.Empty, cfg.Zone, dataOut));
  }
  public void Registration(string login, string pass, string name, byte[] photo) {
    if (smartFox != null) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("Name"    , name);
      dataOut.PutByteArray("Photo"   , new ByteArray(photo));
      dataOut.PutUtfString("Password", pass);
      dataOut.PutUtfString("evt"     , "reg");
      password = pass;
      // Unlike Login, the password goes both as the LoginRequest password and in the custom data,
      // and evt "reg" marks the request as a new account.
      smartFox.Send(new LoginRequest(login, pass, cfg.Zone, dataOut));
    }
  }
  /// <summary>
  /// Each delegate starts as an empty method, so it can be invoked even when nobody has subscribed.
  /// </summary>
  public System.Action<bool> OnConnectionToServer = delegate (bool a) { };
  public System.Action<SFSObject, bool> OnActionLogin = delegate (SFSObject a, bool b) { };
  #endregion

  public void Ping() {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      // Carries the local game time with each keep-alive. The reply is only used to schedule the
      // next Ping one second later, so the loop ends once the connection or the login flag is
      // lost.
      dataOut.PutFloat("Time", Time.time);
      smartFox.Send(new ExtensionRequest("Ping", dataOut));
    }
  }
  #region FindRoom/JoinRoom/ExitRoom/SendData
  public System.Action OnGetPref = delegate { };
  public System.Action<string> OnLeaveRoomUser = delegate (string a) { };
  public System.Action<RoomStatus> OnChangeRoomStatus = delegate (RoomStatus a) { };
  public System.Action<string, bool> OnUpdateData = delegate (string a, bool b) { };
  public System.Action<int, int> OnGetUsersCountOnlineLayer = delegate (int a, int b) { };
  public System.Action<string, bool, int> OnUserOnline = delegate (string a, bool b, int c) { };
  public System.Action<List<UserOnline>> OnUsersOnline = delegate (List<UserOnline> a) { };

  /// <summary>
  /// One entry of a GetUsersOnline reply, built from the Login, Id and Online fields of each array
  /// element.
  /// </summary>
  public class UserOnline {
    public string login;
    public int id;
    public bool online;

    public UserOnline(string login, int id, bool online) {
      this.login = login;
      this.id = id;
      this.online = online;
    }
  }
  public void     SetRoomStatus(RoomStatus status)            { OnChangeRoomStatus(status); }
  public string   roomName;
  /// <summary>
  /// Holds the server's State string from the latest CreatedRoom or CreatedRoomInvite reply; OnJoin
  /// compares it against Create and Found.
  /// </summary>
  public string   StateFindGame; //Create - Создана, Found - Подключен к созданной
  //Join
  void OnJoin(BaseEvent evt) {
    Room room = (Room)evt.Params["room"];

    // Both known states lead to the same FindGame status. Any other value leaves the status as it
    // was, and the join is only logged.
    if (StateFindGame == "Create") {
      SetRoomStatus(RoomStatus.FindGame);
    }
    if (StateFindGame == "Found") {
      SetRoomStatus(RoomStatus.FindGame);
    }

    print("Join in Room: " + room.Name);
  }

  public void RandomGame(int layer = 0) {
    if (smartFox != null) {
      // Leaves the current room first and resets the status to None. The server then answers
      // FindGame with CreatedRoom, which joins the room and makes OnJoin set FindGame.
      smartFox.Send(new LeaveRoomRequest());
      SetRoomStatus(RoomStatus.None);

      SFSObject dataOut = new SFSObject();
      dataOut.PutInt("layer", layer);
      smartFox.Send(new ExtensionRequest("FindGame", dataOut));
    }
  }
  public void SendRoomData(string data, bool IsText) {
    if (smartFox != null && smartFox.JoinedRooms.Count > 0) {
      SFSObject dataOut = new SFSObject();

      if (!IsText) {
        // Non-text payloads are encoded as UTF-8 and compressed with CLZF2 under dataBytes. The
        // UpdateRoomData reply handler reverses both steps, so both sides must keep the same
        // scheme.
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        byte[] DataCompress = CLZF2.Compress(encoding.GetBytes(data));
        dataOut.PutByteArray("dataBytes", new ByteArray(DataCompress));
      } else {
        dataOut.PutUtfString("dataText", data);
      }

      // Always targets the first joined room; the JoinedRooms check above keeps this index valid.
      smartFox.Send(new ExtensionRequest("UpdateRoomData", dataOut, smartFox.RoomManager.GetJoinedRooms()[0]));
    }
  }

  void OnUserExitRoom(BaseEvent evt) {
    User user = (User)evt.Params["user"];
    print("Exit Room: " + user.Name);
    // Other players leaving are reported to subscribers. Any exit, this user's own included, also
    // makes this client leave its rooms.
    if (user.Name != login) {
      OnLeaveRoomUser(user.Name);
    }

    LeaveRooms();
  }
  public void LeaveRooms() {
    if (smartFox != null && smartFox.JoinedRooms.Count > 0) {
      smartFox.Send(new LeaveRoomRequest());
    }
  }
  #endregion

  //Prefs
  public bool SendPref(SFSObject pref) {
    // Returns false when not connected or not logged in, so the caller knows the preference was
    // not sent.
    bool isSend = false;
    if (smartFox != null && isConnected && isLogin) {
      smartFox.Send(new ExtensionRequest("SetPrefs", pref));
      isSend = true;
    }
    return isSend;
  }
  public void GetPref() {
    if (smartFox != null && isConnected && isLogin) {
      smartFox.Send(new ExtensionRequest("GetPrefs", new SFSObject()));
    }
  }

  //Chat
  public void SendMessageToChat(SFSObject Message) {
    if (smartFox != null && isConnected && isLogin) {
      smartFox.Send(new ExtensionRequest("Chat", Message));
    }
  }
  /// <summary>
  /// Uses the channel ID "Global" when none is given; the reply adds each returned message through
  /// Chat.AddMessage.
  /// </summary>
  public void GetLastMessagesChat(string ID = "Global") {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("ID", ID);
      smartFox.Send(new ExtensionRequest("GetLastMessagesChat", dataOut));
    }
  }

  public void GetPhoto(string Login) {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("Login", Login);

      smartFox.Send(new ExtensionRequest("GetPhoto", dataOut));
    }
  }

  public void GetUsersCountOnlineLayer(int layer) {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutInt("Layer", layer);
      smartFox.Send(new ExtensionRequest("GetUsersCountOnlineLayer", dataOut));
    }
  }

  //Invite
  public void InvitePlayer(int id, string login, string name) {
    // The user object only carries the target's id for the invitation; the name is left empty. The
    // invitee has 30 seconds to answer, and the invitation params carry this player's display name
    // from Users.User1.
    SFSUser inviteUser = new SFSUser(id, string.Empty);
    SFSObject invObj = new SFSObject();
    invObj.PutUtfString("Name", Users.User1.Name);
    smartFox.Send(new InviteUsersRequest(new List<object>() { inviteUser }, 30, invObj));

    if (InviteFriendModal.Instance != null) {
      InviteFriendModal.Instance.Show(name, login);
    }
  }

  void OnInvitationReply(BaseEvent evt) {
    InvitationReply reply = (InvitationReply)evt.Params["reply"];
    User invitee = (User)evt.Params["invitee"];

    if (reply == InvitationReply.ACCEPT) {
      OnInvitationReplyRecive(invitee.Name, true);
      // An accepted invitation makes the inviting side ask the server for a shared room with the
      // invitee, and the server answers with CreatedRoomInvite.
      CreateInvitationRoom(invitee.Name);
    }

    if (reply == InvitationReply.REFUSE) {
      OnInvitationReplyRecive(invitee.Name, false);
    }
  }

  void OnInvitationReplyError(BaseEvent evt) {
    print("Ошибка приглашения");
    // Reported the same way as a refusal, but with an empty name because no invitee is known.
    OnInvitationReplyRecive(string.Empty, false);
  }

  void OnInvitation(BaseEvent evt) {
    Invitation invitation = (Invitation)evt.Params["invitation"];
    ISFSObject param = invitation.Params;
    string Name = param.GetUtfString("Name");

    // Invitations are shown only in the main menu scene; anywhere else they are refused at once,
    // so a running game is never interrupted.
    if (SceneManager.GetActiveScene().name == "MainMenu") {
      OnInvitationRecive(Name, invitation);
    } else {
      smartFox.Send(new InvitationReplyRequest(invitation, InvitationReply.REFUSE));
    }
  }

  /// <summary>
  /// Despite the parameter name, this receives the invitee's user name from OnInvitationReply and
  /// sends it as Opponent.
  /// </summary>
  public void CreateInvitationRoom(string login) {
    if (smartFox != null) {

      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("Opponent", login);
      smartFox.Send(new ExtensionRequest("CreateInviteRoom", dataOut));
    }
  }

  //Player
  public System.Action<string, bool> OnInvitationReplyRecive = delegate (string a, bool b) { };
  public System.Action<string, Invitation> OnInvitationRecive = delegate (string a, Invitation b) { };
  /// <summary>
  /// Both replies use smartFox directly, so they need a client that has already connected.
  /// </summary>
  public void AcceptInvitation(Invitation ivt) {
    smartFox.Send(new InvitationReplyRequest(ivt, InvitationReply.ACCEPT));
  }
  public void RefuseInvitation(Invitation ivt) {
    smartFox.Send(new InvitationReplyRequest(ivt, InvitationReply.REFUSE));
  }
  public void ChangeName(string name) {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("Name", name);

      smartFox.Send(new ExtensionRequest("SetNewName", dataOut));
    }
  }
  public void ChangePhoto(byte[] photo) {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutByteArray("Photo", new ByteArray(photo));

      smartFox.Send(new ExtensionRequest("SetPhoto", dataOut));
    }
  }

  //Champ

  public System.Action<SFSObject> OnGetScoreChamp = delegate (SFSObject a) { };
  public System.Action<SFSObject> OnEndChamp = delegate (SFSObject a) { };
  public System.Action<bool> OnStartChamp= delegate (bool a) { };
  public System.Action<SFSObject> OnGetTableChamp = delegate (SFSObject a) { };

  public void GetScoreChamp() {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      smartFox.Send(new ExtensionRequest("ChampGetScore", dataOut));
    }
  }
  public void GetEndChamp() {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      smartFox.Send(new ExtensionRequest("ChampEndResult", dataOut));
    }
  }

  public void StartChamp(string ChampID, string Name, string PushID) {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("ChampID", ChampID);
      dataOut.PutUtfString("Name", Name);
      dataOut.PutUtfString("PushID", PushID);
      smartFox.Send(new ExtensionRequest("ChampNewUser", dataOut));
    }
  }
  public void GetTable(string ChampID) {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("ChampID", ChampID);
      smartFox.Send(new ExtensionRequest("ChampGetTable", dataOut));
    }
  }

  /// <summary>
  /// Sends one set of result counts for the given championship; the parameter Goalslost goes out
  /// under the key GoalsLost.
  /// </summary>
  public void AddScore(string ChampID, int Score, int Wins, int Loses, int Goals, int Goalslost) {
    if (smartFox != null && isConnected && isLogin) {
      SFSObject dataOut = new SFSObject();
      dataOut.PutUtfString("ChampID", ChampID);
      dataOut.PutInt("Score", Score);
      dataOut.PutInt("Wins", Wins);
      dataOut.PutInt("Loses", Loses);
      dataOut.PutInt("Goals", Goals);
      dataOut.PutInt("GoalsLost", Goalslost);
      smartFox.Send(new ExtensionRequest("ChampAddScore", dataOut));
    }
  }

  void OnExensionResponse(BaseEvent evt) {
    // Each reply is matched by its command string in a run of separate checks; commands that match
    // none of them are ignored.
    string cmd = (string)evt.Params["cmd"];
    SFSObject inData = (SFSObject)evt.Params["params"];

    if (cmd == "CreatedRoom") {
      roomName = inData.GetUtfString("RoomName");
      StateFindGame = inData.GetUtfString("State");
      // Joining starts from the server's room name. ROOM_JOIN then raises OnJoin, which reads the
      // StateFindGame value stored just above.
      smartFox.Send(new JoinRoomRequest(roomName));
      print("State: " + StateFindGame);
    }

    if (cmd == "CreatedRoomInvite") {
      roomName = inData.GetUtfString("RoomName");
      StateFindGame = inData.GetUtfString("State");
      smartFox.Send(new JoinRoomRequest(roomName));
      print("State: " + StateFindGame);

      // Sets up an invite-type session and loads the game scene right after sending the join
      // request, without waiting for the ROOM_JOIN event.
      Session.ConfigSession(Session.eType.invite, 50, 2, 0, 0, 0);
      SceneManager.LoadScene("game");
    }

    if (cmd == "ActiveRoom") {
      SetRoomStatus(RoomStatus.Connecting);
    }

    if (cmd == "UpdateRoomData") {
      string data = string.Empty;
      bool isText = false;
      if (inData.ContainsKey("dataBytes")) {
        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        data = encoding.GetString(CLZF2.Decompress(inData.GetByteArray("dataBytes").Bytes));
        isText = false;
      }
      // dataText is checked last, so if a reply carried both keys the text value and isText true
      // would win.
      if (inData.ContainsKey("dataText")) {
        data = inData.GetUtfString("dataText");
        isText = true;
      }
      OnUpdateData(data, isText);
    }

    if (cmd == "GetMyInfo") {
      SFSObject dataOut = new SFSObject();
      // Completes the login of an existing user that OnLogin started: login and password are the
      // stored fields, and only the name comes from this reply.
      dataOut.PutUtfString("Login", login);
      dataOut.PutUtfString("Password", password);

      dataOut.PutUtfString("Name", inData.GetUtfString("Name"));
      dataOut.PutBool("NewUser", false);

      OnActionLogin(dataOut, false);
    }

    if (cmd == "SetPrefs") {
      int id = inData.GetInt("id");
      print("Recive Pref id:" + id);

      // The id echoed by the server's SetPrefs reply is passed to Prefs.Instance.RemovePref.
      Prefs.Instance.RemovePref(id);
    }

    if (cmd == "GetPrefs") {
      if (inData != null) {
        string[] keys = inData.GetKeys();
        // Each key is a preference name that maps to an object with a type and a value. Types
        // other than string, int and float are skipped.
        foreach (string key in keys) {
          ISFSObject sfs = inData.GetSFSObject(key);
          string type = sfs.GetUtfString("type");

          if (type == "string") {
            string value = sfs.GetUtfString("value");
            Prefs.SetString(key, value, true);
          }
          if (type == "int") {
            int value = sfs.GetInt("value");
            Prefs.SetInt(key, value, true);
          }
          if (type == "float") {
            float value = sfs.GetFloat("value");
            Prefs.SetFloat(key, value, true);
          }
        }
      }
      // Runs even when the reply carried no data, so subscribers to OnGetPref are always told that
      // the download finished.
      Stats.ReloadStats();
      OnGetPref();
    }

    if (cmd == "Chat") {
      Chat.AddMessage(inData);
    }

    if (cmd == "GetLastMessagesChat") {
      ISFSArray Messages = inData.GetSFSArray("Messages");
      foreach (object obj in Messages) {
        Chat.AddMessage(obj as SFSObject);
      }
    }

    if (cmd == "GetPhoto") {
      string Login = inData.GetUtfString("Login");
      byte[] Photo = inData.GetByteArray("Photo").Bytes;
      PhotoCache.AddPhoto(Login, Tools.CreateSprite(Photo, Login));
    }

    if (cmd == "Ping") {
      // The one-second delay sets the pace of the keep-alive loop that OnLogin started.
      Invoke("Ping", 1f);
    }

    if (cmd == "GetUsersCountOnlineLayer") {
      int layer = inData.GetInt("Layer");
      int count = inData.GetInt("Count");
      OnGetUsersCountOnlineLayer(layer, count);
    }

    if (cmd == "GetUserOnline") {
      string login = inData.GetUtfString("Login");
      bool online = inData.GetBool("Online");
      int  id     = inData.GetInt("Id");
      OnUserOnline(login, online, id);
    }

    if (cmd == "GetUsersOnline") {
      ISFSArray logins = inData.GetSFSArray("Logins");
      List<UserOnline> users = new List<UserOnline>();

      // Each array element must be an SFSObject with Login, Online and Id; the list keeps the
      // server's order.
      foreach (SFSObject data in logins) {
        string   login  = data.GetUtfString("Login");
        bool     online = data.GetBool("Online");
        int      id     = data.GetInt("Id");
        users.Add(new UserOnline(login, id, online));
      }

      OnUsersOnline(users);
    }

    if (cmd == "ChampGetScore") {
      OnGetScoreChamp(inData);
    }
    if (cmd == "ChampEndResult") {
      OnEndChamp(inData);
    }
    if (cmd == "ChampNewUser") {
      // IsStart is passed to OnStartChamp as the outcome of the ChampNewUser request.
      bool isStart = inData.GetBool("IsStart");
      OnStartChamp(isStart);
    }
    if (cmd == "ChampGetTable") {
      OnGetTableChamp(inData);
    }
  }
  #region Send To SmartFox
  void Start() {
    
  }

  void FixedUpdate() {
    if (smartFox != null) {
      // Dispatches every event queued since the last call, so all handlers above run here on the
      // main thread, at the fixed physics step rate.
      smartFox.ProcessEvents();
    }
  }
  #endregion
}
