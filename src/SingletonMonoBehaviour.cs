/*
 * Gives each subclass a static Instance that finds the scene's object of that type on first use
 * and caches it.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

  private static T instance;

  public static T Instance {
    get {
      if (instance == null) {
        // If no active object of type T is found, this stays null, so the search runs again on the
        // next access.
        instance = (T)FindObjectOfType(typeof(T));
      }

      return instance;
    }
  }
}
