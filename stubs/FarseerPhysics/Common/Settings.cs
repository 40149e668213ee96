// Stand-in for Farseer Physics 3: global solver settings.
namespace FarseerPhysics.Common
{
    public static class Settings
    {
        /// <summary>Velocity solver passes per step.</summary>
        public static int VelocityIterations = 8;

        /// <summary>Position solver passes per step.</summary>
        public static int PositionIterations = 3;

        // Allowed overlap, also the distance within which shapes count as touching.
        internal const float LinearSlop = 0.005f;
        // Fraction of the overlap removed per position pass, and its cap.
        internal const float Baumgarte = 0.2f;
        internal const float MaxLinearCorrection = 0.2f;
        // Closing speeds below this do not bounce.
        internal const float VelocityThreshold = 1.0f;
    }
}
