// Stand-ins for the Standard Assets image effects (UnityStandardAssets.ImageEffects) and the
// AnalogGlitch effect: renderer effects, not rebuilt. The game only switches them; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour { }
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour { }
    public class ColorCorrectionCurves : UnityEngine.MonoBehaviour { }
    public class ContrastStretch : UnityEngine.MonoBehaviour { }
    public class BlurOptimized : UnityEngine.MonoBehaviour { }
}

/// <summary>A glitch effect whose level goes up and down one step at a time.</summary>
public class AnalogGlitch : UnityEngine.MonoBehaviour
{
    public int level;

    public void JuiceUp() { level++; }
    public void JuiceDown() { level--; }
}
