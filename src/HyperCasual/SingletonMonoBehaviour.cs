using UnityEngine;

namespace HyperCasual
{
	/// <summary>
	/// Gives the scene's one T to everyone as Instance, from the moment it wakes.
	/// </summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static T Instance { get; private set; }

		protected virtual void Awake()
		{
			Instance = this as T;
		}
	}
}
