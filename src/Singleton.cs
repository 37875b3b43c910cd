/*
 * Generic base for scene managers reached through a static Instance. Nothing registers itself:
 * the first read searches the loaded scene for a live object of type T, subclasses included, and
 * keeps it. So Singleton<ICombatSystem>.Instance gives the scene's CombatSystemGeneral, and
 * PlayerManager.Instance gives the PlayerManager. A kept object that has since been destroyed
 * compares equal to null, so the next read searches again. With no such object in the scene
 * Instance is null.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// The object found by the last search. One field exists per closed type, so
	/// Singleton<IManagerFactory> and Singleton<PlayerManager> keep separate objects.
	/// </summary>
	private static T instance;

	/// <summary>
	/// Searches only when nothing is kept yet or the kept object was destroyed, for example after
	/// a scene change. When several objects of type T exist, whichever one the search returns is
	/// kept until it is destroyed.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)(object)FindObjectOfType(typeof(T));
			}

			return instance;
		}
	}
}
