/*
 * Keeps a single LifetimeManager across scene loads. The first instance marks itself persistent
 * and becomes the static lifeTime, and any later one destroys its own object. This gives shared
 * access to items and run.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifetimeManager : MonoBehaviour {

    public static LifetimeManager lifeTime;
    public ItemDB items;
    public RunManager run;

    void Awake()
    {
        if (lifeTime == null)
        {
            DontDestroyOnLoad(gameObject);
            lifeTime = this;
        }
        else if (lifeTime != this)
        {
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    void Start () {
		
	}
	
}
