// Stand-in for the Unity engine: the UnityEngine.EventSystems namespace, which the scripts import but take nothing from.
namespace UnityEngine.EventSystems { public static class NamespaceMarker { } }
