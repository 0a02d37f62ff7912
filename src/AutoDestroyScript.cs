/*
 * Destroys its GameObject time seconds after Start runs.
 */
using UnityEngine;

public class AutoDestroyScript : MonoBehaviour
{
    public int time;

    private void Start()
    {
        Destroy(gameObject, time);
    }
}
