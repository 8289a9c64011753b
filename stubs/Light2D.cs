// Stand-in for the Universal Render Pipeline's 2D light: it only holds its intensity.
namespace UnityEngine.Experimental.Rendering.Universal
{
    public sealed class Light2D : Behaviour
    {
        public float intensity = 1;
    }
}
