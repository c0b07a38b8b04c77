/*
 * Turns degrees into radians by multiplying by π/180; 180 gives about 3.14159.
 */
using System;

namespace ColladaExportPlugin
{
    public class Utils
    {
        public static float ToRadians(float angle)
        {
            return (float)(angle * (Math.PI / 180.0));
        }
    }
}
