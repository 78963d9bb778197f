using UnityEngine;
using System.Linq;

/*
 * Base class for singleton components.
 * 
 * Singleton objects should be placed in gameobject that will not be deactivated
 * (see Content tag). There should be no more than one instance of Singleton class
 * in the object hierarchy.
 * 
 * To create a singleton class, just pass the type of the created class to the Singleton
 * base class. E.g.: MySingletonType : Singleton<MySingletonType>
 */
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    static T instance;

    public static T Instance
    {
        get
        {
            // Looked up once and cached. The search includes inactive children, and First throws
            // if no instance exists under the object tagged Content.
            if (instance == null)
            {
                instance = GameObject.FindWithTag("Content").GetComponentsInChildren<T>(true).First();
            }
            return instance;
        }
    }
}
