// Stands in for the Unity namespaces UnityEngine.Events and UnityEngine.Serialization: src imports
// them but uses none of their types, so each only has to exist.
namespace UnityEngine.Events
{
    internal class EventsNamespace
    {
    }
}

namespace UnityEngine.Serialization
{
    internal class SerializationNamespace
    {
    }
}
