// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton<T>: the one instance of T, made on a new GameObject when there is none.
using UnityEngine;

namespace SA.Common.Pattern {
	
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		
		private static T _instance;
		
		public static T instance {
			get {
				if(_instance == null) {
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return _instance;
			}
		}
	}
}
