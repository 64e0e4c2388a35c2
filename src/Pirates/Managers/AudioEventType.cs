/*
 * Audio event kinds in two ranges: 0 to 3 for general kinds, and 100 to 107 for Unity message
 * names such as OnTriggerEnter.
 */
namespace Pirates.Managers
{
    public enum AudioEventType
    {
        Event = 0,
        Animation = 1,
        UI = 2,
        Logic = 3,

        OnAwake = 100,
        OnStart = 101,
        OnTriggerEnter = 102,
        OnTriggerExit = 103,
        OnCollisionEnter = 104,
        OnCollisionExit = 105,
        OnMouseDown = 106,
        OnMouseUp = 107,
    }
} 
