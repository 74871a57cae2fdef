/*
 * Each read of Instance finds an active T, or makes one on a new object.
 */
using UnityEngine;

namespace HyperCasual
{
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static T Instance => FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
	}
}
