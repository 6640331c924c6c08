using UnityEngine;

public class ThisDestroy : MonoBehaviour
{
    public float tmDest;
    // Start is called before the first frame update
    void Start()
    {
        // Schedules removal once, tmDest seconds after the object starts.
        Destroy(gameObject, tmDest);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
