/*
 * Loads each scene in turn after one fresh start, then checks that it became active and that half
 * a second of frames logs no exception.
 */
using Xunit;

public class ScenesTests
{
	[Fact]
	public void EverySceneLoadsAndRunsWithoutAnException()
	{
		World.Fresh();
		foreach (string scene in new string[] { "Loader", "Login", "MainMenu", "Shop", "Chat", "Stats", "Fortune", "Game", "Tutorial" })
		{
			World.Do("scene " + scene);
			Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			World.Do("wait 0.5");
			Assert.DoesNotContain("Exception", World.Log.ToString());
		}
	}
}
