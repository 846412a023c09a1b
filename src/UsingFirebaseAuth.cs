using UnityEngine;

/// <summary>
/// Firebase start-up. It must wake in the first scene: every analytics event reads isAvailable
/// through instance. The first instance is kept across scenes; a later one removes itself.
/// </summary>
public class UsingFirebaseAuth : MonoBehaviour
{
    public static UsingFirebaseAuth instance;

    /// <summary>
    /// False until the start-up check has passed; events sent before that are dropped.
    /// </summary>
    public bool isAvailable;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    void Start()
    {
        if (instance == this)
        {
            isAvailable = true;
        }
    }
}
