/*
 * Gives each MonoBehaviour type T a static Instance that looks up an active T on first use and
 * caches it. If none exists, it logs, returns null and searches again on the next access.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour

{

    private static T instance;



	public static T Instance   {

		get {
            if ( instance == null ) {
               instance = (T)FindObjectOfType(typeof(T));
                
                if (instance == null) {
                   Debug.Log (typeof(T) + " is nothing");
                }
            }
                
            return instance;

        }

    }
}
