using UnityEngine;

// A timed pavement piece that GlobalReferences lists; it has no behaviour of its own in this build.
public class TimedPaverHelper : MonoBehaviour
{
}
