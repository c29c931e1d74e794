/*
 * Sets onBridge when this object starts overlapping a collider tagged as a bridge entry or exit
 * zone.
 */
using UnityEngine;

public class collisionDetector : MonoBehaviour
{
    public bool onBridge;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        // Other tags leave onBridge unchanged, so it keeps the state from the last zone passed.
        if (other.tag == "bridgeEntryPoint")
        {
            onBridge = true;
        }
        else if (other.tag == "bridgeExitPoint")
        {
            onBridge = false;
        }
     }    
}
