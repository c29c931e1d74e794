// A stand-in for the Unity engine's standard image effects: they hold their values, and drawing
// them is a renderer's part. The UI and scene-management namespaces are named by scripts but
// nothing in them is used: an internal marker makes each namespace exist in the assembly.
namespace UnityStandardAssets.ImageEffects
{
	public class CameraMotionBlur : UnityEngine.MonoBehaviour { public float movementScale; }
	public class TiltShift : UnityEngine.MonoBehaviour { public float blurArea = 1; }
	public class Bloom : UnityEngine.MonoBehaviour { public float bloomIntensity = 0.5f; }
	public class ColorCorrectionCurves : UnityEngine.MonoBehaviour { public float saturation = 1; }
}

namespace UnityEngine.UI { static class Marker { } }
namespace UnityEngine.SceneManagement { static class Marker { } }
