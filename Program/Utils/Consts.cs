using UnityEngine;

namespace Utils
{
    public static class Consts
    {
        //the app's blue, used for drawn waveforms
        public static readonly Color BlueColor = new Color(0f, 0.6f, 0.9f, 1f);
    }
}
