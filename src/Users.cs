/*
 * Holds the two static match participants. User1 is built from the team selection saved in Prefs,
 * and User2 starts with defaults. SetInfo and SetPhoto change a user and raise OnEditUser. A user
 * with a login waits on PhotoCache.OnGetPhoto for a photo that matches that login, then
 * unsubscribes.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public static class Users
{
    public class User
    {
        public string Name = string.Empty;
        public string Login = string.Empty;
        /// <summary>
        /// Turn length in seconds. Player.SetTeam overwrites it with 10 plus the team's time bonus.
        /// </summary>
        public float timeTurn = 10f;
        public Team Team = new Team(string.Empty, 1, 1, 1);
		public int Level;
        public Sprite Photo;
        public bool IsOrganic;

        /// <summary>
        /// Starts as an empty delegate, so it can be raised without a null check. The constructor's
        /// own call reaches no subscribers yet.
        /// </summary>
        public System.Action OnEditUser = delegate () { };

        public User(string Name)
        {
            this.Name = Name;

            // The Player_1_Init name is a marker: the user is renamed Player 1 and loads the saved
            // team. Team's constructor clamps the stored stats to 1–5.
            if(Name == "Player_1_Init")
            {
                this.Name = "Player 1";
                string teamName = Prefs.GetString("selectedTeam");
                int aim = Prefs.GetInt("selectedTeamAim");
                int time = Prefs.GetInt("selectedTeamTime");
                int force = Prefs.GetInt("selectedTeamForce");
                Team = new Team(teamName, aim, time, force);
            }

            OnEditUser();
        }

        public void SetInfo(string Name, int Level, string Login, bool IsOrganic)
        {
            this.Name = Name;
            this.Level = Level;
            this.Login = Login;
            this.IsOrganic = IsOrganic;

            // A Bot_Init login never subscribes to photo events.
            if(Login != "Bot_Init")
            {
                PhotoCache.OnGetPhoto += OnGetPhoto;
            }

            OnEditUser();
        }

        private void OnGetPhoto(PhotoCache.Photo photo)
        {
            if(photo.PlayerLogin == this.Login)
            {
                Photo = photo.PlayerPhoto;
                PhotoCache.OnGetPhoto -= OnGetPhoto;
                OnEditUser();
            }
        }

        public void SetPhoto(Sprite photo)
        {
            // A null photo is ignored, so any current photo stays and no event is raised.
            if (photo != null)
            {
                Photo = photo;
                OnEditUser();
            }
        }
    }

    public static User User1 = new User("Player_1_Init");
    public static User User2 = new User("Player 2");
}
