// Stand-in for the Fabric audio middleware: there is no sound here; a posted event is logged by name.
using UnityEngine;

namespace Fabric
{
    public class EventManager
    {
        static readonly EventManager instance = new EventManager();
        public static EventManager Instance { get { return instance; } }

        public bool PostEvent(string eventName) { return PostEvent(eventName, null); }
        public bool PostEvent(string eventName, GameObject parentGameObject)
        {
            Debug.Log("[sound] " + eventName);
            return true;
        }
    }

    public class GroupComponent : Component
    {
        public bool Mute { get; set; }
    }
}
