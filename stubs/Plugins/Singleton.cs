// Stand-in for the plug-in pattern library: SA.Common.Pattern.Singleton<T>, a MonoBehaviour made on first use.
using UnityEngine;

namespace SA.Common.Pattern
{
	/// <summary>The first use of Instance makes a GameObject holding T, kept across scenes.
	/// Plug-in classes derive from it, so T.Instance works too.</summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}
	}
}
