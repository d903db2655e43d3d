using UnityEngine;

namespace game
{
    public static class CommonIncludes
    {
        /// <summary>
        /// Channels from 0-255 to a Color.
        /// </summary>
        public static Color ConvertColor(int r, int g, int b, int a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
    }
}
